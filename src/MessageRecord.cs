/// <summary>
/// Plain record pairing a send flag with an integer message value.
/// </summary>
public class MessageRecord
{
    public bool issend;
    public int message;
}
