using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

/// <summary>
/// Runs every battle: story levels (team against the level's monster waves), arena fights against
/// an AI team, and the units of the guide battle. It loads the battle scene, places the units,
/// orders the turns by final speed in small rounds, waits for each action to end, moves to the
/// next wave and shows the result panels. It outlives the battle scene: the result panels read
/// currentlevel and battletype after it has ended.
/// </summary>
public class BattleManager
{
    private static BattleManager _instance;

    public static BattleManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattleManager();
        }
        return _instance;
    }

    public const string SceneName = "battle";
    // Arena fights end in a loss when the time runs out.
    public const int AITimeLimit = 180;

    public BattleType battletype = BattleType.STORY;
    public BattleProgress battleprogress = BattleProgress.LOADING;
    public LevelInfo currentlevel;
    public AiInfo currentai;
    public int smallround;//小回合
    public int round;//波次 1-3
    public int deadcount;//阵亡战娘数
    public bool SlowlyAction;//boss死亡慢动作中
    public bool battleover = true;
    public int speedindex;//0 正常 1 加速
    // Stand positions, index = standindex - 1: 1-3 front, 4-6 middle, 7-9 back column; index mod 3
    // is the row. Heroes stand on the left, their front column nearest the centre; monsters mirror
    // them on the right.
    public List<Vector3> heroposlist = new List<Vector3>();
    public List<Vector3> monsterposlist = new List<Vector3>();
    public List<Hero> herolist = new List<Hero>();//我方 含阵亡
    public List<Role> monsterlist = new List<Role>();//敌方 当前波次或AI队伍
    public Queue<Role> actionqueue = new Queue<Role>();
    public Role currentrole;
    public Color bgcolor = Color.white;

    private bool actiondone;
    private bool dimmed;
    private MonoComponent mono;
    private Coroutine fightCor;
    private Coroutine timerCor;
    private GameObject background;
    private List<GameObject> fxlist = new List<GameObject>();

    public BattleManager()
    {
        for (int i = 0; i < 9; i++)
        {
            int col = i / 3;
            int row = i % 3;
            heroposlist.Add(new Vector3(-2f - col * 1.8f, -row));
            monsterposlist.Add(new Vector3(2f + col * 1.8f, -row));
        }
    }

    private MonoComponent Mono()
    {
        if (mono == null)
        {
            GameObject go = new GameObject("BattleManager");
            mono = go.AddComponent<MonoComponent>();
        }
        return mono;
    }

    #region 开始
    public void StartBattle(LevelInfo level)
    {
        currentlevel = level;
        currentai = null;
        battletype = BattleType.STORY;
        StartBattle();
    }

    public void StartBattle(AiInfo ai)
    {
        currentai = ai;
        battletype = BattleType.AI;
        StartBattle();
    }

    /// <summary>
    /// Starts the current battle (again): loads the battle scene and places the units there.
    /// </summary>
    public void StartBattle()
    {
        if (battletype == BattleType.AI)
        {
            GameManager.GetInstance().savedata.IsAIBattling(true, false);
        }
        battleprogress = BattleProgress.LOADING;
        battleover = false;
        smallround = 0;
        round = 0;
        deadcount = 0;
        SlowlyAction = false;
        Time.timeScale = 1;
        LoadingPanel.GetInstance().LoadScene(SceneName, OnSceneLoaded);
    }

    private void OnSceneLoaded()
    {
        string bg = battletype == BattleType.AI ? "hylm/scene/pvp" : "hylm/scene/scene0" + currentlevel.scene;
        background = Instantiate(Resources.Load(bg)) as GameObject;
        bgcolor = Color.white;

        BattlePanel.GetInstance().Show(true);
        BattlePanel.GetInstance().RefreshBattleMode(battletype == BattleType.AI ? BattleType.AI : BattleType.LEVEL);
        BattlePanel.GetInstance().RefreshSpeedBtn(speedindex);
        if (battletype == BattleType.AI)
        {
            BattlePanel.GetInstance().RefreshAI(currentai);
            BattlePanel.GetInstance().RefreshTime(AITimeLimit);
            BattlePanel.GetInstance().ShowTimeOver(false);
        }

        herolist.Clear();
        monsterlist.Clear();
        List<int> teamlist = GameManager.GetInstance().savedata.account.teamlist;
        for (int i = 0; i < teamlist.Count && i < 9; i++)
        {
            if (teamlist[i] > 0)
            {
                Hero h = CreateHero(teamlist[i], i + 1, RoleType.HERO, null);
                h.EnterScene();
                herolist.Add(h);
            }
        }
        if (battletype == BattleType.AI)
        {
            for (int i = 0; i < currentai.teamlist.Count && i < 9; i++)
            {
                if (currentai.teamlist[i].id > 0)
                {
                    Hero h = CreateHero(currentai.teamlist[i].id, i + 1, RoleType.AI, currentai.teamlist[i]);
                    h.EnterScene();
                    monsterlist.Add(h);
                }
            }
            AudioManager.GetInstance().ChangeBGM("10_dungeon_bgm_loop");
        }
        else
        {
            SpawnWave(1);
            AudioManager.GetInstance().ChangeBGM("10_dungeon_bgm_loop");
        }
        ApplySpeed();
        BattlePanel.GetInstance().RefreshActionList(MakeActionQueue());

        // The level-1 guide explains the action bar first and starts the fight itself; the speed
        // lesson (guide[4]) comes before the first other story fight; then the level's talk.
        if (battletype == BattleType.STORY && currentlevel.id == 1 && Guide02.GetInstance().transform != null && !Guide02.GetInstance().guideOver)
        {
            Guide02.GetInstance().GoOnGuide();
        }
        else if (battletype == BattleType.STORY && GameManager.GetInstance().savedata.account.guide[4] == 0)
        {
            UnlockSpeedPanel.GetInstance().Show(true);
        }
        else if (battletype != BattleType.STORY || !DialogPanel.GetInstance().CheckTalk(DialogStep.BEFOREBATTLE1, StartMove))
        {
            StartMove();
        }
    }

    private GameObject Spawn(string path, Vector3 pos)
    {
        GameObject go = Instantiate(Resources.Load(path) as GameObject);
        go.SetActive(true);
        go.transform.position = pos;
        SkeletonAnimation ske = go.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        if (ske.state.GetCurrent(0) == null)
        {
            ske.state.SetAnimation(0, "idle", true);
        }
        return go;
    }

    /// <summary>
    /// A hero of the player's team (type HERO, stats from the save) or of an AI team (type AI,
    /// stats from its HeroSave), standing on its side at standindex si.
    /// </summary>
    public Hero CreateHero(int id, int si, RoleType type, HeroSave save)
    {
        GameObject go = Spawn("hylm/hero0" + id, type == RoleType.HERO ? heroposlist[si - 1] : monsterposlist[si - 1]);
        Hero h = go.GetComponent<Hero>();
        if (h == null)
        {
            h = go.AddComponent<Hero>();
        }
        h.type = type;
        h.attribute = new Attribute();
        h.Init(id, si);
        if (save != null)
        {
            h.LoadAIAttribute(save);
        }
        h.attribute.ResetSkillPer(0, 0, 0, 0);
        return h;
    }

    public Monster CreateMonster(int id, int lv, int step, int si)
    {
        GameObject go = Spawn("hylm/monster0" + id, monsterposlist[si - 1]);
        Monster m = go.GetComponent<Monster>();
        if (m == null)
        {
            m = go.AddComponent<Monster>();
        }
        m.type = RoleType.MONSTER;
        m.attribute = new Attribute();
        m.Init(id, si);
        m.LoadAIAttribute(lv, step);
        m.attribute.ResetSkillPer(0, 0, 0, 0);
        return m;
    }

    /// <summary>
    /// Places wave r (1-based) of the current level; false when the level has no such wave.
    /// </summary>
    public bool SpawnWave(int r)
    {
        if (currentlevel == null || r > currentlevel.roundlist.Count || currentlevel.roundlist[r - 1] <= 0)
        {
            return false;
        }
        MonsterTeamInfo team = GameManager.GetInstance().localdata.GetMonsterTeam(currentlevel.roundlist[r - 1]);
        if (team == null)
        {
            return false;
        }
        round = r;
        monsterlist.Clear();
        for (int i = 0; i < team.monsterIdLvList.Count && i < 9; i++)
        {
            MonsterIdLv m = team.monsterIdLvList[i];
            if (m.id > 0)
            {
                Monster monster = CreateMonster(m.id, m.lv, m.step, i + 1);
                monster.EnterScene(r);
                monsterlist.Add(monster);
            }
        }
        BattlePanel.GetInstance().SetRound(r);
        return true;
    }

    /// <summary>
    /// Starts the fight once the lessons and the talk before it are over.
    /// </summary>
    public void StartMove()
    {
        if (battleprogress == BattleProgress.BATTLE || battleover)
        {
            return;
        }
        battleprogress = BattleProgress.BATTLE;
        fightCor = Mono().StartCoroutine(Fight());
        if (battletype == BattleType.AI)
        {
            timerCor = Mono().StartCoroutine(AITimer());
        }
    }
    #endregion

    #region 回合
    public static bool IsAlive(Role r)
    {
        return r != null && r.attribute != null && r.attribute.hp > 0;
    }

    private List<Role> AllRoles()
    {
        List<Role> list = new List<Role>();
        for (int i = 0; i < herolist.Count; i++)
        {
            list.Add(herolist[i]);
        }
        list.AddRange(monsterlist);
        return list;
    }

    private List<Role> AliveRoles()
    {
        List<Role> list = AllRoles();
        list.RemoveAll(r => !IsAlive(r));
        return list;
    }

    private bool HasAlive(List<Role> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (IsAlive(list[i]))
            {
                return true;
            }
        }
        return false;
    }

    private bool HeroesAlive()
    {
        for (int i = 0; i < herolist.Count; i++)
        {
            if (IsAlive(herolist[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Turn order of a small round: the living units by final speed, fastest first; on equal speed
    /// the player's side first, then by stand index.
    /// </summary>
    public Queue<Role> MakeActionQueue()
    {
        List<Role> list = AliveRoles();
        list.Sort((a, b) =>
        {
            int c = b.attribute.GetFinalSpeed().CompareTo(a.attribute.GetFinalSpeed());
            if (c != 0) return c;
            c = (a.type == RoleType.HERO ? 0 : 1).CompareTo(b.type == RoleType.HERO ? 0 : 1);
            if (c != 0) return c;
            return a.standindex.CompareTo(b.standindex);
        });
        return new Queue<Role>(list);
    }

    private void RefreshActionBar()
    {
        Queue<Role> q = new Queue<Role>();
        if (IsAlive(currentrole))
        {
            q.Enqueue(currentrole);
        }
        foreach (Role r in actionqueue)
        {
            q.Enqueue(r);
        }
        BattlePanel.GetInstance().RefreshActionList(q);
    }

    private IEnumerator WaitArrive()
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();
            bool arrived = true;
            List<Role> list = AliveRoles();
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].ismovetoTarget)
                {
                    arrived = false;
                }
            }
            if (arrived)
            {
                break;
            }
        }
        List<Role> alive = AliveRoles();
        for (int i = 0; i < alive.Count; i++)
        {
            if (alive[i].hpslider != null)
            {
                alive[i].hpslider.visible = true;
            }
        }
    }

    private int CountRoundStartSkills(Role r)
    {
        int n = 0;
        for (int i = 0; i < r.attribute.skilllist.Count; i++)
        {
            switch (r.attribute.skilllist[i].skilltype)
            {
                case SkillType.RoundStartAttUp:
                case SkillType.RoundStartDefUp:
                case SkillType.RoundStartRecoverHp:
                    n++;
                    break;
            }
        }
        return n;
    }

    /// <summary>
    /// Every unit casts its n-th round-start skill together; the next one starts when all are over.
    /// </summary>
    private IEnumerator RoundStartSkills()
    {
        for (int n = 1; ; n++)
        {
            bool any = false;
            List<Role> list = AliveRoles();
            for (int i = 0; i < list.Count; i++)
            {
                if (CountRoundStartSkills(list[i]) >= n)
                {
                    any = true;
                    currentrole = list[i];
                    if (list[i] is Hero)
                    {
                        ((Hero)list[i]).CheckRoundStartSkill(n);
                    }
                    else
                    {
                        ((Monster)list[i]).CheckRoundStartSkill(n);
                    }
                }
            }
            if (!any)
            {
                yield break;
            }
            while (true)
            {
                yield return null;
                bool over = true;
                List<Role> alive = AliveRoles();
                for (int i = 0; i < alive.Count; i++)
                {
                    if (!alive[i].actionOver)
                    {
                        over = false;
                    }
                }
                if (over)
                {
                    break;
                }
            }
        }
    }

    private IEnumerator Fight()
    {
        while (true)
        {
            yield return WaitArrive();
            smallround++;
            BattlePanel.GetInstance().SetSmallRound(smallround);
            List<Role> alive = AliveRoles();
            for (int i = 0; i < alive.Count; i++)
            {
                alive[i].NewRound();
                alive[i].CheckShield();
            }
            yield return RoundStartSkills();
            actionqueue = MakeActionQueue();
            while (actionqueue.Count > 0)
            {
                Role r = actionqueue.Dequeue();
                if (!IsAlive(r))
                {
                    continue;
                }
                currentrole = r;
                RefreshActionBar();
                actiondone = false;
                if (r is Hero)
                {
                    ((Hero)r).CheckStartRound();
                }
                else
                {
                    ((Monster)r).CheckStartRound();
                }
                while (!actiondone)
                {
                    yield return null;
                }
                RestoreColor();
                yield return new WaitForSeconds(0.3f);
                if (battleover)
                {
                    yield break;
                }
                if (!HeroesAlive())
                {
                    Lose();
                    yield break;
                }
                if (!HasAlive(monsterlist))
                {
                    // Wave over: the survivors wait for the dead to fall, then the next wave walks
                    // in and a new small round begins.
                    yield return new WaitForSeconds(1f);
                    if (battletype == BattleType.AI || !SpawnWave(round + 1))
                    {
                        Win();
                        yield break;
                    }
                    actionqueue.Clear();
                    BattlePanel.GetInstance().RefreshActionList(MakeActionQueue());
                    break;
                }
            }
        }
    }

    private IEnumerator AITimer()
    {
        int time = AITimeLimit;
        while (time > 0 && !battleover)
        {
            BattlePanel.GetInstance().RefreshTime(time);
            yield return new WaitForSeconds(1);
            time--;
        }
        if (!battleover)
        {
            BattlePanel.GetInstance().RefreshTime(0);
            BattlePanel.GetInstance().ShowTimeOver(true);
            Lose();
        }
    }

    public void AttackOver(Role r)
    {
        actiondone = true;
    }

    public bool CheckAgain()
    {
        return !battleover && HeroesAlive() && HasAlive(monsterlist);
    }

    public void AgainOver()
    {
        RestoreColor();
        RefreshActionBar();
    }

    public void ResetHitCount()
    {
        List<Role> list = AllRoles();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].hitcount = 0;
            }
        }
    }

    public void CheckAllRelive(List<Role> list)
    {
        List<Role> copy = new List<Role>(list);
        for (int i = 0; i < copy.Count; i++)
        {
            if (copy[i] != null)
            {
                copy[i].CheckRelive();
            }
        }
    }

    public void HeroDead(Hero h)
    {
        if (h.type == RoleType.HERO)
        {
            deadcount++;
        }
        RefreshActionBar();
    }

    public void MonsterDead(Monster m)
    {
        RefreshActionBar();
    }
    #endregion

    #region 目标
    /// <summary>
    /// Targets of a skill used by a unit of the given side. Round-start buffs, heals and shields go
    /// to the own side, weakest first (heals only to the hurt, shields only to the unshielded);
    /// attacks go to the other side in the order of ChooseByRow. A row-wide skill (ROWALL) takes
    /// the whole row of the first of them, any other the first targetcount. A fresh list each call.
    /// </summary>
    public List<Role> GetAttackTarget(RoleType attackerType, SkillInfo skill)
    {
        List<Role> own = new List<Role>();
        List<Role> other = new List<Role>();
        List<Role> alive = AliveRoles();
        for (int i = 0; i < alive.Count; i++)
        {
            if ((alive[i].type == RoleType.HERO) == (attackerType == RoleType.HERO))
            {
                own.Add(alive[i]);
            }
            else
            {
                other.Add(alive[i]);
            }
        }
        List<Role> order;
        bool buff = skill.skilltype == SkillType.RoundStartAttUp || skill.skilltype == SkillType.RoundStartDefUp || skill.skilltype == SkillType.RoundStartRecoverHp;
        if (buff || skill.attacktype == AttackType.RECOVER || skill.attacktype == AttackType.SHIELD)
        {
            order = new List<Role>();
            for (int i = 0; i < own.Count; i++)
            {
                if (!buff && skill.attacktype == AttackType.RECOVER && own[i].attribute.hp >= own[i].attribute.maxhp) continue;
                if (!buff && skill.attacktype == AttackType.SHIELD && own[i].shield) continue;
                order.Add(own[i]);
            }
            order.Sort((a, b) =>
            {
                int c = a.attribute.GetHpPercent().CompareTo(b.attribute.GetHpPercent());
                return c != 0 ? c : a.standindex.CompareTo(b.standindex);
            });
        }
        else
        {
            order = ChooseByRow(other, IsAlive(currentrole) ? currentrole.positionR : BattleRow.FIRST);
        }
        List<Role> result = new List<Role>();
        if (order.Count == 0)
        {
            return result;
        }
        int count = skill.targetcount > 0 ? skill.targetcount : 1;
        for (int i = 0; i < order.Count; i++)
        {
            if (skill.targettype == TargetType.ROWALL ? order[i].positionR == order[0].positionR : result.Count < count)
            {
                result.Add(order[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Orders the enemies as an attacker in the given row reaches them: its own row first, then the
    /// nearer rows (the upper one first on a tie); within a row the front column first.
    /// </summary>
    public static List<Role> ChooseByRow(List<Role> enemies, BattleRow row)
    {
        List<Role> list = new List<Role>(enemies);
        list.Sort((a, b) =>
        {
            int da = Mathf.Abs((int)a.positionR - (int)row);
            int db = Mathf.Abs((int)b.positionR - (int)row);
            if (da != db) return da.CompareTo(db);
            if (a.positionR != b.positionR) return ((int)a.positionR).CompareTo((int)b.positionR);
            return a.standindex.CompareTo(b.standindex);
        });
        return list;
    }
    #endregion

    #region 结束
    public bool CheckAIBattleEnd()
    {
        return battleover || !HeroesAlive() || !HasAlive(monsterlist);
    }

    public void GiveUpFight()
    {
        if (battleover)
        {
            return;
        }
        Lose();
    }

    private void StopFight()
    {
        battleover = true;
        if (fightCor != null)
        {
            Mono().StopCoroutine(fightCor);
            fightCor = null;
        }
        if (timerCor != null)
        {
            Mono().StopCoroutine(timerCor);
            timerCor = null;
        }
    }

    private void Win()
    {
        StopFight();
        Mono().StartCoroutine(ShowResult(true));
    }

    private void Lose()
    {
        StopFight();
        Mono().StartCoroutine(ShowResult(false));
    }

    private IEnumerator ShowResult(bool win)
    {
        RestoreColor();
        List<Role> alive = AliveRoles();
        for (int i = 0; i < alive.Count; i++)
        {
            if ((alive[i].type == RoleType.HERO) == win)
            {
                alive[i].Win();
            }
        }
        yield return new WaitForSeconds(2f);
        if (battletype == BattleType.AI)
        {
            if (win)
            {
                GameManager.GetInstance().backtype = BackMainType.AIWIN;
                AIWinPanel.GetInstance().Show(true);
            }
            else
            {
                AILosePanel.GetInstance().Show(true);
            }
        }
        else if (battletype == BattleType.STORY)
        {
            if (win)
            {
                List<Reward> rewardlist = GameManager.GetInstance().localdata.GetLevelReward(currentlevel.id);
                List<RewardProcess> prolist = GameManager.GetInstance().ToGetReward(rewardlist, true);
                GameManager.GetInstance().backtype = BackMainType.LEVELWIN;
                BattleWinPanel.GetInstance().Refresh(smallround, deadcount, prolist, rewardlist);
            }
            else
            {
                BattleLosePanel.GetInstance().Show(true);
            }
        }
    }

    /// <summary>
    /// Clears the battle: units, effects, the battle panel and the speed. currentlevel and
    /// battletype stay for the panels that follow; they unload the scene.
    /// </summary>
    public void EndBattle()
    {
        StopFight();
        List<Role> list = AllRoles();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].Dispose();
            }
        }
        herolist.Clear();
        monsterlist.Clear();
        actionqueue.Clear();
        currentrole = null;
        for (int i = 0; i < fxlist.Count; i++)
        {
            if (fxlist[i] != null)
            {
                Destroy(fxlist[i]);
            }
        }
        fxlist.Clear();
        if (background != null)
        {
            Destroy(background);
            background = null;
        }
        if (BattlePanel.GetInstance().transform != null)
        {
            BattlePanel.GetInstance().Show(false);
        }
        SlowlyAction = false;
        Time.timeScale = 1;
        battleprogress = BattleProgress.LOADING;
    }

    /// <summary>
    /// Leaving the guide battle: the scene goes and the saved guide step decides what opens.
    /// </summary>
    public void SheepUnloadScene()
    {
        if (GuideBattlePanel.GetInstance().transform != null)
        {
            GuideBattlePanel.GetInstance().Show(false);
        }
        if (LoadingPanel.GetInstance().loadname != string.Empty)
        {
            LoadingPanel.GetInstance().UnloadScene(() => { GameManager.GetInstance().CheckGuide(); });
        }
        else
        {
            GameManager.GetInstance().CheckGuide();
        }
    }

    /// <summary>
    /// The hero of the player's team with the most damage dealt (heals count a third).
    /// </summary>
    public HeroInfo GetMVP()
    {
        Hero best = null;
        for (int i = 0; i < herolist.Count; i++)
        {
            if ((object)best == null || herolist[i].attribute.dps > best.attribute.dps)
            {
                best = herolist[i];
            }
        }
        return (object)best == null ? null : best.info;
    }
    #endregion

    #region 速度 表现
    private void ApplySpeed()
    {
        Time.timeScale = speedindex > 0 ? 2 : 1;
    }

    /// <summary>
    /// Switches between normal and double speed (BattlePanel lets only paying players here).
    /// </summary>
    public void ChangeSpeed()
    {
        speedindex = speedindex > 0 ? 0 : 1;
        if (!SlowlyAction)
        {
            ApplySpeed();
        }
        BattlePanel.GetInstance().RefreshSpeedBtn(speedindex);
    }

    /// <summary>
    /// A boss falls in slow motion; pausing is refused meanwhile.
    /// </summary>
    public void Slow()
    {
        SlowlyAction = true;
        Mono().StartCoroutine(SlowAct());
    }

    private IEnumerator SlowAct()
    {
        Time.timeScale = 0.2f;
        yield return new WaitForSeconds(0.3f);
        SlowlyAction = false;
        ApplySpeed();
    }

    public void ChangeBGColor(Color c)
    {
        bgcolor = c;
        if (background != null)
        {
            MaterialPropertyBlock mpb = new MaterialPropertyBlock();
            mpb.SetColor("_Color", c);
            MeshRenderer[] rs = background.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < rs.Length; i++)
            {
                rs[i].SetPropertyBlock(mpb);
            }
        }
    }

    /// <summary>
    /// While a skill is shown only its user and targets keep their colour; the others are dimmed.
    /// </summary>
    public void ChangeSkeletonColor(Role attacker, List<Role> targets)
    {
        dimmed = true;
        List<Role> alive = AliveRoles();
        for (int i = 0; i < alive.Count; i++)
        {
            bool lit = alive[i] == attacker || targets.Contains(alive[i]);
            alive[i].changeMatColor(lit ? Color.white : new Color(0x50 / 255f, 0x50 / 255f, 0x50 / 255f));
        }
    }

    private void RestoreColor()
    {
        if (!dimmed)
        {
            return;
        }
        dimmed = false;
        ChangeBGColor(Color.white);
        List<Role> alive = AliveRoles();
        for (int i = 0; i < alive.Count; i++)
        {
            alive[i].changeMatColor(Color.white);
        }
        if (battletype != BattleType.GUIDE && BattlePanel.GetInstance().transform != null)
        {
            BattlePanel.GetInstance().SkillMode(false);
        }
    }

    public GameObject InitFx(string name, Vector3 pos, int sortingOrder)
    {
        return InitFx(Resources.Load("hylm/fx/" + name) as GameObject, pos, sortingOrder);
    }

    public GameObject InitFx(GameObject fx, Vector3 pos, int sortingOrder)
    {
        GameObject o = Instantiate(fx);
        o.SetActive(true);
        o.transform.position = pos;
        Renderer[] rs = o.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rs.Length; i++)
        {
            rs[i].sortingOrder = sortingOrder;
        }
        fxlist.Add(o);
        return o;
    }

    private GComponent InitFloat(string pkg, string name, float life)
    {
        GComponent com = UIPackage.CreateObject(pkg, name).asCom;
        GRoot.inst.AddChild(com);
        Transition t = com.GetTransition("t0");
        if (t != null)
        {
            t.Play();
        }
        com.displayObject.gameObject.AddComponent<WaitDispose>().StartDispose(com, life);
        return com;
    }

    /// <summary>
    /// Damage number over a unit; controller c1: 0 normal, 1 critical, 2 shielded, 3 poison.
    /// </summary>
    public void InitDamge(int dmg, Vector3 pos, DamageType dt)
    {
        GComponent com = InitFloat("battle", "damage", 1f);
        com.text = dmg.ToString();
        int page = 0;
        switch (dt)
        {
            case DamageType.CRITAL: page = 1; break;
            case DamageType.SHIELD: page = 2; break;
            case DamageType.POISON: page = 3; break;
        }
        com.GetController("c1").selectedIndex = page;
        com.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint(pos + Vector3.up);
    }

    public void InitRecover(int value, Vector3 pos)
    {
        GComponent com = InitFloat("battle", "recover", 1f);
        com.text = "+" + value;
        com.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint(pos + Vector3.up);
    }

    /// <summary>
    /// Buff sign over a unit; the caller places it and picks controller c1 (0 attack up, 1 defence
    /// up, 2 extra attack).
    /// </summary>
    public GComponent InitBuffAdd(Role r)
    {
        return InitFloat("battle", "buffAdd", 1.5f);
    }

    /// <summary>
    /// A speech bubble; it disposes itself after two seconds (an attack waits for it).
    /// </summary>
    public GComponent InitTalk01(string s)
    {
        GComponent com = InitFloat("Lib", "talk01", 2f);
        com.text = s;
        return com;
    }
    #endregion
}
