/*
 * Lets a signed-in player bind the current game account to a phone account or a WeChat account
 * through the GSDK login flows. Either button runs an SDK login, and on success Bind sends a
 * ChangeAccountRequest built from the returned ID and age. It also remembers the chosen login type
 * for BindOver. BindOver is installed as ClientCommand.BindAct in Init and uses that stored type
 * to save the login choice, clear the saved UID and send the player back to the start screen.
 */
using CyvaTec.Games.Entity;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FairyGUI;
using GSDKUnityLib;
using GSDKUnityLib.Account;
using GSDKUnityLib.Account.Login;
using GSDKUnityLib.Account.WXLogin;
using LitJson;

public class BindPanel : GPanelBase
{
    private bool broken;
    private int lastClickUpdateTime = -10;

    #region 单例化
    public BindPanel() { }
    private static BindPanel _instance;

    public static BindPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BindPanel();
        }
        return _instance;
    }
    #endregion
    private ControlUITVG control;
    private string lastWriteTime;

    public override void Init(GComponent c)
    {
        base.Init(c);

        // The ControlUITVG component is attached to the panel's own GameObject, so its button
        // table lives and dies with this panel's view.
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject btnBack = c.GetChild("CloseBtn");

        btnBack.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(btnBack);
        // The close button is registered as the control's back button.
        control.isGetOldBut = false;

        c.GetChild("accountlogin").onClick.Add(AccountLogin);
        c.GetChild("wxlogin").onClick.Add(WXLogin);

        // Both login buttons go into one table in wxlogin-then-accountlogin order, and list.Count
        // is passed for both size arguments.
        List<TVBtnG> list = new List<TVBtnG>();
        list.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("wxlogin")));
        list.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("accountlogin")));
        control.refreshButtonsTable(list, list.Count, list.Count, 1);

        // Init installs BindOver as the handler the client command layer invokes after a
        // ChangeAccount request, so Init must run before any Bind call.
        ClientCommand.BindAct = BindOver;

        // Shows the account name and the character Id on two lines.
        c.GetChild("uid").text = NetManager.Account + '\n' + NetManager.character.Id;
    }


    private void AccountLogin()
    {
        GSDK.Instance.StartLoginAsnyc(
            (LoginResultInfo result) =>
            {
                switch (result.Status)
                {
                    case ELoginResultStatus.ELOGIN_RESULT_SUCC_GAME:
                        {
                            DebuggerTest.Log("手机号登录结果:" + result.AccountInfo.UID);
                            int age = result.AccountInfo.ExtraJson["Age"].AsInt;
                            DebuggerTest.Log("年龄:" + age);
                            string write = string.Empty;
                            // Only the two named channels get their channel name inserted into the
                            // account name, for example "P_miTV_123" instead of "P_123".
                            if (GSDK.Instance.GSDKChannelName == "miTV" || GSDK.Instance.GSDKChannelName == "leTV")
                            {
                                write = GSDK.Instance.GSDKChannelName + "_";
                            }
                            Bind(LoginType.Phone, "P_" + write + result.AccountInfo.UID, NetManager.AgeToTimeStamp(age));
                        }
                        break;
                    default:
                        NoticePanel.GetInstance().Refresh("登录失败" + result.Status);
                        break;
                }
            });
    }

    private void WXLogin()
    {
        // In the Windows editor the WeChat dialog is skipped and a fixed account name with age 10
        // is bound directly.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Bind(LoginType.WX, "wx_18", NetManager.AgeToTimeStamp(10));
            return;
        }

        // The login UUID is changed before each WeChat login dialog is started.
        GSDK.Instance.ChangeWXLoginUUID();
        GSDK.Instance.StartWXLoginWithGUI(
            (GSDKUnityLib.Account.WXLogin.WXLoginResultInfo result) =>
            {
                switch (result.Status)
                {
                    case GSDKUnityLib.Account.WXLogin.EWXLoginResultStatus.EWX_SUCCESS:
                        {
                            DebuggerTest.Log("微信号登录结果:" + result.wxAccountInfo.AccountID);
                            int age = result.wxAccountInfo.ExtraJson["Age"].AsInt;
                            DebuggerTest.Log("年龄:" + age);
                            Bind(LoginType.WX, "wx_" + result.wxAccountInfo.AccountID, NetManager.AgeToTimeStamp(age));
                        }
                        break;
                    default:
                        NoticePanel.GetInstance().Refresh("登录失败" + result.Status);
                        break;
                }
            });
    }

    private LoginType currenttype;
    /// <summary>
    /// Stores the type before sending the request, because BindOver later reads currenttype rather
    /// than receiving it from the reply.
    /// </summary>
    void Bind(LoginType type, string accoutname, long birthTime)
    {
        currenttype = type;

        ChangeAccountRequest proto = new ChangeAccountRequest();
        proto.Name = accoutname;
        proto.BirthTimestamp = birthTime;
        NetManager.Session.ChangeAccount(proto);
    }

    void BindOver()
    {
        NetManager.logintype = currenttype;
        // Persists the enum as an int under "LastLogin".
        PlayerPrefs.SetInt("LastLogin", (int)currenttype);
        // The saved UID is reset to "0" after a successful bind.
        GameManager.GetInstance().savedata.SetUID("0");
        // The panel closes and returns to the start screen only when the notice callback runs, not
        // immediately.
        NoticePanel.GetInstance().Refresh("绑定成功\n请重新登录游戏", false, () =>
        {
            Show(false);
            NetManager.BacktoStart();
        });
    }

    public override void Show(bool b)
    {
        // Builds the view on demand: loads the "ui/setting" package and creates, initializes and
        // full-screens the component whenever gcom or transform is missing.
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/setting");
            GComponent g = UIPackage.CreateObject("setting", "BindPanel").asCom;
            GRoot.inst.AddChild(g);
            Init(g);
            gcom.fairyBatching = true;
			gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
			UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
			UIControlG.GetInstance().closeUI(transform.gameObject);
            // Hiding removes the package and disposes the panel, so the next Show(true) goes
            // through the rebuild branch again.
            UIPackage.RemovePackage("ui/setting");
            Dispose();
        }
    }

}
