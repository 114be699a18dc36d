/*
 * Shows a modal notice with a message and either one or two buttons. It keeps a single instance,
 * and Show builds its FairyGUI component the first time it is needed. Refresh sets the text, the
 * controller states and the yes callback, and then shows the panel. Yes and No hide the panel
 * before running their callbacks, so a callback can open a new notice straight away.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

/// <summary>
/// 警告提示面板
/// </summary>
public class NoticePanel : GPanelBase
{
    private ControlUITVG control;
    private GObject contentobj;
    private System.Action YesAction;
    /// <summary>
    /// Public so callers can set it, but Refresh clears it first, so it must be assigned after
    /// calling Refresh.
    /// </summary>
    public System.Action NoAction;

    private static NoticePanel _instance;

    /// <summary>
    /// 获取实例
    /// </summary>
    public static NoticePanel GetInstance()
    {
        if (_instance == null)
            _instance = new NoticePanel();
        return _instance;
    }

    /// <summary>
    /// 初始化面板
    /// </summary>
    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        var Frame = c.GetChild("notice").asCom;
        GObject NoBtn = Frame.GetChild("NoBtn");
        NoBtn.onClick.Add(No);
        GObject YesBtn = Frame.GetChild("YesBtn");
        YesBtn.onClick.Add(Yes);
        var g = UIManager.GetInstance().AddTvBtnG(NoBtn);
        // The No button is also the back button. Yes is listed first in the navigation table.
        control.backBtn = g;
        List<TVBtnG> glist = new List<TVBtnG>();
        glist.Add(UIManager.GetInstance().AddTvBtnG(YesBtn));
        glist.Add(g);
        control.refreshButtonsTable(glist, glist.Count, 2, 1, 0);

        contentobj = Frame.GetChild("content");
    }

    public void Refresh(string content, bool showno = false, System.Action yesact = null, bool defaultno = false, bool isMoney = false)
    {
        NoAction = null;
        // Show runs before contentobj is used, because Show is what creates and initialises the
        // component on first use.
        Show(true);
        YesAction = yesact;
        contentobj.text = content;
        // c2 is set to state 1 only when isMoney is true and GSDKpay.IsCheckOrder is also true.
        // Otherwise it is 0.
        if (isMoney && GSDKpay.IsCheckOrder)
            SetControllerState("c2", 1);
        else
            SetControllerState("c2", 0);
        SetControllerState("c3", 0);
        // With showno, controller c1 state 0 shows both buttons and the quest alarm plays. Without
        // it, state 1 is used and the mail alarm plays.
        if (showno)
        {
            SetControllerState("c1", 0);
            AudioManager.GetInstance().PlaySound("ui_alarm_quest");
            if (defaultno)
            {
                // defaultno moves the selection to the second button and hides child "n11".
                transform.GetComponent<ControlUITVG>().ChangeChooseBtn(2);
                this.gcom.GetChild("n11").visible = false;
            }
            else
            {
                this.gcom.GetChild("n11").visible = true;
            }

        }


        else
        {
            AudioManager.GetInstance().PlaySound("ui_alarm_mail");
            this.gcom.GetChild("n11").visible = true;
            SetControllerState("c1", 1);
        }
    }

    void Yes()
    {
        // The panel is hidden before the callback runs, so a callback that calls Refresh shows its
        // new notice instead of having it closed.
        Show(false);
        if (YesAction != null)
            YesAction();
    }

    void No()
    {
        Show(false);
        if (NoAction != null)
            NoAction();
    }


    /// <summary>
    /// 显示面板
    /// </summary>
    public override void Show(bool b)
    {
        if (gcom == null || this.transform == null)
        {
            var com = UIPackage.CreateObject("Lib", "NoticePanel").asCom;
            GRoot.inst.AddChild(com);
            // Order 499 sits one step below 500 and above the nickname panel's 480.
            com.sortingOrder = 500 - 1;
            Init(com);
            this.gcom.fairyBatching = true;//fgui的优化 减少drawcall
            gcom.MakeFullScreen();
        }


        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
            control.showChooseBtn(true);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
        }
    }
}
