/*
 * Runs an enemy unit on top of Role, following Hero's flow with monster data. Init loads
 * MonsterInfo, and LoadAIAttribute fills stats from a level and step. Start builds either a fixed
 * boss bar with a separate buff panel or a floating bar, then subscribes to Spine events.
 * StartRound picks the normal or power skill and its animation from MonsterInfo, and Spine events
 * then call Attack. LoseHp handles damage, a revive roll and reporting death to BattleManager.
 * Bosses also change the music, shake the camera on power hits and slow the battle when they die.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;
using FairyGUI;
public class Monster : Role
{
    public MonsterInfo info;
    /// <summary>
    /// Found only for bosses and used only by the boss camera shake in HandleEvent.
    /// </summary>
    GameObject MainCamera;
    /// <summary>
    /// Boss-only buff panel, added inside the boss bar and moved each FixedUpdate to follow the
    /// unit.
    /// </summary>
    GComponent buffboss;
    public Monster()
    {

    }

    public override void Start()
    {
        base.Start();
        type = RoleType.MONSTER;
        // Bosses get a fixed bar centred horizontally at 1/7.5 of the root height from the top,
        // registered as BattlePanel.bossHp, with their own sp effect and the boss music.
        if (info.boss)
        {
            MainCamera = GameObject.Find("Main Camera").gameObject;
            hpslider = UIPackage.CreateObject("battle", "hpBoss").asProgress;
            hpslider.SetPosition(GRoot.inst.width / 2f, GRoot.inst.height / 7.5f, 0f);
            if (BattlePanel.GetInstance().transform)
            {
                BattlePanel.GetInstance().gcom.AddChild(hpslider);
            }
            else
            {
                GRoot.inst.AddChild(hpslider);
            }
            hpslider.visible = false;
            attribute.boss = true;
            BattlePanel.GetInstance().bossHp = hpslider;

            spslider = hpslider.GetChild("sp").asProgress;
            GameObject bossspfx = GameObject.Instantiate(Resources.Load("hylm/fx/sp_fireBoss") as GameObject);
            GoWrapper bossspfxwrapper = new GoWrapper(bossspfx);
            spslider.GetChild("fx").asGraph.SetNativeObject(bossspfxwrapper);

            AudioManager.GetInstance().ChangeBGM("11_dungeon_boss_bgm_loop");

            // Boss buff slots live in a separate "buffBoss" component added to the bar; its "buff"
            // group children become bufflist entries and start hidden.
            buffboss = UIPackage.CreateObject("battle", "buffBoss").asCom;
            hpslider.AddChild(buffboss);
            GGroup bossgroup = buffboss.GetChild("buff").asGroup;
            for (int i = 0, count = buffboss.numChildren; i < count; ++i)
            {
                var child = buffboss.GetChildAt(i);
                if (child.group == bossgroup)
                {
                    bufflist.Add(child.asCom);
                    child.visible = false;
                }
            }
        }
        else
        {
            // Ordinary monsters add their bar straight to the root, not to the battle panel as
            // Hero does.
            hpslider = UIPackage.CreateObject("battle", "hp01").asProgress;
            FairyGUI.GRoot.inst.AddChild(hpslider);
            hpslider.visible = false;

            // Only monsters with an ATTACK-type skill get the sp effect and addspspeed 1.7; the
            // others switch controller c1 to state 1.
            if (GetSkillAttack() != null)
            {
                spslider = hpslider.GetChild("sp").asProgress;
                GameObject spfx = GameObject.Instantiate(Resources.Load("hylm/fx/sp_fire") as GameObject);
                GoWrapper spfxwrapper = new GoWrapper(spfx);
                spslider.GetChild("fx").asGraph.SetNativeObject(spfxwrapper);
                attribute.addspspeed = 1.7f;
            }
            else
            {
                hpslider.GetController("c1").SetSelectedIndex(1);
            }



            GGroup group = hpslider.GetChild("buff").asGroup;
            for (int i = 0, count = hpslider.numChildren; i < count; ++i)
            {
                var child = hpslider.GetChildAt(i);
                if (child.group == group)
                {
                    bufflist.Add(child.asCom);
                    child.visible = false;
                }
            }
        }

        sizeOffset = info.sizeoffset;

        //三幕打法
        skeleton.state.Event += HandleEvent;

        //初始sp
        if (attribute.startSp)
        {
            // With startSp the monster starts at 100 sp, so it can use its power skill on its
            // first StartRound if it has one.
            attribute.sp = 100;
        }

        RefreshSlider(true);
    }
    /// <summary>
    /// Follows the same '#' and column rules as Hero's handler, with more event names: attack4 to
    /// attack7 and "buff" hit all current targets, and attack5_1 to attack5_3 pick a column.
    /// </summary>
    void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.name[e.Data.name.Length - 1] == '#')
            currentskillCanDead = false;
        else
            currentskillCanDead = true;
        switch (e.Data.name)
        {
            case "attack1":
            case "attack1#":
            case "attack2":
            case "attack2#":
            case "attack3":
            case "attack3#":
            case "attack4":
            case "attack5":
            case "attack6":
            case "attack7":
            case "buff":
                Attack();
                // A boss's non-normal hit shakes the main camera for 1 second with strength (0.3,
                // 0.1, 0.05), vibrato 15 and linear ease; MainCamera is only set for bosses, which
                // matches the info.boss check.
                if (info.boss && !normalattack)
                {
                    MainCamera.transform.DOShakePosition(1f, new Vector3(0.3f, 0.1f, 0.05f), 15).SetEase(Ease.Linear).OnComplete(() => { });
                }
                break;
            case "attack1_1":
            case "attack2_1":
            case "attack5_1":
                Attack(BattleColumn.FRONT);
                break;
            case "attack1_2":
            case "attack2_2":
            case "attack5_2":
                Attack(BattleColumn.MIDDLE);
                break;
            case "attack1_3":
            case "attack2_3":
            case "attack5_3":
                Attack(BattleColumn.BACK);
                break;
            case "dead":
                if (relive)
                    skeleton.timeScale = 0f;
                else
                    Destroy(gameObject);
                break;
        }
    }
    /// <summary>
    /// Unlike Hero.Init, stats are not filled here; LoadAIAttribute fills them from info with a
    /// level and step.
    /// </summary>
    public override void Init(int id, int standindex)
    {
        base.Init(id, standindex);
        info = GameManager.GetInstance().localdata.GetMonsterInfo(id);
    }

    public void LoadAIAttribute(int lv, int step)
    {
        attribute.Init(info, lv, step);
    }

    //更新位置
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (hpslider != null && hpslider.displayObject.gameObject)
        {
            // A normal bar follows the unit's "hp" child each step; a boss bar stays where Start
            // placed it, and only the buff panel follows.
            if (!info.boss)
            {
                hpslider.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint(transform.Find("hp").position);
            }else
            {
                buffboss.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint(transform.Find("hp").position);//标签跟随
            }
        }
    }

    /// <summary>
    /// Same flow as Hero.LoseHp: hits are ignored during a revive or the death animation, realdmg
    /// is hp before minus hp after, and at hp &lt;= 0 a revive is rolled while relivecount is 0.
    /// </summary>
    public override losehpReturn LoseHp(float att,bool crital, int critalDmgup, int finalDmgup, string hitfx, bool ispoison, bool nodef, bool candead)
    {
        losehpReturn loseback = new losehpReturn();
        if (relive)
            return loseback;
        if (skeleton.state.GetCurrent(0).animation.name == "dead")
        {
            return loseback;
        }
        int hp = attribute.hp;

        base.LoseHp(att, crital, critalDmgup, finalDmgup, hitfx, ispoison, nodef, candead);
        loseback.realdmg = hp - attribute.hp;

        if (attribute.hp <= 0)
        {
            relive = false;
            if (attribute.relivecount == 0)
                relive = UnityEngine.Random.Range(0, 100) < attribute.relivePer;

            if (relive == false)
            {
                if (hpslider != null && candead)
                {
                    hpslider.Dispose();
                    // A dead boss's bar is disposed and BattlePanel.bossHp is cleared, so the
                    // panel no longer points at the disposed bar.
                    if (info.boss)
                    {
                        BattlePanel.GetInstance().bossHp = null;
                    }
                }
                if (candead)
                {
                    // Unlike Hero, there is no deadNotDestroy path, and MonsterDead is called
                    // right after the death animation starts. A boss then plays its cry and calls
                    // Slow; other monsters play deadsound unless it is "0".
                    SetAniamtion("dead", true, false);
                    BattleManager.GetInstance().MonsterDead(this);
                    if (info.boss)
                    {
                        AudioManager.GetInstance().PlaySound("boss_cry_boar");
                        BattleManager.GetInstance().Slow();
                    }
                    else if (info.deadsound != "0")
                    {
                        AudioManager.GetInstance().PlayMonsterSound(info.deadsound);
                    }
                    
                    loseback.dead = true;
                    return loseback;
                }
                else
                {
                    // A hit that cannot kill plays hurt then idle, leaving hp at or below 0 and
                    // dead false.
                    SetAniamtion("hurt", true, false);
                    AddAniamtion("idle", getAnimationLength("hurt"));
                    return loseback;
                }
            }
            else
            {
                // Revive: play the death animation, hide the bar and refill hp to maxhp; while
                // relive is set, later hits are ignored.
                SetAniamtion("dead", true, false);
                hpslider.visible = false;
                attribute.hp = attribute.maxhp;
                return loseback;
            }
        }
        return loseback;
    }

    /// <summary>
    /// Sets speed 1.3, doubled to 2.6 after the first round, and moves the unit right by 3. Stand
    /// indices 1, 4 and 7 move 0.5 further, and 2, 5 and 8 move 1 further, so index 7 ends at x +
    /// 3.5.
    /// </summary>
    public void EnterScene(int round)
    {
        speed = 1.3f;
        if (round > 1)
            speed *= 2;
        transform.position = new Vector3(transform.position.x + 3, transform.position.y);
        if (standindex == 1 || standindex == 4 || standindex == 7)
        {
            transform.position = new Vector3(transform.position.x + 0.5f, transform.position.y);
        }
        if (standindex == 2 || standindex == 5 || standindex == 8)
        {
            transform.position = new Vector3(transform.position.x + 1f, transform.position.y);
        }
    }

    public override void Win()
    {
        base.Win();
        // Bosses show no win talk; other monsters get a random line for their type.
        if (!info.boss)
            talkCom = BattleManager.GetInstance().InitTalk01(GameManager.GetInstance().RandomWinTalk(type));
    }

    //开始毒状态
    public void CheckStartRound()
    {
        // Same poison rule as Hero: a poisoned turn uses one round, runs BePoisoned and destroys
        // the effect when the count reaches 0; only an unpoisoned turn resets againcount and
        // attacks.
        if (poisonround > 0)
        {
            poisonround--;
            StartCoroutine(BePoisoned());
            if (poisonround == 0)
            {
                GameObject.Destroy(poison);
            }
        }
        else
        {
            againcount = 0;
            StartRound();
        }
    }
    /// <summary>
    /// Chooses the skill as Hero does: the power skill at sp &gt;= 100 when an ATTACK-type skill
    /// exists, and a RECOVER or SHIELD power skill only when it has a target. Animations come from
    /// MonsterInfo, where "0" means none is set.
    /// </summary>
    public override void StartRound()
    {
        //是否开启大招
        SkillInfo attackskill = GameManager.GetInstance().localdata.GetSkillInfo(info.normalattack);
        SkillInfo monsterpowerskill = GetSkillAttack();
        string attackanim = "attack1";

        normalattack = true;
        bool canpowerskill = false; 
        if(attribute.sp>=100)
            canpowerskill = true;

        if (canpowerskill && monsterpowerskill != null)
        {
            if (monsterpowerskill.attacktype == AttackType.RECOVER || monsterpowerskill.attacktype == AttackType.SHIELD)
            {
                if (BattleManager.GetInstance().GetAttackTarget(type, monsterpowerskill).Count > 0)
                {
                    normalattack = false;
                }
            }
            else
            {
                normalattack = false;
            }

        }
        else
        {
            normalattack = true;
        }

            if (normalattack)
            {
                currentskill = attackskill;
                targetlist = BattleManager.GetInstance().GetAttackTarget(type, currentskill);//需在此及时更新一次目标
                // Normal attacks use info.attackanim, or attack1 when it is "0".
                if (info.attackanim != "0")
                {
                    attackanim = info.attackanim;
                }
                else
                {
                    attackanim = "attack1";
                }
            }
            else
            {
                currentskill = monsterpowerskill;
                targetlist = BattleManager.GetInstance().GetAttackTarget(type, currentskill);//需在此及时更新一次目标

                // Power skills use info.skillanim; when it is "0", bosses fall back to attack2 and
                // other monsters to attack1.
                if (info.boss)
                {//boss默认大招动作2
                    if (info.skillanim != "0")
                    {
                        attackanim = info.skillanim;
                    }
                    else
                    {
                        attackanim = "attack2";
                    }
                }
                else
                {//小怪大招用自己的动作
                    if (info.skillanim != "0")
                    {
                        attackanim = info.skillanim;
                    }
                    else
                    {
                        attackanim = "attack1";
                    }
                }

                //开始技能后集中
                BattleManager.GetInstance().ChangeBGColor(new Color(0x50 / 255f, 0x50 / 255f, 0x50 / 255f));
                // As in Hero, the background is dimmed to grey and the caster and its targets are
                // tinted.
                BattleManager.GetInstance().ChangeSkeletonColor(this, targetlist);


                // In guide battles only the guide panel banner is refreshed and SkillMode is not
                // entered; elsewhere skill mode starts and the banner is shown, always marked as
                // not a hero.
                if (BattleManager.GetInstance().battletype == BattleType.GUIDE)
                {
                    GuideBattlePanel.GetInstance().skillpanel.Refresh(info.icon, false, currentskill.name);
                }
                else
                {


                    BattlePanel.GetInstance().SkillMode(true);
                    BattlePanel.GetInstance().skillpanel.Refresh(info.icon, false, currentskill.name);
                }

                bool nextfree = false;
                // As in Hero, sp survives the cast when the 0–99 roll is below freeskillPer;
                // otherwise it resets to 0.
                if (UnityEngine.Random.Range(0, 100) < attribute.freeskillPer)
                {
                    nextfree = true;
                }
                if (!nextfree)
                {
                    attribute.sp = 0;//归零
                }
            }
        // Move speed scales with info.movespeed, e.g. movespeed 0.5 gives 5; with no targets the
        // turn ends after base.StartRound.
        speed = 10f*info.movespeed;
        base.StartRound();
        if (targetlist.Count == 0)
        {
            return;
        }
        // Stops all coroutines, then starts attackLogic with the skill's standpostype and a
        // callback. The callback plays the one-shot sound unless it is "0", then the chosen
        // animation, then idle after it.
        StopAllCoroutines();
        StartCoroutine(attackLogic(() =>
        {
            if (currentskill.soundonce != "0")
            {
                AudioManager.GetInstance().PlaySound(currentskill.soundonce);
            }
            SetAniamtion(attackanim, true, false);
            AddAniamtion("idle", getAnimationLength(attackanim));
        }, currentskill.standpostype));
    }

    /// <summary>
    /// Starts the count-th round-start skill, counted from 1 over RoundStartAttUp, RoundStartDefUp
    /// and RoundStartRecoverHp entries in skilllist order, as Hero does; count 1 picks the first
    /// such entry.
    /// </summary>
    public void CheckRoundStartSkill(int count)
    {
        int order = 0;
        for (int i = 0; i < attribute.skilllist.Count; i++)
        {
            switch (attribute.skilllist[i].skilltype)
            {
                case SkillType.RoundStartAttUp:
                case SkillType.RoundStartDefUp:
                case SkillType.RoundStartRecoverHp:
                    order++;
                    if (order == count)
                    {
                        currentskill = attribute.skilllist[i];
                        string attackanim = "buff";
                        // Uses the "buff" animation when the skeleton has one, else attack1
                        // without a warning; HandleEvent treats "buff" events as hits on all
                        // current targets.
                        if (skeleton.skeleton.data.FindAnimation("buff") == null)
                        {
                            attackanim = "attack1";
                        }
                        targetlist = BattleManager.GetInstance().GetAttackTarget(type, currentskill);//需在此及时更新一次目标

                        // With no target, break only leaves the switch; order is already past
                        // count for later entries, so nothing starts.
                        if (targetlist.Count == 0)
                        {
                            break;
                        }
                        // Setting normalattack true keeps a boss's round-start skill from
                        // triggering the camera shake in HandleEvent.
                        normalattack = true;

                        // The skill is cast in place (DONTMOVE); the callback stops all
                        // coroutines, plays the animation and starts waitActionOver.
                        StartCoroutine(attackLogic(() =>
                        {
                            if (currentskill.soundonce != "0")
                            {
                                AudioManager.GetInstance().PlaySound(currentskill.soundonce);
                            }

                            StopAllCoroutines();

                            SetAniamtion(attackanim, true, false);
                            AddAniamtion("idle", getAnimationLength(attackanim));
                            StartCoroutine(waitActionOver());
                        }, StandPosType.DONTMOVE));
                        return;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the first ATTACK-type skill in info.skilllist, or null; Start uses the result to
    /// choose the bar's sp setup, and StartRound uses it to decide whether a power skill is
    /// possible.
    /// </summary>
    private SkillInfo GetSkillAttack()
    {
        for (int i = 0; i < info.skilllist.Count; i++)
        {
            SkillInfo skillinfo = GameManager.GetInstance().localdata.GetSkillInfo(info.skilllist[i]);
            if (skillinfo.skilltype == SkillType.ATTACK)
            {
                return skillinfo;
            }
        }

        return null;
    }
}
