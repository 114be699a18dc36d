/*
 * Static logger that sends each message to an optional subscriber and to Unity's console. Only the
 * subscriber gets errors wrapped in a red color tag.
 */
using UnityEngine;
using UnityEngine.UI;

class DebuggerTest
{
    public delegate void LogDelegate(string log);
    public static LogDelegate eventhandler;
    public static void Log(string log)
    {
        if (eventhandler != null)
            eventhandler(log);
        Debug.Log(log);
    }
    public static void Log(int log)
    {
        // Converts the integer to text and reuses the string overload, so the subscriber also
        // receives it.
        Log(string.Format("{0}", log));
    }

    public static void LogError(string log)
    {
        if (eventhandler != null)
            eventhandler("[color=#FF0000]" + log + "[/color]");
        Debug.LogError(log);
    }
}
