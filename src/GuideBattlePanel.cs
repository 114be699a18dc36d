/*
 * A lazily created singleton overlay for the tutorial battle, built from a FairyGUI package.
 * Show(true) loads the package, creates the component and wires its buttons through Init, while
 * Show(false) removes the package and disposes the panel. A per-frame Update first lets confirm
 * keys press the OK button. Only once dialogOver is set does it manage the close button: it waits
 * out a delay before the button becomes visible, fills a progress image while the back key is
 * held, and fades the button when idle. A full fill calls closeBtn, which saves guide progress and
 * leaves the scene.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GuideBattlePanel : GPanelBase
{
    public Action backaction;

    public Action okaction;

    public GObject wordsText;

    public GObject closebtn;

    public GObject okBtn;

    public UseSkillPanel skillpanel = new UseSkillPanel();

    private GImage fillimage;

    private bool isOnTouch;

    /// <summary>
    /// Countdown in seconds set by visclosebtn; when it reaches zero, Update makes the close button
    /// visible but still transparent.
    /// </summary>
    private float showtime;

    // 至少有2秒进度条出现在屏幕上
    //出现之后，如果不操作，2秒后消失
    private float vistime = 2;

    private int mode;

    public bool dialogOver;
    private static GuideBattlePanel _instance;
    private static UnityAction lc;
    /// <summary>
    /// Creating the instance builds no UI; the component is only created by the first Show call.
    /// </summary>
    public static GuideBattlePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuideBattlePanel();
        }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        // The close button is this controller's back button, and its navigation table holds one
        // entry, ShowCloseBtn.
        ControlUITVG cTvg = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(onback);
        cTvg.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);

        okBtn = c.GetChild("okBtn");
        okBtn.onClick.Add(onokbtn);
        okBtn.visible = false;

        wordsText = c.GetChild("words");
        fillimage = closebtn.asCom.GetChild("load").asImage;
        MonoComponent tmono = c.displayObject.gameObject.AddComponent<MonoComponent>();
        // Update runs every frame for as long as this game object exists.
        tmono.OnUpdate = Update;
        closebtn.alpha = 0;
        skillpanel.Init(gcom.GetChild("skill").asCom);
        c.sortingOrder = 101;

        var btn = c.GetChild("ShowCloseBtn");
        btn.onClick.Add(ShowCloseAction);
        List<TVBtnG> tBtnG = new List<TVBtnG>();
        tBtnG.Add(UIManager.GetInstance().AddTvBtnG(btn));
        cTvg.refreshButtonsTable(tBtnG, tBtnG.Count, 1, 0, 0, 0);
    }

    private void ShowCloseAction()
    {
        if (dialogOver)
        {
            // The transition plays only when the button is fully transparent, so pressing again
            // while it is shown just resets the two-second timer.
            if (closebtn.alpha == 0)
            {
                this.gcom.GetTransition("backBtn").Play();
            }

            vistime = 2;
            closebtn.alpha = 1f;
        }
    }

    public void onokbtn()
    {
        if (okaction != null)
        {
            // The callback is cleared after it runs, so a second press does nothing until
            // showOkBtn is called again.
            okBtn.visible = false;
            okaction();
            okaction = null;
        }
    }

    public void showOkBtn(Action act)
    {
        okaction = act;
        okBtn.visible = true;
    }

    private void Update()
    {
        if (okBtn != null && okBtn.visible)
        {
            if (ControlUITVG.GetKeyDownForChannel(KeyCode.Return) || ControlUITVG.GetKeyDownForChannel(UIControlG.DPAD_CENTER)
                || ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton0))
            {
                this.onokbtn();
                // Returning here skips all close-button handling on the frame the OK button fires.
                return;
            }
        }

        if (!dialogOver)
        {
            return;
        }

        // While hidden, only showtime counts down; at 60 fps a showtime of 1 takes about 60
        // frames.
        if (closebtn != null && !closebtn.visible)
        {
            if (closebtn != null && showtime > 0)
            {
                showtime -= Time.deltaTime;
                if (showtime <= 0)
                {
                    closebtn.alpha = 0;

                    closebtn.visible = true;
                }
            }
            return;
        }
        if (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.JoystickButton1))
        {
            if (closebtn.alpha == 0)
            {
                this.gcom.GetTransition("backBtn").Play();
            }
            isOnTouch = true;
            var value = fillimage.fillAmount;
            // The fill grows by deltaTime each frame, so holding takes about one second. The check
            // comes before the add, so exit fires on the frame after the fill reaches 1.
            var vt = Time.deltaTime / 1f;

            if (value >= 1f)
            {
                this.closeBtn();
                fillimage.fillAmount = 0;
            }
            else
            {
                fillimage.fillAmount = value + vt;
            }

            closebtn.alpha = 1f;
            vistime = 2;
            return;
        }
        else if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.JoystickButton1))
        {
            isOnTouch = false;
            fillimage.fillAmount = 0;
        }

        // With vistime starting at 2, alpha stays 1 for the first second, then drops by deltaTime
        // per frame. At vistime 0 it is forced to 0 and the timer resets.
        if (closebtn.alpha > 0)
        {
            if (vistime > 0)
            {
                vistime -= Time.deltaTime;
                if (vistime <= 1)
                {
                    var tmpalpha = closebtn.alpha;
                    tmpalpha -= Time.deltaTime / 1;
                    if (tmpalpha < 0)
                    {
                        tmpalpha = 0;
                    }

                    closebtn.alpha = tmpalpha;
                }
            }
            else
            {
                closebtn.alpha = 0;
                vistime = 2;
            }
        }
    }

    /// <summary>
    /// Hides the button and resets the fill and timers; with showtime 1 it reappears transparent
    /// one second after dialogOver is set.
    /// </summary>
    public void visclosebtn()
    {
        fillimage.fillAmount = 0;
        vistime = 2;
        closebtn.alpha = 0;
        showtime = 1;
        closebtn.visible = false;
    }

    private void onback()
    {

    }

    private void closeBtn()
    {
        // The branch depends on the action passed to Refresh. With one, it runs, the panel closes
        // and the main menu shows after the scene unloads. Without one, the battle ends through
        // BattleManager.
        if (backaction != null)
        {
            backaction();
            Show(false);
            GameManager.GetInstance().savedata.SetGuide(1, 0, 0, 0);
            LoadingPanel.GetInstance().UnloadScene(
                delegate ()
                {
                    MainMenu.GetInstance().Show(true);
                });
        }
        else
        {
            GameManager.GetInstance().savedata.SetGuide(1, 0, 0, 0);
            BattleManager.GetInstance().EndBattle();
            BattleManager.GetInstance().SheepUnloadScene();
        }
    }

    /// <param name="_mode">0:表示从头教学,1表示在教学中退出对话</param>
    public void Refresh(int _mode, Action action = null)
    {
        Show(true);

        // Each Refresh replaces the callback; passing null sends closeBtn down the battle-end
        // branch.
        backaction = action;
        mode = _mode;
        if (mode == 0)
        {
            SetControllerState("c1", 0);
            SetControllerState("c2", 0);
        }
        else
        {
            SetControllerState("c1", 1);
            SetControllerState("c2", 1);
        }
    }

    public override void Show(bool b)
    {
        if (gcom == null || this.transform == null)
        {
            UIPackage.AddPackage("ui/battle");
            var _gcom = UIPackage.CreateObject("battle", "GuideBattlePanel").asCom;
            GRoot.inst.AddChild(_gcom);
            Init(_gcom);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);

        if (b)
        {
            UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);
        }
        else
        {
            // Hiding is destructive: the package is removed and both this panel and the skill
            // panel are disposed.
            UIPackage.RemovePackage("ui/battle");
            Dispose();
            skillpanel.Dispose();
        }
    }
}
