/*
 * Runs the arena tutorial overlay as a paged guide. Each page of controller "c1" is a full-screen
 * child with a ContinueBtn and its own focus control, and Show(true) prepares the first page and
 * hooks OnChanged to c1. Each ContinueButton press made after the typewriter finishes switches to
 * page guideIndex, and only pages whose name starts with "说" get typed dialogue with a still
 * character skeleton. A page ending with "打开规则说明" queues ShowDes, which hides the overlay until
 * GoOnGuide resumes it. Past the last page, Show(false) increments account guide slot 1, saves it
 * and disposes the panel, and GuideOver moves focus on ArenaPanel.
 */
using System.Collections.Generic;
using FairyGUI;
using LitJson;
using UnityEngine;

public class GuideArena : GPanelBase
{
    private Typer typer;//组件上绑定的脚本
    int guideIndex;
    System.Action action;
    float timeScale;

    static GuideArena _instance;
    List<ControlUITVG> controls = new List<ControlUITVG>();
    public bool guideOver = true;
    public bool actionGuide = true;

    public GuideArena()
    {
    }

    public static GuideArena GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuideArena();
        }

        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        controls.Clear();
        for (var i = 0; i < GetControllerPageCount("c1"); i++)
        {
            controls.Add(c.displayObject.gameObject.AddComponent<ControlUITVG>());
            var btn = c.GetChildAt(i).asCom.GetChild("ContinueBtn");
            c.GetChildAt(i).asCom.MakeFullScreen();
            btn.onClick.Add(ContinueButton);
            var btnlistT = new List<TVBtnG>();
            btnlistT.Add(UIManager.GetInstance().AddTvBtnG(btn));
            // Each control also gets a separate TVBtnG for the same ContinueBtn as its backBtn.
            controls[i].backBtn = UIManager.GetInstance().AddTvBtnG(btn);
            controls[i].refreshButtonsTable(btnlistT, 1, 1, 1);
        }

        typer = gcom.displayObject.gameObject.AddComponent<Typer>();
    }

    /// <summary>
    /// There is no wait flag here; only the typewriter must have finished. Once guideIndex reaches
    /// the page count, the guide ends.
    /// </summary>
    void ContinueButton()
    {
        if (typer.finish)
        {
            if (guideIndex >= controls.Count)
            {
                Show(false);
                GuideOver();
                return;
            }

            if (guideIndex >= 1)
            {
                UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            }

            SetControllerState("c1", guideIndex);
        }
    }

    /// <summary>
    /// Runs the action queued by the previous page first; if that action hid gcom, guideIndex stays
    /// put so that GoOnGuide prepares this page again.
    /// </summary>
    void OnChanged()
    {
        if (action != null)
        {
            action();
            action = null;
        }

        if (!gcom.visible)
        {
            return;
        }

        // Skips adding the page's control when it is already the one on show.
        if (controls[guideIndex] != UIControlG.NowShowControlUITV)
            UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);

        if (GetControllerNowName("c1").StartsWith("说"))
        {
            action = null;
            typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField,
                gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom, true);
            typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text);
            GameObject go = (GameObject) Instantiate(Resources.Load("hylm/" +
                                                                    gcom.GetChildAt(guideIndex).asCom
                                                                        .GetChild("leaderID").asTextField
                                                                        .text));
            SkeletonAnimation sans = go.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
            sans.transform.localScale = new Vector3(120, 120, 120);
            // Ids other than "leader" get a looping idle animation and c2 set to 1, while
            // timeScale 0 keeps the skeleton still.
            if (!gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader"))
            {
                sans.state.SetAnimation(0, "idle", true);
                gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
            }

            sans.timeScale = 0;
            GoWrapper gw = new GoWrapper(sans.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(gw);
            Destroy(go);
            if (GetControllerNowName("c1").EndsWith("打开规则说明"))
            {
                action = ShowDes;
            }
        }

        // Advanced for every visible page, including pages not starting with "说", which only get
        // their focus control.
        ++guideIndex;
    }

    void ShowDes()
    {
        ArenaPanel.GetInstance().ShowDes();
        gcom.visible = false;
    }

    /// <summary>
    /// Hides RankNotePanel and moves ArenaPanel focus to the TVBtnG on its BattleBtn.
    /// </summary>
    void GuideOver()
    {
        RankNotePanel.GetInstance().Show(false);
        ArenaPanel.GetInstance().control.ChangeChooseBtn(ArenaPanel.GetInstance().gcom.GetChild("BattleBtn").displayObject.gameObject.GetComponent<TVBtnG>());
    }
    /// <summary>
    /// Shows the overlay again and prepares the current page, without touching key response.
    /// </summary>
    public void GoOnGuide()
    {
        gcom.visible = true;
        OnChanged();
    }
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/guide");
            GComponent guide = UIPackage.CreateObject("guide", "guideArena").asCom;
            GRoot.inst.AddChild(guide);
            guide.sortingOrder = 450;
            Init(guide);
            gcom.fairyBatching = true;
        }

        base.Show(b);
        if (b)
        {
            guideOver = false;
            // Reset to 0 so that the direct OnChanged call prepares the first page.
            guideIndex = 0;
            OnChanged();
            UIControlG.GetInstance().addUI(controls[0].gameObject);
            GetController("c1").onChanged.Add(OnChanged);
        }
        else
        {
            guideOver = true;
            UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            UIPackage.RemovePackage("ui/guide");
            // Slot 1 of the account guide counters records this guide; all four counters are then
            // saved through SetGuide.
            GameManager.GetInstance().savedata.account.guide[1]++;
            GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0],
                GameManager.GetInstance().savedata.account.guide[1],
                GameManager.GetInstance().savedata.account.guide[2],
                GameManager.GetInstance().savedata.account.guide[3]);
            Dispose();
        }
    }
}
