/*
 * Singleton pre-battle panel that lays out the player's team and an AI opponent's team, then
 * counts down five seconds and starts the battle. Refresh stores the opponent and calls
 * Show(true). While gcom or transform is null, Show builds the component from the arena package
 * and runs Init. Show also sets openAct, which switches controller c1 and runs the StartBattle
 * coroutine on the MonoComponent that Init adds. When the countdown ends, the panel hides itself,
 * which disposes it and closes ArenaPanel, and then hands the stored AiInfo to BattleManager.
 */
using UnityEngine;
using FairyGUI;
using System.Collections;
using System.Collections.Generic;

public class AIReadyPanel : GPanelBase
{

    /// <summary>
    /// Created lazily by GetInstance and never cleared here, so Refresh and Show always act on the
    /// same object.
    /// </summary>
    static AIReadyPanel _instance;

    Coroutine timer;

    /// <summary>
    /// Added in Init to host the countdown coroutine, because StartCoroutine needs a component on a
    /// GameObject.
    /// </summary>
    MonoComponent mono;

    /// <summary>
    /// Set by Refresh and read by StartBattle when the countdown finishes.
    /// </summary>
    AiInfo info;

    RankUI myRankUI = new RankUI();
    RankUI enemyRankUI = new RankUI();

    public AIReadyPanel()
    {

    }

    public static AIReadyPanel GetInstance()
    {
        if (_instance == null)
            _instance = new AIReadyPanel();

        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        c.displayObject.gameObject.AddComponent<ControlUITVG>();
        myRankUI.Init(gcom.GetChild("playerRank").asCom);
        enemyRankUI.Init(gcom.GetChild("enemyRank").asCom);



        gcom.fairyBatching = true;
        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();


        // Instantiates the pvp prefab and wraps it in a GoWrapper so it renders as the native
        // content of the "back" graph.
        GameObject go = GameObject.Instantiate(Resources.Load("hylm/scene/pvp")) as GameObject;
        GoWrapper wrapper = new GoWrapper(go);
        gcom.GetChild("back").asGraph.SetNativeObject(wrapper);
    }

    void SetTimer(int time)
    {
        AudioManager.GetInstance().PlaySound("timeover");
        gcom.GetChild("timer").asTextField.text = "[color=#FFFAAD,#FFE050]" + time.ToString() + "[/color]";

    }

    IEnumerator StartBattle()
    {
        // The loop shows 5, 4, 3, 2 and 1, waiting one second after each, so the battle starts
        // about five seconds after the coroutine begins.
        int time = 5;

        while (time > 0)
        {
            SetTimer(time);
            time--;
            yield return new WaitForSeconds(1);
        }

        // Hiding first closes the panel through UIControlG, disposes it and closes ArenaPanel, all
        // before the battle starts.
        Show(false);
        BattleManager.GetInstance().StartBattle(info);
    }

    public void Refresh(AiInfo info)
    {
        this.info = info;
        // This must run before the GetChild lookups below, because Show creates gcom when it does
        // not exist yet.
        Show(true);
        //根据teamlist更新英雄头像和等级

        myRankUI.Refresh(false, 2);
        // The integer overload of Random.Range excludes the maximum, so this passes 0 or 1.
        enemyRankUI.Refresh(info.rank, UnityEngine.Random.Range(0, 2), false, 2);

        AccountUI player = new AccountUI();
        player.Init(gcom.GetChild("player").asCom);
        player.Refresh();

        AccountUI enemy = new AccountUI();
        enemy.Init(gcom.GetChild("enemy").asCom);
        enemy.Refresh(GameManager.GetInstance().GetTeamLeader(info.teamlist), info.name, info.GetFightPower());

        // Slot i shows team entry order[i-1]-1. For example, play01 reads teamlist[6] and play02
        // reads teamlist[3], while enemy01 reads teamlist[0] and enemy02 reads teamlist[3], so
        // each side's nine slots read its team in a different order.
        int[] order1 = { 7, 4, 1, 8, 5, 2, 9, 6, 3 };
        int[] order2 = { 1, 4, 7, 2, 5, 8, 3, 6, 9 };

        for (int i = 1; i <= 9; i++)
        {
            // The player's team holds plain hero ids, and 0 marks an empty slot.
            int index = GameManager.GetInstance().savedata.account.teamlist[order1[i - 1] - 1];
            if (index != 0)
            {

                gcom.GetChild("play0" + (i)).asCom.text = GameManager.GetInstance().savedata.GetHeroSave(index).lv.ToString();
                gcom.GetChild("play0" + (i)).asCom.GetChild("icon").icon = "ui://Lib/" + GameManager.GetInstance().localdata.GetHeroInfo(index).icon;

                gcom.GetChild("play0" + (i)).asCom.GetChild("step").asCom.GetController("c1").selectedIndex = GameManager.GetInstance().savedata.GetHeroSave(index).step;


                // Quality B, A and S select c2 index 0, 1 and 2. Any other quality leaves c2 as it
                // was.
                switch (GameManager.GetInstance().localdata.GetHeroInfo(index).quality)
                {
                    case Quality.B:
                        gcom.GetChild("play0" + (i)).asCom.GetController("c2").selectedIndex = 0;
                        break;

                    case Quality.A:
                        gcom.GetChild("play0" + (i)).asCom.GetController("c2").selectedIndex = 1;
                        break;

                    case Quality.S:
                        gcom.GetChild("play0" + (i)).asCom.GetController("c2").selectedIndex = 2;
                        break;
                }
            }
            else
            {
                // An empty slot only switches c1 to 1, so its level, icon and step keep whatever
                // they showed before.
                gcom.GetChild("play0" + (i)).asCom.GetController("c1").selectedIndex = 1;
            }
        }

        for (int i = 1; i <= 9; i++)
        {
            // Enemy entries are objects carrying id, lv and step. An id of 0 again marks an empty
            // slot.
            int index = info.teamlist[order2[i - 1] - 1].id;
            if (index != 0)
            {
                gcom.GetChild("enemy0" + (i)).asCom.text = info.teamlist[order2[i - 1] - 1].lv.ToString();
                gcom.GetChild("enemy0" + (i)).asCom.GetChild("icon").icon = "ui://Lib/" + GameManager.GetInstance().localdata.GetHeroInfo(index).icon;
                gcom.GetChild("enemy0" + (i)).asCom.GetChild("step").asCom.GetController("c1").selectedIndex = info.teamlist[order2[i - 1] - 1].step;


                switch (GameManager.GetInstance().localdata.GetHeroInfo(index).quality)
                {
                    case Quality.B:
                        gcom.GetChild("enemy0" + (i)).asCom.GetController("c2").selectedIndex = 0;
                        break;

                    case Quality.A:
                        gcom.GetChild("enemy0" + (i)).asCom.GetController("c2").selectedIndex = 1;
                        break;

                    case Quality.S:
                        gcom.GetChild("enemy0" + (i)).asCom.GetController("c2").selectedIndex = 2;
                        break;
                }
            }
            else
            {
                gcom.GetChild("enemy0" + (i)).asCom.GetController("c1").selectedIndex = 1;
            }
        }
    }

    public override void Show(bool b)
    {
        // Lazy creation. Init, full-screen sizing and the openAct callback are set up only when
        // the component is missing.
        if (gcom == null || transform == null)
        {
            GComponent u = UIPackage.CreateObject("arena", "AIReadyPanel").asCom;
            GRoot.inst.AddChild(u);


            Init(u);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();

            // Switches c1 to 1 and starts the countdown on the MonoComponent.
            openAct = () =>
            {
                SetControllerState("c1", 1);
                mono.StartCoroutine(StartBattle());
            };
        }

        base.Show(b);

        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            // After a hide the panel is disposed, so Refresh rebuilds it only if gcom or transform
            // is null at that point.
            Dispose();

            ArenaPanel.GetInstance().Close();
        }
    }
}
