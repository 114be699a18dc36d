using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Battles (src/BattleManager.cs) through the game's own code on the shipped data, placeholder units and views:
// the game started as the player starts it, offline, on a temp save with the tutorial done, driven with keys.
[Collection("engine")]
public class BattleTests
{
    // The main menu, with the player's team: hero id -> level, in team slots 1.. in order.
    static GameManager Menu(params (int id, int lv)[] team)
    {
        return TestGame.Menu(s =>
        {
            for (int i = 0; i < 9; i++) s.account.teamlist[i] = 0;
            for (int i = 0; i < team.Length; i++)
            {
                s.GetHeroByID(team[i].id, 1);
                s.UpToLvHeroSave(team[i].id, team[i].lv);
                s.account.teamlist[i] = team[i].id;
            }
        });
    }

    // A key press as the player makes it; panels take keys a moment after they open.
    static void Key(KeyCode k, float wait = 1)
    {
        EngineLoop.PressKey(k);
        EngineLoop.RunUntilIdle();
        EngineLoop.RunFor(wait);
    }

    static void RunUntil(Func<bool> done, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds && !done(); t += 1) EngineLoop.RunFor(1);
        Assert.True(done(), "timed out; " + State() + string.Join("\n", EngineLoop.Errors));
        Assert.Empty(EngineLoop.Errors);
    }

    static string State()
    {
        BattleManager bm = BattleManager.GetInstance();
        string st = $"prog={bm.battleprogress} over={bm.battleover} round={bm.round} sr={bm.smallround} cur={bm.currentrole?.name}";
        foreach (Role r in bm.herolist.Cast<Role>().Concat(bm.monsterlist))
            st += $"\n {r.name} si={r.standindex} hp={r.attribute?.hp} arrived={r.ismovetoTarget} over={r.actionOver} anim={(r.skeleton == null ? "" : r.skeleton.AnimationName)} pos={(r ? r.transform.position.ToString() : "destroyed")}";
        return st + "\n";
    }

    // Main menu -> battle -> chapter 1 -> the frontier level -> Fight, through the talk before it.
    static void FightFrontierLevel()
    {
        Key(KeyCode.Return);
        Key(KeyCode.Return);
        Key(KeyCode.Return);
        Key(KeyCode.Return);
        while (DialogPanel.GetInstance().IsShow()) Key(KeyCode.Return);
        Assert.Equal(BattleProgress.BATTLE, BattleManager.GetInstance().battleprogress);
    }

    static bool Shown(GPanelBase p) { return p.transform != null && p.IsShow(); }

    [Fact]
    public void StrongTeamWinsAStoryLevel()
    {
        GameManager gm = Menu((1, 60), (4, 60), (6, 60), (8, 60));
        FightFrontierLevel();
        BattleManager bm = BattleManager.GetInstance();
        Assert.Equal(1, bm.currentlevel.id);
        RunUntil(() => Shown(BattleWinPanel.GetInstance()), 120);

        Assert.Equal(0, bm.deadcount);
        Assert.Equal(BackMainType.LEVELWIN, gm.backtype);
        Assert.Equal(bm.smallround <= bm.currentlevel.missioncountlist[0] ? 3 : 2, gm.savedata.levelsaves.Find(l => l.id == 1).star);
        Assert.Equal(2, gm.savedata.NewLevelID);
        Assert.Contains(gm.savedata.equippiecesaves, p => p.count > 0);//关卡奖励: 武器碎片
        Assert.Contains("{\"ID\":1,\"star\":" + gm.savedata.levelsaves.Find(l => l.id == 1).star, PlayerPrefs.GetString("savedata_Level"));

        Key(KeyCode.Return, 2);//宝箱
        Key(KeyCode.Return, 2);//奖励
        Key(KeyCode.Return, 3);//下一步 回到关卡
        Assert.True(Shown(LevelDetailPanel.GetInstance()));
        Assert.Empty(bm.herolist);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void WeakTeamLosesAStoryLevel()
    {
        GameManager gm = Menu((1, 1));
        for (int l = 1; l <= 3; l++) gm.savedata.UpdateLevelSave(l, 1);
        FightFrontierLevel();//1-4 哥布林营地
        BattleManager bm = BattleManager.GetInstance();
        RunUntil(() => Shown(BattleLosePanel.GetInstance()), 300);

        Assert.Equal(1, bm.deadcount);
        Assert.Equal(BackMainType.LEVELLOSE, gm.backtype);
        Assert.Equal(0, gm.savedata.levelsaves.Find(l => l.id == 4).star);
        Assert.Equal(4, gm.savedata.NewLevelID);
        Key(KeyCode.DownArrow);//返回
        Key(KeyCode.Return, 3);
        // Back at the main menu; before level 24 a lost level offers the send panel (GameManager.CheckSend).
        Assert.True(Shown(MainMenu.GetInstance()) && Shown(SendPanel.GetInstance()));
        Assert.Empty(EngineLoop.Errors);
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
        Menu();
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
        GameManager gm = Menu();
        BattleManager bm = BattleManager.GetInstance();
        Hero attacker = Unit(bm, 1, 2, true, 1);//第二行
        Hero top = Unit(bm, 2, 1, false, 1);//前排 第一行
        Hero midBack = Unit(bm, 3, 8, false, 1);//后排 第二行
        Hero midFront = Unit(bm, 4, 5, false, 1);//中排 第二行
        Unit(bm, 5, 3, false, 1);//前排 第三行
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
        GameManager gm = Menu((1, 60), (8, 60));
        BattleManager bm = BattleManager.GetInstance();
        bm.StartBattle(gm.localdata.GetLevelInfo(3));//两波: 2只 3只
        RunUntil(() => bm.round == 1 && bm.smallround == 1, 60);
        Assert.Equal(2, bm.monsterlist.Count);
        foreach (Role m in bm.monsterlist) m.attribute.hp = 0;
        RunUntil(() => bm.round == 2, 60);
        Assert.Equal(3, bm.monsterlist.Count);
        Assert.All(bm.monsterlist, m => Assert.True(m.attribute.hp > 0));
        Assert.Equal(2, bm.herolist.Count);
        Assert.False(Shown(BattleWinPanel.GetInstance()));
    }

    [Fact]
    public void AnArenaWinAddsARankStar()
    {
        GameManager gm = Menu((1, 60), (4, 60), (6, 60), (8, 60));
        SaveData s = gm.savedata;
        // The opponent is an AI team of the player's rank, or of the nearest rank.
        Assert.Equal(4, ChooseEnemyPanel.PickEnemy(4).rank);
        Assert.Contains(ChooseEnemyPanel.PickEnemy(6).rank, new[] { 5, 7 });
        // Main menu -> Arena -> Fight: the search, the opponent, the fight.
        Key(KeyCode.UpArrow, 0);
        Key(KeyCode.UpArrow, 0);
        Key(KeyCode.LeftArrow);
        Key(KeyCode.Return);
        Key(KeyCode.Return);
        RunUntil(() => Shown(AIWinPanel.GetInstance()), 120);
        Assert.Equal(BattleType.AI, BattleManager.GetInstance().battletype);
        Assert.Equal((1, 1), (s.account.rank, s.account.rankstar));
        Assert.Contains("\"Rank\":\"1,1\"", PlayerPrefs.GetString("savedata_Account"));
        Key(KeyCode.Return, 2);
        Key(KeyCode.Return, 3);
        Assert.True(Shown(ArenaPanel.GetInstance()));
        Assert.Empty(EngineLoop.Errors);
        // A fourth star is a rank-up with no stars; a loss at no stars drops a rank.
        s.account.rank = 5;
        s.account.rankstar = 3;
        s.AddRankStar();
        Assert.Equal((6, 0), (s.account.rank, s.account.rankstar));
        s.MinusRankStar();
        Assert.Equal((5, 3), (s.account.rank, s.account.rankstar));
    }
}
