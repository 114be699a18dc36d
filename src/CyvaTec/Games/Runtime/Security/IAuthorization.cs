namespace CyvaTec.Games.Runtime.Security
{
    /// <summary>
    /// What a login presents: the account, when the authorization was made (Unix seconds) and a
    /// token derived from both with the client secret.
    /// </summary>
    public interface IAuthorization
    {
        string Account { get; }
        long Timestamp { get; }
        string Token { get; }
    }
}
