/*
 * Shows the defeat screen after an AI battle, takes a rank star from the saved account and plays a
 * loss animation before letting the player leave. Show(true) builds the FairyGUI view if it is
 * missing and blocks input. Refresh then picks a transition from the star count, and every path
 * ends in ShowButtonAct, either directly or through GoDown and a two-second coroutine, which turns
 * input back on. The back button ends the battle and unloads the scene, and the main menu opens
 * once unloading finishes.
 */
using System;
using System.Collections;
using Spine.Unity;
using FairyGUI;
using UnityEngine;
using UnityEngine.Events;

public class AILosePanel : GPanelBase
{
    /// <summary>
    /// Created on first GetInstance and kept after Dispose, so Show checks gcom and transform to
    /// decide whether the view must be rebuilt.
    /// </summary>
    private static AILosePanel _instance;
    private RankUI rankui = new RankUI();
    private MonoComponent mono;
    private ControlUITVG control;

    new  public static AILosePanel GetInstance()
    {
        if (_instance == null)
            _instance = new AILosePanel();
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        rankui.Init(c.GetChild("myrank").asCom);
        // The back button is the only entry in this controller's button table.
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("BackBtn");
        closebtn.onClick.Add(BackBtn);
        var btns = new System.Collections.Generic.List<TVBtnG>();
        btns.Add(UIManager.GetInstance().AddTvBtnG(closebtn));
        control.isGetOldBut = false;
        control.refreshButtonsTable(btns,btns.Count,btns.Count,1,1,0);
        // Hosts the coroutine that GoDown starts, since the panel itself cannot run coroutines.
        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }

    void BackBtn()
    {
        // Show(false) also disposes the panel. MainMenu is shown only in the unload callback,
        // after the battle scene is gone.
        Show(false);
        BattleManager.GetInstance().EndBattle();
        LoadingPanel.GetInstance().UnloadScene(()=>
        {
            MainMenu.GetInstance().Show(true);
        });
    }

    void Refresh()
    {
        // With zero stars, rank 1 only brings the buttons back, while any other rank also animates
        // the badge down through GoDown. Here the rank UI is refreshed before MinusRankStar
        // changes the save.
        if (GameManager.GetInstance().savedata.account.rankstar == 0)
        {
            rankui.Refresh(true,3);
            if (GameManager.GetInstance().savedata.account.rank == 1)
            {
                gcom.GetTransition("openAct0").Play(ShowButtonAct);
            }
            else
            {
                gcom.GetTransition("openAct0").Play(GoDown);
            }
            GameManager.GetInstance().savedata.MinusRankStar();
        }
        else
        {
            // c1 takes the star count before the subtraction, so with 2 stars it shows state 2,
            // and then MinusRankStar updates the save.
            SetControllerState("c1", GameManager.GetInstance().savedata.account.rankstar);
            GameManager.GetInstance().savedata.MinusRankStar();
            
            rankui.Refresh(true,3);
            gcom.GetTransition("openAct12").Play(ShowButtonAct);
        }
        
    }

    void GoDown()
    {
        rankui.GoDown();
        // The buttons come back two seconds after the badge starts moving down.
        mono.StartCoroutine(ShowButton(2));
    }

    IEnumerator ShowButton(float time)
    {
        yield return new WaitForSeconds(time);
        ShowButtonAct();
    }

    void ShowButtonAct()
    {
        // Touch and controller input, both blocked in Show, are turned back on together with c2
        // state 1.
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
            UIPackage.AddPackage("ui/battlelose");
            var gc = UIPackage.CreateObject("battlelose", "AILosePanel").asCom;
            GRoot.inst.AddChild(gc);
            Init(gc);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }

        base.Show(b);
        if (b)
        {
            // Input stays blocked until the opening transition ends. timeScale is set to 1 because
            // the two-second WaitForSeconds in ShowButton depends on it.
            GameManager.GetInstance().savedata.IsAIBattling(false, false);
            gcom.touchable = false;
            if (control)
            {
                control.StopReceivingTouch = true;
            }
            AudioManager.GetInstance().PlaySound("Defense_Fail");
            UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);
            Time.timeScale = 1;
            Refresh();
            GameManager.GetInstance().backtype = BackMainType.AILOSE;
        }
        else
        {
            UIPackage.RemovePackage("ui/battlelose");
            Dispose();
        }
    }
}
