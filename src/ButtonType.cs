/// <summary>
/// Two button actions, ShowBest and Close, numbered zero and one.
/// </summary>
public enum ButtonType
{
    ShowBest,
    Close
}
