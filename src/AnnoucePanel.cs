/*
 * Lists announcements as selectable titles, shows the chosen one's text in a scrollable list, and
 * can require the reader to scroll to the end before the close button works. Refresh stores the
 * close callback and the must-finish flag, shows the panel, builds one TitleBtn per Annouce and
 * links the title row's controller to the content controller below it. Choosing a title calls
 * OnChoose, which replaces the content with one item holding that text. ScrollUp and ScrollDown
 * move the content and call RefreshScrollState, which updates the arrows and clears the
 * must-finish flag at the bottom.
 */
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

public class AnnoucePanel : GPanelBase
{
    private TitleBtn currentBtn;
    private System.Action _overAct;
    private GList titlelist;
    private GList glist;
    private GObject uArrow;
    private GObject dArrow;
    private MonoComponent mono;
    private TVBtnG listbtn;
    private TVBtnG okbtn;
    private ControlUITVG titlecontrol;
    private ControlUITVG control;

    /// <summary>
    /// Public and kept after Dispose, unlike the per-view fields.
    /// </summary>
    public static AnnoucePanel Instance;
    private Dictionary<string, Annouce> annouceDic = new Dictionary<string, Annouce>();
    /// <summary>
    /// While true, the close button shows a notice instead of closing. RefreshScrollState clears it
    /// once the content reaches the bottom.
    /// </summary>
    private bool needtofinish;

    new public static AnnoucePanel GetInstance()
    {
        if(Instance == null)
            Instance = new AnnoucePanel();
        return Instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
        // Two controllers share one back button: titlecontrol on the panel root handles the title
        // row, and control on the content list handles scrolling.
        titlecontrol = transform.gameObject.AddComponent<ControlUITVG>();
        control = c.GetChild("list").displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = gcom.GetChild("CloseBtn");
        titlecontrol.backBtn = control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);
        closebtn.onClick.Add(() => {
            if (needtofinish)
                NoticePanel.GetInstance().Refresh("请先继续往下完成阅读", false);
            else
            {
                Close();
                if (_overAct != null)
                    _overAct();
            }
        });
        listbtn= UIManager.GetInstance().AddTvBtnG(gcom.GetChild("list"));
        gcom.GetChild("list").onClick.Add(ScrollDown);
        okbtn = UIManager.GetInstance().AddTvBtnG(gcom.GetChild("ok"));
        gcom.GetChild("ok").onClick.Add(() => {Close();
            if (_overAct != null)
                _overAct();
        });
        List<TVBtnG> controllist = new List<TVBtnG>();
        controllist.Add(listbtn);
        control.refreshButtonsTable(controllist, 1, 1, 1, 0, 0);
        control.upAction = ScrollUp;
        control.downAction = ScrollDown;
        // Left and right while on the content switch titles. Right needs IndexX + 1 < XCount, so
        // on index 1 of 3 titles it passes 3 to ChangeChooseBtn. Left needs IndexX ≥ 1 and passes
        // IndexX itself. Both reset the content to the top and refresh the arrows.
        control.rightAction = () =>
        {
            if (titlecontrol.nowBtn.IndexX + 1 < titlecontrol.XCount)
            {
                titlecontrol.ChangeChooseBtn(titlecontrol.nowBtn.IndexX+2, 1);
                titlecontrol.nowBtn.Choose(false);
                glist.ScrollToView(0);
                RefreshScrollState();
            }
            
            
        };
        control.leftAction = () =>
        {
            if (titlecontrol.nowBtn.IndexX - 1 >=0)
            {
                titlecontrol.ChangeChooseBtn(titlecontrol.nowBtn.IndexX, 1);
                titlecontrol.nowBtn.Choose(false);
                glist.ScrollToView(0);
                RefreshScrollState();
            }
        };

        // glist is the inner list inside the "list" component, which is also the selectable
        // listbtn.
        glist = gcom.GetChild("list").asCom.GetChild("list").asList;
        titlelist = gcom.GetChild("titleList").asList;
        uArrow = gcom.GetChild("uArrow");
        dArrow = gcom.GetChild("dArrow");
    }

    public override  void Dispose()
    {
        base.Dispose();
        annouceDic.Clear();
        // Clearing currentBtn keeps the next OnChoose from resetting a button that was disposed
        // with the old view.
        currentBtn = null;
    }

    void ScrollUp()
    {
        // Scrolling responds only while the content list itself is the selected control.
        if(control.nowBtn != listbtn)
            return;
        // The step is the overflow height divided by 350, with a floor of 2. An overflow of 1400
        // gives 4, and an overflow of 300 gives about 0.86, which is raised to 2.
        var num = glist.scrollPane._overlapSize.y / 350;
        if (num < 2)
            num = 2;
        glist.scrollPane.ScrollUp(num, true);
        RefreshScrollState();
        // At the top, UI focus moves back up to the title controller.
        if (glist.scrollPane.posY <= 0)
        {
            UIControlG.GetInstance().changeUIInPanel(titlecontrol.transform.gameObject);
        }
    }

    void ScrollDown()
    {
        if(control.nowBtn != listbtn)
            return;
        // At the bottom, the control's table becomes the ok button alone, and pressing up restores
        // the list table and both scroll handlers. The scroll below still runs in this case.
        if (glist.scrollPane.posY == glist.scrollPane._overlapSize.y)
        {
            List<TVBtnG> controllist = new List<TVBtnG>();
            controllist.Add(okbtn);
            control.refreshButtonsTable(controllist, 1, 1, 1, 0, 0);
            control.upAction =()=>
            {
                controllist = new List<TVBtnG>();
                controllist.Add(listbtn);
                control.refreshButtonsTable(controllist, 1, 1, 1, 0, 0);
                control.upAction = ScrollUp;
                control.downAction = ScrollDown;
            };
        }

        var num = glist.scrollPane._overlapSize.y / 350;
        if (num < 2)
            num = 2;
        glist.scrollPane.ScrollDown(num,true);
        RefreshScrollState();
    }

    public void OnChoose(TitleBtn item)
    {
        if (currentBtn != null)
            currentBtn.SetControllerState("c1", 0);
        currentBtn = item;
        item.SetControllerState("c1", 1);
        titlelist.ScrollToView(titlelist.GetChildIndex(item.gcom), true, false);
        // Old content items are disposed and then removed, and a single new item from the list's
        // default resource gets the announcement text.
        GObject[] objs = glist.GetChildren();
        foreach (var obj in objs)
        {
            obj.Dispose();
        }

        glist.RemoveChildren();
        var child = glist.AddChild(UIPackage.CreateObjectFromURL(glist.defaultItem)).asCom;
        child.text = string.Empty;
        child.GetChild("content").asTextField.text = item._annouce.content;
    }

    public void Refresh(List<Annouce> list,bool nf, System.Action overact)
    {
        _overAct = overact;
        needtofinish = nf;
        Show(true);
        List<TVBtnG> controllist = new List<TVBtnG>();
        for (int i = 0; i < list.Count; i++)
        {
            var item = titlelist.AddChild(UIPackage.CreateObjectFromURL(titlelist.defaultItem)).asCom;
            TitleBtn tb = new TitleBtn();
            tb.Init(item);
            tb.Refresh(list[i]);
            var tvbg = tb.AddTvBtnG();
            controllist.Add(tvbg);
        }

        // downControl links the title row to the content controller, which sits below it.
        titlecontrol.downControl = control;
        titlecontrol.refreshButtonsTable(controllist, controllist.Count, controllist.Count, 1, 0, 0);
        // The arrows are set at the end of the frame, after the new content has been laid out.
        mono.StartCoroutine(IenumRefresh());

        // Without the must-finish flag both arrows are hidden now, but the coroutine above still
        // runs later and sets them from the scroll position.
        if (!nf)
        {
            uArrow.visible = false;
            dArrow.visible = false;
        }


    }

    IEnumerator IenumRefresh()
    {
        yield return new WaitForEndOfFrame();
        RefreshScrollState();
    }
    void RefreshScrollState()
    {
        uArrow.visible = glist.scrollPane.posY > 0;
        dArrow.visible = glist.scrollPane.posY < glist.scrollPane._overlapSize.y;


        if (needtofinish)
        {
            // The flag clears only when posY exactly equals the overflow height, meaning fully
            // scrolled.
            if (glist.scrollPane.posY == glist.scrollPane._overlapSize.y)
            {
                needtofinish = false;
            }
        }


    }

    public override void Show(bool b)
    {
        if (transform == null || gcom == null)
        {
            var gc = UIPackage.CreateObject("start", "AnnoucePanel").asCom;
            GRoot.inst.AddChild(gc);
            gc.fairyBatching = true;
            gc.MakeFullScreen();

            Init(gc);
        }

        base.Show(b);
        // Showing pushes the panel onto the UI stack. Hiding hands focus to StartPanel and then
        // disposes the view.
        if (b)
            UIControlG.GetInstance().addUI(transform.gameObject);
        else
        {
            UIControlG.GetInstance().changeUIImmediatly(StartPanel.GetInstance().transform.gameObject);
            
            Dispose();
        }
            
    }
}

/// <summary>
/// Plain data for one announcement: title labels its TitleBtn and content fills the list when it is
/// chosen.
/// </summary>
public class Annouce
{
    public string title;
    public string content;

    public Annouce()
    {
        
    }
}

/// <summary>
/// Wraps one title item. Its TVBtnG's tvonchoose forwards the selection to the AnnoucePanel
/// singleton.
/// </summary>
public class TitleBtn: GPanelBase
{
    public Annouce _annouce;

    public override void Init(GComponent c)
    {
        base.Init(c);
    }

    public TVBtnG AddTvBtnG()
    {
        var btn = UIManager.GetInstance().AddTvBtnG(gcom);
        btn.tvonchoose = OnChoose;
        return btn;
    }

    void OnChoose()
    {
        AnnoucePanel.GetInstance().OnChoose(this);
    }

    public void Refresh(Annouce annouce)
    {
        _annouce = annouce;
        gcom.text = annouce.title;
    }
}
