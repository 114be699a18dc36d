/*
 * Checks SaveData through the calls the game makes on it, on a save folder created fresh for each
 * test. TestGame.Open(dir) starts the game on that folder, and opening the same folder again
 * reloads what was stored. The tests cover a new game's defaults, stamina recovery, and the step
 * counts that rewards give heroes and equipment. They also cover the level frontier, chapter boxes
 * and rank stars, and what survives a restart or a rejected restore. The stamina tick is reached
 * by reflection and invoked directly, so its effect is checked without running frames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using Xunit;

// SaveData (src/SaveData.cs) on the shipped data, through the calls the game makes on it.
public class SaveDataTests
{
    /// <summary>
    /// Lets GetMethod find doPowerRecoverUpdate whatever its access.
    /// </summary>
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

    static void PowerUpdate(GameManager gm)
    {
        typeof(GameManager).GetMethod("doPowerRecoverUpdate", Any).Invoke(gm, null);
    }

    [Fact]
    public void NewGameHasEverythingTheScreensOpen()
    {
        SaveData s = TestGame.Open(TestGame.NewDir()).savedata;
        // A new save has five tutorial flags, a nine-slot team, uid "0", rank 1 and stamina at its
        // cap of 150.
        Assert.Equal(5, s.account.guide.Count);
        Assert.Equal(9, s.account.teamlist.Count);
        Assert.Equal("0", s.account.uid);
        Assert.Equal(1, s.account.rank);
        Assert.Equal(150, s.account.power);
        Assert.Equal(0, int.Parse(s.GetAction("pay")));
        Assert.Equal(0, int.Parse(s.GetAction("clicksendherobtn")));
        Assert.NotNull(s.GetHeroSave(1));
        Assert.True(s.IsOnBattle(1) > 0);
        LocalData d = GameManager.GetInstance().localdata;
        // There is one level save per level and one chapter save per chapter, and each map scene
        // holds its own chapters' saves.
        Assert.Equal(d.levels.Count, s.levelsaves.Count);
        Assert.Equal(d.chapters.Count, s.chaptersaves.Count);
        foreach (MapSceneInfo map in d.mapscenes)
            Assert.Equal(map.ChapterList.Count, s.GetMapSceneSave(map.id).chaptersavelist.Count);
        Assert.Equal(1, s.NewLevelID);
        s.AddPayCount(2);
        Assert.Equal(2, int.Parse(s.GetAction("pay")));
    }

    [Fact]
    public void PowerRecoversEveryFourMinutesAndStopsAtTheCap()
    {
        GameManager gm = TestGame.Open(TestGame.NewDir());
        SaveData s = gm.savedata;
        // Using 50 leaves 100, below the cap, which is what starts recovery timing.
        s.UsePower(50);
        PowerUpdate(gm); // below the cap with no start recorded: the start is set, nothing granted
        Assert.Equal(100, s.account.power);
        Assert.NotEqual(DateTime.MinValue, s.account.powerRecoverBeginTime);

        DateTime begin = TimeUtil.GetNowTime().AddMinutes(-13.5);
        s.account.powerRecoverBeginTime = begin;
        // The recover time moves to the last whole minute counted, begin + 13, not to the last
        // tick at begin + 12.
        PowerUpdate(gm); // 13 whole minutes / 4 = 3 ticks
        Assert.Equal(103, s.account.power);
        Assert.Equal(begin.AddMinutes(13), s.account.powerRecoverTime);

        // 600 minutes would give 150 ticks, far more than needed. Stamina stops at 150 and the
        // start time is cleared to MinValue.
        s.account.powerRecoverBeginTime = s.account.powerRecoverTime = TimeUtil.GetNowTime().AddMinutes(-600);
        PowerUpdate(gm);
        Assert.Equal(150, s.account.power);
        Assert.Equal(DateTime.MinValue, s.account.powerRecoverBeginTime);
        s.BuyPower(30); // bought stamina may pass the cap
        PowerUpdate(gm);
        // 150 + 30 stays at 180: the tick does not cut stamina back to the cap.
        Assert.Equal(180, s.account.power);
    }

    [Fact]
    public void HeroCopiesRaiseStepsUpToFiveAndPiecesCompose()
    {
        GameManager gm = TestGame.Open(TestGame.NewDir());
        SaveData s = gm.savedata;
        // One copy gives step 1. Two more reach step 3, and nine more are capped at step 5.
        gm.ToGetReward(new List<Reward> { new Reward(RewardType.Hero, 2, 1) });
        Assert.Equal(1, s.GetHeroSave(2).step);
        gm.ToGetReward(new List<Reward> { new Reward(RewardType.Hero, 2, 2) });
        Assert.Equal(3, s.GetHeroSave(2).step);
        gm.ToGetReward(new List<Reward> { new Reward(RewardType.Hero, 2, 9) });
        Assert.Equal(5, s.GetHeroSave(2).step);
        for (int i = 0; i < 20; i++) // a hero at step 5 is no longer drawn
            Assert.NotEqual(2, s.PubHeroByQuality(s.GetHeroSave(2).GetInfo().quality)?.id);

        EquipInfo info = gm.localdata.equiplist[0];
        // Twice the pieces an item needs, plus one, compose two items (step 2) and leave one piece
        // over.
        gm.ToGetReward(new List<Reward> { new Reward(RewardType.EquipPiece, info.id, info.needpiece * 2 + 1) });
        Assert.Equal(2, s.GetEquipSave(info.id).step);
        Assert.Equal(1, s.equippiecesaves.Find(p => p.id == info.id).count);
        Assert.Equal(1, s.account.guide[2]); // the first piece sets the equip tutorial pending
    }

    [Fact]
    public void WonLevelsMoveTheFrontierAndFillChapterBoxes()
    {
        SaveData s = TestGame.Open(TestGame.NewDir()).savedata;
        LocalData d = GameManager.GetInstance().localdata;
        ChapterInfo chapter = d.mapscenes[0].ChapterList[0];
        int first = s.NewLevelID;
        // Three stars on the first level move the frontier to its next level.
        s.UpdateLevelSave(first, 3);
        Assert.Equal(d.GetNextLevel(first)[0], s.NewLevelID);
        s.UpdateLevelSave(first, 1); // the best star count stays
        Assert.Equal(3, s.levelsaves[0].star);
        Assert.False(s.HaveChapterBoxReward(chapter.id));
        // Three stars plus one on the chapter's second level make the four that open box 1.
        s.UpdateLevelSave(chapter.LevelList[1].id, 1);
        Assert.True(s.HaveChapterBoxReward(chapter.id)); // 4 stars open box 1
        s.SetChapterBoxStat(chapter.id, 1);
        Assert.False(s.HaveChapterBoxReward(chapter.id));

        // Rank does not drop below 1.
        s.MinusRankStar();
        Assert.Equal(1, s.account.rank);
        // Four stars raise the rank from 1 to 2 and reset the stars to 0.
        for (int i = 0; i < 4; i++) s.AddRankStar();
        Assert.Equal(2, s.account.rank);
        Assert.Equal(0, s.account.rankstar);
        // Losing a star at rank 2 with 0 stars goes back to rank 1 with 3 stars.
        s.MinusRankStar();
        Assert.Equal(1, s.account.rank);
        Assert.Equal(3, s.account.rankstar);
    }

    [Fact]
    public void SaveSurvivesARestartAndBadSavesAreRejected()
    {
        string dir = TestGame.NewDir();
        GameManager gm = TestGame.Open(dir);
        gm.savedata.AddCoin(1234);
        gm.savedata.GetHeroByID(3, 2);
        gm.savedata.UpdateLevelSave(1, 2);
        gm.savedata.SetUID("device-uid");
        gm.savedata.AddTrainSave(1);
        gm.savedata.SetTrainHero(1, 3, 5, 1);
        // The full serialized save is kept to compare after the reload and to restore from later.
        string all = gm.savedata.GetAllSaveData();

        // Reopening the same folder reloads the save, and it serializes to the identical string.
        SaveData s = TestGame.Open(dir).savedata;
        Assert.Equal(1234, s.account.coin);
        Assert.Equal(2, s.GetHeroSave(3).step);
        Assert.Equal(2, s.NewLevelID);
        Assert.Equal("device-uid", s.account.uid);
        Assert.True(s.IsOnTrain(3));
        Assert.Equal(all, s.GetAllSaveData());

        // Documents with a non-object Account, no Account, or an Account that is a list are all
        // rejected, and the coins stay untouched.
        Assert.False(s.RestoreSave(JsonMapper.ToObject("{\"Account\":\"not json\",\"Hero\":[]}")));
        Assert.False(s.RestoreSave(JsonMapper.ToObject("{\"Hero\":[]}")));
        Assert.False(s.RestoreSave(JsonMapper.ToObject("{\"Account\":[]}")));
        Assert.Equal(1234, s.account.coin);

        JsonData doc = JsonMapper.ToObject(all);
        // GetSaveFromNet builds a separate SaveData from the document; s itself is then changed
        // and restored from that same document.
        SaveData other = s.GetSaveFromNet(doc);
        Assert.Equal(1234, other.account.coin);
        s.AddCoin(-1000);
        Assert.True(s.RestoreSave(doc));
        Assert.Equal(1234, s.account.coin);
        Assert.Equal("device-uid", s.account.uid);

        // newGame is an Inspector value Awake reads before a test could set it: its save is made as Awake makes it.
        SaveData fresh = new SaveData();
        // Init(true) is the newGame path, so this save starts with no coins even though the folder
        // already holds 1234.
        fresh.Init(true);
        Assert.Equal(0, fresh.account.coin); // newGame starts over
    }
}
