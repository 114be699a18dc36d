// RollMessagePanel.status: READY takes the next queued roll message, ROLLING while one is shown.
public enum RollMessageStatus
{
    READY,
    ROLLING
}
