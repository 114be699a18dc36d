/*
 * Shows the victory screen after an AI battle, with the MVP hero's name, quality and Spine idle
 * model, and adds a rank star. Show(true) builds the view if it is missing, blocks input, resets
 * buttonType to ShowBest and calls Refresh. Refresh adds the star and picks a transition. If the
 * stars wrap to zero, GoUp animates the rank up and a timed coroutine brings the buttons back;
 * otherwise the transition's completion does. The first back press plays the openBest sequence,
 * and the second ends the battle and returns to the main menu.
 */
using System;
using System.Collections;
using Spine.Unity;
using FairyGUI;
using UnityEngine;
using UnityEngine.Events;

public class AIWinPanel : GPanelBase
{
    private static AIWinPanel _instance;
    private RankUI rankui = new RankUI();
    private MonoComponent mono;
    private ControlUITVG control;
    /// <summary>
    /// Selects what BackBtn does. Each Show(true) sets it to ShowBest, and ShowBestAct switches it
    /// to Close.
    /// </summary>
    private ButtonType buttonType;
    private HeroInfo heroinfo;
    new public static AIWinPanel GetInstance()
    {
        if (_instance == null)
            _instance = new AIWinPanel();
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        rankui.Init(c.GetChild("myrank").asCom);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("BackBtn");
        closebtn.onClick.Add(BackBtn);
        var btns = new System.Collections.Generic.List<TVBtnG>();
        btns.Add(UIManager.GetInstance().AddTvBtnG(closebtn));
        control.isGetOldBut = false;
        control.refreshButtonsTable(btns,btns.Count,btns.Count,1,1,0);
        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }

    void BackBtn()
    {
        switch (buttonType)
        {
            case ButtonType.ShowBest :
                ShowBestAct();
                break;
            case ButtonType.Close :
                Show(false);
                BattleManager.GetInstance().EndBattle();
                LoadingPanel.GetInstance().UnloadScene(()=>
                {
                    MainMenu.GetInstance().Show(true);
                });
                break;
        }
    }

    void Refresh()
    {
        heroinfo = BattleManager.GetInstance().GetMVP();
        gcom.GetChild("title").text = heroinfo.name;
        SetControllerState("c1", (int) heroinfo.quality);
        // The prefab path is built from the hero id, so id 12 loads hylm/hero012. Only the
        // skeleton child is wrapped into the Icon graph, and the cloned root is destroyed
        // afterwards.
        var go = (GameObject) GameObject.Instantiate(Resources.Load("hylm/hero0" + heroinfo.id));
        SkeletonAnimation atlas = go.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        atlas.transform.localScale = new Vector3(100,100,100);
        atlas.state.SetAnimation(0,"idle",true);
        GoWrapper goWrapper = new GoWrapper(atlas.gameObject);
        gcom.GetChild("Icon").asGraph.SetNativeObject(goWrapper);
        GameObject.Destroy(go);
        
        // c3 shows the star count from before AddRankStar.
        SetControllerState("c3", GameManager.GetInstance().savedata.account.rankstar);
        rankui.Refresh(true,3);
        // isbestsoon is read before the star is added and holds only for 3 stars at rank 17. The
        // zero-star check below runs first, so openActBest plays only when the count after
        // AddRankStar is not zero.
        bool isbestsoon = GameManager.GetInstance().savedata.account.rankstar == 3 && GameManager.GetInstance().savedata.account.rank == 17;
        GameManager.GetInstance().savedata.AddRankStar();
        if (GameManager.GetInstance().savedata.account.rankstar == 0)
        {
            gcom.GetTransition("openAct").Play(GoUp);
        }
        else if (isbestsoon)
        {
            gcom.GetTransition("openActBest").Play(ShowButtonAct);
        }
        else
        {
            gcom.GetTransition("openAct").Play(ShowButtonAct);
        }
    }
    
    void GoUp()
    {
        gcom.GetChild("star3").visible = false;
        rankui.GoUp();
        // Rank read here gives the delay: 4, 7 or 17 wait 3.25 s, while 5 or 6 wait 2.75 s, before
        // ShowButtonAct runs.
        if (GameManager.GetInstance().savedata.account.rank % 3 == 1 || GameManager.GetInstance().savedata.account.rank == 17)
        {
            mono.StartCoroutine(ShowBest(3.25f));
        }
        else
        {
            mono.StartCoroutine(ShowBest(2.75f));
        }
    }

    void ShowBestAct()
    {
        // Switching to Close first means the next back press leaves the screen. Input stays
        // blocked until openBest completes and calls ShowButtonAct.
        buttonType = ButtonType.Close;
        SetControllerState("c2", 0);
        gcom.touchable = false;
        if (control)
        {
            control.StopReceivingTouch = true;
        }
        rankui.Refresh(true,3);
        gcom.GetTransition("openBest").Play(ShowButtonAct);
    }
    IEnumerator ShowBest(float time)
    {
        yield return new WaitForSeconds(time);
        ShowButtonAct();
    }

    void ShowButtonAct()
    {
        // The hero's skill sound plays only when the buttons return after the best sequence, not
        // after the opening transition.
        if(buttonType == ButtonType.Close)
        AudioManager.GetInstance().PlaySound("hero/"+heroinfo.skillsound);
        SetControllerState("c2", 1);
        gcom.touchable = true;
        if (control)
        {
            control.StopReceivingTouch = false;
        }
    }
    
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/battlewin");
            var gc = UIPackage.CreateObject("battlewin", "AIWinPanel").asCom;
            GRoot.inst.AddChild(gc);
            Init(gc);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }

        base.Show(b);
        if (b)
        {
            GameManager.GetInstance().savedata.IsAIBattling(false, false);
            // The instance outlives Dispose, so buttonType has to be reset for each new victory.
            buttonType = ButtonType.ShowBest;
            gcom.touchable = false;
            if (control)
            {
                control.StopReceivingTouch = true;
            }
            UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);
            Time.timeScale = 1;
            Refresh();
        }
        else
        {
            UIPackage.RemovePackage("ui/battlewin");
            Dispose();
        }
    }
}
