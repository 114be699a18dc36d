/*
 * FairyGUI counterpart of TVBtn, holding the chosen state of the GObject in gobj. Choose(true)
 * marks the object, then either sends a synthesized pointer click or calls tvonchoose, and it
 * focuses the text input of an INPUT button. Choose(false) clears the mark and calls
 * tvchoosefalse. The mark is the component's "tvchoose" controller when it has one, otherwise
 * UIControlG's shared highlight moved onto gobj. Unlike TVBtn it does no scaling or lifting, and
 * its callbacks take no argument.
 */
using System;
using FairyGUI;
using UnityEngine;
using UnityEngine.EventSystems;
#pragma warning disable CS0108 // 成员隐藏继承的成员；缺少关键字 new
public class TVBtnG : MonoBehaviour {

    /// <summary>
    /// Must be assigned before Choose is called, because setChooseUIActive and the INPUT branch
    /// read it without a null check.
    /// </summary>
    public GObject gobj;
    public btnType btntype = btnType.NULL;
    public enum btnType {
        NULL, INPUT,
    }

    public bool isStaticBtn = false;
    /// <summary>
    /// 是否能够 头对对换位置</summary>
    public bool canEndToEnd = false;
    /// <summary>
    /// 是否可以被选择
    /// </summary>
    public bool canchoose = true;
    /// <summary>
    /// 当在选中状态下时缩放大小，为0则不缩放
    /// </summary>
    public float chooseScale = 1;
    /// <summary>
    /// 正常状态下大小,在选择状态下会相对保持此大小，为0则不进行缩放
    /// </summary>
    public float mylocalScale = 1;
    /// <summary>
    /// 显示此按钮UI所属的UI自动布局控制器
    /// </summary>
    public ControlUITVG myControlUITV = null;
    /// <summary>
    /// 是否只有**在选择到时**进行调用，取消只点击调用Touch方法
    /// </summary>
    public bool touchToOnClick = false;
    public GameObject OnClickToOtherBtn = null;
    /// <summary>
    /// 按钮UI所属的UI自动布局控制器的位置信息
    /// </summary>
    public int IndexX;
    public int IndexY;
    public int btnIndex;

    public int AppointLeftBtn = -1;
    public int AppointRightBtn = -1;
    public int AppointUpBtn = -1;
    public int AppointDownBtn = -1;
    /// ///后面废弃，无法使用为true的情况，以前的处理是为false时选到就会调用
    /// </summary>
    public bool IsAnyKey = false;
    /// <summary>
    /// Previous chosen state, updated at the end of Choose so that onChoose can tell a fresh choose
    /// from a repeated one.
    /// </summary>
    private bool isOnChoose = false;

    public bool isonChooseSendMessage;
    public Action tvonclick;
    public Action tvonchoose;
    public Action tvchoosefalse;

    private Vector3 myinitpos = Vector3.zero;
    public float chooseAddY;
    private bool getmyinitpos = false;

    private bool chooseNow = false;

    public bool hasOpenChoosePanel = false;
    #region MonoBehaviour callbacks

    // Awake is called before Start.
    void Awake() {

    }
    void Start() {

    }
    void Update() {

    }
    #endregion
    /// <summary>
    /// 发送自定义点击调用
    /// </summary>
    public void tvOnClick() {
        // A registered tvonclick replaces the pointer click; otherwise one is executed on this
        // GameObject through the current EventSystem.
        if (tvonclick != null) {
            tvonclick();
        } else {
            ExecuteEvents.Execute(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }
    /// <summary>
    /// 设置为当前选中状态，将会发送选中到的调用
    /// </summary>
    /// <param name="open"></param>
    public void ChooseNow(bool open) {
        Choose(open);
    }
    /// <summary>
    /// 设置选中状态从而产生UI动画
    /// </summary>
    /// <param name="open"></param>
    public void Choose(bool open) {
        setChooseUIActive(open);
        if (open) {

        }
        if (!open) {

        }

        if (open) {
            onChoose();
        } else {
            if (tvchoosefalse != null) {
                tvchoosefalse();
            }
            if (btntype == btnType.INPUT) {
            }
        }
        isOnChoose = open;
    }
    /// <summary>
    /// 点击时发送点击具体调用
    /// </summary>
    private void onChoose() {

        if (touchToOnClick) {
            // Sends one click per move into the chosen state, setting isonChooseSendMessage only
            // while that click is processed.
            if (!isOnChoose && gameObject.activeInHierarchy) {
                isonChooseSendMessage = true;
                ExecuteEvents.Execute(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                isonChooseSendMessage = false;
            }
        } else {
            if (tvonchoose != null && gameObject.activeInHierarchy) {
                tvonchoose();
            }
        }
        if (btntype == btnType.INPUT) {
            // An INPUT button is a text input itself, or a component whose "title" child is one.
            GTextInput inputfield = gobj.asTextInput ?? gobj.asCom.GetChild("title").asTextInput;
            inputfield.focusable = true;
            inputfield.RequestFocus();
        }

    }
    /// <summary>
    /// 设置ui选中状态
    /// </summary>
    /// <param name="Active"></param>
    private void setChooseUIActive(bool Active) {
        Controller c = null;
        // asCom is null for plain objects, so they use the shared highlight.
        if (gobj.asCom != null) {
            c = gobj.asCom.GetController("tvchoose");
        }

        if (c != null) {
            // A component with a "tvchoose" controller goes to page 1 when chosen and page 0 when
            // released. Passing null hides UIControlG's highlight, so only the controller shows
            // the state.
            c.SetSelectedIndex(Active ? 1 : 0);
            if (Active) {
                UIControlG.GetInstance().ChooseBtn(null);
            }
        } else {
            // Releasing leaves the shared highlight alone; the next ChooseBtn call moves or hides
            // it.
            if (Active) {
                UIControlG.GetInstance().ChooseBtn(gobj);
            }
        }
    }

    /// <summary>
    /// 设置在uiscrollview里的位置，设置按键的xy坐标和序号
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="index"></param>
    public void SetBtnIndex(int x, int y, int index) {
        IndexX = x;
        IndexY = y;
        btnIndex = index;
    }

    /// <summary>
    /// 获取按键的位置
    /// </summary>
    /// <returns></returns>
    public int[] GetBtnIndex() {
        // Returns a new two-element array of IndexX and IndexY.
        int[] pos = { IndexX, IndexY };
        return pos;
    }
    /// <summary>
    /// 设置所属的ui
    /// </summary>
    /// <param name="uitv"></param>
    /// <param name="scrollsiewintX"></param>
    /// <param name="scrollviewintY"></param>
    public void SetMyControlUITV(ControlUITVG uitv, float scrollsiewintX, float scrollviewintY) {
        myControlUITV = uitv;
    }

}
