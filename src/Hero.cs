/*
 * Runs a hero unit in battle on top of Role, on either side depending on type. Init loads its
 * HeroInfo and stats. Start builds the floating hp/sp bar and subscribes to Spine animation
 * events, and FixedUpdate keeps that bar over the unit. Each turn, CheckStartRound either spends a
 * poison round or calls StartRound, which picks the normal or power skill, fills currentskill and
 * targetlist, and starts attackLogic with an animation. The Spine events fired by that animation
 * then call Attack while currentskill and currentskillCanDead hold the values set here. LoseHp
 * applies damage, rolls a revive and reports death to BattleManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;
using FairyGUI;
public class Hero : Role
{
    /// <summary>
    /// Static hero data looked up by id in Init; StartRound reads its normalattack, skilllist,
    /// quality and icon, so Init must run before a round starts.
    /// </summary>
    public HeroInfo info;

    public Hero()
    {
    }

    public override void Start()
    {
        base.Start();
        // The bar comes from the FairyGUI package "battle"; it goes under the battle panel's
        // component when BattlePanel's transform exists, otherwise straight onto the root, and
        // starts hidden.
        hpslider = UIPackage.CreateObject("battle", "hp01").asProgress;
        if(BattlePanel.GetInstance().transform)
        {
            BattlePanel.GetInstance().gcom.AddChild(hpslider);
        }
        else
        {
            GRoot.inst.AddChild(hpslider);
        }
        hpslider.visible = false;

        spslider = hpslider.GetChild("sp").asProgress;
        // The sp fire effect is a Unity prefab, so it is wrapped in a GoWrapper to be drawn inside
        // the sp bar's "fx" graph.
        GameObject spfx = GameObject.Instantiate(Resources.Load("hylm/fx/sp_fire") as GameObject);
        GoWrapper spfxwrapper = new GoWrapper(spfx);
        spslider.GetChild("fx").asGraph.SetNativeObject(spfxwrapper);

        // Heroes always select controller state 0 here, while Monster switches to state 1 when it
        // has no power skill.
        hpslider.GetController("c1").SetSelectedIndex(0);

        // Every child of the bar that belongs to the "buff" group becomes a buff slot in bufflist
        // and is hidden until used.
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

        //三幕打法
        skeleton.state.Event += HandleEvent;

        //初始sp
        if (attribute.startSp)
        {
            // With startSp the unit begins at 100 sp, which passes the sp >= 100 check in
            // StartRound, so its first turn can already use the power skill.
            attribute.sp = 100;
        }

        if(BattleManager.GetInstance().battletype == BattleType.AI)
        {
            // In AI battles both hp and maxhp become three times maxhp, e.g. maxhp 500 gives hp =
            // maxhp = 1500, set before the bar is first drawn.
            attribute.hp = attribute.maxhp = attribute.maxhp * 3;
        }
        RefreshSlider(true);
    }
    /// <summary>
    /// A Spine event name ending in '#' marks the coming hit as one that must not kill
    /// (currentskillCanDead false); every other event sets the flag back to true, so it always
    /// follows the latest event.
    /// </summary>
    void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if(e.Data.name[e.Data.name.Length-1]=='#')
            currentskillCanDead = false;
        else
            currentskillCanDead = true;
        // Plain attackN events hit all current targets; names ending in _1, _2 or _3 limit the hit
        // to the front, middle or back column; "test" and unknown names only update the flag.
        switch (e.Data.name)
        {
            case "test":
                break;
            case "attack1":
            case "attack1#":
            case "attack2":
            case "attack2#":
            case "attack3":
            case "attack3#":
                Attack();
                break;
            case "attack1_1":
            case "attack2_1":
                Attack(BattleColumn.FRONT);
                break;
            case "attack1_2":
            case "attack2_2":
                Attack(BattleColumn.MIDDLE);
                break;
            case "attack1_3":
            case "attack2_3":
                Attack(BattleColumn.BACK);
                break;
            // When the death animation reaches its "dead" event, a reviving unit is frozen with
            // time scale 0 instead of being destroyed.
            case "dead":
                if (relive)
                    skeleton.timeScale = 0f;
                else
                    Destroy(gameObject);
                break;
        }
    }
    /// <summary>
    /// Stats are filled from HeroInfo only for HERO-type units outside guide battles; otherwise
    /// attribute is not filled here, and LoadAIAttribute can fill it from a HeroSave.
    /// </summary>
    public override void Init(int id,int standindex)
    {
        base.Init(id,standindex);
        info = GameManager.GetInstance().localdata.GetHeroInfo(id);
        if (type == RoleType.HERO && BattleManager.GetInstance().battletype != BattleType.GUIDE)
        { 
            attribute.Init(info);
        }
    }

    public void LoadAIAttribute(HeroSave save)
    {
        attribute.Init(save);
    }

    //更新位置
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        // Each physics step moves the bar's display object to the UI point matching this unit's
        // child transform named "hp"; the check skips this when the display object's GameObject no
        // longer exists.
        if (hpslider != null&& hpslider.displayObject.gameObject)
        {
           hpslider.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint(transform.Find("hp").position);
        }
    }

    /// <summary>
    /// A unit waiting to revive, or whose track-0 animation is "dead", takes no damage and gets a
    /// default result. realdmg is hp before the base call minus hp after, e.g. 120 before and 80
    /// after gives 40.
    /// </summary>
    public override losehpReturn LoseHp(float att,bool crital,int critalDmgup, int finalDmgup, string hitfx,bool ispoison,bool nodef,bool candead)
    {
        losehpReturn loseback = new losehpReturn();
        if (relive)
            return loseback;
        if (skeleton.state.GetCurrent(0).animation.name == "dead")
        {
            return loseback;
        }
        int hp = attribute.hp;
        base.LoseHp(att, crital, critalDmgup,finalDmgup, hitfx, ispoison, nodef, candead);
        loseback.realdmg = hp - attribute.hp;

        if (attribute.hp <= 0)
        {
            relive = false;
            // The revive roll happens only while relivecount is 0; Random.Range(0, 100) yields 0
            // to 99, so relivePer 25 revives on 25 of the 100 values and relivePer 0 never does.
            if (attribute.relivecount == 0)
                relive = UnityEngine.Random.Range(0, 100) < attribute.relivePer;

            if (relive == false)
            {
                // The bar is disposed only when the unit really dies; a hit with candead false
                // keeps it.
                if (hpslider != null && candead)
                {
                    hpslider.Dispose();
                }
                if (candead)
                {
                    SetAniamtion("dead", true, false);
                    // With deadNotDestroy the death animation is advanced 0.4 s and frozen, and
                    // BattleManager.HeroDead is not called; otherwise the manager is told at once.
                    if (deadNotDestroy)
                    {
                        skeleton.Update(0.4f);
                        skeleton.state.TimeScale = 0f;
                    }
                    else
                    {
                        BattleManager.GetInstance().HeroDead(this);
                    }
                    loseback.dead = true;
                    return loseback;
                }
                else
                {
                    // Lethal damage from a hit that cannot kill plays hurt and returns to idle
                    // after the hurt length; hp stays at or below 0 and dead stays false.
                    SetAniamtion("hurt", true, false);
                    AddAniamtion("idle",getAnimationLength("hurt"));
                    return loseback;
                }
            }
            else
            {
                // Revive: play the death animation, hide the bar and refill hp to maxhp; relive
                // stays true, so LoseHp ignores further hits while it is set.
                SetAniamtion("dead", true, false);
                hpslider.visible = false;
                attribute.hp = attribute.maxhp;
                return loseback;
            }
        }
        return loseback;
    }

    /// <summary>
    /// Moves the unit back from its stand position and sets speed 4. HERO type moves 8 left and
    /// others 8 right; stand indices 1, 4 and 7 move 1 further, and 2, 5 and 8 move 2 further. For
    /// example, a HERO at index 5 ends at x - 10.
    /// </summary>
    public void EnterScene()
    {
        speed = 4f;
        if (type == RoleType.HERO)
        {
            transform.position = new Vector3(transform.position.x - 8, transform.position.y);
            if (standindex == 1 || standindex == 4 || standindex == 7)
            {
                transform.position = new Vector3(transform.position.x - 1, transform.position.y);
            }
            if (standindex == 2 || standindex == 5 || standindex == 8)
            {
                transform.position = new Vector3(transform.position.x - 2, transform.position.y);
            }
        }
        else
        {
            transform.position = new Vector3(transform.position.x + 8, transform.position.y);

            if (standindex == 1 || standindex == 4 || standindex == 7)
            {
                transform.position = new Vector3(transform.position.x + 1, transform.position.y);
            }
            if (standindex == 2 || standindex == 5 || standindex == 8)
            {
                transform.position = new Vector3(transform.position.x + 2, transform.position.y);
            }
        }
    }

    public override void Win()
    {
        base.Win();
        // After the base win handling, a talk bubble with a random win line for this unit's type
        // is kept in talkCom.
        talkCom = BattleManager.GetInstance().InitTalk01(GameManager.GetInstance().RandomWinTalk(type));
    }

    //开始毒状态
    public void CheckStartRound()
    {
        // A poisoned unit spends its turn on poison: each call uses one round and runs BePoisoned,
        // and the poison object is destroyed when the count reaches 0. For example, poisonround 2
        // gives two poison turns, and the unit attacks on the third call. Only an unpoisoned turn
        // resets againcount and attacks.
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
    /// The power skill, the first ATTACK-type entry, is chosen only at sp &gt;= 100, and a RECOVER
    /// or SHIELD power skill only when it has a target. Every other case uses the normal attack
    /// with animation attack1, and the power skill uses attack2.
    /// </summary>
    public override void StartRound()
    {
        //是否开启大招
        SkillInfo attackskill = GameManager.GetInstance().localdata.GetSkillInfo(info.normalattack);
        SkillInfo heropowerskill = GetSkillAttack();
        string attackanim = "attack1";
        normalattack = true;
        if (attribute.sp >= 100 && heropowerskill != null)
        {
            if (heropowerskill.attacktype == AttackType.RECOVER || heropowerskill.attacktype == AttackType.SHIELD)
            {
                if (BattleManager.GetInstance().GetAttackTarget(type, heropowerskill).Count > 0)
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
            attackanim = "attack1";
        }
        else
        {
            currentskill = heropowerskill;
            targetlist = BattleManager.GetInstance().GetAttackTarget(type, currentskill);//需在此及时更新一次目标
            attackanim = "attack2";

            //开始技能后集中
            BattleManager.GetInstance().ChangeBGColor(new Color(0x50 / 255f, 0x50 / 255f, 0x50 / 255f));
            // Tints this caster and its freshly chosen targets after the background has been
            // dimmed to grey, 0x50/255 ≈ 0.31 per channel.
            BattleManager.GetInstance().ChangeSkeletonColor(this,targetlist);

            

            BattlePanel.GetInstance().SkillMode(true);

            // During the guide, a pending power-skill step is advanced when showPower is set.
            if(Guide02.GetInstance().showPower)
                Guide02.GetInstance().GoOnGuide();

            //施放技能台词
            if ((int)info.quality >= 2)
            {
                // Heroes of quality 2 or higher play one of three voice clips, picked uniformly at
                // random.
                List<string> talklist = new List<string>();
                talklist.Add("chungsoon_1-15");
                talklist.Add("chungsoon_1-7");
                talklist.Add("chungsoon_1-11");
                AudioManager.GetInstance().PlaySound(talklist[UnityEngine.Random.Range(0, talklist.Count)]);
            }

            // Guide battles show the skill banner on GuideBattlePanel, always marked as hero side;
            // normal battles mark it by whether this unit is HERO type.
            if (BattleManager.GetInstance().battletype == BattleType.GUIDE)
            {
                GuideBattlePanel.GetInstance().skillpanel.Refresh(info.icon, true, currentskill.name);
            }
            else
            {
                BattlePanel.GetInstance().skillpanel.Refresh(info.icon, type == RoleType.HERO, currentskill.name);
            }

            bool nextfree = false;
            // sp is kept for another power skill when the 0–99 roll is below freeskillPer, e.g.
            // freeskillPer 30 keeps it on 30 of 100 rolls; otherwise it drops to 0.
            if (UnityEngine.Random.Range(0, 100) < attribute.freeskillPer)
            {
                nextfree = true;
            }
            if (!nextfree)
            {
                attribute.sp = 0;//归零
            }
        }

        // speed is set to 10 before base.StartRound; with no targets the turn ends right after
        // base.StartRound and no attack coroutine starts.
        speed = 10f;
        base.StartRound();
        if (targetlist.Count == 0)
        {
            return;
        }
        // Every coroutine on this component is stopped first, so only this attack runs. The
        // callback given to attackLogic plays the skill's one-shot sound unless it is "0", then
        // plays the attack animation and queues idle after its length. The skill's standpostype is
        // also passed to attackLogic.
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
    /// Starts the count-th round-start skill, counted from 1 over only RoundStartAttUp,
    /// RoundStartDefUp and RoundStartRecoverHp entries in skilllist order. For example, [ATTACK,
    /// RoundStartDefUp, RoundStartRecoverHp] with count 2 picks RoundStartRecoverHp. A count past
    /// those entries does nothing.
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

                        string attackanim = "attack3";
                        // Uses attack3 when the skeleton has it; otherwise it falls back to
                        // attack2 and logs a warning.
                        if(skeleton.skeleton.data.FindAnimation("attack3")==null)
                        {
                            attackanim = "attack2";
                            Debug.LogWarning("应该有单独动画 ，需要张三做一下");
                        }

                        targetlist = BattleManager.GetInstance().GetAttackTarget(type, currentskill);//需在此及时更新一次目标

                        // With no target, break only leaves the switch; later entries push order
                        // past count, so nothing else starts.
                        if (targetlist.Count == 0)
                        {
                            break;
                        }
                        normalattack = true;

                        // The skill is cast in place (DONTMOVE); the callback stops all coroutines
                        // before playing the animation and then starts waitActionOver.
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
    /// Returns the first entry of info.skilllist whose SkillInfo is ATTACK-type, or null when there
    /// is none; StartRound uses it as the power skill.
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
