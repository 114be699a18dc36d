using System;
using System.IO;
using System.Runtime.CompilerServices;
using FairyGUI;
using UnityEngine;
using Xunit;

// The start: the player's own scene setup, then the engine's frame loop, as `player` runs it.
public class StartTests
{
    static string Root([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    static void Open(bool testScene)
    {
        Environment.SetEnvironmentVariable("GSDK_INTERNAL", "1");
        EngineLoop.Reset();
        EngineLoop.ProjectRoot = Root();
        EngineLoop.PersistentDataPath = Directory.CreateTempSubdirectory("start-test-").FullName;
        EngineLoop.Errors.Clear();
        Player.Start(testScene);
        EngineLoop.RunUntilIdle();
    }

    [Fact]
    public void TheGameStartsAtTheStartPanelWithItsDataAndSave()
    {
        Open(false);
        Assert.Empty(EngineLoop.Errors);
        GameManager gm = GameManager.GetInstance();
        Assert.NotEmpty(gm.localdata.herolist);
        Assert.Equal(9, gm.savedata.account.teamlist.Count);
        Assert.True(StartPanel.GetInstance().IsShow());
        Assert.Contains("start/StartPanel", GRoot.inst.Print());
    }

    [Fact]
    public void TheTestSceneOpensItsHeroPanelFromN1()
    {
        Open(true);
        Assert.True(test.StartMenu.GetInstance().IsShow());
        test.StartMenu.GetInstance().gcom.GetChild("n1").onClick.Call();
        EngineLoop.RunUntilIdle();
        Assert.Empty(EngineLoop.Errors);
        Assert.True(test.HeroPanel.GetInstance().IsShow());
    }
}
