using System;
using UnityEngine;

/// <summary>
/// The game's clock. After login it is the server time the gateway sent (NetManager.loginTimeStamp)
/// plus the real time elapsed since it arrived (LoginRealTime, Time.realtimeSinceStartup then);
/// before any login it is the machine's clock taken once at the start (StartTime) plus the real time since.
/// </summary>
public static class TimeUtil
{
    public static float LoginRealTime;
    static readonly DateTime StartTime = DateTime.Now.AddSeconds(-Time.realtimeSinceStartup);

    public static DateTime GetNowTime()
    {
        if (NetManager.loginTimeStamp > 0)
        {
            return NetManager.ConvertLongToDateTime(NetManager.loginTimeStamp).AddSeconds(Time.realtimeSinceStartup - LoginRealTime);
        }
        return StartTime.AddSeconds(Time.realtimeSinceStartup);
    }
}
