/*
 * Lets a keyboard, remote or gamepad move a highlight around a grid of TVBtn buttons and activate
 * them. The flat buttons array is laid out row by row into a [row, column] grid, and nowX/nowY
 * with nowBtn track the cursor. Update acts only while UIControl reports this instance as the
 * shown panel. It reads Escape, arrows, axes and Enter, and each key first goes through
 * onClickDoOther, which can hand it to mapped click buttons, an outside callback or direction
 * actions. Otherwise the Judge methods move the cursor, or queue a neighbouring panel that a short
 * coroutine switches to through UIControl.changeUI.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ControlUITV : MonoBehaviour
{


	/// <summary>
	/// Escape falls back to a pointer click on this object. Any-key buttons react only while it is
	/// active, and OnEnable resets the cursor when the last selection was its TVBtn.
	/// </summary>
	public GameObject backBtn;

	public ControlUITV fromUI, BackToPanel;
	public ControlUITV DefaultUITV;
    /// <summary>
    /// Holds the last non-null panel passed to SetLastSelcetUITV. This class only stores it and
    /// hands it back.
    /// </summary>
    private ControlUITV LastSelcetUITV;

	/// <summary>
	/// Row-major source for the grid: slot j * XCount + i becomes cell (i, j). Null slots, and
	/// cells past the end of the array, become holes that movement skips.
	/// </summary>
	public TVBtn[]		buttons;
	public int 			XCount, YCount;
	/// <summary>
	/// Indexed [y, x], so GetLength(0) is the row count and GetLength(1) the column count. refresh
	/// replaces it on every call.
	/// </summary>
	private TVBtn[,]	buttons2v;

	/// <summary>
	/// When a straight-line search finds nothing, the Judge methods may also search other rows, row
	/// by row.
	/// </summary>
	public bool 		IrregularArray;
    /// <summary>
    /// When false, re-enabling always returns the cursor to XInit/YInit. A panel reached through a
    /// neighbour switch is also Reset first.
    /// </summary>
    public bool         isGetOldBut = true;

	/// <summary>
	/// Panels that focus passes to when a move finds no target in that direction inside this grid.
	/// </summary>
	public ControlUITV upControl, downControl, leftControl, rightControl;

    /// <summary>
    /// Each is called with this instance as its argument from onClickDoOther. A call there takes
    /// precedence over moving the cursor in the grid.
    /// </summary>
    public Action<object> upAction,downAction,leftAction,rightAction,backAction;

    /// <summary>
    /// Invoked every frame while UIControl allows key control, even when this panel is not the
    /// shown one.
    /// </summary>
    public Action updata;

    public bool leftrightequalupdown = false;


    /// <summary>
    /// Zero-based column and row of the cursor in buttons2v.
    /// </summary>
    private int nowX, nowY;
	public TVBtn nowBtn;

    /// <summary>
    /// Zero-based starting cell, used whenever the cursor is reset.
    /// </summary>
    public int XInit, YInit;

	public GameObject OnClickToOtherBtn;
	public ControlUITV WhereToMeControlUITV;

	/// <summary>
	/// Neighbour panel queued by a Judge method. Update consumes it in the same frame by starting
	/// the delayed switch.
	/// </summary>
	private ControlUITV WillGoToControlUITV;

	private KeyCode currentKey;
	//按一次控制器後，要等一會才能繼續控制游標
	private float timeCounting;
	/// <summary>
	/// Minimum seconds between analog-axis moves. Arrow keys use GetKeyDown instead, so each press
	/// counts once.
	/// </summary>
	private float TimeTrigger = 0.4f;

    void Start()
	{
        
	}

    /// <summary>
    /// Only moves the cursor coordinates. Nothing is re-highlighted until refresh runs.
    /// </summary>
    public void Reset()
    {
        nowX = XInit;
        nowY = YInit;
    }

    void OnGUI()
	{

	}
   
    /// <summary>
    /// A null argument is ignored, so the previously stored panel is kept.
    /// </summary>
    public void SetLastSelcetUITV(ControlUITV ui)
    {
        if (ui != null)
        {
            LastSelcetUITV = ui;
        }
    }

    public ControlUITV GetLastSelcetUITV()
    {
        return LastSelcetUITV;
    }
    
    public void OnEnable()
	{
        // Stamping the time here makes onClickDoOther ignore keys for 0.2 s and the axes wait 0.4
        // s after enabling.
        timeCounting = Time.realtimeSinceStartup;

        // The cursor goes back to the start cell if nothing was chosen before, if the back button
        // was chosen, if old positions are not kept, or if the old button is inactive. In any
        // other case the previous nowX/nowY is kept.
        if (nowBtn == null)
        {
            nowX = XInit;
            nowY = YInit;
        }
        else if (backBtn != null && nowBtn == backBtn.GetComponent<TVBtn>())
        {
            nowX = XInit;
            nowY = YInit;
        }
        else if (!isGetOldBut)
        {
            nowX = XInit;
            nowY = YInit;
        }
        else if(isGetOldBut)
        {
            if (nowBtn == null || !nowBtn.gameObject.activeSelf)
            {
                nowX = XInit;
                nowY = YInit;
            }
        }
        

        // A one-shot request from SetInitChooseBtn() overrides the kept position, and is then
        // cleared.
        if (OnEnableSelectInit)
        {
            nowX = XInit;
            nowY = YInit;
            OnEnableSelectInit = false;
        }

        refresh();
    }
	/// <summary>
	/// Rebuilds buttons2v from buttons and re-highlights the cursor cell. It must run after
	/// buttons, XCount or YCount change, because the Judge methods read only the grid.
	/// </summary>
	public void refresh()
	{
		if(YCount < 1 || XCount < 1)//此UI未設定按鈕
		{
			return;
		}
		// Clears the old highlight first, so a button that leaves the grid does not stay lit.
		if(nowBtn)
		{
            nowBtn.Choose(false);
		}

        buttons2v = null;
		buttons2v = new TVBtn[YCount, XCount];

		// Numbers only the non-null slots, from 1, in row-major order. For example, buttons [A,
		// null, B] with XCount 2 give A index 1 at (0,0) and B index 2 at (0,1).
		// ChangeChooseBtn(int) searches by these numbers.
		int initalTableIndex = 0;
        for(int j = 0; j < YCount;j++)
		{
			for(int i = 0; i < XCount;i++)
			{
                if (j * XCount + i < buttons.Length)
                {
                    buttons2v[j, i] = buttons[j * XCount + i];
                    if (buttons2v[j, i])
                    {
                        initalTableIndex++;
                        buttons2v[j, i].Choose(false);
                        buttons2v[j, i].SetBtnIndex(i, j, initalTableIndex);
                        buttons2v[j, i].SetMyControlUITV(this, 0, 0);
                    }
                }
			}
		}
        // A button chosen earlier through SetInitChooseBtn moves the cursor to its IndexX/IndexY
        // here, but only if it is in buttons and active. The request is cleared either way.
        if (InitChooseBtn != null)
        {
            for(int i=0;i<buttons.Length;i++)
            {
                if (buttons[i] != null && buttons[i] == InitChooseBtn && buttons[i].transform.gameObject.activeSelf)
                {
                    nowX = buttons[i].IndexX;
                    nowY = buttons[i].IndexY;
                    break;
                }
            }
            InitChooseBtn = null;
        }
        // If the cursor lies outside the new grid, nowBtn keeps its previous reference.
        if ((nowY < buttons2v.GetLength(0) && nowX < buttons2v.GetLength(1)))
        {
            nowBtn = buttons2v[nowY, nowX];
        }

// Only the panel UIControl is currently showing gets a visible highlight.
if ((nowBtn&&UIControl.NowShowControlUITV==this))
		{
            nowBtn.Choose(true);
		}
    }


    /// <summary>
    /// Sets a fixed column count and derives the rows by rounding up. For example, btnSize 7 with
    /// XC 3 gives 3 columns and 7/3 = 2 plus 1 = 3 rows. A btnSize of XC or less gives a single row
    /// of btnSize columns.
    /// </summary>
    public void refreshButtonsTable(TVBtn[] btns, int btnSize, int XC, int YC, int IX, int IY)
    {
        // Set for the duration of the rebuild. Update skips movement while it is true.
        StopReceivingTouch = true;
        buttons = btns;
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
        // If the requested start cell is outside the grid, the loops below walk rows down from IY
        // and columns down from IX and take the first cell that fits. For example, IX 5 and IY 1
        // in a 3x3 grid give (2,1). Only negative IX or IY leave b false, and then the cursor
        // lands on (0,0) while XInit/YInit stay unchanged.
        if (IX < XCount && IY < YCount)
        {
            XInit = IX;
            YInit = IY;
            nowX = XInit;
            nowY = YInit;
        }
        else
        {
            bool b = false;
            for (int j = IY; j >= 0; j--)//先找出有在Table內的y
            {
                for (int i = IX; i >= 0; i--)
                {
                    if (i < XCount && j < YCount)
                    {
                        b = true;
                        XInit = i;
                        YInit = j;
                        nowX = i;
                        nowY = j;
                        break;
                    }
                }
                if (b)
                {
                    break;
                }
            }
            if (!b)
            {
                nowX = 0;
                nowY = 0;
            }
        }
        refresh();
        StopReceivingTouch = false;
    }

   
     /// <summary>
     /// Sets a fixed row count and rounds the column count up. It then reorders btns so that
     /// consecutive buttons fill a column top to bottom before moving right, which suits a
     /// vertically scrolling list. Nothing changes when btnSize is below 1.
     /// </summary>
     public void refreshScrollViewButtonsTable(TVBtn[] btns, int btnSize, int YC, int IX, int IY)
    {
        if (btnSize < 1)
        { return; }
        StopReceivingTouch = true;
        if (btnSize <= YC)
        {
            XCount = 1;
            YCount = btnSize;
        }
        else
        {           
            YCount = YC;
            XCount = btnSize / YC;
            if (btnSize % YC > 0)
            { XCount++; }
        }

       // For btnSize 5 with YC 2 (XCount 3), positions 1 to 5 land at indexes 0, 3, 1, 4, 2. That
       // gives row 0 = 1,3,5 and row 1 = 2,4 with a hole at the end.
       TVBtn [] newBtns=new TVBtn[XCount * YCount];
        for (int h = 1; h <= btnSize; h++)
        {
            int Lap = (h - 1) / YC; //次數
            int Remainder = h % YC;//餘數 0代表整除 !=0 代表非整
            // Count is the 1-based column and ho the 1-based row of button h.
            int Count = Lap + 1;
            int ho;
            if (Remainder > 0)
            {
                ho = Remainder;//X的第幾個 取余
            }
            else
            {
                ho = YC;//整除的話，X的最後一個
            }
            // The size of newBtns is XCount * YCount, since row-major slots can reach (YC-1)*XCount +
            // XCount-1. When btnSize is not a multiple of YC, newIndex can pass btnSize - 1. For
            // example, btnSize 4 with YC 3 gives XCount 2, and h = 3 yields index 4.
            int newIndex = (ho - 1) * XCount + Count - 1;
            newBtns[newIndex] = btns[h - 1];
        }
        buttons = newBtns;

        // Unlike refreshButtonsTable, the start cell is taken as given, without fitting it to the
        // grid.
        XInit = IX;
        YInit = IY;
        nowX = XInit;
        nowY = YInit;
        refresh();
         StopReceivingTouch = false;
    }
   
    /// <summary>
    /// Turns on a mode where every direction key, Enter and Back sends OnClick to a mapped button.
    /// While it is on, onClickDoOther reports every key as handled, even when no mapped button
    /// exists, so grid movement stops entirely.
    /// </summary>
    public void refreshSetClickBtn(bool isClickBtn, TVBtn up, TVBtn down, TVBtn left, TVBtn right, TVBtn enter, TVBtn back)
    {
        isClickBtnUI = isClickBtn;
        ClickBtnUp = up;
        ClickBtnDown = down;
        ClickBtnLeft = left;
        ClickBtnRight = right;
        ClickBtnEnter = enter;
        ClickBtnBack = back;
    }

    /// <summary>
    /// When true, the Judge methods use only each button's Appoint* target and never search the
    /// grid.
    /// </summary>
    public void refreshOnlyDoAppointMove(bool only)
    {
        onlyDoAppointMove = only;
    }

    /// <summary>
    /// When on, every key that reaches onClickDoOther goes to outback instead of the grid. Turning
    /// it off drops the callback.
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


    public enum enterKey
	{
		Up,
		Down,
		Left,
		Right,
		Enter,
		Back,
	}
    private void onOutKeyUI(enterKey key)
    {
        if (OutKeyFunction != null)
        {
            OutKeyFunction(key);
        }
    }

    /// <summary>
    /// A message goes only to a mapped button whose GameObject is active in the hierarchy. The
    /// return value reports whether one was sent, and onClickDoOther uses it to decide whether Back
    /// falls through to backAction.
    /// </summary>
    private bool onClickBtnUI(enterKey key)
    {
        bool isClick = false;
        switch (key)
        {
            case enterKey.Up:
                if (ClickBtnUp != null&&ClickBtnUp.transform.gameObject.activeInHierarchy)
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

	private void onClickAnyKeyBtn()
	{
        if (nowBtn && nowBtn.IsAnyKey && backBtn.activeSelf)
        {
            nowBtn.SendMessage("OnClick");
        }
    }

    private bool onClickDoOther(enterKey key)
    {
        return onClickDoOther(key, string.Empty);
    }

    /// <summary>
    /// Handles custom key routing, and a true result tells the caller not to move the cursor.
    /// Priority order is an any-key button, then click-button mode, then the outside callback, then
    /// the direction actions, then backAction. Handlers run only if at least 0.2 s have passed
    /// since timeCounting.
    /// </summary>
    private bool onClickDoOther(enterKey key, string keyType)
    {
		// timeCounting is also reset by grid moves in Update. An arrow press within 0.2 s of a
		// move therefore skips all custom handlers and goes straight to the Judge method.
		if (Time.realtimeSinceStartup - timeCounting < 0.2f)
		{
			return false;
		}

        bool isDoSomething = false;

        // This test requires an assigned, active backBtn, and onClickAnyKeyBtn repeats the
        // activity test.
        if (nowBtn && nowBtn.IsAnyKey&&backBtn&&backBtn.activeSelf)
        {
            onClickAnyKeyBtn();
            isDoSomething = true;
        }

        bool isDoUI = false;
        if (!isDoSomething && isClickBtnUI)
        {
            isDoUI = onClickBtnUI(key);
            isDoSomething = true;
            if (!isDoUI && key == enterKey.Back && backAction!=null)
            {
                backAction(this);
            }
        }

        if (!isDoSomething && isOutKeyUI)
        {
            onOutKeyUI(key);
            isDoSomething = true;
        }


        if(!isDoSomething&&key==enterKey.Up&& upAction!=null)
        {
            upAction(this);
            isDoSomething = true;
        }

        if (!isDoSomething && key == enterKey.Down && downAction != null)
        {
            downAction(this);
            isDoSomething = true;
        }

        if (!isDoSomething && key == enterKey.Left && leftAction != null)
        {
            leftAction(this);
            isDoSomething = true;
        }

        if (!isDoSomething && key == enterKey.Right && rightAction != null)
        {
            rightAction(this);
            isDoSomething = true;
        }
        if (!isDoSomething && key == enterKey.Back && backAction != null)
        {
            backAction(this);
            isDoSomething = true;
        }
        // The stamp is refreshed only when something was handled, and this starts the next 0.2 s
        // window.
        if (isDoSomething)
        {
            timeCounting = Time.realtimeSinceStartup;
        }
        return isDoSomething;
    }

    /// <summary>
    /// One-shot flag that makes the next OnEnable reset the cursor to XInit/YInit.
    /// </summary>
    private bool OnEnableSelectInit = false;

    public void SetInitChooseBtn()
    {
        OnEnableSelectInit = true;
    }

    /// <summary>
    /// Button that the next refresh moves nowX/nowY to. The SetInitChooseBtn overloads only update
    /// nowBtn and its highlight right away.
    /// </summary>
    private TVBtn InitChooseBtn;
    public void SetInitChooseBtn(TVBtn btn)
    {
        // Does nothing if the button is already the current one.
        if(btn==null||btn== nowBtn)
        {
            return;
        }
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i] != null && buttons[i] == btn)
            {
                if (nowBtn != null)
                {
                    nowBtn.Choose(false);
                }
                nowBtn = buttons[i];
                InitChooseBtn = buttons[i];
                if(transform.gameObject.activeInHierarchy)
                {
                    nowBtn.Choose(true);
                }
            }
        }
    }

    /// <summary>
    /// btnIndex is 1-based into the flat buttons array. For example, 1 selects buttons[0].
    /// </summary>
    public void SetInitChooseBtn(int btnIndex)
    {
        if (btnIndex < 1)
        {return;}
        if (btnIndex < buttons.Length && buttons[btnIndex-1] != null)
        {
            if (nowBtn != null)
            {
                nowBtn.Choose(false);
            }
            nowBtn = buttons[btnIndex - 1];
            InitChooseBtn = buttons[btnIndex -1];
            if (transform.gameObject.activeInHierarchy)
            {
                nowBtn.Choose(true);
            }
        }
    }



    /// <summary>
    /// Unlike SetInitChooseBtn, this moves the cursor coordinates at once, from the button's own
    /// IndexX/IndexY, and uses ChooseNow for the highlight.
    /// </summary>
    public void ChangeChooseBtn(TVBtn btn)
    {
        if(btn==null||btn==nowBtn|| buttons==null)
        {
            return;
        }
        for(int i=0;i<buttons.Length;i++)
        {
            if (buttons[i] != null && buttons[i]==btn)
            {                
                if (nowBtn != null)
                {
                    nowBtn.Choose(false);
                }
                nowBtn = buttons[i];
                nowX = nowBtn.IndexX;
                nowY = nowBtn.IndexY;
                if (transform.gameObject.activeInHierarchy)
                {
                    nowBtn.ChooseNow(true);
                }
            }
        }
    }

    /// <summary>
    /// X and Y are 1-based column and row. For example, (1,1) selects buttons2v[0,0]. The target
    /// must exist and be active in the hierarchy.
    /// </summary>
    public void ChangeChooseBtn(int X,int Y)
    {
        if (XCount < X || YCount <Y)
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
        if (buttons2v[Y-1, X-1] && buttons2v[Y - 1, X - 1].gameObject.activeInHierarchy)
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
    /// Matches the btnIndex values that refresh assigns to non-null slots. The loop does not stop
    /// at a match, so the last matching active button wins.
    /// </summary>
    public void ChangeChooseBtn(int index)
    {
        if (buttons2v == null || buttons2v.GetLength(0)<1 || buttons2v.GetLength(1) < 1)
        {
            return;
        }
        for (int y = 0; y < buttons2v.GetLength(0); y++)
        {
            for (int x = 0; x < buttons2v.GetLength(1); x++)
            {
                if (buttons2v[y, x] && buttons2v[y, x].btnIndex == index && buttons2v[y, x].gameObject.activeInHierarchy)
                {
                    nowY = y;
                    nowX = x;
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

    public void showChooseBtn(bool act)
    {
        if (nowBtn != null && nowBtn.gameObject.activeSelf)
        {
            nowBtn.Choose(act);
        }
    }

    /// <summary>
    /// 1-based lookup like ChangeChooseBtn(X, Y). It returns null outside the grid or for a hole or
    /// inactive button.
    /// </summary>
    public TVBtn GetBtnBayXY(int X, int Y)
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
    /// Returns the rightmost active button in the top row, or null if there is none.
    /// </summary>
    public TVBtn GetBestXBtn()
    {
        for(int x=buttons2v.GetLength(1);x>0;x--)
        {
            if(buttons2v[0,x-1] && buttons2v[0,x - 1].gameObject.activeSelf)
            {
                return buttons2v[0, x - 1];
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the lowest active button in the first column, or null if there is none.
    /// </summary>
    public TVBtn GetBestYBtn()
    {
        for (int y = buttons2v.GetLength(0); y > 0;  y--)
        {
            if (buttons2v[y - 1, 0] && buttons2v[y - 1, 0] && buttons2v[y - 1, 0].gameObject.activeSelf)
            {
                return buttons2v[y - 1, 0];
            }
        }
        return null;
    }

    private bool StopReceivingTouch = false;

	void Update()
	{
        // This global switch also stops updata.
        if (!UIControl.CanResponseKeyControlUITV)
        { return; }
        if (updata != null)
        {
            updata();
        }
        if (UIControl.NowShowControlUITV == null || UIControl.NowShowControlUITV != this)//不等空值的話 才可監聽
		{
            return;
		}
        // Keys are ignored for the time given to setOnOpenClickTime, counted from that call.
        if (Time.realtimeSinceStartup - onOpenSinceStartup < OnOpenClickTime)
        { return; }
        // Back goes to onClickDoOther first, and otherwise simulates a pointer click on backBtn.
        // Without a return after this, arrows and Enter are still read in the same frame.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton1))
        {

            if (onClickDoOther(enterKey.Back))
            {
              return;
            }
            
            
            if (backBtn&&backBtn.activeSelf)
            {
                 PointerEventData pointed = new PointerEventData(EventSystem.current);
             
                ExecuteEvents.Execute(backBtn, pointed, ExecuteEvents.pointerClickHandler);
            }
           
        }
        // Checked only after Back handling, so Escape still works during a table rebuild.
        if (StopReceivingTouch)
        {
            return;
        }
        if (YCount < 1 || XCount < 1)//此UI未設定按鈕
		{
            if (!isClickBtnUI&&!isOutKeyUI) 
            {
                return;
            }
        }

        bool haveRegster = false;
		// The else-if chain handles at most one arrow key per frame, and a custom handler can take
		// it before the grid moves.
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
            if (onClickDoOther(enterKey.Up, "KeyDown"))
            {
                return;
            }
            haveRegster = JudgeUp();
        }
		else if (Input.GetKeyDown(KeyCode.DownArrow))
		{
            if (onClickDoOther(enterKey.Down, "KeyDown"))
            {
                return;
            }
            haveRegster = JudgeDown();
        }
		else if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
            if (onClickDoOther(enterKey.Left, "KeyDown"))
            {
                return;
            }
            haveRegster = JudgeLeft();
        }
		else if (Input.GetKeyDown(KeyCode.RightArrow))
		{

            if (onClickDoOther(enterKey.Right, "KeyDown"))
            {
                return;
            }
            haveRegster = JudgeRight();
        }

		//-----überprüft für joystick eingabe
		if (Time.realtimeSinceStartup - timeCounting >= TimeTrigger && !haveRegster)
		{

			// The axis names are Input Manager entries. More than one of these blocks can fire in
			// a frame, for example on a diagonal, and each later move replaces haveRegster and the
			// cursor.
			if (Input.GetAxisRaw("Axis 2") > 0.1 || Input.GetAxis("Axis 6") < -0.2f)
			{
                if (onClickDoOther(enterKey.Up))
                {
                    return;
                }
                haveRegster = JudgeUp();
			}
			if (Input.GetAxisRaw("Axis 2") < -0.1 || Input.GetAxis("Axis 6") > 0.2f)
			{
                if (onClickDoOther(enterKey.Down))
                {
                    return;
                }
                haveRegster = JudgeDown();
			}
			if (Input.GetAxis("Axis 5") < -0.5f||Input.GetAxisRaw("Axis 1") < -0.5)
			{

                if (onClickDoOther(enterKey.Left))
                {
                    return;
                }
                haveRegster = JudgeLeft();
			}
			if (Input.GetAxis("Axis 5") > 0.5f || Input.GetAxisRaw("Axis 1") > 0.5)
			{
                if (onClickDoOther(enterKey.Right))
                {
                    return;
                }
                haveRegster = JudgeRight();
			}

		}
		//-----
		if (WillGoToControlUITV != null)
		{
            
            // A queued neighbour takes priority. The highlight is cleared now, the switch happens
            // after 0.1 s, and Enter is not read this frame.
            if (nowBtn != null)
            {
                nowBtn.Choose(false);
            }
            WaitForTimesChangeUiInPanel(0.1f, WillGoToControlUITV);
			return;
		}
		// nowX and nowY were already moved by Judge*, and this line applies the highlight. nowBtn
		// may be null here when the previous cell was a hole.
		if (buttons2v!=null&&nowY  < buttons2v.GetLength(0) && nowX < buttons2v.GetLength(1) && buttons2v[nowY, nowX] && haveRegster)
		{
			if (nowBtn) nowBtn.Choose(false);
			nowBtn = buttons2v[nowY, nowX];
            nowBtn.Choose(true);
            // Restarting the stamp here spaces joystick moves at least TimeTrigger apart.
            timeCounting = Time.realtimeSinceStartup;
        }

		// Enter counts only when no move happened this frame. Custom handlers get it first, and
		// otherwise the cursor button receives a simulated pointer click.
		if (!haveRegster)
        {
            if (Input.GetKeyDown(KeyCode.Return)||Input.GetKeyDown(UIControl.DPAD_CENTER)||Input.GetKeyDown(KeyCode.JoystickButton0))
            {

                if (onClickDoOther(enterKey.Enter))
                {
                    return;
                }

                if (nowBtn)
                {
                    PointerEventData pointed = new PointerEventData(EventSystem.current);
                    ExecuteEvents.Execute(nowBtn.gameObject, pointed, ExecuteEvents.pointerClickHandler);
                }
            }
		}
		
	}

	/// <summary>
	/// Tries, in order: the button's appointed left target, the nearest choosable button to the
	/// left in the row, an irregular search, handing off to leftControl, and wrapping to the row's
	/// far end. It changes nowX/nowY only on success.
	/// </summary>
	private bool JudgeLeft()
	{
		bool canNext = false;
        if (buttons2v == null || buttons2v.GetLength(1) < 1 || buttons2v.GetLength(0) < 1)
        { return canNext; }

        // Appoint values are 1-based indexes into buttons, where -1 means none and 0 blocks the
        // move. For example, 5 with XCount 3 gives 5 % 3 = 2 and 5 / 3 + 1 = 2, which is cell
        // (1,1) after the decrements. A value of 6 gives remainder 0, so it becomes column 2 of
        // row 1.
        if (nowBtn&&nowBtn.AppointLeftBtn != -1 && buttons.Length >= nowBtn.AppointLeftBtn)
        {
            if (nowBtn.AppointLeftBtn == 0)
            {
                return canNext;
            }
            int indexX = nowBtn.AppointLeftBtn % XCount;
            int indexY = nowBtn.AppointLeftBtn / XCount;
            if (indexX > 0)
            {
                indexY = indexY + 1;
            }
            else
            {
                indexX = XCount;
            }
            indexX = indexX - 1;
            indexY = indexY - 1;

            if (buttons2v[indexY,indexX] && buttons2v[indexY,indexX].isActiveAndEnabled && nowBtn != buttons2v[indexY, indexX] && buttons2v[indexY, indexX].canchoose)
            {
                canNext = true;
                nowX = indexX;
                nowY = indexY;
                return canNext;
            }
        }

        if (onlyDoAppointMove)
        { return canNext; }

        for (int x = 1; (nowX - x) >= 0; x++)
		{
			if (buttons2v[nowY, nowX - x] && buttons2v[nowY, nowX - x].isActiveAndEnabled && nowBtn != buttons2v[nowY, nowX - x])
			{
				if (buttons2v[nowY, nowX - x].canchoose)
				{
					canNext = true;
					nowX = nowX - x;
					return canNext;
				}
			}
		}

        // Searches the current row left of the cursor, then each earlier row from right to left.
        // Unlike the first scan, it does not check canchoose here.
        if (!canNext && IrregularArray)
        {
            for (int y = 0; (nowY - y) >= 0; y++)
            {
                int jishuXX = XCount - 1;
                if (y == 0)
                {
                    jishuXX = nowX - 1;
                }
                for (int x = jishuXX; x >= 0; x--)
                {
                    if (buttons2v[nowY - y, x] && buttons2v[nowY - y, x].isActiveAndEnabled)
                    {
                        nowY = nowY - y;
                        nowX = x;
                        canNext = true;
                        return canNext;
                    }
                }
            }
        }

        // The first neighbour queued in a frame wins. The false result keeps Update from
        // re-highlighting inside this grid.
        if (!canNext && leftControl != null)
		{
            if (WillGoToControlUITV == null)
            {
                WillGoToControlUITV = leftControl;
            }
            return false;
		}

		// The wrap walks the row from its right end toward the cursor and stops on reaching the
		// current button.
		if (nowBtn && nowBtn.canEndToEnd)
		{
            for (int x = 1; (buttons2v.GetLength(1) - x) >= 0; x++)
            {
                if (buttons2v[nowY, buttons2v.GetLength(1) - x] == nowBtn)
                {
                    break;
                }
                if (buttons2v[nowY, buttons2v.GetLength(1) - x] && buttons2v[nowY, buttons2v.GetLength(1) - x].isActiveAndEnabled)
				{
					nowX = buttons2v.GetLength(1) - x;
					canNext = true;
					return canNext;
				}
            }
        }
		return canNext;
	}

	/// <summary>
	/// Mirrors JudgeLeft to the right. The irregular search continues into later rows starting from
	/// column 0, and the wrap goes only to column 0 of the row.
	/// </summary>
	private bool JudgeRight()
	{
		bool canNext = false;
        if (buttons2v == null || buttons2v.GetLength(1) < 1 || buttons2v.GetLength(0) < 1)
        { return canNext; }

        if (nowBtn && nowBtn.AppointRightBtn != -1 && buttons.Length >= nowBtn.AppointRightBtn)
        {
            if (nowBtn.AppointRightBtn == 0)
            {
                return canNext;
            }
            int indexX = nowBtn.AppointRightBtn % XCount;
            int indexY = nowBtn.AppointRightBtn / XCount;
            if (indexX > 0)
            {
                indexY = indexY + 1;
            }
            else
            {
                indexX = XCount;
            }
            indexX = indexX - 1;
            indexY = indexY - 1;

            if (buttons2v[indexY, indexX] && buttons2v[indexY, indexX].isActiveAndEnabled && nowBtn != buttons2v[indexY, indexX] && buttons2v[indexY, indexX].canchoose)
            {
                canNext = true;
                nowX = indexX;
                nowY = indexY;
                return canNext;
            }
        }

        if (onlyDoAppointMove)
        { return canNext; }

        for (int x = 1; (nowX + x) < buttons2v.GetLength(1); x++)
		{
			if (buttons2v[nowY, nowX + x] && buttons2v[nowY, nowX + x].isActiveAndEnabled && nowBtn != buttons2v[nowY, nowX + x])
			{
				if (buttons2v[nowY, nowX + x].canchoose)
				{
					canNext = true;
					nowX = nowX + x;
					return canNext;
				}
			}
		}

        if (!canNext && IrregularArray)
        {
            for (int y = 0; (nowY + y) < buttons2v.GetLength(0); y++)
            {
                int jishuXX = 0;
                if (y == 0)
                {
                    jishuXX = nowX + 1;
                }
                for (int x = jishuXX; x < XCount; x++)
                {
                    if (buttons2v[nowY + y, x] && buttons2v[nowY + y, x].isActiveAndEnabled)
                    {
                        nowY = nowY + y;
                        nowX = x;
                        canNext = true;
                        return canNext;
                    }
                }
            }
        }

        if (!canNext && rightControl != null)
		{
            if (WillGoToControlUITV == null)
            {
                WillGoToControlUITV = rightControl;
            }
            return false;

        }

        if (nowBtn && nowBtn.canEndToEnd && buttons2v[nowY, 0] && buttons2v[nowY, 0].isActiveAndEnabled)
        {
            if (nowBtn != null && nowBtn == buttons2v[nowY, 0])
            { }
            else
            {
                canNext = true;
                nowX = 0;
            }

        }
        return canNext;
	}

	/// <summary>
	/// Tries the appointed up target, then the nearest choosable button above in the same column,
	/// then an irregular search, then upControl. Nothing wraps vertically.
	/// </summary>
	private bool JudgeUp()
	{
		bool canNext = false;
        if (buttons2v == null || buttons2v.GetLength(1) < 1 || buttons2v.GetLength(0) < 1)
        { return canNext; }

        if (nowBtn && nowBtn.AppointUpBtn != -1 && buttons.Length >= nowBtn.AppointUpBtn)
        {
            if (nowBtn.AppointUpBtn == 0)
            {
                return canNext;
            }
            int indexX = nowBtn.AppointUpBtn % XCount;
            int indexY = nowBtn.AppointUpBtn / XCount;
            if (indexX > 0)
            {
                indexY = indexY + 1;
            }
            else
            {
                indexX = XCount;
            }
            indexX = indexX - 1;
            indexY = indexY - 1;

            if (buttons2v[indexY, indexX] && buttons2v[indexY, indexX].isActiveAndEnabled && nowBtn != buttons2v[indexY, indexX] && buttons2v[indexY, indexX].canchoose)
            {
                canNext = true;
                nowX = indexX;
                nowY = indexY;
                return canNext;
            }
        }

        if (onlyDoAppointMove)
        { return canNext; }

        // Uses break rather than return, so a hit sets canNext and the steps below are skipped.
        for (int i = 1; nowY - i >= 0; i++)
		{
			if (buttons2v[nowY - i, nowX] && buttons2v[nowY - i, nowX].isActiveAndEnabled && nowBtn != buttons2v[nowY - i, nowX])
			{
				if (buttons2v[nowY - i, nowX].canchoose)
				{
					canNext = true;
					nowY = nowY - i;
					break;
				}
			}

		}

        // Takes the first active button of the nearest row above, scanning each row from column 0.
        // It ignores canchoose.
        if (!canNext && IrregularArray)
        {
            for (int y = 1; nowY - y >= 0; y++)
            {
                for (int x = 0; x < XCount; x++)
                {
                    if (buttons2v[nowY - y, x] && buttons2v[nowY - y, x].isActiveAndEnabled)
                    {
                        nowY = nowY - y;
                        nowX = x;
                        canNext = true;
                        return canNext;
                    }
                }
            }
        }

        if (!canNext && upControl != null)
		{
            if (WillGoToControlUITV == null)
            {
                WillGoToControlUITV = upControl;
            }
            return false;
        }
		return canNext;
	}

	/// <summary>
	/// Mirrors JudgeUp downward. In addition, an appointed target that is the current button ends
	/// the move at once, and a short next row is handled by the fallback at the end.
	/// </summary>
	private bool JudgeDown()
	{
		bool canNext = false;
        if (buttons2v == null || buttons2v.GetLength(1) < 1 || buttons2v.GetLength(0) < 1)
        { return canNext; }

        if (nowBtn && nowBtn.AppointDownBtn != -1 && buttons.Length >= nowBtn.AppointDownBtn)
        {
            if (nowBtn.AppointDownBtn == 0)
            {
                return canNext;
            }
            int indexX = nowBtn.AppointDownBtn % XCount;
            int indexY = nowBtn.AppointDownBtn / XCount;
            if (indexX > 0)
            {
                indexY = indexY + 1;
            }
            else
            {
                indexX = XCount;
            }
            indexX = indexX - 1;
            indexY = indexY - 1;

            if (buttons2v[indexY, indexX] && buttons2v[indexY, indexX].isActiveAndEnabled)
            {
                if (nowBtn == buttons2v[indexY, indexX])
                {
                     return false; 
                }
                if (buttons2v[indexY, indexX].canchoose)
                {
                    canNext = true;
                    nowX = indexX;
                    nowY = indexY;
                    return canNext;
                }
            }
        }

        if (onlyDoAppointMove)
        { return canNext;}

        for (int i = 1; (nowY + i) < buttons2v.GetLength(0); i++)
		{
			if (buttons2v[nowY + i, nowX] && buttons2v[nowY + i, nowX].isActiveAndEnabled && nowBtn != buttons2v[nowY + i, nowX])
			{
				if (buttons2v[nowY + i, nowX].canchoose)
				{
					canNext = true;
					nowY = nowY + i;
					break;
				}
			}
		}

        // Scans later rows from column 0 and takes the first active button, without checking
        // canchoose.
        if (!canNext && IrregularArray)
        {
            for (int y = 1; (nowY + y) < YCount; y++)
            {
                for (int x = 0; x < XCount; x++)
                {
                    if (buttons2v[nowY + y, x] && buttons2v[nowY + y, x].isActiveAndEnabled)
                    {
                        nowY = nowY + y;
                        nowX = x;
                        canNext = true;
                        return canNext;
                    }
                }
            }
        }

        if (!canNext && downControl != null)
		{
            if (WillGoToControlUITV == null)
            {
                WillGoToControlUITV = downControl;
            }
            return false;
        }

        // This is a fallback for a short next row. It looks for a button to the left in the row
        // below, down to column 0.
        if (!canNext && nowBtn)
        {
            int jishu = 1;
            if (nowY + 1 < buttons2v.GetLength(0))
            {
                for (; (nowX - jishu) >= 0; jishu++)
                {
                    if (buttons2v[nowY + 1, nowX - jishu] && buttons2v[nowY + 1, nowX - jishu].isActiveAndEnabled && buttons2v[nowY + 1, nowX - jishu].canchoose)
                    {
                        canNext = true;
                        nowY = nowY + 1;
                        nowX = nowX - jishu;
                        return canNext;
                    }

                }
            }
        }
        return canNext;
	}

	public static string last = string.Empty;
    private float OnOpenClickTime = 0;

    private float onOpenSinceStartup = 0;
    
    /// <summary>
    /// Input is blocked for time seconds measured from this call. Update compares against the stamp
    /// taken here.
    /// </summary>
    public void setOnOpenClickTime(float time)
    {
        OnOpenClickTime = time;
        onOpenSinceStartup = Time.realtimeSinceStartup;
    }


    private bool isClickBtnUI=false;
    /// <summary>
    /// Mapped targets for click-button mode, one per enterKey value.
    /// </summary>
    private TVBtn ClickBtnUp, ClickBtnDown, ClickBtnLeft, ClickBtnRight, ClickBtnEnter, ClickBtnBack;

    private Boolean onlyDoAppointMove;

    private bool isOutKeyUI;
    private Action<enterKey> OutKeyFunction;
    /// <summary>
    /// Pending panel switch. Only one can run, because starting a new one stops the old one.
    /// </summary>
    private Coroutine WaitChangeUiInPanel;

    public static int lastStat=0;
    /// <summary>
    /// Clears the queued neighbour immediately, so one edge move triggers only one switch.
    /// </summary>
    public void WaitForTimesChangeUiInPanel(float timelength,ControlUITV co)
    {
        WillGoToControlUITV = null;
        if (WaitChangeUiInPanel != null)
        {
            StopCoroutine(WaitChangeUiInPanel);
        }
        WaitChangeUiInPanel = StartCoroutine(WaitForTimesChangeUI(timelength,co));
    }
    IEnumerator WaitForTimesChangeUI(float timelength, ControlUITV co)
    {
        yield return new WaitForSeconds(timelength);
        WillGoToControlUITV = null;
        // The switch happens only if this panel is still the one shown after the delay. The target
        // starts at column 0 when its first button is active, otherwise at column 1, and it is
        // Reset to that start when it doesn't keep old positions.
        if (co.gameObject != null && UIControl.NowShowControlUITV==this)
        {
            if (co.buttons[0].gameObject.activeSelf)
            {
                co.XInit = 0;
            }
            else
            {
                co.XInit =1;
            }

            if (!co.isGetOldBut)
            {
                co.Reset();
            }
            
            UIControl.GetInstance().changeUI(co.gameObject);
        }
    }

    /// <summary>
    /// Returns the grid instance itself, so callers see changes made to it until the next refresh
    /// replaces it.
    /// </summary>
    public TVBtn[,] getbuttons2v()
    {
        return buttons2v;
    }

    /// <summary>
    /// Asks every grid button that reports an open choose panel to close it. buttons2v must already
    /// have been built by refresh.
    /// </summary>
    public void CloseAllChoosePanel()
    {
        for (int y = 0; y < buttons2v.GetLength(0); y++)
        {
            for (int x = 0; x < buttons2v.GetLength(1); x++)
            {
                if (buttons2v[y, x]&&buttons2v[y, x].hasOpenChoosePanel)
                {
                    buttons2v[y, x].CloseChoosePanel();
                }

            }
        }
    }
}
