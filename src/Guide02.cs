/*
 * Drives a level-select and battle tutorial from the guide02 component, with controller c1 picking
 * the page. Continue buttons advance the pages once the typewriter has finished. Each page change
 * first runs the action left by the previous page, which may hide the panel and carry out the real
 * menu or battle step the page pointed at, and then sets up the new page. While the panel is
 * hidden the page setup waits, and GoOnGuide shows the panel again and resumes on that same page.
 * Past the last page the panel closes and GuideOver sends the game back through the battle win
 * panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FairyGUI;

public class Guide02 : GPanelBase
{
    private List<ControlUITVG> controls = new List<ControlUITVG>();
    private Typer typer;
    /// <summary>
    /// Holds the page to set up next: OnChanged uses it as the current page and then adds one.
    /// </summary>
    int guideIndex;
    /// <summary>
    /// Step left by the page just set up, run at the start of the next page change before that page
    /// is prepared.
    /// </summary>
    Action action;
    public bool showPower = false;
    /// <summary>
    /// False from Show(true) until Show(false).
    /// </summary>
    public bool guideOver = true;
    MonoComponent mono;
    private static Guide02 _instance;
    public bool spGuide = true;
    public bool actionGuide = true;
    /// <summary>
    /// Game time scale saved while the rage page pauses the battle; GoOnBattle restores it.
    /// </summary>
    float timeScale;
    public static Guide02 GetInstance()
    {
        if (_instance == null)
        {
            _instance = new Guide02();
        }

        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        controls.Clear();
        // Every page, including page 0, gets its Continue button and a control at the same index.
        for (int i = 0; i < GetControllerPageCount("c1"); i++)
        {
            controls.Add(c.displayObject.gameObject.AddComponent<ControlUITVG>());
            var btn = c.GetChildAt(i).asCom.GetChild("ContinueBtn");
      
            c.GetChildAt(i).asCom.MakeFullScreen();
            
            btn.onClick.Add(ContinueButton);
            var btns = new List<TVBtnG>();
            var tvbtn=UIManager.GetInstance().AddTvBtnG(btn);
            btns.Add(tvbtn);
            controls[i].refreshButtonsTable(btns, 1, 1, 1, 0, 0);
        }
        typer = gcom.displayObject.gameObject.AddComponent<Typer>();
        mono = gcom.displayObject.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate += Update;
    
    }
    void ContinueButton()
    {
        if (typer.finish)
        {
            // Once guideIndex reaches the page count, the last page is showing, so the panel
            // closes and the game returns through GuideOver.
            if ((guideIndex) >= controls.Count)
            {
                Show(false);
                GuideOver();
                return;
            }

            if ((guideIndex) >= 1)
            {
                UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);

            }

            // Selecting the page fires OnChanged, which runs the pending action first.
            SetControllerState("c1", (guideIndex));
        }

    }
    void Update()
    {
        if ((ControlUITVG.GetKeyDownForChannel(KeyCode.Escape)) || ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton8))
        {
            // Quitting is blocked while a battle panel exists or a notice panel is visible.
            if (BattlePanel.GetInstance().gcom == null)
            {
                if ((NoticePanel.GetInstance().gcom == null || NoticePanel.GetInstance().gcom.visible == false))
                {
                    MainMenu.GetInstance().Quit(false);
                }
            }
        }
    }
    void OnChanged()
    {
        if (action != null)
        {
            action();
            // Clearing action here keeps it from running a second time when GoOnGuide calls this
            // method again.
            action = null;
        }
        // An action that hid the panel pauses the guide here without incrementing guideIndex.
        // Example: Battle hides the panel on entry to page 3, guideIndex stays 3, and GoOnGuide
        // later prepares page 3.
        if(gcom.visible==false)
        {
            return;
        }
        UIControlG.GetInstance().addUI(controls[(guideIndex)].gameObject);
        if (GetControllerNowName("c1").StartsWith("说"))
        {
            // Dialogue pages carry no action unless one of the suffix branches below sets it.
            action = null;

            typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField, gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom);
            typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text);
            // Same character setup as Guide01: a prefab loaded by leaderID, idle animation for
            // characters other than leader, a frozen pose, shown through the page's leader graph.
            GameObject hp = GameObject.Instantiate(Resources.Load("hylm/" + gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text)) as GameObject;
            SkeletonAnimation ske = hp.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
            ske.transform.localScale = new Vector3(120, 120, 120);
            if (!gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader"))
            {
                ske.state.SetAnimation(0, "idle", true);
                gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
            }
            ske.timeScale = 0;
            GoWrapper wrapper = new GoWrapper(ske.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(wrapper);
            GameObject.Destroy(hp);
            if (GetControllerNowName("c1").EndsWith("行动条说明"))
            {               
                // Copies each battle action icon by index into the guide's own action bar list,
                // then places that bar at the root position of the battle panel's bar.
                for (int i = 0; i < BattlePanel.GetInstance().actionlist.Count; i++)
                {
                    gcom.GetChild("actionBar").asCom.GetChild("actionlist").asList.GetChildAt(i).asCom.GetChild("icon").icon = BattlePanel.GetInstance().actionlist[i].icon;
                }
                gcom.GetChild("actionBar").position = BattlePanel.GetInstance().gcom.GetChild("actionBar").LocalToRoot(Vector2.zero, GRoot.inst);
            }
            else if (GetControllerNowName("c1").EndsWith("战斗结束逻辑"))
            {
                // The next page change hides the panel and starts battle movement.
                action = StartFight;
            }
            else if (GetControllerNowName("c1").EndsWith("怒气说明"))
            {
                // Pauses the game at time scale 0 until GoOnBattle restores the saved value on the
                // next page change.
                timeScale = Time.timeScale;
                Time.timeScale = 0;
                action = GoOnBattle;
                // The fire effect is shown inside the power overlay, which is placed over the
                // first hero's hp slider.
                GameObject fx = UnityEngine.Object.Instantiate(Resources.Load("hylm/fx/sp_fire") as GameObject);
                GoWrapper wrapper2 = new GoWrapper(fx);
                gcom.GetChild("power").asCom.GetChild("sp").asCom.GetChild("fx").asGraph.SetNativeObject(wrapper2);
                showPower = false;
                gcom.GetChild("power").asCom.position = BattleManager.GetInstance().herolist[0].hpslider.LocalToRoot(Vector2.zero, GRoot.inst);

            }



        }
        else if (GetControllerNowName("c1").StartsWith("闯关按钮"))
        {          
            // In this and the following branches, the Continue button is moved to the root
            // position of the real control it stands for, and the stored action carries out that
            // control's step on the next page change.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().battlebtn.LocalToRoot(Vector2.zero, GRoot.inst);
            action = Battle;
        }
        else if (GetControllerNowName("c1").StartsWith("选章节"))
        {        
            // The preview uses the first chapter item of the first map page, and its monster
            // prefab is found by monsterId after the monster0 prefix.
            GameObject hp = GameObject.Instantiate(Resources.Load("hylm/monster0" + ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].monsterId)) as GameObject;
            SkeletonAnimation ske = hp.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
            // Moving the hp child under the skeleton keeps it with the skeleton once the wrapper
            // holds it and the prefab root is destroyed.
            hp.transform.Find("hp").parent = ske.transform;
            ske.transform.localScale = new Vector3(80, 80, 80);
            ske.transform.localRotation = new Quaternion(0, -180, 0, 0);
            ske.state.SetAnimation(0, "idle", true);
            GoWrapper wrapper = new GoWrapper(ske.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("icon").asGraph.SetNativeObject(wrapper);
            GameObject.Destroy(hp);

            // The button text and star text are copied from the same chapter item.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").text = ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].chapterinfo.name;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("starText").asTextField.text = ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].starText.text;

            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = ChooseLevelPanel.GetInstance().mapPageList[0].chapteritemlist[0].gcom.LocalToRoot(Vector2.zero, GRoot.inst);
    
            action = Chapter;
        }
        else if (GetControllerNowName("c1").StartsWith("进入第一关战斗"))
        {
            // showPower is set here, and StartBattle later hides the guide and enters the battle
            // from the level detail panel.
            showPower = true;
            action = StartBattle;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = LevelDetailPanel.GetInstance().details.GetChild("BattleBtn").LocalToRoot(Vector2.zero, GRoot.inst);
         
        }
        else if (GetControllerNowName("c1").StartsWith("引导退出"))
        {        
            // The last page points at the win panel's next button and sets no action.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = BattleWinPanel.GetInstance().gcom.GetChild("NextBtn").LocalToRoot(Vector2.zero, GRoot.inst);
      
        }

        // guideIndex now names the page that the next Continue press selects.
        guideIndex++;
    }
    /// <summary>
    /// Marks the return as coming from the guide before running the win panel's back step.
    /// </summary>
    void GuideOver()
    {
        GameManager.GetInstance().backtype = BackMainType.GUIDE;
        BattleWinPanel.GetInstance().BackBtn();     
    }
    void GoOnBattle()
    {
        // Hides the guide and restores the time scale saved on the rage page.
        gcom.visible = false;

        Time.timeScale = timeScale;

    
    }
    void StartFight()
    {
        gcom.visible = false;
        BattleManager.GetInstance().StartMove();
    }
    void StartBattle()
    {
        // Any chosen button in the level detail panel is deselected before the guide hides and the
        // battle starts.
        if (LevelDetailPanel.GetInstance().control.nowBtn != null)
        {
            LevelDetailPanel.GetInstance().control.nowBtn.Choose(false);
        }
        gcom.visible = false;
        LevelDetailPanel.GetInstance().toBattleBtn();

    }
    /// <summary>
    /// Resumes after an action hid the panel: OnChanged sets up the pending page, and action is
    /// already cleared.
    /// </summary>
    public void GoOnGuide()
    {
        gcom.visible = true;
        OnChanged();
     
    }
    void Chapter()
    {
        // Opens chapter 1, 1 on the first map page, hides the guide and turns off key response for
        // TV controls.
        ChooseLevelPanel.GetInstance().mapPageList[0].openChapterID(1,1);
        gcom.visible = false;
        UIControlG.CanResponseKeyControlUITV = false;
    }
    void Battle()
    {
        ChooseLevelPanel.GetInstance().RefreshWithLevelID(GameManager.GetInstance().savedata.NewLevelID);
        gcom.visible = false;

    }
    /// <summary>
    /// Advances the first saved guide counter and saves all four counters; Show(false) in this
    /// class does not do this.
    /// </summary>
    public void GuideIndexOver()
    {
        GameManager.GetInstance().savedata.account.guide[0]++;
        GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0], GameManager.GetInstance().savedata.account.guide[1], GameManager.GetInstance().savedata.account.guide[2], GameManager.GetInstance().savedata.account.guide[3]);
    }
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // The chooselevel and battle packages are added along with guide, and only guide is
            // removed on hide.
            FairyGUI.UIPackage.AddPackage("ui/chooselevel");
           
            FairyGUI.UIPackage.AddPackage("ui/guide");
         
            
            FairyGUI.UIPackage.AddPackage("ui/battle");
            var c = FairyGUI.UIPackage.CreateObject("guide", "guide02").asCom;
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
            // Page 0 is set up by calling OnChanged directly, which leaves guideIndex at 1; the
            // listener is added afterwards, so this first setup runs once.
            guideIndex = 0;
            OnChanged();       
            UIControlG.GetInstance().addUI(controls[0].gameObject);
            this.GetController("c1").onChanged.Add(OnChanged);
   
        }
        else
        {
            guideOver = true;
            // Closes the input control of the page on screen, one below guideIndex.
            UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            FairyGUI.UIPackage.RemovePackage("ui/guide");
            Dispose();
        }
    }
}
