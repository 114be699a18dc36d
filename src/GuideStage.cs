/*
 * Runs the stage tutorial overlay with the same page scheme: a click on a page's ContinueBtn moves
 * c1 to guideIndex, and OnChanged runs the previous page's queued action before setting up the new
 * page and advancing guideIndex. It handles only dialogue pages and two pointer pages that lead
 * into the pub panel and its coin summon. Both of those actions hide the overlay until GoOnGuide
 * resumes it. Closing disposes the overlay without writing save data.
 */
using DG.Tweening;
using FairyGUI;
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuideStage : GPanelBase
{
    /// <summary>
    /// One key-navigation controller per c1 page, added to UIControlG when the page is set up and
    /// closed when the user clicks past it.
    /// </summary>
    List<ControlUITVG> controls = new List<ControlUITVG>();
    Typer typer;
    private int guideIndex;
    //是否能点击
    public bool guideOver = false;
    private Action action;
    public int heroIndex;
    private MonoComponent mono;

    float timeScale;

    static GuideStage _instance;

    public GuideStage()
    {
    }

    public static GuideStage GetInstance()
    {
        if (_instance == null)
            _instance = new GuideStage();
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        controls.Clear();
        for (int i = 0; i < GetControllerPageCount("c1"); i++)
        {
            controls.Add(c.displayObject.gameObject.AddComponent<ControlUITVG>());
            GObject obj = c.GetChildAt(i).asCom.GetChild("ContinueBtn");
            c.GetChildAt(i).asCom.MakeFullScreen();
            obj.onClick.Add(ContinueButton);
            List<TVBtnG> btns = new List<TVBtnG>();
            btns.Add(UIManager.GetInstance().AddTvBtnG(obj));
            controls[i].refreshButtonsTable(btns, 1, 1, 1, 0, 0);
        }
        typer = gcom.displayObject.gameObject.AddComponent<Typer>();
        mono = gcom.displayObject.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate = Update;
    }


    void Update()
    {
        // Escape or joystick button 1 quits through MainMenu at any point in the guide, unless
        // NoticePanel is visible.
        if (ControlUITVG.GetKeyDownForChannel(KeyCode.Escape) || ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton1))
        {
            if (NoticePanel.GetInstance().gcom == null || !NoticePanel.GetInstance().gcom.visible)
                MainMenu.GetInstance().Quit(false);
        }
    }


    private void ContinueButton()
    {
        if (typer.finish)
        {
            // After the last page has been set up, guideIndex equals the page count, and the next
            // finished click closes the guide.
            if (guideIndex >= controls.Count)
            {
                Show(false);
                GuideOver();
            }
            else
            {
                if (guideIndex >= 1)
                    UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
                SetControllerState("c1", guideIndex);
            }
        }
    }

    private void OnChanged()
    {
        if (action != null)
        {
            action();
            action = null;
        }
        // If the queued action hid the overlay, setup stops without advancing. GoOnGuide later
        // sets up this same page.
        if (!gcom.visible)
            return;
        UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);
        if (GetControllerNowName("c1").StartsWith("说"))
        {
            action = null;
            typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField, gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom, true);
            typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text, null);
            // The speaker prefab comes from the page's leaderID text, and its skeleton is shown in
            // the leader graph with time scale 0. Speakers other than "leader" also get a looping
            // idle animation and set c2 to 1.
            GameObject obj = Instantiate(Resources.Load("hylm/" + gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text)) as GameObject;
            SkeletonAnimation spineAnimation = obj.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
            spineAnimation.transform.localScale = new Vector3(120f, 120f, 120f);

            if (!gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader"))
            {
                spineAnimation.state.SetAnimation(0, "idle", true);
                gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
            }
            spineAnimation.timeScale = 0;

            GoWrapper wrapper = new GoWrapper(spineAnimation.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(wrapper);
            Destroy(obj);
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入召唤"))
        {
            action = GotoPubPanel;
            // ContinueBtn is moved over the main menu's pub button, so clicking it runs
            // GotoPubPanel on the next page change.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().pubbtn.LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").StartsWith("免费金币召唤"))
        {
            action = GoPub;
            // ContinueBtn is placed over the pub panel's coinBtn, which must already exist because
            // the previous step opened the pub panel.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = PubPanel.GetInstance().gcom.GetChild("coinBtn").LocalToRoot(Vector2.zero, GRoot.inst);
        }
        guideIndex++;
    }

    private void GotoPubPanel()
    {
        // Hiding the overlay makes the running OnChanged stop early until GoOnGuide shows it
        // again.
        gcom.visible = false;
        PubPanel.GetInstance().Show(true);
    }


    private void GoPub()
    {
        gcom.visible = false;
        // Starts the coin summon with the overlay hidden.
        PubPanel.GetInstance().coinBuyAction(true);
    }

    private void GuideOver()
    {
    }
    /// <summary>
    /// 通过消息进行复位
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
            UIPackage.AddPackage("ui/pub");
            GComponent c = UIPackage.CreateObject("guide", "guideStage").asCom;
            GRoot.inst.AddChild(c);
            c.sortingOrder = 450;
            Init(c);
            gcom.fairyBatching = true;
        }
        base.Show(b);
        if (b)
        {
            guideOver = false;
            MainMenu.GetInstance().HideHero(true);
            guideIndex = 0;
            // Page 0 is set up directly, before the c1 change handler is attached.
            OnChanged();
            UIControlG.GetInstance().addUI(controls[0].gameObject);
            GetController("c1").onChanged.Add(OnChanged);
        }
        else
        {
            MainMenu.GetInstance().HideHero(false);
            guideOver = true;
            // guideIndex is at least 1 after showing, so this closes the control of the last page
            // that was set up.
            UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            UIPackage.RemovePackage("ui/guide");

            Dispose();
        }
    }
}
