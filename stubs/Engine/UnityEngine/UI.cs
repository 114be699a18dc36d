// Stand-in for UnityEngine.UI (the engine is not on these machines): only InputField, the text field a TV button
// may carry; ActivateInputField would open the on-screen keyboard, which is not drawn here.
namespace UnityEngine.UI
{
    public class InputField : Behaviour
    {
        public void ActivateInputField() { }
    }
}
