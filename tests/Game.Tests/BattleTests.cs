using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Battles (src/BattleManager.cs) through the game's own code on the shipped data, placeholder units and views.
[Collection("engine")]
public class BattleTests
{
    static string Root([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

    // A GameManager without Awake holding the shipped data and a new save (guides done); with ui, the
    // scene objects a battle uses (camera, UIManager, AudioManager) as the player makes them.
    static GameManager Start(bool ui)
    {
        string dir = Path.Combine(Path.GetTempPath(), "battle-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        EngineLoop.Reset();
        EngineLoop.ProjectRoot = Root();
        EngineLoop.PersistentDataPath = dir;
        typeof(BattleManager).GetField("_instance", Any).SetValue(null, null);
        GameManager gm = (GameManager)RuntimeHelpers.GetUninitializedObject(typeof(GameManager));
        gm.MaxPower = 150;
        gm.HeroMaxLevel = 100;
        gm.powerOnce = 5;
        gm.skiploading = true;
        typeof(GameManager).GetField("_instance", Any).SetValue(null, gm);
        gm.localdata = new LocalData();
        gm.localdata.Init("hylmdata.db");
        gm.savedata = new SaveData();
        gm.savedata.Init(true);
        for (int i = 0; i < gm.savedata.account.guide.Count; i++)
            gm.savedata.account.guide[i] = 9;
        if (ui)
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            GameObject audio = new GameObject("AudioManager");
            audio.AddComponent<AudioSource>();
            audio.AddComponent<AudioManager>();
            new GameObject("UIManager").AddComponent<UIManager>();
        }
        return gm;
    }

    // The player's team: hero id -> level, in team slots 1.. in order.
    static void Team(GameManager gm, params (int id, int lv)[] heroes)
    {
        SaveData s = gm.savedata;
        for (int i = 0; i < 9; i++) s.account.teamlist[i] = 0;
        for (int i = 0; i < heroes.Length; i++)
        {
            s.GetHeroByID(heroes[i].id, 1);
            s.UpToLvHeroSave(heroes[i].id, heroes[i].lv);
            s.account.teamlist[i] = heroes[i].id;
        }
    }

    static void RunUntil(Func<bool> done, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds && !done(); t += 1) EngineLoop.RunFor(1);
        Assert.True(done(), "timed out; " + string.Join("\n", EngineLoop.Errors));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void StrongTeamWinsAStoryLevel()
    {
        GameManager gm = Start(true);
        Team(gm, (1, 60), (4, 60), (6, 60), (8, 60));
        int coin = gm.savedata.account.coin;
        LevelInfo level = gm.localdata.GetLevelInfo(2);
        BattleManager bm = BattleManager.GetInstance();
        bm.StartBattle(level);
        RunUntil(() => BattleWinPanel.GetInstance().transform != null, 600);

        Assert.Equal(2, bm.round);//两波都打完
        Assert.True(bm.smallround >= 2);
        Assert.Equal(0, bm.deadcount);
        Assert.Equal(BackMainType.LEVELWIN, gm.backtype);
        LevelSave save = gm.savedata.levelsaves.Find(l => l.id == 2);
        Assert.Equal(bm.smallround <= level.missioncountlist[0] ? 3 : 2, save.star);
        Assert.Equal(3, gm.savedata.NewLevelID);
        Assert.True(gm.savedata.account.coin >= coin + 110);

        bm.EndBattle();
        Assert.Empty(bm.herolist);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, bm.currentlevel.id);
    }

    [Fact]
    public void WeakTeamLosesAStoryLevel()
    {
        GameManager gm = Start(true);
        Team(gm, (1, 1));
        BattleManager bm = BattleManager.GetInstance();
        bm.StartBattle(gm.localdata.GetLevelInfo(13));
        RunUntil(() => BattleLosePanel.GetInstance().transform != null, 600);

        Assert.Equal(1, bm.round);
        Assert.Equal(1, bm.deadcount);
        Assert.Equal(BackMainType.LEVELLOSE, gm.backtype);
        Assert.Equal(0, gm.savedata.levelsaves.Find(l => l.id == 13).star);
        Assert.Equal(1, gm.savedata.NewLevelID);
    }

    // AI heroes: their stats come from the HeroSave, so no owned hero is needed.
    static Hero Unit(BattleManager bm, int id, int si, bool playerside, float speed)
    {
        Hero h = bm.CreateHero(id, si, RoleType.AI, new HeroSave { id = id, lv = 1, step = 1 });
        if (playerside) h.type = RoleType.HERO;
        h.attribute.speed = speed;
        if (playerside) bm.herolist.Add(h); else bm.monsterlist.Add(h);
        return h;
    }

    [Fact]
    public void TurnsGoByFinalSpeed()
    {
        Start(false);
        BattleManager bm = BattleManager.GetInstance();
        Hero slow = Unit(bm, 4, 1, true, 0.8f);
        Hero fast = Unit(bm, 6, 2, true, 1.4f);
        Hero enemy = Unit(bm, 2, 1, false, 1.2f);
        Hero boosted = Unit(bm, 3, 2, false, 0.9f);
        boosted.attribute.speedPer = 100;//1.8
        Hero tie = Unit(bm, 1, 3, false, 0.8f);
        enemy.attribute.hp = 0;//阵亡的不出手

        Assert.Equal(new Role[] { boosted, fast, slow, tie }, bm.MakeActionQueue().ToArray());
    }

    [Fact]
    public void AttacksTakeTheNearestRowFrontFirst()
    {
        GameManager gm = Start(false);
        BattleManager bm = BattleManager.GetInstance();
        Hero attacker = Unit(bm, 1, 2, true, 1);//第二行
        Hero top = Unit(bm, 2, 1, false, 1);//前排 第一行
        Hero midBack = Unit(bm, 3, 8, false, 1);//后排 第二行
        Hero midFront = Unit(bm, 4, 5, false, 1);//中排 第二行
        Hero bottom = Unit(bm, 5, 3, false, 1);//前排 第三行
        bm.currentrole = attacker;
        SkillInfo single = gm.localdata.GetSkillInfo(1);
        SkillInfo row = gm.localdata.GetSkillInfo(101);

        Assert.Equal(new Role[] { midFront }, bm.GetAttackTarget(RoleType.HERO, single).ToArray());
        Assert.Equal(new Role[] { midFront, midBack }, bm.GetAttackTarget(RoleType.HERO, row).ToArray());
        midFront.attribute.hp = 0;
        midBack.attribute.hp = 0;
        // Own row empty: the nearer rows, the upper one first.
        Assert.Equal(new Role[] { top }, bm.GetAttackTarget(RoleType.HERO, single).ToArray());
        // The other side attacks the player's side.
        Assert.Equal(new Role[] { attacker }, bm.GetAttackTarget(RoleType.AI, single).ToArray());
        // Heals go to the hurt of one's own side.
        SkillInfo heal = gm.localdata.GetSkillInfo(103);
        Assert.Empty(bm.GetAttackTarget(RoleType.HERO, heal));
        attacker.attribute.hp = 1;
        Assert.Equal(new Role[] { attacker }, bm.GetAttackTarget(RoleType.HERO, heal).ToArray());
    }

    [Fact]
    public void AWaveEndsWhenItsMonstersAreDown()
    {
        GameManager gm = Start(true);
        Team(gm, (1, 60), (8, 60));
        BattleManager bm = BattleManager.GetInstance();
        bm.StartBattle(gm.localdata.GetLevelInfo(3));//两波: 2只 3只
        RunUntil(() => bm.round == 1 && bm.smallround == 1, 60);
        Assert.Equal(2, bm.monsterlist.Count);
        foreach (Role m in bm.monsterlist) m.attribute.hp = 0;
        RunUntil(() => bm.round == 2, 60);
        Assert.Equal(3, bm.monsterlist.Count);
        Assert.All(bm.monsterlist, m => Assert.True(m.attribute.hp > 0));
        Assert.Equal(2, bm.herolist.Count);
        Assert.True(BattleWinPanel.GetInstance().transform == null);
    }

    [Fact]
    public void ArenaOpponentAndRankStars()
    {
        GameManager gm = Start(false);
        SaveData s = gm.savedata;
        // The opponent is an AI team of the player's rank, or of the nearest rank.
        Assert.Equal(4, ChooseEnemyPanel.PickEnemy(4).rank);
        Assert.Contains(ChooseEnemyPanel.PickEnemy(6).rank, new[] { 5, 7 });
        Assert.Equal(1, ChooseEnemyPanel.PickEnemy(1).rank);
        // A win adds a star; the fourth is a rank-up with no stars; a loss at no stars drops a rank.
        s.account.rank = 5;
        s.account.rankstar = 3;
        s.AddRankStar();
        Assert.Equal((6, 0), (s.account.rank, s.account.rankstar));
        s.MinusRankStar();
        Assert.Equal((5, 3), (s.account.rank, s.account.rankstar));
        s.MinusRankStar();
        Assert.Equal((5, 2), (s.account.rank, s.account.rankstar));
    }
}
