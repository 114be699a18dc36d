// Stand-in for UnityEngine.Debug (the engine is not on these machines): log lines go to stderr; silenced by
// EngineLoop.Quiet (or GAME_LOG=0 in the environment); exceptions are always written (EngineLoop.Errors).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { if (!EngineLoop.Quiet) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { if (!EngineLoop.Quiet) Console.Error.WriteLine("[warning] " + message); }
        public static void LogError(object message) { if (!EngineLoop.Quiet) Console.Error.WriteLine("[error] " + message); }
        public static void LogException(Exception e) { EngineLoop.Report(e); }
    }
}
