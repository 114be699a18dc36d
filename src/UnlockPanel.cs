/*
 * Shows a full-screen unlock notice. Unlock opens it unless it is already visible, selects the
 * unlock type through controller c1 and stores the close action. Show(true) starts OpenAni, which
 * blocks touch, waits ten frames, plays the openAct transition, then sets c2 to 1 and restores
 * input. ContinueBtn, also registered as the TV back button, hides and disposes the panel.
 */
using DG.Tweening;
using FairyGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnlockPanel : GPanelBase
{
    static UnlockPanel _instance;
    MonoComponent mono;
    ControlUITVG control;
    public static UnlockPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new UnlockPanel();
        }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject btn = c.GetChild("ContinueBtn");
        
        btn.onClick.Add(Yes);
        TVBtnG tvg = UIManager.GetInstance().AddTvBtnG(btn);
        control.backBtn = tvg;
        List<TVBtnG> btnlist = new List<TVBtnG>();
        btnlist.Add(tvg);
        // Builds a navigation table holding only the continue button.
        control.refreshButtonsTable(btnlist, btnlist.Count, 1, 1, 0, 0);

        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }

    void Yes()
    {
        Show(false);
    }

    public void Unlock(UnlockType type, Action closeAct)
    {
        // Calls made while the panel is visible are ignored, so the first closeAct is kept.
        if(gcom != null && gcom.visible)
        {
            return;
        }
        Show(true);
        // c1 is set in the same frame as Show(true), before OpenAni's transition plays ten frames
        // later.
        SetControllerState("c1", (int)type);
        this.closeAct = closeAct;
    }

    IEnumerator OpenAni()
    {
        control.StopReceivingTouch = true;
        gcom.touchable = false;
        for (int i = 0; i < 10;i ++)
        {
            yield return new WaitForEndOfFrame();
        }
        gcom.GetTransition("openAct").Play(Complete);
    }

    void Complete()
    {
        SetControllerState("c2", 1);
        control.StopReceivingTouch = false;
        gcom.touchable = true;
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // Runs whenever gcom or transform is missing, adding the package and creating
            // UnlockModelPanel each time.
            UIPackage.AddPackage("ui/main");
            GComponent mainview = UIPackage.CreateObject("main", "UnlockModelPanel").asCom;
            GRoot.inst.AddChild(mainview);
            Init(mainview);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            mono.StartCoroutine(OpenAni());
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
        }
    }
}
