// Stand-in for UnityEngine.UI (the engine is not on these machines): only InputField, the text field a TV button
// may carry; ActivateInputField gives it focus.
namespace UnityEngine.UI
{
    public class InputField : Behaviour
    {
        public bool isFocused { get; private set; }
        public void ActivateInputField() { if (enabled && gameObject.activeInHierarchy) isFocused = true; }
    }
}
