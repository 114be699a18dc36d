/*
 * Opens the game on a fresh save folder to get its LocalData, which has read the shipped database.
 * The tests check each list's row count, the references between tables (heroes to skills, levels
 * to monster teams, maps to chapters to levels) and the lookups built on them. Each test opens its
 * own game. The last test also opens hylmdata.db directly with SQLiteDB to read the naming tables.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// LocalData.Init on the shipped Assets/StreamingAssets/hylmdata.db (made from hylmdata.sql) and the lookups the jobs rest on.
public class LocalDataTests
{
    [Fact]
    public void InitFillsEveryList()
    {
        LocalData d = TestGame.Open(TestGame.NewDir()).localdata;
        // The counts are those of the shipped database; a row added to or removed from a table
        // changes the matching number here.
        Assert.Equal(9, d.herolist.Count);
        Assert.Equal(16, d.monsterlist.Count);
        Assert.Equal(9, d.equiplist.Count);
        Assert.Equal(14, d.levels.Count);
        Assert.Single(d.speciallevels);
        Assert.Equal(5, d.chapters.Count);
        Assert.Equal(2, d.mapscenes.Count);
        Assert.Equal(18, d.skilllist.Count);
        Assert.Equal(8, d.monsterteamlist.Count);
        Assert.Equal(17, d.ranks.Count);
        Assert.Equal(99, d.heroupdateinfos.Count);
        Assert.Equal(12, d.ais.Count);

        // Heroes of each quality, equipment of each type and quality, the skills the heroes name.
        foreach (Quality q in new[] { Quality.B, Quality.A, Quality.S })
        {
            // For each of B, A and S there is at least one hero and exactly one equipment of each
            // type, so a lookup by type and quality has a single answer.
            Assert.NotEmpty(d.GetHeroInfoByQuality(q));
            foreach (EquipType t in new[] { EquipType.Arms, EquipType.Armor, EquipType.Ornaments })
                Assert.Single(d.GetEquipInfoListByTypeAndQuality(t, q));
        }
        HeroInfo hero1 = d.GetHeroInfo(1);
        Assert.Equal(Quality.B, hero1.quality);
        Assert.Equal(new List<int> { 101, 201, 202 }, hero1.skilllist);
        Assert.Equal(1f, hero1.speed);
        Assert.Equal(SkillType.ATTACK, d.GetSkillInfo(101).skilltype);
        Assert.Equal(TargetType.ROWALL, d.GetSkillInfo(101).targettype);
        Assert.Equal(AttackType.RECOVER, d.GetSkillInfo(103).attacktype);
        // Every hero's normal attack and its three skills must all be found in the skill table.
        foreach (HeroInfo h in d.herolist)
        {
            Assert.NotNull(d.GetSkillInfo(h.normalattack));
            Assert.Equal(3, h.skilllist.Count);
            h.skilllist.ForEach(s => Assert.NotNull(d.GetSkillInfo(s)));
        }
        Assert.True(d.GetMonsterInfo(5).boss);
        Assert.Empty(d.GetMonsterInfo(1).skilllist);
        Assert.Equal(10, d.GetEquipInfo(1).needpiece);
        Assert.Equal(AdditionType.Life, d.GetEquipInfo(7).GetAdditionInfo().addtype);

        // Every round of every level names a team, every team slot a monster.
        foreach (LevelInfo l in d.levels)
            foreach (int team in l.roundlist)
                if (team > 0)
                    foreach (MonsterIdLv m in d.GetMonsterTeam(team).monsterIdLvList)
                        Assert.True(m.id == 0 || d.GetMonsterInfo(m.id) != null);
        // A slot id of 0 is an empty slot; team 4 fills all 9 slots, and its second slot holds a
        // level 3 monster.
        Assert.Equal(9, d.GetMonsterTeam(4).monsterIdLvList.Count);
        Assert.Equal(3, d.GetMonsterTeam(4).monsterIdLvList[1].lv);
        Assert.Equal(9, d.ais[0].teamlist.Count);
        Assert.Equal(17, d.ais[0].rank);
    }

    [Fact]
    public void MapsChaptersAndLevelsLineUp()
    {
        LocalData d = TestGame.Open(TestGame.NewDir()).localdata;
        ChapterInfo c1 = d.GetChapterInfo(1);
        Assert.Equal(new List<int> { 1, 2, 3, 4 }, c1.LevelIds);
        Assert.DoesNotContain(null, c1.LevelList);
        Assert.Equal(3, c1.rewardlist.Count);
        // rewardlist holds three lists; [1][1] is the second entry of the second list, 20
        // diamonds.
        Assert.Equal(RewardType.Diamond, c1.rewardlist[1][1].type);
        Assert.Equal(20, c1.rewardlist[1][1].count);
        Assert.Equal(13, d.GetMapSceneInfo(2).ChapterList[2].LevelList[0].id); // GameManager.toStrongPanel
        // missioncountlist[0] is what BattleTests compares the small-round count against to expect
        // three stars.
        Assert.Equal(new List<int> { 5, 0 }, d.GetLevelInfo(1).missioncountlist);

        // Returns level, chapter and map ids of the level after the given one: 4 gives level 5,
        // which opens chapter 2 on map 1, and 8 gives 9 in chapter 3 on map 2. The last level, 14,
        // returns itself, and an unknown id returns all zeros.
        Assert.Equal(new[] { 2, 1, 1 }, d.GetNextLevel(1));
        Assert.Equal(new[] { 5, 2, 1 }, d.GetNextLevel(4));
        Assert.Equal(new[] { 9, 3, 2 }, d.GetNextLevel(8));
        Assert.Equal(new[] { 14, 5, 2 }, d.GetNextLevel(14));
        Assert.Equal(new[] { 0, 0, 0 }, d.GetNextLevel(99));
    }

    [Fact]
    public void RewardsComeFromTheRowsRanges()
    {
        LocalData d = TestGame.Open(TestGame.NewDir()).localdata;
        // Rewards are drawn at random within ranges, so level 1 is drawn 30 times to make the
        // single-reward and count checks hold across draws.
        for (int n = 0; n < 30; n++)
        {
            // Level 1: no coin, reward2 "Arms piece, quality B, 1-2" (only equipment 1 fits): one reward, as
            // Guide02 expects (it resumes when the single reward show closes).
            List<Reward> r = d.GetLevelReward(1);
            Assert.Single(r);
            Assert.Equal(RewardType.EquipPiece, r[0].type);
            Assert.Equal(1, r[0].id);
            Assert.InRange(r[0].count, 1, 2);
        }
        List<Reward> l14 = d.GetLevelReward(14);
        // Entries are checked by position: the second is hero 7, the third a count from 30 to 50.
        Assert.Equal(RewardType.Hero, l14[1].type);
        Assert.Equal(7, l14[1].id);
        Assert.InRange(l14[2].count, 30, 50);

        RankInfo rank17 = d.GetRankInfo(17);
        Assert.Equal("王者", rank17.name);
        Assert.Equal(3, rank17.rewardChanceList.Count);
        Assert.Equal(10000, rank17.rewardChanceList[0].maxCount);
        Assert.Single(d.GetRankInfo(1).rewardChanceList);
    }

    [Fact]
    public void TrainingTimesAndPrices()
    {
        LocalData d = TestGame.Open(TestGame.NewDir()).localdata;
        // HeroUpdate row n: Time 2n minutes, QuickPrice n.
        Assert.Equal(6f, d.GetHeroUpdateTime(1, 3));
        // Levels 1 to 100 take rows 1 to 99, 2 + 4 + ... + 198 = 9900; a target level equal to the
        // current one gives 0.
        Assert.Equal(9900f, d.GetHeroUpdateTime(1, 100));
        Assert.Equal(0f, d.GetHeroUpdateTime(5, 5));
        Assert.Equal(3, d.GetTrainPrice(1, 3));
        // From level 1 with 7 minutes, reaching level 3 takes 6, and level 4 would need 6 more, so
        // the result is 3, under the cap of 5.
        Assert.Equal(3, d.GetHeroLvByTime(1, 5, 7f));
    }

    [Fact]
    public void TextsDictionaryDialogAndNames()
    {
        LocalData d = TestGame.Open(TestGame.NewDir()).localdata;
        Assert.Equal("近战", d.GetDicInfoByHeroID(1).attackType);
        Assert.Equal("他要阻止龙之灾难。", d.GetDicInfoByHeroID(8).story3);

        List<DialogInfo> talk = d.GetDialogInfo(1);
        // Dialog 1 has two lines, monster then hero, both before the battle; dialog 2 has none.
        Assert.Equal(2, talk.Count);
        Assert.Equal(RoleType.MONSTER, talk[0].roletype);
        Assert.Equal(RoleType.HERO, talk[1].roletype);
        Assert.All(talk, t => Assert.Equal(DialogStep.BEFOREBATTLE1, t.step));
        Assert.Empty(d.GetDialogInfo(2));

        // The used-tip indexes are cleared first so the five calls start from the full set; five
        // distinct strings show that no tip repeats within those calls.
        LoadingPanel.GetInstance().loadingTipIndex.Clear();
        HashSet<string> tips = new HashSet<string>();
        for (int i = 0; i < 5; i++) tips.Add(d.GetTips());
        Assert.Equal(5, tips.Count);

        // NamePanel's tables, read the way NamePanel.LoadName reads them.
        SQLiteDB db = new SQLiteDB();
        MemoryStream ms = new MemoryStream(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "hylmdata.db")));
        db.OpenStream("stream2", ms);
        SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM WrongName");
        List<string> wrong = new List<string>();
        while (q.Step()) wrong.Add(q.GetString("Name"));
        q.Release();
        q = new SQLiteQuery(db, "SELECT * FROM Name");
        int names = 0;
        while (q.Step())
        {
            // Every Name row must have both parts filled.
            Assert.False(string.IsNullOrEmpty(q.GetString("Name01")) || string.IsNullOrEmpty(q.GetString("Name02")));
            names++;
        }
        q.Release();
        db.Close();
        // GM must be among the forbidden words, and there must be six name rows.
        Assert.Contains("GM", wrong);
        Assert.Equal(6, names);
    }
}
