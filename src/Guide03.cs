/*
 * Runs a step-by-step tutorial overlay. Each page of controller "c1" is a full-screen child with
 * its own ContinueBtn and its own keyboard/gamepad focus control. Show(true) builds the overlay,
 * prepares the first page and hooks OnChanged to c1. Each accepted ContinueButton press switches
 * c1 to the next page, and OnChanged first runs the action the previous page queued, then prepares
 * the new page and advances guideIndex. Several actions hide the overlay so a real panel can act;
 * GoOnGuide later shows it again and prepares that same page, and after the last page Show(false)
 * saves progress and disposes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Guide03 : GPanelBase
{
    /// <summary>
    /// Created lazily by GetInstance and never cleared, so after Show(false) disposes the panel a
    /// later Show(true) rebuilds the component on this same object.
    /// </summary>
    private static Guide03 _instance;

    private Typer typer; //组件上绑定的脚本
    /// <summary>
    /// Index of the next c1 page to prepare: after OnChanged handles page k it holds k + 1, which
    /// is also the page ContinueButton switches to next.
    /// </summary>
    private int guideIndex;
    /// <summary>
    /// Deferred step set by one page and run at the start of the next OnChanged, so the real panel
    /// change happens only once the player moves on; it is cleared after running.
    /// </summary>
    private System.Action action;
    private MonoComponent mono;

    /// <summary>
    /// One focus controller per c1 page, matched by index to that page's child.
    /// </summary>
    private List<ControlUITVG> controls = new List<ControlUITVG>();
    public bool guideOver = true;
    /// <summary>
    /// False while the "关闭队伍" page waits its two seconds; it blocks both ContinueButton and the
    /// Escape quit in Update.
    /// </summary>
    bool canContinue = true;

    public Guide03()
    {
    }

    public static Guide03 GetInstance()
    {
        if (_instance == null)
        {
            _instance = new Guide03();
        }

        return _instance;
    }


    /// <summary>
    /// Assumes child i of the component holds the content of c1 page i. For each page it adds a
    /// ControlUITVG whose only button is that page's ContinueBtn, and it wires the button to
    /// ContinueButton.
    /// </summary>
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
            controls[i].refreshButtonsTable(btnlistT, 1, 1, 1);
        }

        gcom.GetChild("icon").asCom.MakeFullScreen();
        typer = gcom.displayObject.gameObject.AddComponent<Typer>();
        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
        // MonoComponent forwards its frame updates here and also hosts the WaitContinue coroutine.
        mono.OnUpdate = Update;
    }

    /// <summary>
    /// Escape or joystick button 1 quits through MainMenu unless a NoticePanel is on screen, and
    /// only while canContinue is set.
    /// </summary>
    void Update()
    {
        if (canContinue)
        {
            if (ControlUITVG.GetKeyDownForChannel(KeyCode.Escape) ||
                ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton1))
            {
                if (NoticePanel.GetInstance().gcom == null || !NoticePanel.GetInstance().gcom.visible)
                {
                    MainMenu.GetInstance().Quit(false);
                }
            }
        }
    }

    /// <summary>
    /// Ignored until the typewriter text on the current page has finished. Example with 5 pages:
    /// Show(true) prepares page 0 and leaves guideIndex at 1, presses then switch c1 to pages 1
    /// through 4, and once guideIndex reaches 5 the next press ends the guide.
    /// </summary>
    void ContinueButton()
    {
        if (typer.finish&&canContinue)
        {
            if (guideIndex >= controls.Count)
            {
                Show(false);
                GuideOver();
                return;
            }

            if (guideIndex >= 1)
            {
                // Releases the focus controller of the page being left, which is one behind
                // guideIndex.
                UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            }

            // OnChanged is hooked to c1's onChanged in Show, so this page switch is what drives
            // it.
            SetControllerState("c1", guideIndex);
        }
    }

    void OnChanged()
    {
        // The pending action belongs to the page being left, so it runs before the new page is set
        // up; actions that hide gcom make the early return below fire.
        if (action != null)
        {
            action();
            action = null;
        }

        // guideIndex is not advanced while the overlay is hidden, so GoOnGuide later prepares this
        // same page.
        if (!gcom.visible)
        {
            return;
        }

        UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);

        // Dialogue pages type out the page's title and show a character skeleton loaded from
        // Resources under "hylm/" plus the page's leaderID text.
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
            // Ids other than "leader" get a looping idle animation, and the page's controller c2
            // is set to 1.
            if (!gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader"))
            {
                sans.state.SetAnimation(0, "idle", true);
                gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
            }

            // A timeScale of 0 keeps the skeleton from advancing its animation.
            sans.timeScale = 0;
            GoWrapper gw = new GoWrapper(sans.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(gw);
            Destroy(go);
            // A dialogue page whose name ends with "对召唤进行说明" queues ClosePubPanel, which runs when
            // the player leaves this page.
            if (GetControllerNowName("c1").EndsWith("对召唤进行说明"))
            {
                action = ClosePubPanel;
            }
        }
        else if (GetControllerNowName("c1").StartsWith("引导选择战娘"))
        {
            // Pointing pages move ContinueBtn onto the root position of a real panel's button, so
            // the player's click lands where that button sits, and they queue the matching action.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").position = ChooseHeroPanel.GetInstance().btnlist[0].gcom.LocalToRoot(Vector2.zero, GRoot.inst);
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").icon = ChooseHeroPanel.GetInstance().btnlist[0].gcom.icon;
            action = ChooseHero;
        }
        else if (GetControllerNowName("c1").StartsWith("引导选择空位"))
        {
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").position = TeamPanel.GetInstance().btnlist[4].gcom.LocalToRoot(Vector2.zero, GRoot.inst);
            action = GotoChooseHero;
        }
        else if (GetControllerNowName("c1").StartsWith("引导选择有人阵位"))
        {
            // Only the ContinueBtn1 and mask children are placed here, and no action is queued.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn1").position =
                TeamPanel.GetInstance().btnlist[4].gcom.LocalToRoot(Vector2.zero, GRoot.inst);
            gcom.GetChildAt(guideIndex).asCom.GetChild("mask").position =
                TeamPanel.GetInstance().btnlist[4].gcom.LocalToRoot(Vector2.zero, GRoot.inst);
            GameObject go = (GameObject) Instantiate(Resources.Load("hylm/leader"));
            SkeletonAnimation sans = go.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
            sans.transform.localScale = new Vector3(120, 120, 120);
            sans.timeScale = 0;
            GoWrapper gw = new GoWrapper(sans.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("icon").asCom.GetChild("leader").asGraph.SetNativeObject(gw);
            Destroy(go);
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入队伍"))
        {
            gcom.GetChild("icon").asCom.GetChild("icon").asCom.icon = "ui://Lib/c1010004_icon";
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").position = MainMenu.GetInstance().teambtn.LocalToRoot(Vector2.zero, GRoot.inst);
            action = GotoTeamPanel;
        }
        else if (GetControllerNowName("c1").StartsWith("进入召唤"))
        {
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").position = MainMenu.GetInstance().pubbtn.LocalToRoot(Vector2.zero, GRoot.inst);
            action = GotoPubPanel;
        }
        else if (GetControllerNowName("c1").StartsWith("免费金币召唤"))
        {
            action = GoPub;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").position = PubPanel.GetInstance().gcom.GetChild("coinBtn").LocalToRoot(Vector2.zero
                , GRoot.inst);
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入闯关"))
        {
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().battlebtn.LocalToRoot(Vector2.zero
                , GRoot.inst);
            action = Battle;
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入章节"))
        {
            // Builds a preview of the first chapter item's monster from "hylm/monster0" plus its
            // monsterId. The "hp" child is moved under the skeleton so it follows the scale and
            // rotation set on it.
            GameObject go = (GameObject) Instantiate(Resources.Load("hylm/monster0" +
                                                                    ChooseLevelPanel.GetInstance().mapPageList[0]
                                                                        .chapteritemlist[0].monsterId));
            SkeletonAnimation sans = go.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
            go.transform.Find("hp").parent = sans.transform;
            sans.transform.localScale = new Vector3(80, 80, 80);
            sans.transform.localRotation = new Quaternion(0, -180, 0, 0);
            sans.state.SetAnimation(0, "idle", true);
            GoWrapper gw = new GoWrapper(sans.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("icon").asGraph
                .SetNativeObject(gw);
            Destroy(go);
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").text = ChooseLevelPanel.GetInstance()
                .mapPageList[0].chapteritemlist[0].chapterinfo.name;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("starText").asTextField
                .text = ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].starText.text;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = ChooseLevelPanel
                .GetInstance().mapPageList[0].chapteritemlist[0].gcom.LocalToRoot(Vector2.zero,
                    GRoot.inst);
            action = new System.Action(Chapter);
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入战斗"))
        {
            // Only places the button; with no action queued, leaving this page runs nothing.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position =
                LevelDetailPanel.GetInstance().details.GetChild("BattleBtn").LocalToRoot(
                    Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").StartsWith("关闭队伍"))
        {
            // The delay page queues ExitTeam, blocks input and lets WaitContinue advance by
            // itself.
            action = ExitTeam;
            mono.StartCoroutine(WaitContinue());
            canContinue = false;
        }

        // Reached for every visible page, whichever branch matched or none.
        ++guideIndex;
    }

    /// <summary>
    /// After two seconds it re-enables input and presses continue for the player, which switches c1
    /// and so runs ExitTeam.
    /// </summary>
    IEnumerator WaitContinue()
    {
        yield return  new WaitForSeconds(2);
        canContinue = true;
        ContinueButton();
    }

    void ExitTeam()
    {
        TeamPanel.GetInstance().Close();
    }
    void Chapter()
    {
        ChooseLevelPanel.GetInstance().mapPageList[0].openChapterID(1,2);
        gcom.visible = false;
    }

    void Battle()
    {
        ChooseLevelPanel.GetInstance().RefreshWithLevelID(GameManager.GetInstance().savedata.NewLevelID, false);
        gcom.visible = false;
    }

    void ClosePubPanel()
    {
        NewHeroPanel.GetInstance().onBackBtn();
        PubPanel.GetInstance().Show(false);
    }

    void GoPub()
    {
        gcom.visible = false;
        PubPanel.GetInstance().coinBuyAction(true);
    }

    void GotoPubPanel()
    {
        PubPanel.GetInstance().Show(true);
    }

    void GotoChooseHero()
    {
        TeamPanel.GetInstance().OnClick(5);
    }

    void GotoTeamPanel()
    {
        TeamPanel.GetInstance().Show(true);
    }

    /// <summary>
    /// Also turns off key response for the focus controls; GoOnGuide turns it back on.
    /// </summary>
    void ChooseHero()
    {
        TeamPanel.GetInstance().control.ChangeChooseBtn(5);
        ChooseHeroPanel.GetInstance().ClickHero(ChooseHeroPanel.GetInstance().btnlist[0].herosave);
        gcom.visible = false;
        UIControlG.CanResponseKeyControlUITV = false;
    }

    /// <summary>
    /// Runs after Show(false) has disposed the overlay. It calls LevelDetailPanel.toBattleBtn,
    /// clears the choose state of that panel's focused button and turns key response off.
    /// </summary>
    void GuideOver()
    {
        LevelDetailPanel.GetInstance().toBattleBtn();
        if (LevelDetailPanel.GetInstance().control.nowBtn != null)
        {
            LevelDetailPanel.GetInstance().control.nowBtn.Choose(false);
        }
        UIControlG.CanResponseKeyControlUITV = false;
    }

    /// <summary>
    /// Resume entry after an action has hidden the overlay: it restores key response and
    /// visibility, then prepares the current page in OnChanged.
    /// </summary>
    public void GoOnGuide()
    {
        UIControlG.CanResponseKeyControlUITV = true;
        gcom.visible = true;
        OnChanged();
    }

    /// <summary>
    /// The component is built on first use or after a disposal, loading its UI packages and setting
    /// sorting order 450.
    /// </summary>
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/dirchoose");
            UIPackage.AddPackage("ui/pub");
            UIPackage.AddPackage("ui/chooselevel");
            UIPackage.AddPackage("ui/guide");
            UIPackage.AddPackage("ui/team");
            GComponent guide = UIPackage.CreateObject("guide", "guide03").asCom;
            GRoot.inst.AddChild(guide);
            guide.sortingOrder = 450;
            Init(guide);
            gcom.fairyBatching = true;
        }

        base.Show(b);
        if (b)
        {
            guideOver = false;
            MainMenu.GetInstance().HideHero(true);
            // Resetting to 0 and then calling OnChanged prepares the first page directly, since
            // nothing switches c1 at this point.
            guideIndex = 0;
            OnChanged();
            UIControlG.GetInstance().addUI(controls[0].gameObject);
            // Hooked after the first page is prepared, so later ContinueButton switches reach
            // OnChanged.
            GetController("c1").onChanged.Add(OnChanged);
        }
        else
        {
            guideOver = true;
            // Releases the last page's control; guideIndex is one past that page here.
            UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            UIPackage.RemovePackage("ui/guide");
            // Slot 0 of the account guide counters is incremented for this guide, and all four
            // counters are then passed to SetGuide.
            GameManager.GetInstance().savedata.account.guide[0]++;
            GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0],
                GameManager.GetInstance().savedata.account.guide[1],
                GameManager.GetInstance().savedata.account.guide[2],
                GameManager.GetInstance().savedata.account.guide[3]);
            
            MainMenu.GetInstance().SetUnlockProcess();
            Dispose();
            DirChoosePanel.GetInstance().DisposeByOtherPanel();
        }
        
    }
}
