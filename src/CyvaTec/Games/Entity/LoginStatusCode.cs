namespace CyvaTec.Games.Entity
{
    /// <summary>Result of a gateway login (LoginResponse.ErrCode).</summary>
    public enum LoginStatusCode
    {
        OK = 0,
        NotOpen = 1,
        Forbidden = 2
    }
}
