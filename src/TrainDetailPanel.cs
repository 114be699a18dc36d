/*
 * Shows one training slot in progress and animates a looping fight between the hero and a monster.
 * Refresh(save) works out the total training minutes and the end time from the save, then builds
 * the Spine hero and monster. A MonoComponent calls FixedUpdate every fixed step to update the
 * countdown, the quick-finish price and the progress bar, and to switch to the finished state. The
 * isOver flag is shared by the buttons and the animation callbacks: once it is set, the fight loop
 * stops and the monster is frozen in its dead pose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using Spine.Unity;
using System.Collections;

public class TrainDetailPanel : GPanelBase
{
    private MonoComponent mono;
    TrainSave trainsave;
    /// <summary>
    /// targettraintime is when training ends. trainneedtime is the total length in minutes.
    /// </summary>
    DateTime targettraintime;
    HeroSave herosave;
    MonsterInfo monsterinfo;
    SkeletonAnimation heroAnimation;
    SkeletonAnimation monsterAnimation;
    float trainneedtime;
    GObject expupObj;
    /// <summary>
    /// isOver is read by the animation callbacks and waitAct to stop the fight loop. hasbeginfight
    /// keeps beginFight from running again on every tick.
    /// </summary>
    bool isOver=false;
    bool hasbeginfight = false;
    ControlUITVG control;

    private static TrainDetailPanel _instance;
    public GObject quickbtn;



    public static TrainDetailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TrainDetailPanel();
        }
        return _instance;
    }

    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);

        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject tuichu = c.GetChild("CloseBtn");
        tuichu.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(tuichu);

        quickbtn = c.GetChild("QuickBtn");
        quickbtn.onClick.Add(QuickBtn);
        GObject stopbtn = c.GetChild("StopBtn");
        stopbtn.onClick.Add(FinshBtn);
        GObject finishbtn = c.GetChild("FinishBtn");
        finishbtn.onClick.Add(FinshBtn);
        expupObj = c.GetChild("expup");
        expupObj.visible = false;


        
        List<TVBtnG> bl = new List<TVBtnG>();
        bl.Add(UIManager.GetInstance().AddTvBtnG(quickbtn));
        bl.Add(UIManager.GetInstance().AddTvBtnG(stopbtn));
        control.refreshButtonsTable(bl, bl.Count, 2, bl.Count / 2);

        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
        // From here on, FixedUpdate runs on every fixed step of the panel's GameObject.
        mono.OnFixedUpdate = FixedUpdate;

        GameObject bg = (GameObject)GameObject.Instantiate(Resources.Load("hylm/scene/train"));
        GoWrapper wrapper = new GoWrapper(bg);
        gcom.GetChild("back").asGraph.SetNativeObject(wrapper);
    }

    void FixedUpdate()
    {
        if (trainsave.heroid > 0)
        {
            TimeSpan t = targettraintime.Subtract(TimeUtil.GetNowTime());
            // The elapsed minutes are the total minus the minutes remaining. The level reached so
            // far is used to price the quick finish.
            int nowlv = GameManager.GetInstance().localdata.GetHeroLvByTime(herosave.lv, trainsave.targetlv, trainneedtime - (float)t.TotalMinutes);
            if (t.TotalSeconds <= 0)
            {
                isOver = true;
                // The finished state is set up only once, on the first tick after the end time,
                // because later ticks see c1 already at 1.
                if (GetControllerIndex("c1") != 1)
                {
                    SetControllerState("c1",1);
                    playover();
                    // After the guide, the button table is replaced so that Finish takes the first
                    // slot and the second slot is empty.
                    if (Guide04.GetInstance().guideOver)
                    {
                        control.buttons[0] = UIManager.GetInstance().AddTvBtnG(gcom.GetChild("FinishBtn"));
                        control.buttons[1] = null;
                        control.refresh();
                        control.ChangeChooseBtn(1);
                    }


                    GProgressBar p = gcom.GetChild("timeSlider").asProgress;
                    p.value = 100;
                    p.GetChild("titleShow").text = string.Empty;
                }
            }
            else
            {
                if (!hasbeginfight)
                {
                    beginFight();
                }
                SetControllerState("c1",0);
                quickbtn.text = GameManager.GetInstance().localdata.GetTrainPrice(nowlv, trainsave.targetlv) + string.Empty;

                GProgressBar p = gcom.GetChild("timeSlider").asProgress;
                // Progress is a percentage of elapsed seconds. With 30 minutes total and 600
                // seconds left: (1800 - 600) / 1800 * 100 ≈ 66.7.
                p.value = (float)((trainneedtime * 60 - t.TotalSeconds) / (trainneedtime * 60) * 100);
                // Formats the remaining time as hh:mm:ss with zero padding under 10, wrapped in a
                // FairyGUI color tag. Hours come from TotalHours, so they are not capped at 24; 1
                // h 5 m 3 s shows as "01:05:03".
                p.GetChild("titleShow").text = "[color=#FFFAAD,#E86300]" + (t.TotalHours < 10 ? "0" + (int)t.TotalHours : string.Empty + (int)t.TotalHours) + ":" + (t.Minutes < 10 ? "0" + t.Minutes : string.Empty + t.Minutes) + ":" + (t.Seconds < 10 ? "0" + t.Seconds : string.Empty + t.Seconds) + "[/color]";
            }
        }
    }
    /// <summary>
    /// Ends training early or on time. The hero keeps only the levels earned by the elapsed time.
    /// When no level was gained, a notice is shown instead of the hero result. In both cases the
    /// slot is marked over and its card is refreshed.
    /// </summary>
    void FinshBtn()
    {
        if (trainsave.heroid != 0)
        {
            isOver = true;
            Show(false);
            TimeSpan t = targettraintime.Subtract(TimeUtil.GetNowTime());
            int tolvl = herosave.lv;
            tolvl = GameManager.GetInstance().localdata.GetHeroLvByTime(herosave.lv, trainsave.targetlv, trainneedtime - (float)t.TotalMinutes);
            if (tolvl > herosave.lv)
            {
                int fromlv = herosave.lv;
                HeroSave save=GameManager.GetInstance().savedata.UpToLvHeroSave(trainsave.heroid, tolvl);
                TrainHeroPanel.GetInstance().Refresh(save,fromlv);
            }
            else
            {
                
                NoticePanel.GetInstance().Refresh("训练结束", false, null);
            }
            GameManager.GetInstance().savedata.SetTrainOver(trainsave.id);
            TrainPanel.GetInstance().Refresh(trainsave.id);
        }
    }

    void QuickBtn()
    {
        QuickBtnAction();
    }

    /// <summary>
    /// Pays the price from the current level to the target level and moves the hero straight to the
    /// target. Passing isGuide skips the money check.
    /// </summary>
    public void QuickBtnAction(bool isGuide = false)
    {
        TimeSpan t = targettraintime.Subtract(TimeUtil.GetNowTime());
        int nowlv = GameManager.GetInstance().localdata.GetHeroLvByTime(herosave.lv, trainsave.targetlv, trainneedtime - (float)t.TotalMinutes);
        int price = GameManager.GetInstance().localdata.GetTrainPrice(nowlv, trainsave.targetlv);
        if (isGuide || GameManager.GetInstance().IsMoneyEnough(2, price, true))
        {
            isOver = true;
            int fromlv = herosave.lv;

            HeroSave save = GameManager.GetInstance().savedata.UpToLvHeroSave(trainsave.heroid, trainsave.targetlv);
            GameManager.GetInstance().savedata.SetTrainOver(trainsave.id);

            Show(false);
            TrainHeroPanel.GetInstance().Refresh(save, fromlv);
            TrainPanel.GetInstance().Refresh(trainsave.id);
        }
    }

    /// <summary>
    /// Completes a training save to its target level without any UI and without a price check.
    /// </summary>
    public void CeshiQuickComplete(TrainSave save)
    {
        trainsave = save;
        herosave = GameManager.GetInstance().savedata.GetHeroSave(trainsave.heroid);
        int fromlv = herosave.lv;
        HeroSave heroSave = GameManager.GetInstance().savedata.UpToLvHeroSave(trainsave.heroid, trainsave.targetlv);
        GameManager.GetInstance().savedata.SetTrainOver(trainsave.id);
    }

    void GoOnGuide()
    {
        Guide04.GetInstance().GoOnGuide();
    }

    /// <summary>
    /// Show(true) must run before the animations are built, because on the first call it creates
    /// gcom, which the icon graphs below are read from.
    /// </summary>
    public void Refresh(TrainSave save)
    {
        trainsave = save;
        herosave = GameManager.GetInstance().savedata.GetHeroSave(trainsave.heroid);
        trainneedtime = GameManager.GetInstance().localdata.GetHeroUpdateTime(herosave.lv, trainsave.targetlv);
        // traintime is parsed as a date string, and the end time is that start plus the total
        // training minutes.
        targettraintime = DateTime.Parse(trainsave.traintime).AddMinutes(trainneedtime);
        monsterinfo = GameManager.GetInstance().localdata.GetMonsterInfo(trainsave.monsterid);
        Show(true);

        if (Guide04.GetInstance().transform != null && !Guide04.GetInstance().guideOver)
        {
            GoOnGuide();
        }


        // The flags are reset so that a slot opened after an earlier finished one starts a new
        // fight.
        isOver = false;
        hasbeginfight = false;

        // Only the "skeleton" child is handed to the GoWrapper, and the prefab root is destroyed
        // after that.
        GameObject heroobj = (GameObject)GameObject.Instantiate(Resources.Load("hylm/hero0" + trainsave.heroid));
        heroAnimation = heroobj.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        heroAnimation.transform.localScale = new Vector3(100, 100, 100);
        heroAnimation.state.SetAnimation(0, "idle", true);
        GoWrapper wrapper = new GoWrapper(heroAnimation.gameObject);
        gcom.GetChild("icon").asGraph.SetNativeObject(wrapper);
        GameObject.Destroy(heroobj);

        GameObject monsterobj = (GameObject)GameObject.Instantiate(Resources.Load("hylm/monster0" + trainsave.monsterid));
        monsterAnimation = monsterobj.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        // The hp child is moved under the monster skeleton, and the negative x scale mirrors the
        // monster to face the hero.
        monsterobj.transform.Find("hp").transform.parent = monsterAnimation.transform;
        monsterAnimation.transform.localScale = new Vector3(-100, 100, 100);
        monsterAnimation.state.SetAnimation(0, "idle", true);
        GoWrapper monsterwrapper = new GoWrapper(monsterAnimation.gameObject);
        gcom.GetChild("monstericon").asGraph.SetNativeObject(monsterwrapper);
        GameObject.Destroy(monsterobj);

        gcom.GetChild("monsterLv").text = "Lv " + trainsave.targetlv;
        if (gcom.GetChild("n32") != null)
            gcom.GetChild("n32").displayObject.gameObject.transform.position = monsterAnimation.transform.Find("hp").position;
        // Runs one tick immediately so the first frame already shows the right state and starts
        // the fight if time remains.
        FixedUpdate();
    }



    void playexpup()
    {
        expupObj.visible = true;
        expupObj.asCom.GetTransition("t0").Stop();
        expupObj.asCom.GetTransition("t0").Play(() =>
        {
            expupObj.visible = false;
        }
        );
    }


    /// <summary>
    /// Starts the fight loop only when both skeletons exist. Hit events on one side play "hurt" on
    /// the other. When a hero attack completes, the monster attacks after 1 second. When a monster
    /// attack completes, the hero attacks after 3 seconds, using attackindex. The first hero attack
    /// is attack2, and later ones follow attackindex as 2, 1, 2 and so on.
    /// </summary>
    void beginFight()
    {
        if (heroAnimation != null && monsterAnimation != null)
        {

            hasbeginfight = true;
            heroAnimation.state.Event += heroHandleEvent;
            monsterAnimation.state.Event += monsterHandleEvent;

            heroAnimation.state.Complete += delegate (Spine.AnimationState state, int trackIndex, int loopCount)
            {
                // The completed animation is identified by comparing the state's string form with
                // animation names.
                if (state.ToString() == "attack2" || state.ToString() == "attack1")
                {
                    doaction(0, "idle");
                    playexpup();
                    if (isOver)
                    {
                        playover();
                        return;
                    }
                    mono.StartCoroutine(waitAct(1,delegate () {
                        doaction(1, "attack1");
                    }));

                 
                }
                else if (state.ToString() == "hurt")
                {
                    doaction(0, "idle");
                }
            };
            monsterAnimation.state.Complete += delegate (Spine.AnimationState state, int trackIndex, int loopCount)
            {
                if (state.ToString() == "attack1")
                {
                    doaction(1, "idle");
                    playexpup();
                    if (isOver)
                    {
                        playover();
                        return;
                    }
                    mono.StartCoroutine(waitAct(3, delegate () {
                        attackindex++;
                        if (attackindex > 2) attackindex = 1;
                        doaction(0, "attack" + attackindex);
                    }));  
                }
                else if (state.ToString() == "hurt")
                {
                    doaction(1, "idle");
                }
            };
            doaction(0, "attack2");
        }
    }

    /// <summary>
    /// Checks isOver again after the delay, so that an attack queued before training ended is
    /// replaced by the end pose.
    /// </summary>
    IEnumerator waitAct(float time,Action act)
    {
        yield return new WaitForSeconds(time);
        if (isOver)
        {
            playover();
            yield break;
        }
        if (act!=null) act();
    }
    int attackindex = 1;
    /// <summary>
    /// who 0 is the hero and 1 is the monster. The action plays once on track 0, then looping idle
    /// is queued after a delay equal to the action's duration.
    /// </summary>
    void doaction(int who, string actname)
    {
        SkeletonAnimation anim = who == 0 ? heroAnimation : monsterAnimation;
        if (anim != null)
        {
            anim.state.SetAnimation(0, actname, false);
            anim.state.AddAnimation(0, "idle", true, anim.skeleton.data.FindAnimation(actname).duration);
        }
    }
    /// <summary>
    /// Does nothing if the monster already shows "dead". Otherwise it advances the dead animation
    /// by 0.2 s and sets TimeScale to 0, so the monster holds that early pose.
    /// </summary>
    void playover()
    {
        if (monsterAnimation != null && monsterAnimation.state.ToString() != "dead")
        {
            heroAnimation.state.SetAnimation(0, "idle", true);
            monsterAnimation.state.SetAnimation(0, "dead", false);
            monsterAnimation.Update(0.2f);
            monsterAnimation.state.TimeScale = 0;
        }
    }

    #region 碰撞事件
    // 动画事件处理函数
    void heroHandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.name)
        {
            case "attack1":
            case "attack1#":
            case "attack2":
            case "attack2#":
            case "attack3":
            case "attack3#":
            case "attack1_1":
            case "attack2_1":
            case "attack1_2":
            case "attack2_2":
            case "attack1_3":
            case "attack2_3":
                doaction(1, "hurt");
                break;

            case "dead":
                break;
        }
    }
    void monsterHandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.name)
        {
            case "attack1":
            case "attack1#":
            case "attack2":
            case "attack2#":
            case "attack3":
            case "attack3#":
            case "attack1_1":
            case "attack2_1":
            case "attack1_2":
            case "attack2_2":
            case "attack1_3":
            case "attack2_3":
                doaction(0, "hurt");
                break;

            case "dead":
                break;
        }
    }
    #endregion

    /// <summary>
    /// The package itself is not added here; TrainPanel.Show adds "ui/train" before this panel can
    /// be created from it.
    /// </summary>
    public override void Show(bool b)
    {

        if (gcom == null || transform == null)
        {
            GComponent p = UIPackage.CreateObject("train", "TrainDetailPanel").asCom;
            GRoot.inst.AddChild(p);
            Init(p);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();

        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
        }
    }
}
