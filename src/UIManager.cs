/*
 * Scene singleton that sets up FairyGUI in Awake and provides UI helpers: refreshing registered
 * account views, showing a reusable floating notice, attaching button-highlight effects and
 * attaching TVBtnG components. GetInstance returns null until Awake has run. Assets and objects
 * from the "Lib" package are available only after Awake adds that package.
 */
using UnityEngine;
using System.Collections.Generic;
using FairyGUI;
///UI管理器
public class UIManager : MonoBehaviour {
    public List<AccountUI> accountlist = new List<AccountUI>();
    #region UI 临时变量
    GComponent noticeCom;
    #endregion
    #region 单例
    private static UIManager _instance = null;
    public static UIManager GetInstance() {
        return _instance;
    }
    #endregion
    #region Mono
    void Awake() {
        // Sets the design resolution to 1136x640, and UI content is scaled to the screen from that
        // size.
        GRoot.inst.SetContentScaleFactor(1136, 640);
        _instance = this;
        UIConfig.defaultFont = "Font";//设置默认字体

        // The package must be added before the GetItemAsset and CreateObject calls below can read
        // anything from "Lib".
        UIPackage.AddPackage("ui/Lib");
        UIConfig.inputCaretSize = 0;
        UIConfig.buttonSound = (AudioClip)UIPackage.GetItemAsset("Lib", "defaultbtn");
        //默认的按钮选中效果
        GObject btnchoose = GRoot.inst.AddChild(UIPackage.CreateObject("Lib", "choose").asCom);
        btnchoose.sortingOrder = 500;
        btnchoose.name = "choose";

        AddBtnChooseFx(btnchoose, "mainchoose");

        // UIControlG receives the root display transform only after the package and the "choose"
        // object are set up.
        UIControlG.GetInstance().Init(GRoot.inst.displayObject.gameObject.transform);
    }

    void Update() {

    }

    #endregion
    #region 帐号下数据调整
    //  仅限于角色，宠物等调用
    /// <summary>
    /// 刷新该账户下所有cell
    /// </summary>
    public void RefershAccount() {//角色相关数据发生改变
        // The loop runs backwards so that RemoveAt on a null entry does not shift unvisited items
        // and skip them.
        for (int i = accountlist.Count - 1; i >= 0; i--) {
            if (accountlist[i] != null) {
                accountlist[i].Refresh();
            } else {
                accountlist.RemoveAt(i);
            }
        }
    }
    #endregion
    #region 显示飘浮通用提示
    public void Notice(string s) {
        // The first call creates and caches the notice component. Later calls reuse it, changing
        // the text and replaying transition "t0", whose 0.5 time scale is set only once here.
        if (noticeCom == null) {
            GComponent com = UIPackage.CreateObject("Lib", "SimpleNotice").asCom;
            GRoot.inst.AddChild(com);
            com.text = s;
            com.fairyBatching = true;
            com.sortingOrder = 500;
            noticeCom = com;
            com.GetTransition("t0").timeScale = 0.5f;
            com.GetTransition("t0").Play(delegate () {
            });
        } else {
            noticeCom.text = s;
            noticeCom.GetTransition("t0").Play();
        }
    }
    #endregion
    #region 按钮选中效果
    public GoWrapper AddBtnChooseFx(GObject btn, string fxname) {
        // Loads the prefab from Resources at "hylm/fx/choose/" plus fxname. The target must be a
        // button with a graph child named "fx".
        GameObject fx = GameObject.Instantiate(Resources.Load("hylm/fx/choose/" + fxname)) as GameObject;
        GoWrapper wrapper = new GoWrapper(fx);
        wrapper.supportStencil = true;
        btn.asButton.GetChild("fx").asGraph.SetNativeObject(wrapper);
        return wrapper;
    }
    #endregion
    #region TVButton
    public TVBtnG AddTvBtnG(GObject gobj) {
        if (gobj == null) {
            Debug.LogError("按钮为空");
            return null;
        }
        // Returns any existing component, so repeated calls never add a duplicate. gobj is
        // assigned only when the component is first created.
        if (gobj.displayObject.gameObject.GetComponent<TVBtnG>()) {
            return gobj.displayObject.gameObject.GetComponent<TVBtnG>();
        } else {
            TVBtnG tvBtn = gobj.displayObject.gameObject.AddComponent<TVBtnG>();
            tvBtn.gobj = gobj;
            return tvBtn;
        }
    }
    #endregion
}
