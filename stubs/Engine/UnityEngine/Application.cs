// Stand-in for UnityEngine.Application, Screen and RuntimePlatform (the engine is not on these machines).
// The platform is a real player platform, Android by default (settable); the data folders are real folders from
// EngineLoop; Quit asks the player to end (QuitHandler).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, WindowsPlayer = 2, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string persistentDataPath { get { return EngineLoop.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return Path.Combine(EngineLoop.ProjectRoot, "Assets", "StreamingAssets"); } }
        public static int targetFrameRate { get; set; } = -1;
        // Quit saves PlayerPrefs and calls QuitHandler (the player sets it to exit).
        public static Action QuitHandler;
        public static void Quit() { PlayerPrefs.Save(); QuitHandler?.Invoke(); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
