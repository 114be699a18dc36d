/*
 * Keeps a stack of FairyGUI layout layers: controlList is a static stack of ControlUITVG entries,
 * and NowShowControlUITV is the active one. addUI pushes a layer, closeUI removes one and
 * reactivates the layer below, changeTopUI replaces the top, changeUIImmediatly resets the stack
 * to one layer, and changeUIInPanel switches layers inside a panel. ChooseBtn records the target
 * button and centers the shared "choose" highlight on it. Update, driven by a MonoComponent that
 * Init adds, keeps the highlight on that target each frame. Init must run before the highlight is
 * shown, hidden or moved, since it sets chooseobj.
 */
using System.Collections.Generic;
#pragma warning disable CS0108 // 成员隐藏继承的成员；缺少关键字 new
using UnityEngine;
using FairyGUI;

public class UIControlG : PanelBase
{
    private MonoComponent mono;
    public static KeyCode DPAD_CENTER = (KeyCode)10;

    public static bool CanResponseKeyControlUITV = true;
    public static List<ControlUITVG> controlList = new List<ControlUITVG>();

    GObject chooseobj;
    GObject targetobj;
    public UIControlG()
    {

    }

    private static UIControlG _instance;
    /// <summary>
    /// Lazily creates one shared instance. It is not a MonoBehaviour, so Init attaches a
    /// MonoComponent to drive its per-frame Update.
    /// </summary>
    public static UIControlG GetInstance()
    {
        if (_instance == null) 
        {
            _instance = new UIControlG();
        }
        return _instance;
    }
    /// <summary>
    /// 初始化键盘
    /// </summary>
    /// <param name="t"></param>
    public void Init(Transform t)
    {
        transform = t;
        mono = transform.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate = Update;
        canvas = t.GetComponent<Canvas>();
        // The highlight is the root child named "choose"; every method that shows, hides or moves
        // it reads this field.
        chooseobj =  GRoot.inst.GetChild("choose");
    }

    private void Update()
    {
        // Once a target is set, NowShowControlUITV is read without a null check, so a layer must
        // be active whenever a button is chosen.
        if (targetobj != null && targetobj.displayObject.gameObject != null)
        {
            if (NowShowControlUITV.StopReceivingTouch)
            {
                chooseobj.visible = false;
            }
            else
            {
                // With no current button the visibility is left as it was, but the highlight still
                // follows the target.
                if (NowShowControlUITV.nowBtn != null)
                {
                    chooseobj.visible = true;
                }

                // LocalToRoot of half the size gives the center in root coordinates; a 200x80
                // target maps local point (100, 40). The position is written only when it changed.
                Vector3 d = targetobj.LocalToRoot(targetobj.size * 0.5f, GRoot.inst);
                if (chooseobj.position != d)
                {
                    chooseobj.position = d;
                }
            }
        }
    }

    public Vector3 WorldToUIPoint(Vector3 worldGo)
    {
        if (StageCamera.main)
        {

            // Converts through screen space: the main camera projects the world point to the
            // screen, the FairyGUI stage camera maps it back into its own world space, and z is
            // zeroed. Returns the origin when there is no stage camera.
            Vector3 screenposition = Camera.main.WorldToScreenPoint(worldGo);
            Vector3 ret = StageCamera.main.ScreenToWorldPoint(screenposition);
            return new Vector3(ret.x, ret.y, 0);
        }
        else
        {
            return Vector3.zero;
        }
    }

    public static ControlUITVG NowShowControlUITV;
    private Canvas canvas;
    /// <summary>
    /// 添加一个自动布局按键（表示这个层级上面的自动布局盖住了）
    /// </summary>
    /// <param name="obj">自动布局的界面</param>
    public void addUI(GameObject obj)
    {
        // The current button is released even when obj is the same layer or has no ControlUITVG.
        if (NowShowControlUITV && NowShowControlUITV.nowBtn != null)
        {
            NowShowControlUITV.nowBtn.Choose(false);
        }
        ControlUITVG wctrlg = obj.GetComponent<ControlUITVG>();
        //控制的类型是这个的话获取自动布局的脚本
        if (wctrlg && NowShowControlUITV != wctrlg)
        {
            //两个物体相同的话不会进行添加
            //统一添加为自动布局的处理

            if (NowShowControlUITV && NowShowControlUITV.onAddOtherUI != null)
            {
                NowShowControlUITV.onAddOtherUI();
            }

            //如果旧的还有下一个的话记录下新的上一个，这样删除的话就能接着来
            if (NowShowControlUITV && NowShowControlUITV.fromUI != null)
            {
                // Records the outgoing layer on its fromUI, so closeUI can return to it instead of
                // the stack entry.
                NowShowControlUITV.fromUI.SetLastSelcetUITV(NowShowControlUITV);
            }

            // Each new layer links back to the one it covers.
            wctrlg.WhereToMeControlUITVG = NowShowControlUITV;
            controlList.Add(wctrlg);
            //现在指向，下一往右存储的脚本
            NowShowControlUITV = wctrlg;

            wctrlg.refresh();
            if (wctrlg.buttons.Count == 0)
            {
                ChooseBtn(null);
            }
        }
    }
    /// <summary>
    ///  关闭一个自动布局按键（表示退回到上一个自动布局按键组合现存者）
    /// </summary>
    /// <param name="obj"></param>
    public void closeUI(GameObject obj)
    {
        ControlUITVG wctrlg = obj.GetComponent<ControlUITVG>();
        if (controlList.Count > 0)
        {
            //往前遍历
            for (int ii = controlList.Count - 1; ii >= 0; ii--)
            {
                //找到了要关闭的那个，但那个不一定是最大的那个，如果是就调用上下一个的处理
                if (controlList[ii] == wctrlg)
                {
                    // Only removing the top entry changes the active layer. An entry found lower
                    // is dropped and the current layer stays, and an obj not in the list changes
                    // nothing.
                    if (ii == controlList.Count - 1)
                    {
                        //删除记录，根据记录当前最顶上或者其他的
                        controlList.RemoveAt(ii);
                        if (controlList.Count == 0)
                        {
                            NowShowControlUITV = null;
                            ChooseBtn(null);
                            break;
                        }

                        //如果还存在的话就会切换到这
                        ControlUITVG v = controlList[controlList.Count - 1];
                        //如果当前存在上一个记录，就改为这个
                        if (v.GetLastSelcetUITV() != null)
                        {
                            // Example: with stack [A, B] and A's last-selected record set to C,
                            // closing B activates C instead of A and clears A's record, so the
                            // record is used once.
                            ControlUITVG v1 = v.GetLastSelcetUITV();
                            //可以看看效果，关闭的话再保存也行
                            v.SetLastSelcetUITV(null);
                            //用上一个进行赋值,如果没有其他上一个记录的话，和下面一样
                            v = v1;
                        }
                        v.setOnOpenClickTime(0.1f);
                        NowShowControlUITV = v;

                        NowShowControlUITV.WhereToMeControlUITVG = wctrlg;
                        // A layer flagged isGetOldBut reselects its previous button instead of
                        // being refreshed; with no previous button the highlight is hidden.
                        if (!NowShowControlUITV.isGetOldBut)
                        {
                            NowShowControlUITV.refresh();
                        }
                        else
                        {
                            if (NowShowControlUITV.nowBtn != null)
                            {
                                NowShowControlUITV.nowBtn.Choose(true);
                            }
                            else
                            {
                                ChooseBtn(null);
                            }
                        }

                        if (NowShowControlUITV.onPanelBack != null)
                        {
                            NowShowControlUITV.onPanelBack();
                        }

                    }
                    else
                    {
                        controlList.RemoveAt(ii);
                    }
                    break;
                }
            }
        }

    }
    /// <summary>
    /// 清除一个自动布局按键，更换为新的自动布局按键（表示相同层级替换掉原有的）
    /// </summary>
    /// <param name="obj"></param>
    public void changeTopUI(GameObject obj)
    {

        if (NowShowControlUITV && NowShowControlUITV.nowBtn != null)
        {
            NowShowControlUITV.nowBtn.Choose(false);
        }

        ControlUITVG wctrlg = obj.GetComponent<ControlUITVG>();

        if (controlList.Count > 0)
        {
            // The top entry is popped before the checks, even when obj has no ControlUITVG.
            controlList.RemoveAt(controlList.Count - 1);
        }
        //控制的类型是这个的话获取自动布局的脚本
        if (wctrlg && NowShowControlUITV != wctrlg)
        {
            //两个物体相同的话不会进行添加
            //统一添加为自动布局的处理
            wctrlg.WhereToMeControlUITVG = NowShowControlUITV;
            controlList.Add(wctrlg);

            wctrlg.setOnOpenClickTime(0.2f);

            //现在指向，下一往右存储的脚本
            NowShowControlUITV = wctrlg;

            wctrlg.refresh();
            if (wctrlg.buttons.Count == 0)
            {
                ChooseBtn(null);
            }
        }
    }
    /// <summary>
    /// 重新清除掉所有的自动布局按键，重新赋值为当前新的自动布局按键，用于删除掉现有要添加的自动布局按键（一般用于重置界面）
    /// </summary>
    /// <param name="obj"></param>
    public void changeUIImmediatly(GameObject obj)
    {
        foreach (ControlUITVG v in controlList)
        {
            if (v.nowBtn != null)
            {
                v.nowBtn.Choose(false);
            }
        }
        controlList.Clear();
        chooseobj.enabled = false;
        // Clearing the current layer first reduces the check below to whether obj has a
        // ControlUITVG. The new layer gets no back link.
        NowShowControlUITV = null;
        ControlUITVG wctrlg = obj.GetComponent<ControlUITVG>();
        if (wctrlg && NowShowControlUITV != wctrlg)
        {
            controlList.Add(wctrlg);
            NowShowControlUITV = wctrlg;
            NowShowControlUITV.WhereToMeControlUITVG = null;
            wctrlg.refresh();

            if (wctrlg.buttons.Count == 0)
            {
                ChooseBtn(null);
            }
        }
    }

    /// <summary>
    /// （永久保持）在一个界面上用y轴，自动布局会和父类关联
    /// </summary>
    /// <param name="obj"></param>
    public void changeUIInPanel(GameObject obj)
    {
        ControlUITVG wctrlg = obj.GetComponent<ControlUITVG>();

        // Returns before changing any state when obj has no ControlUITVG or no buttons.
        if (!wctrlg || wctrlg.buttons.Count == 0)
        {
            return;
        }
        foreach (ControlUITVG v in controlList)
        {
            if (v.nowBtn != null)
            {
                v.nowBtn.Choose(false);
            }
        }
        //控制的类型是这个的话获取自动布局的脚本
        if (wctrlg && NowShowControlUITV != wctrlg)
        {
            //两个物体相同的话不会进行添加
            //统一添加为自动布局的处理
            ControlUITVG fromuitv =wctrlg.fromUI;
            if(fromuitv==null)
            {
                fromuitv = wctrlg;
            }
            // A layer whose fromUI, or the layer itself when it has none, is already on top is not
            // pushed, so the stack does not grow while moving inside one panel. With top P and
            // wctrlg.fromUI == P, the list stays as is while wctrlg becomes the active layer.
            if (controlList.Count==0 || controlList[controlList.Count - 1]!= fromuitv)
            {
                controlList.Add(wctrlg);
            }

            wctrlg.setOnOpenClickTime(0.2f);
            //记录上一个对应的位置，这样退出再回来可以标出原来选到的
            wctrlg.WhereToMeControlUITVG = NowShowControlUITV;
            //现在指向，下一往右存储的脚本
            NowShowControlUITV = wctrlg;
            wctrlg.refresh();

            if (wctrlg.buttons.Count == 0)
            {
                ChooseBtn(null);
            }
        }
    }

    /// <summary>
    /// 选中或取消选中一个UI（根据传参是否为空）
    /// </summary>
    /// <param name="gobj"></param>
    public void ChooseBtn(GObject gobj)
    {
        targetobj = gobj;
        // A null target, or one whose game object is inactive, hides the highlight. The target is
        // still recorded, so Update shows the highlight again once the layer has a current button.
        if (gobj == null || gobj.displayObject.gameObject.activeSelf == false)
        {
            chooseobj.visible = false;
        }
        else
        {
            chooseobj.visible = true;
            chooseobj.position = gobj.LocalToRoot(gobj.size * 0.5f,GRoot.inst);
        }
    }

}
