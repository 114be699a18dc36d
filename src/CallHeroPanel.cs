/*
 * Plays a one-shot summoning animation in a full-screen panel, then hides the panel and calls back
 * the caller. Refresh stores the callback and calls Show(true), which builds the FairyGUI
 * component and runs Init on first use. Refresh then queues the leader skeleton's "appear" and
 * "idle" animations and starts a coroutine on the MonoComponent that Init adds. After about 1.2
 * seconds the coroutine plays a sound, puts a star effect in the "fx" graph and tweens it upward.
 * When the tween ends, transition "t0" plays, and its end calls AnimOver, which disposes the panel
 * and invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using Spine.Unity;
using UnityEngine;
using Object = UnityEngine.Object;

public class CallHeroPanel : GPanelBase
{
    private MonoComponent mono;
    Action action;
    SkeletonAnimation leader;
    /// <summary>
    /// Created on the first GetInstance call and kept afterwards; Show rebuilds the UI whenever
    /// gcom or transform is null.
    /// </summary>
    private static CallHeroPanel _instance;

    public CallHeroPanel()
    {
    }

    public static CallHeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new CallHeroPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);

        ControlUITVG ConAPC = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        List<TVBtnG> BTNList = new List<TVBtnG> ();
        // Passes an empty button list with both counts at 0.
        ConAPC.refreshButtonsTable(BTNList, BTNList.Count, BTNList.Count, 1);

        GGraph graph = gcom.GetChild("leader").asGraph;
        GameObject go = Object.Instantiate(Resources.Load("hylm/leader")) as GameObject;
        leader = go.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        // The negative X mirrors the skeleton horizontally, and 110 enlarges it for display inside
        // the "leader" graph.
        leader.transform.localScale = new Vector3(-110,110);
        leader.initialSkinName = ("item_1");
        // Reset rebuilds the skeleton so the "item_1" skin set above takes effect.
        leader.Reset();
        GoWrapper gow = new GoWrapper(leader.gameObject);
        graph.asGraph.SetNativeObject(gow);
        Object.Destroy(go);
        mono = transform.gameObject.AddComponent<MonoComponent>();
    }

    public void Refresh(Action act)
    {
        action = act;
        Show(true);
        leader.state.SetAnimation(0,"appear",false);
        leader.state.AddAnimation(0,"idle",true,1.5f);
        // mono is only set in Init, which Show(true) above runs on first use, so it exists by this
        // call.
        mono.StartCoroutine(waitStar());
    }

    IEnumerator waitStar()
    {
        GGraph fxgraph = gcom.GetChild("fx").asGraph;
        fxgraph.visible = false;
        // Polls Time.time once per fixed update until 1.2 seconds have passed since the coroutine
        // began; the "fx" graph stays hidden during the wait.
        float checktime = Time.time;
        while (Time.time - checktime < 1.2f)
        {
            yield return new WaitForFixedUpdate();
        }

        AudioManager.GetInstance().PlaySound("play_magic_cast0");
        GameObject fxObj = Object.Instantiate(Resources.Load("hylm/fx/callhero_star")) as GameObject;
        fxgraph.visible = true;
        GoWrapper go = new GoWrapper(fxObj);
        gcom.GetChild("fx").asGraph.SetNativeObject(go);

        // Moves the effect to local Y 135 over 1 second; on completion, transition "t0" plays and
        // then calls AnimOver.
        fxObj.transform.DOLocalMoveY(135, 1).SetEase(Ease.Flash).OnComplete(() =>
        {
            gcom.GetTransition("t0").Play(AnimOver);          
        });
    }

    private void AnimOver()
    {
        Show(false);
        // The callback is skipped if Refresh was given null.
        if(action != null)action();
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            GComponent go = UIPackage.CreateObject("Lib", "CallHeroPanel").asCom;

            GRoot.inst.AddChild(go);
            Init(go);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(this.transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(this.transform.gameObject);
            this.Dispose();
        }
    }
}
