// Stand-in for UnityEngine.Events (the engine is not on these machines): the UnityAction callback type.

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
