// Error status of the cloud save service (its "status" field; 0 is success).
public enum GameDataCloudRequestStatus
{
    AccessTimesLimit = 1,
    DeviceError = 2,
    EmptyParam = 3,
    InternalError = 4,
    InvalidAction = 5,
    InvalidToken = 6,
    TokenExpired = 7
}
