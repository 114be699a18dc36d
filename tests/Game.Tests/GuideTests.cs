using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The tutorial's steps (GameManager.CheckGuide, GuideAction and the guide panels) through the game as the
// player starts it, offline (GSDK_INTERNAL), on a temp save folder.
[Collection("engine")]
public class GuideTests
{
    static string Root([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "guide-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // Opens the game on dir (a restart when dir holds a save); the start panel is up.
    static GameManager Boot(string dir)
    {
        Environment.SetEnvironmentVariable("GSDK_INTERNAL", "1");
        EngineLoop.Reset();
        EngineLoop.ProjectRoot = Root();
        EngineLoop.PersistentDataPath = dir;
        Player.Start(false);
        EngineLoop.RunUntilIdle();
        return GameManager.GetInstance();
    }

    static void Press(KeyCode k, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            EngineLoop.PressKey(k);
            EngineLoop.RunUntilIdle();
        }
    }

    // The start panel's Start button (the only one it focuses offline).
    static void PressStart()
    {
        Press(KeyCode.Return);
    }

    [Fact]
    public void NewGameOpensTheGuideBattleAndItsSkipGoesToGuide01()
    {
        GameManager gm = Boot(NewDir());
        Assert.Equal(0, gm.savedata.account.guide[0]);
        PressStart();
        Assert.NotNull(GuideBattlePanel.GetInstance().transform);
        Assert.Equal(BattleType.GUIDE, BattleManager.GetInstance().battletype);
        // The talk goes on with OK; once it is over, Back held about a second skips.
        Press(KeyCode.Return, 2);
        Assert.True(GuideBattlePanel.GetInstance().dialogOver);
        EngineLoop.HoldKey(KeyCode.Escape, 1.5f);
        EngineLoop.RunUntilIdle();
        Assert.Null(GuideBattlePanel.GetInstance().transform);
        Assert.Equal(1, gm.savedata.account.guide[0]);
        Assert.NotNull(Guide01.GetInstance().transform);
    }

    [Fact]
    public void TheGuideBattlePlayedThroughWithOkReachesGuide01()
    {
        GameManager gm = Boot(NewDir());
        PressStart();
        for (int i = 0; i < 20 && GuideBattlePanel.GetInstance().transform != null; i++)
        {
            Press(KeyCode.Return);
        }
        Assert.Equal(1, gm.savedata.account.guide[0]);
        Assert.NotNull(Guide01.GetInstance().transform);
        Assert.NotNull(MainMenu.GetInstance().transform);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(4)]
    public void ASavedStepResumesThatStepAfterARestart(int step)
    {
        string dir = NewDir();
        GameManager gm = Boot(dir);
        gm.savedata.SetGuide(step, 0, 0, 0);
        gm = Boot(dir);
        Assert.Equal(step, gm.savedata.account.guide[0]);
        PressStart();
        Assert.NotNull(MainMenu.GetInstance().transform);
        GPanelBase guide = step == 1 ? Guide01.GetInstance() : step == 2 ? (GPanelBase)Guide02.GetInstance() : Guide04.GetInstance();
        Assert.NotNull(guide.transform);
    }

    [Fact]
    public void AFinishedGuideRestartsAtTheMainMenu()
    {
        string dir = NewDir();
        GameManager gm = Boot(dir);
        gm.savedata.SetGuide(9, 1, 2, 2);
        gm = Boot(dir);
        PressStart();
        Assert.False(gm.CheckGuide());
        Assert.NotNull(MainMenu.GetInstance().transform);
        Assert.Null(GuideBattlePanel.GetInstance().transform);
    }

    [Fact]
    public void SkipguideFinishesTheMainStepsAndOpensTheMainMenu()
    {
        GameManager gm = Boot(NewDir());
        gm.skipguide = true;
        Assert.False(gm.CheckGuide());
        EngineLoop.RunUntilIdle();
        Assert.Equal(9, gm.savedata.account.guide[0]);
        Assert.True(gm.savedata.account.guide[2] >= 2, string.Join(",", gm.savedata.account.guide)); // GuideEquip done
        Assert.NotNull(MainMenu.GetInstance().transform);
    }

    [Fact]
    public void WithoutItempayTheDicUnlockSkipsShopAndGift()
    {
        GameManager gm = Boot(NewDir());
        gm.itempay = false;
        gm.savedata.SetGuide(5, 0, 0, 0);
        Assert.True(gm.CheckGuide());
        EngineLoop.RunUntilIdle();
        Assert.NotNull(UnlockPanel.GetInstance().transform);
        Press(KeyCode.Return);
        Assert.Equal(7, gm.savedata.account.guide[0]);
        // Step 7 without itempay goes straight on to the arena unlock (step 8, then 9).
        Assert.True(gm.CheckGuide());
        EngineLoop.RunUntilIdle();
        Assert.Equal(8, gm.savedata.account.guide[0]);
        Press(KeyCode.Return);
        Assert.Equal(9, gm.savedata.account.guide[0]);
    }

    // guide-keys.txt fed as the player does (a key, then run until idle; `wait N`, `hold KEY N`).
    [Fact]
    public void TheKeySequenceTakesANewGameThroughTheGuide()
    {
        GameManager gm = Boot(NewDir());
        foreach (string raw in File.ReadAllLines(Path.Combine(Root(), "tests", "Game.Tests", "guide-keys.txt")))
        {
            string[] w = raw.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#") || w[0] == "show")
            {
                continue;
            }
            if (w[0] == "wait")
            {
                EngineLoop.RunFor(float.Parse(w[1]));
                continue;
            }
            if (w[0] == "hold")
            {
                EngineLoop.HoldKey(Enum.Parse<KeyCode>(w[1]), float.Parse(w[2]));
            }
            else
            {
                EngineLoop.PressKey(Enum.Parse<KeyCode>(w[0]));
            }
            EngineLoop.RunUntilIdle();
        }
        Assert.True(gm.savedata.account.guide[0] > 8);
        Assert.True(gm.savedata.account.guide[2] >= 2, string.Join(",", gm.savedata.account.guide)); // GuideEquip done
        Assert.NotNull(MainMenu.GetInstance().transform);
    }
}
