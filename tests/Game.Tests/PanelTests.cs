/*
 * Checks the team editor and the pre-battle talk by calling the panels' own methods rather than
 * clicking. TeamPanel.OnClick(slot) picks a slot and opens the hero chooser; ClickHero(id) then
 * places that hero in the picked slot. The result is checked in account.teamlist, whose nine
 * entries hold slot n at index n-1 and use 0 for an empty slot. DialogPanel.CheckTalk reports
 * whether the current level has lines for the step. It runs the callback only after those lines
 * are played through.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The team editor and the talk before a battle, through their own calls from the main menu.
[Collection("engine")]
public class PanelTests
{
    [Fact]
    public void TheTeamTakesAHeroIntoASlotSwapsTeamHeroesAndLetsOneGo()
    {
        // The setup callback gives heroes 3 and 4 to the new save before the menu opens; hero 1
        // already sits in slot 2.
        GameManager gm = TestGame.Menu(s => { s.GetHeroByID(3, 1); s.GetHeroByID(4, 1); });
        SaveData s = gm.savedata;
        TeamPanel team = TeamPanel.GetInstance();
        team.Show(true);
        EngineLoop.RunUntilIdle();

        // Slot 5 is empty, so hero 3 simply fills index 4.
        team.OnClick(5);
        Assert.True(ChooseHeroPanel.GetInstance().IsShow());
        team.ClickHero(3);
        Assert.Equal(new[] { 0, 1, 0, 0, 3, 0, 0, 0, 0 }, s.account.teamlist);

        // Picking slot 2, held by hero 1, for hero 3, who is already in slot 5, swaps the two
        // heroes instead of duplicating one.
        team.OnClick(2);
        team.ClickHero(3);
        Assert.Equal(new[] { 0, 3, 0, 0, 1, 0, 0, 0, 0 }, s.account.teamlist);

        team.OnClick(5);
        team.ClickHero(4);
        // IsOnBattle returns the slot a hero holds, or 0 when the hero is not in the team.
        Assert.Equal(0, s.IsOnBattle(1));
        Assert.Equal(5, s.IsOnBattle(4));

        // Closed, it leaves the main menu showing the new team: two heroes in the menu's slots.
        team.Show(false);
        FairyGUI.GComponent menu = MainMenu.GetInstance().gcom;
        FairyGUI.GGroup slots = menu.GetChild("TeamList").asGroup;
        // Counts the menu children grouped under TeamList that are visible; heroes 3 and 4 give 2.
        Assert.Equal(2, Enumerable.Range(0, menu.numChildren).Select(menu.GetChildAt).Count(o => o.group == slots && o.visible));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheTalkBeforeABattlePlaysTheLevelsLinesThenItsAction()
    {
        GameManager gm = TestGame.Menu();
        FairyGUI.UIPackage.AddPackage("ui/battle"); // as the battle screen has it
        bool over = false;
        // Level 2 has no talk before battle: CheckTalk returns false and the callback is not run.
        BattleManager.GetInstance().currentlevel = gm.localdata.GetLevelInfo(2);
        Assert.False(DialogPanel.GetInstance().CheckTalk(DialogStep.BEFOREBATTLE1, () => over = true));
        Assert.False(over);

        BattleManager.GetInstance().currentlevel = gm.localdata.GetLevelInfo(1);
        Assert.True(DialogPanel.GetInstance().CheckTalk(DialogStep.BEFOREBATTLE1, () => over = true));
        EngineLoop.RunUntilIdle();
        // Level 1's talk opens on its first line.
        Assert.Equal("咕噜咕噜……不许过去！", DialogPanel.GetInstance().gcom.GetChild("dialog").text);
        // Two presses of Return step through the remaining lines. Only after that does the
        // callback run and the panel close, which leaves its transform null.
        for (int i = 0; i < 2; i++)
        {
            EngineLoop.PressKey(KeyCode.Return);
            EngineLoop.RunUntilIdle();
        }
        Assert.True(over);
        Assert.Null(DialogPanel.GetInstance().transform);
    }
}
