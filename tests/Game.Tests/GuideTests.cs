/*
 * Drives the tutorial through the running game with keys and panel clicks, then checks the guide
 * step array in the save and which panels are open. Most tests open a fresh save folder with
 * TestGame.Open(TestGame.NewDir()) and press Start. Others write a guide step into one game and
 * reopen the same folder as a second game, so that step comes back from the save. One test runs
 * Player.dll as its own process instead, feeds it the key file on standard input, and reads the
 * screen text and the playerprefs.txt it leaves behind.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tutorial's steps (GameManager.CheckGuide, GuideAction and the guide panels) through the game as the
// player starts it, offline (GSDK_INTERNAL), on a temp save folder.
[Collection("engine")]
public class GuideTests
{
    /// <summary>
    /// Each press is followed by running the loop until idle, so the key's effects (panels opening
    /// or closing, saves) are done before the next key or assertion; times = 2 means two separate
    /// presses, not a held key.
    /// </summary>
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

    // A game saved at that guide step, restarted and started.
    static GameManager RestartAtGuide(int g0, int g1 = 0, int g2 = 0, int g3 = 0)
    {
        string dir = TestGame.NewDir();
        // The first Open only writes the guide step through savedata; the second Open on the same
        // folder is a new game that has to read that step back.
        TestGame.Open(dir).savedata.SetGuide(g0, g1, g2, g3);
        GameManager gm = TestGame.Open(dir);
        // Start is what makes the game act on the saved step, so the caller gets gm with that
        // step's panel already open.
        PressStart();
        return gm;
    }

    [Fact]
    public void NewGameOpensTheGuideBattleAndItsSkipGoesToGuide01()
    {
        GameManager gm = TestGame.Open(TestGame.NewDir());
        // A fresh folder starts at guide[0] = 0, which Start answers with the guide battle.
        Assert.Equal(0, gm.savedata.account.guide[0]);
        PressStart();
        Assert.NotNull(GuideBattlePanel.GetInstance().transform);
        Assert.Equal(BattleType.GUIDE, BattleManager.GetInstance().battletype);
        // The talk goes on with OK; once it is over, Back held about a second skips.
        Press(KeyCode.Return, 2);
        Assert.True(GuideBattlePanel.GetInstance().dialogOver);
        // 1.5 seconds gives margin over the hold the skip needs; RunUntilIdle lets the panel close
        // and Guide01 open before the checks.
        EngineLoop.HoldKey(KeyCode.Escape, 1.5f);
        EngineLoop.RunUntilIdle();
        Assert.Null(GuideBattlePanel.GetInstance().transform);
        Assert.Equal(1, gm.savedata.account.guide[0]);
        Assert.NotNull(Guide01.GetInstance().transform);
    }

    [Fact]
    public void TheGuideBattlePlayedThroughWithOkReachesGuide01()
    {
        GameManager gm = TestGame.Open(TestGame.NewDir());
        PressStart();
        // At most 20 OK presses, stopping as soon as the guide battle panel is gone; if 20 are not
        // enough, the asserts below fail.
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
        GameManager gm = RestartAtGuide(step);
        Assert.Equal(step, gm.savedata.account.guide[0]);
        Assert.NotNull(MainMenu.GetInstance().transform);
        // Steps 1, 2 and 4 each map to their own guide panel; the cast gives the conditional
        // expression one type.
        GPanelBase guide = step == 1 ? Guide01.GetInstance() : step == 2 ? (GPanelBase)Guide02.GetInstance() : Guide04.GetInstance();
        Assert.NotNull(guide.transform);
    }

    [Fact]
    public void Guide01SavesTheTypedNameButNotAnEmptyOneOrOneWithAForbiddenWord()
    {
        GameManager gm = RestartAtGuide(1);
        // The name panel appears only after some talk, so OK is pressed with a second of frames
        // between presses until it exists, up to 20 times.
        for (int i = 0; i < 20 && NamePanel.GetInstance().transform == null; i++)
        {
            Press(KeyCode.Return);
            EngineLoop.RunFor(1);
        }
        // The input text and the Sure button are reached by child names in the FairyGUI tree, and
        // the click is made by calling onClick directly rather than by keys.
        FairyGUI.GComponent panel = NamePanel.GetInstance().gcom;
        FairyGUI.GObject input = panel.GetChild("input").asCom.GetChild("title");
        string old = gm.savedata.account.nickname;
        // Each bad name must put its own notice text into NoticePanel and leave the nickname as it
        // was.
        foreach (var (typed, notice) in new[] { (" ", "昵称不能为空!"), ("小admin", "包含非法字符!") })
        {
            input.text = typed;
            panel.GetChild("SureBtn").onClick.Call();
            Assert.Equal(notice, NoticePanel.GetInstance().gcom.GetChild("notice").asCom.GetChild("content").text);
            Assert.Equal(old, gm.savedata.account.nickname);
        }
        input.text = "小明";
        panel.GetChild("SureBtn").onClick.Call();
        Assert.Equal("小明", gm.savedata.account.nickname);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AFinishedGuideRestartsAtTheMainMenu()
    {
        // Guide 9, 1, 2, 2 meets every threshold the key-sequence test below treats as done, so
        // CheckGuide returns false and only the main menu opens.
        GameManager gm = RestartAtGuide(9, 1, 2, 2);
        Assert.False(gm.CheckGuide());
        Assert.NotNull(MainMenu.GetInstance().transform);
        Assert.Null(GuideBattlePanel.GetInstance().transform);
    }

    [Fact]
    public void SkipguideFinishesTheMainStepsAndOpensTheMainMenu()
    {
        GameManager gm = TestGame.Open(TestGame.NewDir());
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
        GameManager gm = TestGame.Open(TestGame.NewDir());
        // With itempay off, the dictionary unlock at step 5 moves guide[0] to 7, past the shop and
        // gift steps.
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

    // guide-keys.txt typed into the player itself (its own process, as a person runs it): a new game ends at the
    // main menu, which has the remote's focus, with every tutorial step done and saved.
    [Fact]
    public void TheKeySequenceTakesANewGameThroughTheGuide()
    {
        string dir = TestGame.NewDir();
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            WorkingDirectory = TestGame.Root(),
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // GSDK_INTERNAL=1 runs it offline, GAME_DATA_DIR puts its save in the temp folder read
        // below, and GAME_LOG is set to 0.
        start.Environment["GSDK_INTERNAL"] = "1";
        start.Environment["GAME_DATA_DIR"] = dir;
        start.Environment["GAME_LOG"] = "0";
        using Process player = Process.Start(start);
        player.StandardInput.Write(File.ReadAllText(Path.Combine(TestGame.Root(), "tests", "Game.Tests", "guide-keys.txt")));
        // The final show makes the screen text include the state after the last key; closing stdin
        // ends the input.
        player.StandardInput.WriteLine("show");
        player.StandardInput.Close();
        // ReadToEnd blocks until the player closes its output; WaitForExit then allows up to
        // 300000 ms.
        string screen = player.StandardOutput.ReadToEnd();
        Assert.True(player.WaitForExit(300000));
        // The last screen's main menu, up to the next panel, holds the focused button (marked *).
        string menu = screen.Substring(screen.LastIndexOf("  MainMenu component", StringComparison.Ordinal));
        // The regex finds the next line indented by exactly two spaces, the next panel heading,
        // and searches from index 2 so the MainMenu heading itself is skipped. Adding 2 turns the
        // match index back into one in menu: a match at 40 cuts menu at 42, just before that
        // newline.
        Match next = Regex.Match(menu.Substring(2), "\n  [^ ]");
        Assert.Contains("*", next.Success ? menu.Substring(0, next.Index + 2) : menu);

        string save = File.ReadAllText(Path.Combine(dir, "playerprefs.txt"));
        // Parses the quoted comma-separated Guide value from the saved JSON; if the key is
        // missing, the empty group splits to one empty string and int.Parse throws.
        int[] guide = Array.ConvertAll(Regex.Match(save, "\"Guide\":\"([0-9,]+)\"").Groups[1].Value.Split(','), int.Parse);
        string g = string.Join(",", guide);
        Assert.True(guide[0] > 8, g);
        Assert.True(guide[1] >= 1, g); // GuideArena done
        Assert.True(guide[2] >= 2, g); // GuideEquip done
        Assert.True(guide[3] >= 2, g); // GuideStage done
    }
}
