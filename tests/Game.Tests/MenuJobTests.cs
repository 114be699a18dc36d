/*
 * Drives each main-menu job through the same buttons and panel calls a player would reach, then
 * checks what changed in the save. Every test starts from TestGame.Menu(), which returns the
 * GameManager. The test first edits savedata to set what the job needs, such as coins, diamonds,
 * pieces, stars or free sweep counts. It then clicks through the panels and compares the save with
 * values read beforehand. Click fires a button's listeners and then runs the engine until idle, so
 * panels opened by a click are built before any assertion reads them. Where a reveal or timed step
 * follows, RunFor advances the loop further before the next check.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The main menu's jobs (summon, heroes and gear, training, equipment, encyclopedia, chapter boxes, sweep,
// stamina, offers, settings): the game started as the player starts it, offline, on a temp save folder with
// the tutorial done, and each panel driven through its own buttons and methods.
[Collection("engine")]
public class MenuJobTests
{
    /// <summary>
    /// Lets GetField find a member whatever its access and whether it is static or per-instance;
    /// Sweep uses it to read LevelDetailPanel's MopUpBtn.
    /// </summary>
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>
    /// Looks the name up among the panel's top-level children only; nested children are reached
    /// with asCom chains, as the encyclopedia test does.
    /// </summary>
    static FairyGUI.GObject Child(GPanelBase panel, string name)
    {
        return panel.gcom.GetChild(name);
    }

    /// <summary>
    /// Fires the button's onClick listeners directly, with no pointer event, so a button hidden
    /// behind another panel still reacts.
    /// </summary>
    static void Click(FairyGUI.GObject btn)
    {
        btn.onClick.Call();
        // Without this step the panels the click opens would not yet exist when the caller asserts
        // on them.
        EngineLoop.RunUntilIdle();
    }

    [Fact]
    public void TheTestButtonOpensTestPanelAndBackClosesIt()
    {
        TestGame.Menu();
        // Player.Click finds the button by name and reports whether it found one, so a renamed
        // button fails here instead of silently doing nothing.
        Assert.True(Player.Click("TestBtn"));
        EngineLoop.RunUntilIdle();
        Assert.True(TestPanel.GetInstance().IsShow());
        // Escape acts as Back: it must close the test panel and leave the main menu showing.
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.RunUntilIdle();
        Assert.False(TestPanel.GetInstance().IsShow());
        Assert.True(MainMenu.GetInstance().IsShow());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ASummonForCoinsAddsAHeroAndTakesThePrice()
    {
        GameManager gm = TestGame.Menu();
        // Adding 20000 makes the 10000 price affordable whatever balance the menu started with.
        gm.savedata.AddCoin(20000);
        int coin = gm.savedata.account.coin;
        Click(MainMenu.GetInstance().pubbtn);
        Click(Child(PubPanel.GetInstance(), "coinBtn"));
        Assert.Equal(coin - 10000, gm.savedata.account.coin);
        // The coin summon is expected to yield hero 2 on the shipped data.
        Assert.NotNull(gm.savedata.GetHeroSave(2));
        // Lets the summon's reveal run before the new-hero panel is checked.
        EngineLoop.RunFor(5);
        Assert.True(NewHeroPanel.GetInstance().gcom.visible);
    }

    [Fact]
    public void ASummonWithoutDiamondsIsRefusedAndOffersTheShop()
    {
        GameManager gm = TestGame.Menu();
        // Subtracting the current balance leaves exactly zero diamonds, whatever the starting
        // amount.
        gm.savedata.AddDiamond(-gm.savedata.account.diamond);
        int heroes = gm.savedata.herolist.Count;
        Click(MainMenu.GetInstance().pubbtn);
        Click(Child(PubPanel.GetInstance(), "diamondBtn"));
        // An unchanged hero count shows the summon was refused; the notice that is open is the
        // shop offer.
        Assert.Equal(heroes, gm.savedata.herolist.Count);
        Assert.True(NoticePanel.GetInstance().gcom.visible);
    }

    [Fact]
    public void TenEquipmentForDiamondsGiveItemsAndPiecesThatCompose()
    {
        GameManager gm = TestGame.Menu();
        // Each equipment is left one piece short of composing, so any piece drawn for it completes
        // an item and adds to the step sum checked below.
        foreach (EquipInfo e in gm.localdata.equiplist) gm.savedata.AddEquipPiece(e.id, e.needpiece - 1);
        gm.savedata.AddDiamond(100);
        int diamond = gm.savedata.account.diamond;
        Click(MainMenu.GetInstance().pubbtn);
        Click(Child(PubPanel.GetInstance(), "equipDiamondBtn"));
        // The ten-draw costs exactly 100 diamonds, the amount just added.
        Assert.Equal(diamond - 100, gm.savedata.account.diamond);
        // two whole items, and pieces that complete items
        Assert.True(gm.savedata.equipsaves.ConvertAll(e => e.step).Sum() > 2);
        // each drawn item is shown until OK
        for (int i = 0; i < 30 && !TenEquipPanel.GetInstance().isshowover; i++)
        {
            // Return confirms the item on show. The loop stops after 30 presses, so the test
            // cannot hang if the reveal never ends.
            EngineLoop.PressKey(KeyCode.Return);
            EngineLoop.RunFor(3);
        }
        Assert.True(TenEquipPanel.GetInstance().isshowover);
    }

    [Fact]
    public void WearingAnItemRaisesTheHeroAttack()
    {
        GameManager gm = TestGame.Menu();
        // Equipment 1 must be in the save before the change-equipment list can offer it.
        gm.savedata.AddEquipById(1, 1);
        int att = gm.GetHeroAttribute(1).att;
        Click(MainMenu.GetInstance().herobtn);
        // The panel is opened by its own call rather than from the hero screen. The first entry in
        // its item list is then clicked to wear it.
        ChangeEquipPanel.GetInstance().open(1, 1);
        EngineLoop.RunUntilIdle();
        Click(ChangeEquipPanel.GetInstance().gcom.GetChild("itemList").asCom.GetChildAt(0));
        // A host of 1 means the item now belongs to hero 1, whose attack must rise with it.
        Assert.Equal(1, gm.savedata.GetEquipSave(1).host);
        Assert.True(gm.GetHeroAttribute(1).att > att);
    }

    [Fact]
    public void AFinishedTrainingRaisesTheLevel()
    {
        GameManager gm = TestGame.Menu();
        Click(MainMenu.GetInstance().trainbtn);
        // The first slot is unlocked before it is clicked, so the click leads to choosing a hero.
        TrainPanel.GetInstance().posList[0].Unlock();
        EngineLoop.RunUntilIdle();
        TrainPanel.GetInstance().posList[0].OnClick();
        EngineLoop.RunUntilIdle();
        ChooseHeroPanel.GetInstance().ClickHero(gm.savedata.GetHeroSave(1));
        EngineLoop.RunUntilIdle();
        // Confirming the notice starts the training; train save 1 is the one behind posList[0].
        Click(NoticePanel.GetInstance().gcom.GetChild("notice").asCom.GetChild("YesBtn"));
        EngineLoop.RunFor(10);
        TrainSave t = gm.savedata.GetTrainSave(1);
        Assert.Equal(1, t.heroid);
        // The level the training promises is kept, so it can be compared after finishing.
        int target = t.targetlv;
        // back to the slots; the game's clock (the machine's, offline) moves on ten days; the slot again
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.RunUntilIdle();
        // Moving the recorded start back ten days has the same effect as ten days passing. The
        // string goes through DateTime.Parse and ToString, both in the current culture.
        t.traintime = DateTime.Parse(t.traintime).AddDays(-10).ToString();
        TrainPanel.GetInstance().posList[0].OnClick();
        EngineLoop.RunFor(1);
        Click(TrainDetailPanel.GetInstance().gcom.GetChild("FinishBtn"));
        // Finishing sets the hero's level to the promised target, which must be above the starting
        // level 1.
        Assert.Equal(target, gm.savedata.GetHeroSave(1).lv);
        Assert.True(gm.savedata.GetHeroSave(1).lv > 1);
        Assert.True(TrainHeroPanel.GetInstance().gcom.visible);
    }

    [Fact]
    public void AChapterBoxGivesItsRewardOnce()
    {
        GameManager gm = TestGame.Menu();
        ChapterSave chapter = gm.savedata.mapscenesaves[0].chaptersavelist[0];
        // Every level of the chapter is won with one star, so the chapter's box becomes claimable.
        foreach (LevelSave l in chapter.levelsavelist) gm.savedata.UpdateLevelSave(l.id, 1);
        int coin = gm.savedata.account.coin;
        GetLevelRewardPanel.GetInstance().Refresh(1, chapter);
        EngineLoop.RunUntilIdle();
        Click(GetLevelRewardPanel.GetInstance().gcom.GetChild("BoxBtn"));
        EngineLoop.RunFor(5);
        // This box is worth 500 coins.
        Assert.Equal(coin + 500, gm.savedata.account.coin);
        // A BoxRewardStat of 1 marks the box as taken, which stops the reward from being paid a
        // second time.
        Assert.Equal(1, chapter.crewardstat.BoxRewardStat);
    }

    static void Sweep(GameManager gm)
    {
        // Levels 1 and 2 are both won at three stars before level 2's detail panel is opened with
        // its sweep button.
        gm.savedata.UpdateLevelSave(1, 3);
        gm.savedata.UpdateLevelSave(2, 3);
        ChooseLevelPanel.GetInstance().RefreshWithLevelID(2, true);
        EngineLoop.RunUntilIdle();
        Click((FairyGUI.GObject)typeof(LevelDetailPanel).GetField("MopUpBtn", Any).GetValue(LevelDetailPanel.GetInstance()));
        EngineLoop.RunFor(3);
    }

    [Fact]
    public void TheSweepIsRefusedWithoutAFreeCountOrAPayment()
    {
        GameManager gm = TestGame.Menu();
        // With no free sweeps and no payment made, the sweep must neither spend stamina nor run.
        gm.savedata.SetFreeMopUpCount(0);
        int power = gm.savedata.account.power;
        Sweep(gm);
        Assert.Equal(power, gm.savedata.account.power);
        Assert.True(NoticePanel.GetInstance().gcom.visible);
    }

    [Fact]
    public void AFreeSweepRunsTheLevelFiveTimes()
    {
        GameManager gm = TestGame.Menu();
        gm.savedata.SetFreeMopUpCount(1);
        int coin = gm.savedata.account.coin;
        Sweep(gm);
        // The single free sweep is consumed.
        Assert.Equal(0, gm.savedata.account.freemopupcount);
        // One sweep counts five challenges of level 2 and pays coins for them.
        Assert.Equal(5, gm.savedata.levelsaves.Find(l => l.id == 2).challengeTimes);
        Assert.True(gm.savedata.account.coin > coin);
        Assert.True(MopUpPanel.GetInstance().gcom.visible);
    }

    [Fact]
    public void AnOfferOpensAndSellsAHeroForDiamonds()
    {
        GameManager gm = TestGame.Menu();
        gm.savedata.AddDiamond(200);
        // Three recorded clicks on the send button, plus the 200 diamonds for the price, are what
        // let CheckSend return true and open the offer.
        for (int i = 0; i < 3; i++) gm.savedata.AddClickSendBtnCount();
        int heroes = gm.savedata.herolist.Count;
        Assert.True(gm.CheckSend());
        EngineLoop.RunUntilIdle();
        Assert.True(SendHeroPanel.GetInstance().gcom.visible);
        Click(SendHeroPanel.GetInstance().gcom.GetChild("BuyBtn"));
        // Buying adds exactly one hero.
        Assert.Equal(heroes + 1, gm.savedata.herolist.Count);
    }

    [Fact]
    public void TheEncyclopediaListsTheHeroesOfTheData()
    {
        GameManager gm = TestGame.Menu();
        Click(MainMenu.GetInstance().dicbtn);
        FairyGUI.GComponent list = DicPanel.GetInstance().gcom.GetChild("dicContent").asCom.GetChild("HeroList").asCom.GetChild("HeroList").asCom;
        // The list has one entry per hero in the local data, not only per owned hero.
        Assert.Equal(gm.localdata.herolist.Count, list.numChildren);
        Click(list.GetChildAt(0));
        Assert.True(DicDetailPanel.GetInstance().gcom.visible);
    }

    [Fact]
    public void SettingsAndTheLogOpen()
    {
        GameManager gm = TestGame.Menu();
        // A recorded payment is in the save before the settings open.
        gm.savedata.AddPayCount(1);
        Click(MainMenu.GetInstance().settingbtn);
        Assert.True(SettingPanel.GetInstance().gcom.visible);
        // The log panel is shown by its own call, not through a button.
        LogPanel.GetInstance().Show(true);
        EngineLoop.RunUntilIdle();
        Assert.True(LogPanel.GetInstance().gcom.visible);
    }
}
