using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using FairyGUI;
using UnityEngine;
using Xunit;

// The game started as the player starts it (Player.Start), offline (GSDK_INTERNAL), as a new process would.
static class TestGame
{
    public static string Root([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    public static string NewDir()
    {
        return Directory.CreateTempSubdirectory("game-test-").FullName;
    }

    // Opens the game on dir (a restart when dir holds a save); the start panel is up.
    public static GameManager Open(string dir, bool testScene = false)
    {
        Environment.SetEnvironmentVariable("GSDK_INTERNAL", "1");
        EngineLoop.Reset();
        // a new process: the singletons (plain objects, which Reset leaves) and the statics start empty
        foreach (Type t in typeof(GPanelBase).Assembly.GetTypes())
        {
            FieldInfo f = t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            if (f != null && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.ContainsGenericParameters) f.SetValue(null, null);
        }
        UIControlG.controlList.Clear();
        UIControlG.NowShowControlUITV = null;
        UIControlG.CanResponseKeyControlUITV = true;
        typeof(GSDKpay).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        GSDKpay.IsInternalNetwork = false;
        UIPackage.Missing.Clear();
        EngineLoop.ProjectRoot = Root();
        EngineLoop.PersistentDataPath = dir;
        Player.Start(testScene);
        EngineLoop.RunUntilIdle();
        return GameManager.GetInstance();
    }

    // A new game with every guide slot done, prepared, then started from the start panel: the main menu is up.
    public static GameManager Menu(Action<SaveData> prepare = null)
    {
        GameManager gm = Open(NewDir());
        for (int i = 0; i < gm.savedata.account.guide.Count; i++)
            gm.savedata.account.guide[i] = 9;
        prepare?.Invoke(gm.savedata);
        EngineLoop.PressKey(KeyCode.Return);
        EngineLoop.RunUntilIdle();
        Assert.True(MainMenu.GetInstance().gcom != null && MainMenu.GetInstance().gcom.visible, string.Join("\n", EngineLoop.Errors));
        EngineLoop.Errors.Clear();
        return gm;
    }
}
