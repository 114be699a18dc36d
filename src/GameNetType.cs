/// <summary>
/// Network mode; SaveData uploads changes only under INTERNET while logged in, otherwise saves stay
/// local.
/// </summary>
public enum GameNetType
{
    LOCAL,
    INTERNET
}
