/*
 * Runs a paged opening tutorial built from the guide01 component in the guide package, where
 * controller c1 picks the page. Show(true) builds the panel on first use, starts on page 0 and
 * listens for page changes. Each Continue press, once the typewriter has finished, closes the
 * current page's input control and selects the next page, and the change handler then sets up that
 * page's dialogue text and character skeleton. guideIndex stays one above the page on screen, so
 * reaching controls.Count means the last page is showing. Show(false) releases the package,
 * advances the saved guide step and disposes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FairyGUI;

public class Guide01 : GPanelBase
{
    private List<ControlUITVG> controls = new List<ControlUITVG>();
    private Typer typer;
    /// <summary>
    /// Holds the next page to select, one above the page on screen; OnChanged uses it as the new
    /// page and then adds one.
    /// </summary>
    int guideIndex;
    Action action;
    /// <summary>
    /// Gates Escape in Update and is set true only through openAct in Show.
    /// </summary>
    bool canContinue =false;
    private static Guide01 _instance;
    MonoComponent mono;
    public static Guide01 GetInstance()
    {
        if(_instance == null)
        {
            _instance = new Guide01();
        }

        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        controls.Clear();
        // Pages are children named by their index; page 0 gets no button here, and page i's
        // Continue button goes into controls[i-1].
        for (int i = 0; i < GetControllerPageCount("c1"); i++)
        {
            controls.Add(c.displayObject.gameObject.AddComponent<ControlUITVG>());
            if (i != 0)
            {
                var btn = c.GetChild(i.ToString()).asCom.GetChild("ContinueBtn");
               
                c.GetChild(i.ToString()).asCom.MakeFullScreen();
                 btn.onClick.Add(ContinueButton);
                var btns = new List<TVBtnG>();
                var tvbtn = UIManager.GetInstance().AddTvBtnG(btn);
                btns.Add(tvbtn);
                controls[i-1].refreshButtonsTable(btns, 1, 1, 1, 0, 0);
            }
        }
        mono = gcom.displayObject.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate += Update;
        typer = gcom.displayObject.gameObject.AddComponent<Typer>(); 
    }
    void Update()
    {
        // Escape counts only after canContinue is set, while joystick button 8 counts at any time;
        // neither quits while a notice panel is visible.
        if ((canContinue && ControlUITVG.GetKeyDownForChannel(KeyCode.Escape)) || ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton8))
        {
            if (NoticePanel.GetInstance().gcom==null || NoticePanel.GetInstance().gcom.visible==false)
            {
                MainMenu.GetInstance().Quit(false);
            }
        }
    }
    void ContinueButton()
    {
        // Presses are ignored while the typewriter is still writing the page text.
        if (typer.finish)
        {
            // Past the last page, offline play hides the final button and opens NamePanel, while
            // INTERNET play closes the panel and returns.
            if ((guideIndex) >= controls.Count)
            {
                if (!GameManager.GetInstance().gamenettype.Equals(GameNetType.INTERNET))
                {
                    gcom.GetChildAt(guideIndex - 1).asCom.GetChild("ContinueBtn").visible = false;
                    NamePanel.GetInstance().Show(true);
                    return;
                }
                else
                {
                    Show(false);
                    GameManager.GetInstance().CheckGuide();
                    return;
                }
                
                
            }
            // Example: with guideIndex 2, page 1 is showing, so controls[1] is closed and page 2
            // is selected, which fires OnChanged.
            if ((guideIndex)>=1)
            {
                UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            }
            SetControllerState("c1", (guideIndex));
        }

    }
    void OnChanged()
    {       
        if (action != null)
        {
            action();
        }
        // guideIndex still equals the newly selected page here; it is incremented only at the end
        // of this method.
        UIControlG.GetInstance().addUI(controls[(guideIndex)].gameObject);
        // Only pages whose c1 name starts with this prefix are dialogue pages; other pages just
        // get their input control.
        if(GetControllerNowName("c1").StartsWith("说话"))
        {
            action = null;
            typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField, gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom);
            typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text);
            // The character prefab is loaded from the hylm resources folder by the leaderID text
            // on the page.
            GameObject hp = GameObject.Instantiate(Resources.Load("hylm/"+ gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text)) as GameObject;
            SkeletonAnimation ske = hp.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
            ske.transform.localScale = new Vector3(120, 120, 120);
            // Any character other than leader plays a looped idle animation and switches the
            // page's c2 controller to index 1.
            if (!gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader"))
            {
                ske.state.SetAnimation(0, "idle", true);
                gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
            }
            // A time scale of 0 freezes the skeleton in its current pose.
            ske.timeScale = 0;
            GoWrapper wrapper = new GoWrapper(ske.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(wrapper);
            // The instantiated prefab root is destroyed only after the skeleton has been given to
            // the wrapper.
            GameObject.Destroy(hp);
        }
        guideIndex++;
    }


    void Battle()
    {
        ChooseLevelPanel.GetInstance().RefreshWithLevelID(GameManager.GetInstance().savedata.NewLevelID);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            FairyGUI.UIPackage.AddPackage("ui/guide");
            var c = FairyGUI.UIPackage.CreateObject("guide", "guide01").asCom;
            GRoot.inst.AddChild(c);
            c.sortingOrder = 450;
            Init(c);
            gcom.fairyBatching = true;
            // When openAct runs, ContinueButton moves from page 0, which has no Continue button,
            // to page 1 if the typewriter reports finished, and Escape then becomes active.
            openAct = ContinueButton;
            openAct += () => { canContinue = true; };
        }

        base.Show(b);
        if (b)
        {
            MainMenu.GetInstance().gcom.GetTransition("openEye").Play();
            MainMenu.GetInstance().HideHero(true);
            // Page 0 is on screen, so the next page to select is 1.
            guideIndex = 1;
            UIControlG.GetInstance().addUI(controls[0].gameObject);
            this.GetController("c1").onChanged.Add(OnChanged);
        }
        else
        {
            // Closes the input control of the page still on screen, one below guideIndex.
            UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            FairyGUI.UIPackage.RemovePackage("ui/guide");
            // Advances the first saved guide counter and writes all four counters back through
            // SetGuide.
            GameManager.GetInstance().savedata.account.guide[0]++;
            GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0], GameManager.GetInstance().savedata.account.guide[1], GameManager.GetInstance().savedata.account.guide[2], GameManager.GetInstance().savedata.account.guide[3]);
            Dispose();
        }
    }
}
