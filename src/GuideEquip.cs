/*
 * Runs a step-by-step equipment tutorial as a full-screen overlay. Each state of controller c1 is
 * one page, backed by the child at the same index. Show(true) builds the overlay when needed and
 * sets up page 0. Each click on a page's ContinueBtn moves c1 to the next page, and OnChanged
 * first runs the action queued by the page just left, then sets up the new page and advances
 * guideIndex. Actions that open other panels hide the overlay, which makes OnChanged stop early;
 * GoOnGuide later shows it and resumes setting up the pending page.
 */
using DG.Tweening;
using FairyGUI;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class GuideEquip : GPanelBase
{
    /// <summary>
    /// One key-navigation controller per c1 page, indexed like the pages and the overlay's
    /// children. The entry for a page is added to UIControlG when that page is set up and closed
    /// when the user moves past it.
    /// </summary>
    List<ControlUITVG> controls = new List<ControlUITVG>();
    Typer typer;
    /// <summary>
    /// Index of the next page to set up. OnChanged uses it for the page just entered and then
    /// increments it, so between clicks it is one past the visible page.
    /// </summary>
    private int guideIndex;
    //是否能点击
    public bool guideOver = true;
    /// <summary>
    /// Cleared while the fragment highlight plays. It blocks both ContinueButton and the
    /// Escape/joystick quit in Update until RecoverControl sets it back.
    /// </summary>
    private bool canContinue = true;

    /// <summary>
    /// Work queued by one page and run at the start of the next OnChanged, that is, when the user
    /// clicks past that page.
    /// </summary>
    private Action action;

    private MonoComponent mono;

    float timeScale;

    static GuideEquip _instance;

    public GuideEquip()
    {
    }

    public static GuideEquip GetInstance()
    {
        if (_instance == null)
            _instance = new GuideEquip();
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        controls.Clear();
        // Page k must have child k with a ContinueBtn. That button is the only entry in page k's
        // button table, and its click drives ContinueButton.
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
        // Update is driven by this component's OnUpdate hook rather than by the panel itself.
        mono.OnUpdate = Update;
    }


    void Update()
    {
        if (canContinue && (ControlUITVG.GetKeyDownForChannel(KeyCode.Escape) || ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton1)))
        {
            // Quitting is skipped while NoticePanel exists and is visible.
            if (NoticePanel.GetInstance().gcom == null || !NoticePanel.GetInstance().gcom.visible)
                MainMenu.GetInstance().Quit(false);
        }
    }

    private void ContinueButton()
    {
        if (canContinue)
        {
            // Clicks are ignored until the typer has finished showing the current dialogue.
            if (typer.finish)
            {
                // guideIndex passes the last page only after that page was set up. With 5 pages,
                // the click made while guideIndex is 5 ends the guide instead of changing c1.
                if (guideIndex >= controls.Count)
                {
                    Show(false);
                    GuideOver();
                }
                else
                {
                    if (guideIndex >= 1)
                        UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
                    // Changing c1 fires OnChanged through the handler added in Show, which carries
                    // out the rest of the step.
                    SetControllerState("c1", guideIndex);
                }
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
        // When the queued action hid the overlay, setup stops here without incrementing
        // guideIndex. GoOnGuide calls back in to set up the same page once the overlay is visible
        // again.
        if (!gcom.visible)
            return;
        UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);
        if (GetControllerNowName("c1").StartsWith("说"))
        {
            action = null;
            // Dialogue pages type out the page's own title text, and the continue button is passed
            // to the typer with it.
            typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField, gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom, true);
            typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text, null);
            // The speaker prefab is loaded by the name in the page's leaderID text. Its skeleton
            // child is shown in the page's leader graph through a GoWrapper, with animation time
            // scale 0.
            GameObject obj = Instantiate(Resources.Load("hylm/" + gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text)) as GameObject;
            SkeletonAnimation spineAnimation = obj.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
            spineAnimation.transform.localScale = new Vector3(120f, 120f, 120f);

            // Speakers other than "leader" get a looping idle animation and switch the page's c2
            // controller to 1.
            if (!gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader"))
            {
                spineAnimation.state.SetAnimation(0, "idle", true);
                gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;

            }
            spineAnimation.timeScale = 0f;
            GoWrapper wrapper = new GoWrapper(spineAnimation.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(wrapper);
            Destroy(obj);
            // Dialogue pages whose name ends with these suffixes close the matching panel when the
            // user clicks past them.
            if (GetControllerNowName("c1").EndsWith("关闭装备"))
            {
                action = CloseEquipPanel;
            }
            if (GetControllerNowName("c1").EndsWith("关闭召唤"))
            {
                action = ClosePubPanel;
            }
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入召唤"))
        {
            action = GotoPubPanel;
            // Pointer pages move ContinueBtn to the root-space position of the real button they
            // point at, so a click on the overlay leads to the queued action, which opens the same
            // panel.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().pubbtn.LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").Equals("引导进入装备"))
        {
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().equipbtn.LocalToRoot(Vector2.zero, GRoot.inst);
            action = GotoEquip;
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入碎片"))
        {
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = EquipPanel.GetInstance().pieceBtn.LocalToRoot(Vector2.zero, GRoot.inst);
            action = EnterEquipPiece;
        }
        else if (GetControllerNowName("c1").StartsWith("引导免费召唤"))
        {
            // The free-summon page shows a looping "idle" chest animation with skin "1" inside the
            // button, which is placed over the pub panel's equipCoinBtn.
            GameObject obj = Instantiate(Resources.Load("hylm/box")) as GameObject;
            SkeletonAnimation spineAnimation = obj.GetComponent<SkeletonAnimation>();
            spineAnimation.transform.localScale = new Vector3(35f, 35f, 35f);
            spineAnimation.initialSkinName = "1";
            spineAnimation.Reset();
            spineAnimation.state.SetAnimation(0, "idle", true);
            GoWrapper wrapper = new GoWrapper(spineAnimation.gameObject);
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("chest").asGraph.SetNativeObject(wrapper);
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = PubPanel.GetInstance().gcom.GetChild("equipCoinBtn").LocalToRoot(Vector2.zero, GRoot.inst);

            action = GoPubEquip;
        }
        else if (GetControllerNowName("c1").StartsWith("引导进入英雄"))
        {
            action = GotoHero;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = MainMenu.GetInstance().herobtn.LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").Equals("引导进入装备选择"))
        {

            action = GotoEquipChoose;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = HeroPanel.GetInstance().heropaneldetail.equipitemList[0].gcom.LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").Equals("引导选择装备"))
        {
            action = GoEquip;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetController("c1").selectedIndex = 1;
            // The button is dressed as the first saved Arms item, showing its icon, name and
            // attack value, and placed over the first entry of ChangeEquipPanel's list.
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.icon = "ui://Lib/" + GameManager.GetInstance().savedata.GetEquipSaveListByType(EquipType.Arms)[0].GetInfo().icon;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("title").text = GameManager.GetInstance().savedata.GetEquipSaveListByType(EquipType.Arms)[0].GetInfo().name;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("des").text = "攻击+" + GameManager.GetInstance().savedata.GetEquipSaveListByType(EquipType.Arms)[0].GetInfo().att;
            gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position = ChangeEquipPanel.GetInstance().equipitemlist[0].gcom.LocalToRoot(Vector2.zero, GRoot.inst);
        }
        else if (GetControllerNowName("c1").Equals("高亮碎片"))
        {
            // The highlight page sets no action and blocks clicks; RecoverControl advances the
            // guide by itself.
            mono.StartCoroutine(RecoverControl());
            canContinue = false;
        }
        guideIndex++;
    }

    IEnumerator RecoverControl()
    {
        // The equip overlays are filled only after the current frame has finished.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < 2; i++)
        {
            // equip0 is placed over item list child 1 and equip1 over child 0. Each shows fragment
            // save i with its icon, its name followed by "碎片", and its count out of 10.
            gcom.asCom.GetChild("equip" + i).visible = true;
            gcom.asCom.GetChild("equip" + i).position = EquipPanel.GetInstance().itemlistObj.GetChildAt(1 - i).LocalToRoot(Vector2.zero, GRoot.inst);
            gcom.asCom.GetChild("equip" + i).asCom.icon = "ui://Lib/" + GameManager.GetInstance().localdata.GetEquipInfo(GameManager.GetInstance().savedata.equippiecesaves[i].id).icon;
            gcom.asCom.GetChild("equip" + i).asCom.text = GameManager.GetInstance().localdata.GetEquipInfo(GameManager.GetInstance().savedata.equippiecesaves[i].id).name + "碎片";
            gcom.asCom.GetChild("equip" + i).asCom.GetChild("count").text = GameManager.GetInstance().savedata.equippiecesaves[i].count + "/10";
        }
        // After one second input is restored and ContinueButton is called directly, moving to the
        // next page as if clicked. It still needs typer.finish.
        yield return new WaitForSeconds(1);
        canContinue = true;
        ContinueButton();
    }

    private void GotoEquipChoose()
    {
        HeroPanel.GetInstance().heropaneldetail.EquipClick(HeroPanel.GetInstance().heropaneldetail.equipitemList[0]);
    }


    private void GoEquip()
    {
        // Hides the overlay so the running OnChanged stops early, and turns off key control until
        // GoOnGuide restores it.
        gcom.visible = false;
        ChangeEquipPanel.GetInstance().changeClick(ChangeEquipPanel.GetInstance().equipitemlist[0].equipsave);
        UIControlG.CanResponseKeyControlUITV = false;
    }

    private void GotoHero()
    {
        MainMenu.GetInstance().control.ChangeChooseBtn(MainMenu.GetInstance().herobtn.displayObject.gameObject.GetComponent<TVBtnG>());
        HeroPanel.GetInstance().open(0);
    }

    private void EnterEquipPiece()
    {
        EquipPanel.GetInstance().pagonclick(4);
    }

    private void GotoEquip()
    {
        EquipPanel.GetInstance().Show(true);
    }

    private void ClosePubPanel()
    {
        PubPanel.GetInstance().Show(false);
    }

    private void CloseEquipPanel()
    {
        EquipPanel.GetInstance().Show(false);
    }

    private void GoPubEquip()
    {
        // Hiding the overlay here makes OnChanged stop early until GoOnGuide is called.
        gcom.visible = false;
        PubPanel.GetInstance().equipCoinBuyAction(true);
    }

    private void GotoPubPanel()
    {
        PubPanel.GetInstance().Show(true);
    }

    private void GuideOver()
    {
        PubPanel.GetInstance().Show(true);
        // After the guide, the pub panel opens with its control selection moved to 4.
        PubPanel.GetInstance().control.ChangeChooseBtn(4);
    }

    /// <summary>
    /// 通过消息进行复位
    /// </summary>
    public void GoOnGuide()
    {
        // Undoes the hiding and key lock done by the actions, then sets up the page c1 was moved
        // to before the overlay was hidden.
        gcom.visible = true;
        UIControlG.CanResponseKeyControlUITV = true;
        OnChanged();
    }

    public override void Show(bool b)
    {
        // The overlay is created on first show, or when gcom or transform is null, loading the
        // four packages its pages use.
        if (gcom == null || transform == null)
        {

            UIPackage.AddPackage("ui/equip");
            UIPackage.AddPackage("ui/guide");
            UIPackage.AddPackage("ui/pub");
            UIPackage.AddPackage("ui/hero");
            GComponent c = UIPackage.CreateObject("guide", "guideEquip").asCom;
            GRoot.inst.AddChild(c);
            c.sortingOrder = 450;
            Init(c);
            gcom.fairyBatching = true;
        }
        base.Show(b);
        if (b)
        {
            MainMenu.GetInstance().HideHero(true);
            guideIndex = 0;
            // Page 0 is set up directly because c1 is not changed to reach it. The change handler
            // is attached only afterwards.
            OnChanged();
            UIControlG.GetInstance().addUI(controls[0].gameObject);
            GetController("c1").onChanged.Add(OnChanged);
            // Opening the guide deletes the saved guide-equip record.
            GameManager.GetInstance().savedata.DeleteGuideEquip();
            guideOver = false;
        }
        else
        {
            guideOver = true;
            MainMenu.GetInstance().HideHero(false);
            // guideIndex is at least 1 here because showing set up page 0. This closes the control
            // of the last page that was set up.
            UIControlG.GetInstance().closeUI(controls[guideIndex - 1].gameObject);
            UIPackage.RemovePackage("ui/guide");
            // Progress is recorded by incrementing entry 2 of the account's guide array and saving
            // all four entries through SetGuide.
            GameManager.GetInstance().savedata.account.guide[2]++;
            GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0], GameManager.GetInstance().savedata.account.guide[1], GameManager.GetInstance().savedata.account.guide[2], GameManager.GetInstance().savedata.account.guide[3]);

            Dispose();
        }
    }
}
