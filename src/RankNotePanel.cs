/*
 * Shows the arena rules panel over the pvp background scene, with a scaled leader Spine model.
 * Init builds the background and model each time the view is rebuilt. Show(true) pushes the panel
 * onto the UI stack, and while the arena guide is unfinished it hides sheepTalk, blocks input and,
 * after 1.5 seconds, turns input back on and advances GuideArena. Show(false) closes and disposes
 * the view, so the next Show rebuilds it.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using FairyGUI;
using UnityEngine;

public class RankNotePanel : GPanelBase
{
    private static RankNotePanel _instance;
    private ControlUITVG control;
    private MonoComponent mono;
    new  public static RankNotePanel GetInstance()
    {
        if (_instance == null)
            _instance = new RankNotePanel();
        return _instance;
    }
    
    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(()=>Close());
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);
        var go = (GameObject) GameObject.Instantiate(Resources.Load("hylm/scene/pvp"));
        GoWrapper goWrapper = new GoWrapper(go);
        gcom.GetChild("back").asGraph.SetNativeObject(goWrapper);
        mono = gcom.displayObject.gameObject.AddComponent<MonoComponent>();
        // Refresh runs only here, once for each built view.
        Refresh();
    }

    void Refresh()
    {
        // Unlike the hero previews, no animation is started on this skeleton, and its scale is 120
        // instead of 100.
        var go = (GameObject) GameObject.Instantiate(Resources.Load("hylm/leader"));
        SkeletonAnimation atlas = go.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        
        atlas.transform.localScale = new Vector3(120,120,120);
        GoWrapper goWrapper = new GoWrapper(atlas.gameObject);
        gcom.GetChild("icon").asGraph.SetNativeObject(goWrapper);
        GameObject.Destroy(go);
    }

    /// <summary>
    /// Runs on mono. Input is turned back on before the guide moves to its next step.
    /// </summary>
    IEnumerator GoOnGuide()
    {
        yield return new WaitForSeconds(1.5f);
        control.StopReceivingTouch = false;
        gcom.touchable = true;
        GuideArena.GetInstance().GoOnGuide();
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // The view comes from the arena package, which ArenaPanel.Show adds and ArenaPanel's
            // close removes.
            var gc = UIPackage.CreateObject("arena", "RankNotePanel").asCom;
            GRoot.inst.AddChild(gc);
            Init(gc);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }

        base.Show(b);
        if (b)
        {
            // sheepTalk is shown only after the arena guide is over.
            if (GuideArena.GetInstance().guideOver)
            {
                gcom.GetChild("sheepTalk").visible = true;
            }
            else
            {
                gcom.GetChild("sheepTalk").visible = false;
            }
            UIControlG.GetInstance().addUI(transform.gameObject);
            if (!GuideArena.GetInstance().guideOver)
            {
                control.StopReceivingTouch = true;
                gcom.touchable = false;
                mono.StartCoroutine(GoOnGuide());
            }
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
        }
    }
}
