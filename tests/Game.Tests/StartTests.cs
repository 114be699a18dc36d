/*
 * Checks what the game shows right after startup. TestGame.Open(dir) starts on the start panel
 * with the local data and a save loaded. Open(dir, true) instead opens the test scene's start
 * menu, whose n1 button brings up its hero panel. Pressing the down arrow there moves keyboard
 * focus to n7, the name input.
 */
using FairyGUI;
using UnityEngine;
using Xunit;

// The start: the player's own scene setup, then the engine's frame loop, as `player` runs it.
public class StartTests
{
    [Fact]
    public void TheGameStartsAtTheStartPanelWithItsDataAndSave()
    {
        GameManager gm = TestGame.Open(TestGame.NewDir());
        Assert.Empty(EngineLoop.Errors);
        Assert.NotEmpty(gm.localdata.herolist);
        Assert.Equal(9, gm.savedata.account.teamlist.Count);
        Assert.True(StartPanel.GetInstance().IsShow());
        Assert.Contains("start/StartPanel", GRoot.inst.Print());
    }

    [Fact]
    public void TheTestSceneOpensItsHeroPanelFromN1AndItsNameInputTakesTheFocus()
    {
        TestGame.Open(TestGame.NewDir(), true);
        Assert.True(test.StartMenu.GetInstance().IsShow());
        test.StartMenu.GetInstance().gcom.GetChild("n1").onClick.Call();
        EngineLoop.RunUntilIdle();
        Assert.Empty(EngineLoop.Errors);
        Assert.True(test.HeroPanel.GetInstance().IsShow());
        EngineLoop.PressKey(KeyCode.DownArrow);
        EngineLoop.RunUntilIdle();
        Assert.Empty(EngineLoop.Errors);
        Assert.Same(test.HeroPanel.GetInstance().gcom.GetChild("n7"), GRoot.inst.focus);
    }
}
