/*
 * Shows a chest that opens by itself and then closes. ShowHeroSendBox stores its action in the
 * inherited closeAct field and calls Show(true). On first use, Show adds the "ui/heroget" package,
 * builds the panel and runs Init. Init attaches a skin-"3" chest skeleton to the "icon" graph and
 * subscribes HandleEvent. Show(true) then calls OpenBox at once, and the animation's "over" event
 * hides and disposes the panel.
 */
using System;
using DG.Tweening;
using FairyGUI;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Object = UnityEngine.Object;

public class SendBoxPanel : GPanelBase
{
    private SkeletonAnimation boxSkeleton;
    private static SendBoxPanel _instance;

    public SendBoxPanel()
    {
    }

    public static SendBoxPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SendBoxPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG ConAPC = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject otemp;
        // The "icon" graph hosts the chest skeleton.
        otemp = gcom.GetChild("icon");
        GameObject obj = Object.Instantiate(Resources.Load("hylm/box")) as GameObject;
        boxSkeleton = obj.GetComponent<SkeletonAnimation>();
        boxSkeleton.transform.localScale = new Vector3(60, 60, 60);
        // The skin is fixed at "3", the skin RankBoxPanel uses for ranks above 12.
        boxSkeleton.initialSkinName = "3";

        boxSkeleton.Reset();
        boxSkeleton.state.SetAnimation(0, "idle1", true);
        GoWrapper go = new GoWrapper(boxSkeleton.gameObject);
        otemp.asGraph.SetNativeObject(go);
        boxSkeleton.state.Event += HandleEvent;      
    }

    void HandleEvent(AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.name)
        {
            case "open":
                AudioManager.GetInstance().PlaySound("play_magic_cast4");
                break;
            case "over":
                Show(false);
                break;

        }
    }

    void OpenBox()
    {
        // "open" only starts if it is not already the current track-0 animation.
        if (boxSkeleton.state.GetCurrent(0).animation.name != "open")
        {
            boxSkeleton.state.SetAnimation(0, "open", false);
            AudioManager.GetInstance().PlaySound("play_magic_cast16");
        }
    }

    public void ShowHeroSendBox(Action action)
    {
        closeAct = action;
        Show(true);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // The package is added before the panel is created from it, on every rebuild.
            UIPackage.AddPackage("ui/heroget");
            GComponent go = UIPackage.CreateObject("heroget", "SendBoxPanel").asCom;

            GRoot.inst.AddChild(go);
            Init(go);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            // Opening starts as soon as the panel is shown; no click handler is bound.
            OpenBox();
        }
        else
        {
            // Hiding disposes the panel, so the next show rebuilds it and runs Init again.
            this.Dispose();
        }
    }
}
