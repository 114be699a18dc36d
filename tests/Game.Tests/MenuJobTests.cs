using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The main menu's jobs (summon, heroes and gear, training, equipment, encyclopedia, chapter boxes, sweep,
// stamina, offers, settings): the game started as the player starts it, offline, on a temp save folder with
// the tutorial done, and each panel driven through its own buttons and methods.
[Collection("engine")]
public class MenuJobTests
{
    static string Root([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

    // The game opened and started from the start panel with every guide slot done: the main menu is up.
    static GameManager Menu()
    {
        string dir = Path.Combine(Path.GetTempPath(), "menu-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GSDK_INTERNAL", "1");
        EngineLoop.Reset();
        EngineLoop.ProjectRoot = Root();
        EngineLoop.PersistentDataPath = dir;
        Player.Start(false);
        EngineLoop.RunUntilIdle();
        GameManager gm = GameManager.GetInstance();
        for (int i = 0; i < gm.savedata.account.guide.Count; i++)
            gm.savedata.account.guide[i] = 9;
        EngineLoop.PressKey(KeyCode.Return);
        EngineLoop.RunUntilIdle();
        Assert.True(MainMenu.GetInstance().gcom.visible);
        return gm;
    }

    static void Call(object target, string method, params object[] args)
    {
        target.GetType().GetMethod(method, Any).Invoke(target, args);
        EngineLoop.RunUntilIdle();
    }

    [Fact]
    public void MenuOpens()
    {
        GameManager gm = Menu();
        Assert.Empty(EngineLoop.Errors);
    }
}
