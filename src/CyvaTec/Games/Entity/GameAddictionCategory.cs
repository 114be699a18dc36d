namespace CyvaTec.Games.Entity
{
    /// <summary>Whose pay totals the anti-addiction rule counts: the account's or the user's.</summary>
    public enum GameAddictionCategory : byte
    {
        User = 0,
        Account = 1
    }
}
