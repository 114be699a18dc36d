/*
 * Moves a highlight around a grid of TVBtnG buttons with keyboard, remote or joystick input, for
 * one panel at a time. refresh lays the flat buttons list into a YCount by XCount array, row by
 * row. Update acts only while UIControlG.NowShowControlUITV is this instance. It offers each
 * arrow, enter or back key first to onClickDoOther's hooks; if none takes it, the Judge methods
 * move nowX/nowY. When a move runs off the grid toward a neighbouring control,
 * WillGoToControlUITVG is set and a short coroutine hands focus to that control through
 * UIControlG.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Selection changes unselect the previous nowBtn with Choose(false) before highlighting the next
/// one, so at most one button in the grid shows as chosen.
/// </summary>
public class ControlUITVG : MonoBehaviour
{
    /// <summary>
    /// Escape or joystick button 1 clicks this button when no hook consumed Back and its display
    /// object is active. OnEnable also falls back to the start cell when nowBtn is this button's
    /// TVBtnG.
    /// </summary>
    public TVBtnG backBtn;
    public ControlUITVG fromUI;
    public ControlUITVG BackToPanel;
    public ControlUITVG DefaultUITV;
    /// <summary>
    /// Only ever replaced by a non-null value, through SetLastSelcetUITV.
    /// </summary>
    private ControlUITVG LastSelcetUITV;
    /// <summary>
    /// Grid width; YCount is the height. refresh builds nothing when either is below 1.
    /// </summary>
    public int XCount;
    public int YCount;

    /// <summary>
    /// When true, GetKeyDownForChannel reports key release instead of press, and
    /// GetKeyDownForHandle reads only the first pair of axes.
    /// </summary>
    public static bool iscyber = false;
    public static string last = string.Empty;
    public static int lastStat = 0;

    /// <summary>
    /// Indexed [row, column], that is [y, x]. It stays null until refresh runs with positive
    /// counts.
    /// </summary>
    private TVBtnG[,] buttons2v;
    /// <summary>
    /// Enables the Judge fallbacks that search other rows when the straight-line search finds
    /// nothing.
    /// </summary>
    public bool IrregularArray;
    public List<TVBtnG> buttons = new List<TVBtnG>();
    /// <summary>
    /// When true, OnEnable keeps the previous position if nowBtn is still active. When false, the
    /// handover coroutine calls Reset on the target control.
    /// </summary>
    public bool isGetOldBut = true;

    /// <summary>
    /// Neighbouring controls that receive focus when the matching Judge method finds no button in
    /// that direction.
    /// </summary>
    public ControlUITVG upControl;
    public ControlUITVG downControl;
    public ControlUITVG leftControl;
    public ControlUITVG rightControl;
    /// <summary>
    /// Chooses UIControlG.changeTopUI over changeUIInPanel when focus moves to a neighbouring
    /// control.
    /// </summary>
    public bool changtopuitv = false;
    /// <summary>
    /// Each direction action consumes its key in onClickDoOther before any grid movement is tried.
    /// </summary>
    public Action upAction;
    public Action downAction;
    public Action leftAction;
    public Action rightAction;
    public Action backAction;
    /// <summary>
    /// Invoked every Update after the loading and response checks but before the current-control
    /// check, so it also runs while another control has focus.
    /// </summary>
    public Action updata;
    public Action onAddOtherUI;
    public Action onPanelBack;

    public bool leftrightequalupdown;

    private int nowX;
    private int nowY;
    public TVBtnG nowBtn;
    /// <summary>
    /// Zero-based column and row where selection starts after Reset, OnEnable fallbacks and
    /// SetInitChooseBtn().
    /// </summary>
    public int XInit;
    public int YInit;
    public GameObject OnClickToOtherBtn;
    public ControlUITVG WhereToMeControlUITVG;
    /// <summary>
    /// Pending handover target set by the Judge methods. Update consumes it in the same frame and
    /// clears it.
    /// </summary>
    private ControlUITVG WillGoToControlUITVG;
    private KeyCode currentKey;
    /// <summary>
    /// Time of the last handled key. onClickDoOther uses it for its 0.2 s guard, and Update uses it
    /// for the TimeTrigger repeat gate on analog axes.
    /// </summary>
    private float timeCounting;
    /// <summary>
    /// Minimum seconds between moves driven by held analog axes, which report every frame.
    /// </summary>
    private float TimeTrigger = 0.4f;
    /// <summary>
    /// While true, Update ignores all key input. refreshButtonsTable sets it around its rebuild.
    /// </summary>
    public bool StopReceivingTouch;
    /// <summary>
    /// Button requested by SetInitChooseBtn. The next refresh moves nowX/nowY to it if it is
    /// active, then clears it.
    /// </summary>
    private TVBtnG InitChooseBtn;

    public enum enterKey
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
        Enter = 4,
        Back = 5,
    }

    /// <summary>
    /// Shared by all instances. Starting at DateTime.MinValue lets the first delayed check pass at
    /// once.
    /// </summary>
    static DateTime GetKeyForHandleTime = DateTime.MinValue;

    /// <summary>
    /// Returns true only in the single frame the key changes state.
    /// </summary>
    public static bool GetKeyDownForChannel(KeyCode keycode)
    {
        if (iscyber)
        {
            return Input.GetKeyUp(keycode);
        }
        else
        {
            return Input.GetKeyDown(keycode);
        }
    }

    /// <summary>
    /// Edge-limited wrapper over the level-triggered axis check. With second = 0.3 and the stick
    /// held, it returns true at most once every 300 ms. The timestamp is updated only when it
    /// returns true, and it is static, so the delay is shared by every caller.
    /// </summary>
    public static bool GetKeyDownForHandleWhiteDelay(KeyCode keycode, float second)
    {
        DateTime now = DateTime.Now;
        DateTime start = GetKeyForHandleTime;

        double duration = now.Subtract(start).TotalMilliseconds;

        if (duration >= second * 1000)
        {
            if (GetKeyDownForHandle(keycode))
            {
                GetKeyForHandleTime = now;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Level-triggered: returns true on every frame the named axis is past its threshold, which is
    /// why Update gates it with TimeTrigger. Vertical thresholds are 0.1 on the first axis and 0.2
    /// on the second; horizontal thresholds are 0.5. Any key other than the four arrows returns
    /// false.
    /// </summary>
    public static bool GetKeyDownForHandle(KeyCode keycode)
    {
        if (keycode == KeyCode.UpArrow)
        {
            // The second vertical axis has its sign reversed relative to the first: up is a
            // negative value there.
            if (Input.GetAxisRaw("Axis 2") > 0.1 || (!iscyber && Input.GetAxis("Axis 6") < -0.2f))
            {
                return true;
            }
        }
        else if (keycode == KeyCode.DownArrow)
        {
            if (Input.GetAxisRaw("Axis 2") < -0.1 || (!iscyber && Input.GetAxis("Axis 6") > 0.2f))
            {
                return true;
            }
        }
        else if (keycode == KeyCode.LeftArrow)
        {
            if (Input.GetAxisRaw("Axis 1") < -0.5 || (!iscyber && Input.GetAxis("Axis 5") < -0.5f))
            {
                return true;
            }
        }
        else if (keycode == KeyCode.RightArrow)
        {
            if (Input.GetAxisRaw("Axis 1") > 0.5 || (!iscyber && Input.GetAxis("Axis 5") > 0.5f))
            {
                return true;
            }
        }
        return false;
    }
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Only moves the logical position; nowBtn and the highlight change at the next refresh.
    /// </summary>
    public void Reset()
    {
        nowX = XInit;
        nowY = YInit;
    }

    public void SetLastSelcetUITV(ControlUITVG ui)
    {
        if (ui != null)
        {
            LastSelcetUITV = ui;
        }
    }

    public ControlUITVG GetLastSelcetUITV()
    {
        return LastSelcetUITV;
    }

    /// <summary>
    /// Restarts the onClickDoOther guard, so hooks are skipped for 0.2 s after enabling. The
    /// position falls back to XInit/YInit in four cases: no previous button, the previous button is
    /// the back button, isGetOldBut is false, or the previous button is inactive. Otherwise the old
    /// nowX/nowY is kept.
    /// </summary>
    public void OnEnable()
    {
        timeCounting = Time.realtimeSinceStartup;
        if (nowBtn == null)
        {
            nowX = XInit;
            nowY = YInit;
        }
        else if (backBtn != null && nowBtn == backBtn.gobj.displayObject.gameObject.GetComponent<TVBtnG>())
        {
            nowX = XInit;
            nowY = YInit;
        }
        else if (isGetOldBut == false)
        {
            nowX = XInit;
            nowY = YInit;
        }
        else if (isGetOldBut == true)
        {
            if (nowBtn == null || nowBtn.gameObject.activeSelf == false)
            {
                nowX = XInit;
                nowY = YInit;
            }
        }

        // One-shot override set by SetInitChooseBtn(); it is cleared here so the next enable
        // behaves normally.
        if (OnEnableSelectInit)
        {
            nowX = XInit;
            nowY = YInit;
            OnEnableSelectInit = false;
        }

        refresh();
    }

    /// <summary>
    /// Rebuilds buttons2v from the flat list in row-major order. For example, with XCount 3 and 7
    /// buttons, row 2 holds only list item 6 and cells [2,1] and [2,2] stay null. btnIndex is
    /// 1-based and counts only non-null entries, so null list slots are skipped in the numbering.
    /// </summary>
    public void refresh()
    {
        if (YCount < 1 || XCount < 1)
        {
            return;
        }

        // Clears the old highlight before the array is replaced, because nowBtn may no longer sit
        // in the grid.
        if (nowBtn)
        {
            nowBtn.Choose(false);
        }
        buttons2v = null;
        buttons2v = new TVBtnG[YCount, XCount];


        int btnIndex = 0;
        for (int y = 0; y < YCount; y++)
        {
            for (int x = 0; x < XCount; x++)
            {
                // Guards lists shorter than XCount*YCount; the remaining cells stay null.
                if (y * XCount + x < buttons.Count)
                {
                    buttons2v[y, x] = buttons[y * XCount + x];
                    if (buttons2v[y, x])
                    {
                        btnIndex++;
                        buttons2v[y, x].Choose(false);
                        buttons2v[y, x].SetBtnIndex(x, y, btnIndex);
                        buttons2v[y, x].SetMyControlUITV(this, 0, 0);
                    }
                }
            }
        }

        // Applies a pending SetInitChooseBtn request using the IndexX/IndexY that SetBtnIndex just
        // assigned. Inactive targets are ignored, but the request is still cleared.
        if (InitChooseBtn != null)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                if (buttons[i] != null && buttons[i] == InitChooseBtn
                    && buttons[i].transform.gameObject.activeSelf)
                {
                    nowX = buttons[i].IndexX;
                    nowY = buttons[i].IndexY;
                    break;
                }
            }

            InitChooseBtn = null ;
        }

        // If the stored position lies outside the new grid, nowBtn keeps its previous value.
        if (nowY < buttons2v.GetLength(0) && nowX < buttons2v.GetLength(1))
        {
            nowBtn = buttons2v[nowY, nowX];
        }
        // Only the control that currently has focus shows a highlight.
        if (nowBtn && UIControlG.NowShowControlUITV == this)
        {
            nowBtn.Choose(true);
        }
    }

    //刷新按钮集，范围是无规律的按钮。
    public void refreshButtonsTable(List<TVBtnG> btns, int btnSize ,int XC = 1, int YC = 1, int IX = 0, int IY = 0)
    {
        StopReceivingTouch = true;

        buttons = btns;
        // A single row wide enough for every button. With btnSize 0, XCount becomes 0 and refresh
        // then builds nothing.
        if (btnSize <= XC)
        {
            XCount = btnSize;
            YCount = 1;
        }
        else
        {
            XCount = XC;
            YCount = btnSize / XC;
            if (btnSize % XC > 0)
            {
                YCount++;
            }
        }
        // The requested start cell is valid when its 1-based row-major index, IY*XC+IX+1, does not
        // exceed btnSize.
        if (IX < XCount && IY < YCount && IY * XC + IX + 1 <= btnSize)
        {
            XInit = IX;
            YInit = IY;
            nowX = XInit;
            nowY = YInit;
        }
        else
        {
            // Searches backward from the requested cell for the nearest existing one. For example,
            // with IX 2, IY 2, XC 3 and btnSize 7, cell (2,2) has index 9, which is too large. The
            // scan then tries X = 2, 1, 0 in row 2, and (0,2) with index 7 passes. If nothing
            // passes, the position becomes (0,0) but XInit/YInit keep their old values.
            bool init = false;
            for (int Y = IY; Y >= 0; Y--)
            {
                for (int X = IX; X >= 0; X--)
                {
                    if (X < XCount && Y < YCount && Y * XC + X + 1 <= btnSize)
                    {
                        init = true;
                        XInit = X;
                        YInit = Y;
                        nowX = X;
                        nowY = Y;
                        break;
                    }
                }
                if (init)
                    break;
            }
            if (!init)
            {
                nowX = 0;
                nowY = 0;
            }
        }
        // Runs while StopReceivingTouch is still true, so Update cannot act on a half-built grid.
        refresh();

        StopReceivingTouch = false;
    }

    bool isClickBtnUI = false;
    TVBtnG ClickBtnUp;
    TVBtnG ClickBtnDown;
    TVBtnG ClickBtnLeft;
    TVBtnG ClickBtnRight;
    TVBtnG ClickBtnEnter;
    TVBtnG ClickBtnBack;
    //刷新 是否响应点击、按上下左右是否直接点击某按钮
    public void refreshSetClickBtn(bool isClickBtn, TVBtnG up, TVBtnG down, TVBtnG left, TVBtnG right, TVBtnG enter, TVBtnG back)
    {
        isClickBtnUI = isClickBtn;
        ClickBtnUp = up;
        ClickBtnDown = down;
        ClickBtnLeft = left;
        ClickBtnRight = right;
        ClickBtnEnter = enter;
        ClickBtnBack = back;
    }

    bool onlyDoAppointMove = false;
    /// <summary>
    /// When true, each Judge method stops after trying the button's Appoint target and never does
    /// ordinary scanning, wrapping or handover.
    /// </summary>
    public void refreshOnlyDoAppointMove(bool only)
    {
        onlyDoAppointMove = only;
    }

    bool isOutKeyUI = false;
    Action<enterKey> OutKeyFunction;
    /// <summary>
    /// When isOut is true, every key is consumed and passed to outback, so the grid no longer
    /// moves. Passing false drops the callback.
    /// </summary>
    public void SetOutKeyUI(bool isOut, Action<enterKey> outback)
    {
        isOutKeyUI = isOut;
        if (isOut)
        {
            OutKeyFunction = outback;
        }
        else
        {
            OutKeyFunction = null;
        }
    }

    void onOutKeyUI(enterKey key)
    {
        if (OutKeyFunction != null)
        {
            OutKeyFunction(key);
        }
    }

    /// <summary>
    /// Uses Unity's SendMessage to call OnClick on the mapped button's GameObject, but only if it
    /// is active in the hierarchy. The return value tells the caller whether a click was sent.
    /// </summary>
    bool onClickBtnUI(enterKey key)
    {
        bool isClick = false;
        switch (key)
        {
            case enterKey.Up:
                if (ClickBtnUp != null && ClickBtnUp.transform.gameObject.activeInHierarchy)
                {
                    ClickBtnUp.transform.gameObject.SendMessage("OnClick");
                    isClick = true;
                }
                break;
            case enterKey.Down:
                if (ClickBtnDown != null && ClickBtnDown.transform.gameObject.activeInHierarchy)
                {
                    ClickBtnDown.transform.gameObject.SendMessage("OnClick");
                    isClick = true;
                }
                break;
            case enterKey.Left:
                if (ClickBtnLeft != null && ClickBtnLeft.transform.gameObject.activeInHierarchy)
                {
                    ClickBtnLeft.transform.gameObject.SendMessage("OnClick");
                    isClick = true;
                }
                break;
            case enterKey.Right:
                if (ClickBtnRight != null && ClickBtnRight.transform.gameObject.activeInHierarchy)
                {
                    ClickBtnRight.transform.gameObject.SendMessage("OnClick");
                    isClick = true;
                }
                break;
            case enterKey.Enter:
                if (ClickBtnEnter != null && ClickBtnEnter.transform.gameObject.activeInHierarchy)
                {
                    ClickBtnEnter.transform.gameObject.SendMessage("OnClick");
                    isClick = true;
                }
                break;
            case enterKey.Back:
                if (ClickBtnBack != null && ClickBtnBack.transform.gameObject.activeInHierarchy)
                {
                    ClickBtnBack.transform.gameObject.SendMessage("OnClick");
                    isClick = true;
                }
                break;
            default:
                break;
        }
        return isClick;
    }

    /// <summary>
    /// Any key clicks nowBtn when nowBtn is flagged IsAnyKey and the back button's display object
    /// is active.
    /// </summary>
    void onClickAnyKeyBtn()
    {
        if (nowBtn && nowBtn.IsAnyKey && backBtn != null && backBtn.gobj.displayObject.gameObject.activeSelf == true)
        {
            nowBtn.SendMessage("OnClick");
        }
    }

    bool onClickDoOther(enterKey key)
    {
        return onClickDoOther(key, string.Empty);
    }

    /// <summary>
    /// Tries handlers in a fixed priority: any-key button, click-button map, out-key callback,
    /// direction actions, then backAction. Within 0.2 s of the last handled key it returns false,
    /// so Update carries on with ordinary movement or clicking.
    /// </summary>
    bool onClickDoOther(enterKey key, string keyType)
    {
        if (Time.realtimeSinceStartup - timeCounting >= 0.2f)
        {

        }
        else
        {
            return false;
        }
        bool isDo = false;
        //包括结束ui（anykey）按设定操作，按键按设定操作，方向按移动操作
        if (nowBtn && nowBtn.IsAnyKey && backBtn != null && backBtn.gobj.displayObject.gameObject.activeSelf == true)
        {
            onClickAnyKeyBtn();
            isDo = true;
        }

        bool isClickBtn = false;
        if (!isDo && isClickBtnUI)
        {
            isClickBtn = onClickBtnUI(key);
            isDo = true;
            // A Back key with no mapped back button still reaches backAction, even though the key
            // is already consumed.
            if (!isClickBtn && key == enterKey.Back && backAction != null)
            {
                backAction();
            }
        }
        if (!isDo && isOutKeyUI)
        {
            onOutKeyUI(key);
            isDo = true;
        }
        if (!isDo && key == ControlUITVG.enterKey.Up && upAction != null)
        {
            upAction();
            isDo = true;
        }
        if (!isDo && key == ControlUITVG.enterKey.Down && downAction != null)
        {
            downAction();
            isDo = true;
        }
        if (!isDo && key == ControlUITVG.enterKey.Left && leftAction != null)
        {
            leftAction();
            isDo = true;
        }
        if (!isDo && key == ControlUITVG.enterKey.Right && rightAction != null)
        {
            rightAction();
            isDo = true;
        }
        if (!isDo && key == ControlUITVG.enterKey.Back && backAction != null)
        {
            backAction();
            isDo = true;
        }
        // Restarting the timer here makes both the 0.2 s guard and the TimeTrigger gate count from
        // this key.
        if (isDo)
        {
            timeCounting = Time.realtimeSinceStartup;
        }
        return isDo;
    }

    private bool OnEnableSelectInit = false;

    /// <summary>
    /// Sets the initialize chose button.
    /// </summary>
    public void SetInitChooseBtn()
    {
        OnEnableSelectInit = true;
    }

    /// <summary>
    /// Sets the initialize chose button.
    /// </summary>
    /// <param name="btn">Button.</param>
    public void SetInitChooseBtn(TVBtnG btn)
    {
        if (btn == null)
        {
            return;
        }
		if(btn == nowBtn){
			return;
		}
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i] != null && buttons[i] == btn)
            {
                if (nowBtn != null)
                {
                    nowBtn.Choose(false);
                }
                nowBtn = buttons[i];
                InitChooseBtn = buttons[i];
                if (this.transform.gameObject.activeInHierarchy)
                {
                    nowBtn.Choose(true);
                }
            }
        }
    }

    /// <summary>
    /// Sets the initialize chose button.
    /// </summary>
    /// <param name="btnIndex">Button index.</param>
    public void SetInitChooseBtn(int btnIndex)
    {
        if (btnIndex < 1)
        {
            return;
        }
        if (btnIndex <= buttons.Count && buttons[btnIndex - 1] != null)
        {
            if (nowBtn != null)
            {
                nowBtn.Choose(false);
            }
            nowBtn = buttons[btnIndex - 1];
            InitChooseBtn = buttons[btnIndex - 1];
            if (this.transform.gameObject.activeInHierarchy)
            {
                nowBtn.Choose(true);
            }
        }
    }

    /// <summary>
    /// Changes the choose button.
    /// </summary>
    /// <param name="btn">Button.</param>
    public void ChangeChooseBtn(TVBtnG btn)
    {
        if (btn == null || btn == nowBtn || buttons == null)
        {
            return;
        }
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i] != null && buttons[i] == btn)
            {
                if (nowBtn != null)
                {
                    nowBtn.Choose(false);
                }
                nowBtn = buttons[i];
                nowX = nowBtn.IndexX;
                nowY = nowBtn.IndexY;
                if (this.transform.gameObject.activeInHierarchy)
                {
                    nowBtn.ChooseNow(true);
                }
            }
        }
    }

    /// <summary>
    /// Changes the choose button.
    /// </summary>
    /// <param name="X">X.</param>
    /// <param name="Y">Y.</param>
    public void ChangeChooseBtn(int X, int Y)
    {
        if (XCount < X || YCount < Y)
        {
            return;
        }
        if (buttons2v == null)
        {
            return;
        }
        if (buttons2v.GetLength(1) < X || buttons2v.GetLength(0) < Y)
        {
            return;
        }
        if (buttons2v[Y - 1, X - 1] && buttons2v[Y - 1, X - 1].gameObject.activeInHierarchy)
        {
            nowY = Y - 1;
            nowX = X - 1;
            if (nowBtn != null)
            {
                nowBtn.Choose(false);
            }
            nowBtn = buttons2v[nowY, nowX];
            nowBtn.ChooseNow(true);
        }
    }

    /// <summary>
    /// Changes the choose button.
    /// </summary>
    /// <param name="index">Index.</param>
    public void ChangeChooseBtn(int index)
    {
        if (buttons2v == null || buttons2v.GetLength(0) < 1 || buttons2v.GetLength(1) < 1)
        {
            return;
        }
        for (int i = 0; i < buttons2v.GetLength(0); i++)
        {
            for (int j = 0; j < buttons2v.GetLength(1); j++)
            {
                if (buttons2v[i, j] && buttons2v[i, j].btnIndex == index && buttons2v[i, j].gameObject.activeInHierarchy)
                {
                    nowY = i;
                    nowX = j;
                    if (nowBtn != null)
                    {
                        nowBtn.Choose(false);
                    }
                    nowBtn = buttons2v[nowY, nowX];
                    nowBtn.ChooseNow(true);
                }
            }
        }
    }

    /// <summary>
    /// Shows the choose button.
    /// </summary>
    /// <param name="act">Whether to show the choice.</param>
    public void showChooseBtn(bool act)
    {
        if (nowBtn != null && nowBtn.gameObject.activeSelf)
        {
            nowBtn.Choose(act);
        }
    }

    /// <summary>
    /// Gets the btn bay xy.
    /// </summary>
    /// <returns>The btn bay xy.</returns>
    /// <param name="X">X.</param>
    /// <param name="Y">Y.</param>
    public TVBtnG GetBtnBayXY(int X, int Y)
    {
        if (XCount < X || YCount < Y)
        {
            return null;
        }
        if (buttons2v.GetLength(1) < X || buttons2v.GetLength(0) < Y)
        {
            return null;
        }
        if (buttons2v[Y - 1, X - 1] && buttons2v[Y - 1, X - 1].gameObject.activeSelf)
        {
            return buttons2v[Y - 1, X - 1];
        }
        return null;
    }

    /// <summary>
    /// The rightmost active button in the top row, or null if there is none.
    /// </summary>
    public TVBtnG GetBestXBtn()
    {
        for (int i = buttons2v.GetLength(1); i > 0; i--)
        {
            if (buttons2v[0, i - 1] && buttons2v[0, i - 1].gameObject.activeSelf)
            {
                return buttons2v[0, i - 1];
            }
        }
        return null;
    }
    /// <summary>
    /// The lowest active button in the first column, or null if there is none.
    /// </summary>
    public TVBtnG GetBestYBtn()
    {
        for (int i = buttons2v.GetLength(0); i > 0; i--)
        {
            if (buttons2v[i - 1, 0] && buttons2v[i - 1, 0] && buttons2v[i - 1, 0].gameObject.activeSelf)
            {
                return buttons2v[i - 1, 0];
            }
        }
        return null;
    }

    float OnOpenClickTime = 0f;
    float onOpenSinceStartup;

    /// <summary>
    /// For the given number of seconds from this call, Update ignores all key handling, though
    /// updata still runs.
    /// </summary>
    public void setOnOpenClickTime(float time)
    {
        OnOpenClickTime = time;
        onOpenSinceStartup = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The order matters: gates first, then Back, then edge-triggered arrows, then held-axis arrows
    /// gated by TimeTrigger. Next come any pending handover, then applying the new cell, and
    /// finally Enter, which is checked only when nothing moved.
    /// </summary>
    void Update()
    {
        if (TcpLoadingPanel.GetInstance().IsShow())
        {
            return;
        }
        if (UIControlG.CanResponseKeyControlUITV == false)
        {
            return;
        }
        // 提供Update供使用
        if (updata != null)
        {
            updata();
        }
        if (UIControlG.NowShowControlUITV == null || UIControlG.NowShowControlUITV != this)
        {
            return;
        }
        if (Time.realtimeSinceStartup - onOpenSinceStartup < OnOpenClickTime)
        {
            return;
        }
        if (StopReceivingTouch)
        {
            return;
        }
        #region "Back" button

        // The back button is clicked only when no hook consumed the Back key.
        if (GetKeyDownForChannel(KeyCode.Escape) || GetKeyDownForChannel(KeyCode.JoystickButton1))
        {
            //escape 返回
            if (onClickDoOther(enterKey.Back))
            {
                return;
            }

            if (backBtn != null && backBtn.gobj.displayObject.gameObject.activeSelf == true)
            {

                // FireClick(false) drives the button's own click feedback, and onClick.Call runs
                // its listeners.
                backBtn.gobj.asButton.FireClick(false);
                backBtn.gobj.onClick.Call();
                return;
            }
        }
        #endregion

        bool isMoved = false;
        if (GetKeyDownForChannel(KeyCode.UpArrow))
        {
            if (onClickDoOther(enterKey.Up, "KeyDown"))
            {
                return;
            }
            isMoved = JudgeUp();
        }
        else if (GetKeyDownForChannel(KeyCode.DownArrow))
        {
			if(onClickDoOther(enterKey.Down,"KeyDown")){
				return;
			}
            isMoved = JudgeDown();
        }
        else if (GetKeyDownForChannel(KeyCode.LeftArrow))
        {
            if (onClickDoOther(enterKey.Left, "KeyDown"))
            {
                return;
            }
            isMoved = JudgeLeft();
        }
        else if (GetKeyDownForChannel(KeyCode.RightArrow))
        {
            if (onClickDoOther(enterKey.Right, "KeyDown"))
            {
                return;
            }

            isMoved = JudgeRight();
        }

        // Analog input is read only when no arrow key moved this frame and TimeTrigger seconds
        // have passed since the last handled key, which limits a held stick to one step per 0.4 s.
        if (Time.realtimeSinceStartup - timeCounting >= TimeTrigger
            && !isMoved)
        {
            if (GetKeyDownForHandle(KeyCode.UpArrow))
            {
                if (onClickDoOther(enterKey.Up))
                {
                    return;
                }
                isMoved = JudgeUp();
            }
            else if (GetKeyDownForHandle(KeyCode.DownArrow))
            {
                if (onClickDoOther(enterKey.Down))
                {
                    return;
                }
                isMoved = JudgeDown();
            }
            else if (GetKeyDownForHandle(KeyCode.LeftArrow))
            {
                if (onClickDoOther(enterKey.Left))
                {
                    return;
                }
                isMoved = JudgeLeft();
            }
            else if (GetKeyDownForHandle(KeyCode.RightArrow))
            {
                if (onClickDoOther(enterKey.Right))
                {
                    return;
                }

                isMoved = JudgeRight();
            }
        }

        // A Judge method asked to leave this grid. The highlight is dropped here, and Enter is not
        // processed this frame.
        if (WillGoToControlUITVG != null)
        {
            if (nowBtn != null)
            {
                nowBtn.Choose(false);
            }
            WaitForTimesChangeUiInPanel(0.1f, WillGoToControlUITVG);
            return;
        }
        if (buttons2v != null)
        {
            if (nowY < buttons2v.GetLength(0) && nowX < buttons2v.GetLength(1))
            {
                // Stored positions always point at a non-null cell after a successful Judge, but
                // the check still guards against an empty cell.
                if (buttons2v[nowY, nowX] && isMoved)
                {
                    if (nowBtn)
                    {
                        nowBtn.Choose(false);
                    }
                    nowBtn = buttons2v[nowY, nowX];
                    nowBtn.Choose(true);
                    // Restarts the repeat timer so that a held axis waits another TimeTrigger
                    // interval.
                    timeCounting = Time.realtimeSinceStartup;
                }
            }
        }
        if (!isMoved)
        {
            // Return, UIControlG.DPAD_CENTER and joystick button 0 all confirm the current button.
            if (GetKeyDownForChannel(KeyCode.Return) || GetKeyDownForChannel(UIControlG.DPAD_CENTER)
                || GetKeyDownForChannel(KeyCode.JoystickButton0))
            {
                if (onClickDoOther(enterKey.Enter))
                {
                    return;
                }

                if (nowBtn)
                {
                    // asButton may be null, but onClick is still called.
                    if (nowBtn.gobj.asButton != null)
                        nowBtn.gobj.asButton.FireClick(false);

                    nowBtn.gobj.onClick.Call();
                    return;
                }
            }
        }
        else
        {
			// Plays only on frames where the selection actually moved within this grid.
			AudioManager.GetInstance ().PlaySound ("onMove");
        }
    }

    #region 移动方式

    /// <summary>
    /// Steps in order: the button's appointed target, the nearest usable cell to the left, the
    /// irregular search, handover to leftControl, then wrapping. A usable cell is non-null, active
    /// and enabled, and has canchoose set. Returns true only when nowX/nowY changed.
    /// </summary>
    bool JudgeLeft()
    {
        bool isFound = false;
        if (buttons2v == null || buttons2v.GetLength(1) < 1 || buttons2v.GetLength(0) < 1)
        {
            return isFound;
        }
        //包括指定位置转移
        if (nowBtn && nowBtn.AppointLeftBtn != -1 && buttons.Count >= nowBtn.AppointLeftBtn)
        {
            if (nowBtn.AppointLeftBtn == 0)
            {
                return isFound;
            }
            // Converts the index to a cell. With XCount 3 and index 5, 5%3 = 2 and 5/3 = 1 give
            // row 2 and column 2, which become [1,1] after subtracting one. Index 6 gives
            // remainder 0, so the column becomes 3 and the row 2, ending at [1,2].
            int toShowX = nowBtn.AppointLeftBtn % XCount;
            int toShowY = nowBtn.AppointLeftBtn / XCount;
            if (toShowX > 0)
            {
                toShowY = toShowY + 1;
            }
            else
            {
                toShowX = XCount;
            }
            toShowX = toShowX - 1;
            toShowY = toShowY - 1;
            if (buttons2v[toShowY, toShowX] && buttons2v[toShowY, toShowX].isActiveAndEnabled == true && nowBtn != buttons2v[toShowY, toShowX]
                && buttons2v[toShowY, toShowX].canchoose == true)
            {
                isFound = true;
                nowX = toShowX;
                nowY = toShowY;
                return isFound;
            }
        }
        // If the appointed target was unusable, ordinary movement continues unless
        // onlyDoAppointMove is set.
        if (onlyDoAppointMove)
        {
            return isFound;
        }
        //一般移动
        for (int i = 1; nowX - i >= 0; i++)
        {
            if (buttons2v[nowY, nowX - i] && buttons2v[nowY, nowX - i].isActiveAndEnabled == true && nowBtn != buttons2v[nowY, nowX - i]
                && buttons2v[nowY, nowX - i].canchoose == true)
            {
                isFound = true;
                nowX = nowX - i;
                return isFound;
            }
        }
        //不规则界面 向上查找直到有按钮
        if (isFound == false && IrregularArray)
        {
            // Scans backward in reading order: the rest of the current row left of nowX, then each
            // row above from its right end, and takes the first usable cell.
            for (int i = 0; nowY - i >= 0; i++)
            {
                int startX = XCount - 1;
                if (i == 0)
                {
                    startX = nowX - 1;
                }
                for (int j = startX; j >= 0; j--)
                {
                    if (buttons2v[nowY - i, j] && buttons2v[nowY - i, j].isActiveAndEnabled == true && buttons2v[nowY - i, j].canchoose == true)
                    {
                        nowY = nowY - i;
                        nowX = j;
                        isFound = true;
                        return isFound;
                    }
                }
            }
        }
        //不满足向左跳页面
        if (isFound == false && leftControl != null)
        {
            if (WillGoToControlUITVG == null)
            {
                WillGoToControlUITVG = leftControl;
            }
            return false;
        }

        // Wraps from the right end of the row toward nowBtn, stopping when it reaches the current
        // button. This search does not check canchoose.
        if (nowBtn && nowBtn.canEndToEnd)
        {
            for (int i = 1; buttons2v.GetLength(1) - i >= 0; i++)
            {
                if (buttons2v[nowY, buttons2v.GetLength(1) - i] == nowBtn)
                {
                    break;
                }
                if (buttons2v[nowY, buttons2v.GetLength(1) - i]
                    && buttons2v[nowY, buttons2v.GetLength(1) - i].isActiveAndEnabled == true)
                {
                    nowX = buttons2v.GetLength(1) - i;
                    isFound = true;
                    return isFound;
                }
            }
        }
        return isFound;
    }

    /// <summary>
    /// Mirrors JudgeLeft, with appointed, ordinary, irregular, handover and wrap steps.
    /// </summary>
    bool JudgeRight()
    {
        bool isFound = false;
        if (buttons2v == null || buttons2v.GetLength(1) < 1 || buttons2v.GetLength(0) < 1)
        {
            return isFound;
        }
        //包括指定位置转移
        if (nowBtn && nowBtn.AppointRightBtn != -1 && buttons.Count >= nowBtn.AppointRightBtn)
        {
            if (nowBtn.AppointRightBtn == 0)
            {
                return isFound;
            }
            int toShowX = nowBtn.AppointRightBtn % XCount;
            int toShowY = nowBtn.AppointRightBtn / XCount;
            if (toShowX > 0)
            {
                toShowY = toShowY + 1;
            }
            else
            {
                toShowX = XCount;
            }
            toShowX = toShowX - 1;
            toShowY = toShowY - 1;
            if (buttons2v[toShowY, toShowX] && buttons2v[toShowY, toShowX].isActiveAndEnabled == true && nowBtn != buttons2v[toShowY, toShowX]
                && buttons2v[toShowY, toShowX].canchoose == true)
            {
                isFound = true;
                nowX = toShowX;
                nowY = toShowY;
                return isFound;
            }
        }
        if (onlyDoAppointMove)
        {
            return isFound;
        }
        //一般移动
        for (int i = 1; nowX + i < buttons2v.GetLength(1); i++)
        {
            if (buttons2v[nowY, nowX + i] && buttons2v[nowY, nowX + i].isActiveAndEnabled == true && nowBtn != buttons2v[nowY, nowX + i]
                && buttons2v[nowY, nowX + i].canchoose == true)
            {
                isFound = true;
                nowX = nowX + i;
                return isFound;
            }
        }
        //不规则界面 向下查找直到有按钮
        if (isFound == false && IrregularArray)
        {
            // Scans forward in reading order: the rest of the current row right of nowX, then each
            // row below from column 0.
            for (int i = 0; nowY + i < buttons2v.GetLength(0); i++)
            {
                int startX = 0;
                if (i == 0)
                {
                    startX = nowX + 1;
                }
                for (int j = startX; j < XCount; j++)
                {
                    if (buttons2v[nowY + i, j] && buttons2v[nowY + i, j].isActiveAndEnabled == true && buttons2v[nowY + i, j].canchoose == true)
                    {
                        nowY = nowY + i;
                        nowX = j;
                        isFound = true;
                        return isFound;
                    }
                }
            }
        }
        //不满足向右跳页面
        if (isFound == false && rightControl != null)
        {
            if (WillGoToControlUITVG == null)
            {
                WillGoToControlUITVG = rightControl;
            }
            return false;
        }

        // Wrapping only tries column 0 of the current row and does not check canchoose. Nothing
        // moves if that cell is the current button.
        if (nowBtn && nowBtn.canEndToEnd && buttons2v[nowY, 0] && buttons2v[nowY, 0].isActiveAndEnabled)
        {
            if (nowBtn != null && nowBtn == buttons2v[nowY, 0])
            {
                return isFound;
            }
            isFound = true;
            nowX = 0;
        }
        return isFound;
    }

    /// <summary>
    /// Uses the same appointed-target decoding as JudgeLeft, but has no wrap step.
    /// </summary>
    bool JudgeUp()
    {
        bool isFound = false;
        if (buttons2v == null || buttons2v.GetLength(1) < 1 || buttons2v.GetLength(0) < 1)
        {
            return isFound;
        }
        //包括指定位置转移
        if (nowBtn && nowBtn.AppointUpBtn != -1 && buttons.Count >= nowBtn.AppointUpBtn)
        {
            if (nowBtn.AppointUpBtn == 0)
            {
                return isFound;
            }
            int toShowX = nowBtn.AppointUpBtn % XCount;
            int toShowY = nowBtn.AppointUpBtn / XCount;
            if (toShowX > 0)
            {
                toShowY = toShowY + 1;
            }
            else
            {
                toShowX = XCount;
            }
            toShowX = toShowX - 1;
            toShowY = toShowY - 1;
            if (buttons2v[toShowY, toShowX] && buttons2v[toShowY, toShowX].isActiveAndEnabled == true && nowBtn != buttons2v[toShowY, toShowX]
                && buttons2v[toShowY, toShowX].canchoose == true)
            {
                isFound = true;
                nowX = toShowX;
                nowY = toShowY;
                return isFound;
            }
        }
        if (onlyDoAppointMove)
        {
            return isFound;
        }
        //一般移动
        for (int i = 1; nowY - i >= 0; i++)
        {
            if (buttons2v[nowY - i, nowX] && buttons2v[nowY - i, nowX].isActiveAndEnabled && nowBtn != buttons2v[nowY - i, nowX])
            {
                if (buttons2v[nowY - i, nowX].canchoose == true)
                {
                    isFound = true;
                    nowY = nowY - i;
                    break;
                }
            }
        }
        //不规则界面 向上查找直到有按钮
        if (isFound == false && IrregularArray)
        {
            // Falls back to the leftmost usable cell in the nearest row above that has one.
            for (int i = 1; nowY - i >= 0; i++)
            {
                for (int j = 0; j < XCount; j++)
                {
                    if (buttons2v[nowY - i, j] && buttons2v[nowY - i, j].isActiveAndEnabled && buttons2v[nowY - i, j].canchoose)
                    {
                        nowY = nowY - i;
                        nowX = j;
                        isFound = true;
                        return isFound;
                    }
                }
            }
        }
        //不满足向上跳页面
        if (isFound == false && upControl != null)
        {
            if (WillGoToControlUITVG == null)
            {
                WillGoToControlUITVG = upControl;
            }
            return false;
        }
        return isFound;
    }

    /// <summary>
    /// Uses the same appointed-target decoding as JudgeLeft. Here, if the appointed target is the
    /// current button, it returns false at once and skips every other step.
    /// </summary>
    bool JudgeDown()
    {
        bool isFound = false;
        if (buttons2v == null || buttons2v.GetLength(1) < 1 || buttons2v.GetLength(0) < 1)
        {
            return isFound;
        }
        //包括指定位置转移
        if (nowBtn && nowBtn.AppointDownBtn != -1 && buttons.Count >= nowBtn.AppointDownBtn)
        {
            if (nowBtn.AppointDownBtn == 0)
            {
                return isFound;
            }
            int toShowX = nowBtn.AppointDownBtn % XCount;
            int toShowY = nowBtn.AppointDownBtn / XCount;
            if (toShowX > 0)
            {
                toShowY = toShowY + 1;
            }
            else
            {
                toShowX = XCount;
            }
            toShowX = toShowX - 1;
            toShowY = toShowY - 1;
            if (buttons2v[toShowY, toShowX] && buttons2v[toShowY, toShowX].isActiveAndEnabled)
            {
                if (nowBtn == buttons2v[toShowY, toShowX])
                {
                    return false;
                }
                if (buttons2v[toShowY, toShowX].canchoose == true)
                {
                    isFound = true;
                    nowX = toShowX;
                    nowY = toShowY;
                    return isFound;
                }
            }
        }
        if (onlyDoAppointMove)
        {
            return isFound;
        }
        //一般移动
        for (int i = 1; nowY + i < buttons2v.GetLength(0); i++)
        {
            if (buttons2v[nowY + i, nowX] && buttons2v[nowY + i, nowX].isActiveAndEnabled && nowBtn != buttons2v[nowY + i, nowX])
            {
                if (buttons2v[nowY + i, nowX].canchoose == true)
                {
                    isFound = true;
                    nowY = nowY + i;
                    break;
                }
            }
        }
        //不规则界面 向下查找直到有按钮
        if (isFound == false && IrregularArray)
        {
            // In each lower row, prefers the first usable cell at or right of nowX. Otherwise it
            // takes the rightmost usable cell left of it. For example, with nowX 2 and a lower row
            // usable only at columns 0 and 1, tempX ends at 1 and the selection moves to column 1.
            for (int i = 1; nowY + i < YCount; i++)
            {
                bool canFindForX = false;
                int tempX = 0;
                for (int j = 0; j < XCount; j++)
                {
                    if (buttons2v[nowY + i, j] && buttons2v[nowY + i, j].isActiveAndEnabled && buttons2v[nowY + i, j].canchoose)
                    {
                        canFindForX = true;
                        tempX = j;
                        if (tempX >= nowX)
                        {
                            nowY = nowY + i;
                            nowX = j;
                            isFound = true;
                            return isFound;
                        }
                    }
                }
                if (canFindForX)
                {
                    nowY = nowY + i;
                    nowX = tempX;
                    isFound = true;
                    return isFound;
                }
            }
        }
        //不满足向下跳页面
        if (isFound == false && downControl != null)
        {
            if (WillGoToControlUITVG == null)
            {
                WillGoToControlUITVG = downControl;
            }
            return false;
        }

        //不按顺序排列查找向下按钮
        if (isFound == false && nowBtn)
        {
            int IFindAtX = 1;
            if (nowY + 1 < buttons2v.GetLength(0))
            {
                for (; (nowX - IFindAtX) >= 0; IFindAtX++)
                {
                    if (buttons2v[nowY + 1, nowX - IFindAtX]
                        && buttons2v[nowY + 1, nowX - IFindAtX].isActiveAndEnabled && buttons2v[nowY + 1, nowX - IFindAtX].canchoose)
                    {
                        isFound = true;
                        nowY = nowY + 1;
                        nowX = nowX - IFindAtX;
                        return isFound;
                    }
                }
            }
        }
        return isFound;
    }

    #endregion

    /// <summary>
    /// Clears the pending target and replaces any running handover coroutine, so only one handover
    /// is ever pending.
    /// </summary>
    public void WaitForTimesChangeUiInPanel(float timelength, ControlUITVG co)
    {
        WillGoToControlUITVG = null;
        if (WaitChangeUiInPanel != null)
        {
            StopCoroutine(WaitChangeUiInPanel);
        }
        WaitChangeUiInPanel = StartCoroutine(WaitForTimesChangeUI(timelength, co));
    }

    Coroutine WaitChangeUiInPanel;

    /// <summary>
    /// After the wait, the handover happens only if this control still has focus and the target has
    /// buttons. The target starts at column 0, or at column 1 when its first button is inactive.
    /// </summary>
    IEnumerator WaitForTimesChangeUI(float timelength, ControlUITVG co)
    {
        yield return new WaitForSeconds(timelength);
        WillGoToControlUITVG = null;
        if (co.gameObject != null && UIControlG.NowShowControlUITV == this && co.buttons.Count > 0)
        {
            if (co.buttons[0].gameObject.activeSelf)
            {
                co.XInit = 0;
            }
            else
            {
                co.XInit = 1;
            }
            if (!co.isGetOldBut)
            {
                co.Reset();
            }
            if (changtopuitv)
            {
                UIControlG.GetInstance().changeTopUI(co.gameObject);
            }
            else
            {
                UIControlG.GetInstance().changeUIInPanel(co.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns the live array rather than a copy, so changes to it affect navigation. It is null
    /// before the first refresh that has positive counts.
    /// </summary>
    public TVBtnG[,] getbuttons2v()
    {
        return buttons2v;
    }
}
