namespace CyvaTec.Games.Entity
{
    /// <summary>Mail state; the mail list is sorted by this number.</summary>
    public enum MailStatus : byte
    {
        None = 0,
        Unread = 1,
        Read = 2,
        Received = 3,
        Deleted = 4
    }
}
