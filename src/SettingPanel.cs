/*
 * Manages the cloud save settings page. Refresh picks a layout from the local account: unbound
 * accounts get the bind and description buttons. Bound accounts see the account id, the update and
 * description buttons, and the last save time, which is fetched through UpdateSave when the server
 * archive has no ID yet. Binding goes through a WX login into CreateAccount, and saving goes
 * through UpdateSave; their results set controller c1 and swap the TV button table. Hiding the
 * panel unregisters it, removes the ui/setting package and disposes it, so each Show(true) builds
 * it again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using GSDKUnityLib;
using GSDKUnityLib.Account.WXLogin;
using LitJson;
using UnityEngine;

public class SettingPanel : GPanelBase
{
    private static SettingPanel _instance;
    private ControlUITVG control;
    /// <summary>
    /// Cached display string of the last successful save time, reused when a later update fails.
    /// </summary>
    private string lastWriteTime;

    /// <summary>
    /// One TV button table per c1 layout: btns0 when unbound, btns1 when bound or offline, btns2
    /// for status 4001.
    /// </summary>
    private readonly List<TVBtnG> btns0 = new List<TVBtnG>();
    private readonly List<TVBtnG> btns1 = new List<TVBtnG>();
    private readonly List<TVBtnG> btns2 = new List<TVBtnG>();

    private bool broken;
    /// <summary>
    /// Starts at -10, so the first update click passes the 10 second check at any time after
    /// startup.
    /// </summary>
    private int lastClickUpdateTime = -10;

    public static SettingPanel GetInstance()
    {
        if (_instance == null) _instance = new SettingPanel();
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        var backbtngo = c.GetChild("CloseBtn");
        backbtngo.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(backbtngo);
        control.isGetOldBut = false;
        // The lists are cleared because Init runs again each time Show rebuilds the panel; desBtn
        // is in both btns0 and btns1.
        btns0.Clear();
        btns1.Clear();
        btns2.Clear();
        btns0.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("SetAccountBtn")));
        btns0.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("desBtn")));
        btns1.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("updateBtn")));
        btns1.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("desBtn")));
        btns2.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("findBackBtn")));
        var setaccountbtngo = c.GetChild("SetAccountBtn");
        var updatebtngo = c.GetChild("updateBtn");
        var findbackbtngo = c.GetChild("findBackBtn");
        var desbtngo = c.GetChild("desBtn");

        setaccountbtngo.onClick.Add(Login);

        updatebtngo.onClick.Add(UpdateBtn);

        findbackbtngo.onClick.Add(GetListBtn);

        desbtngo.onClick.Add(DesBtn);

        // Init ends with Refresh, so the layout and any server request start as soon as the panel
        // is built.
        Refresh();
    }

    private void Update()
    {
    }


    private void Refresh()
    {
        // A saveaccount of "0" or a saveid of 0 counts as unbound.
        if (GameManager.GetInstance().savedata.account.saveaccount == "0" ||
            GameManager.GetInstance().savedata.account.saveid == 0)
        {
            SetControllerState("c1", 0);
            control.refreshButtonsTable(btns0, btns0.Count, btns0.Count);
        }
        else
        {
            SetControllerState("c1", 1);
            control.refreshButtonsTable(btns1, btns1.Count, btns1.Count);
            gcom.GetChild("accountname").text =
                "账号ID：" + GameManager.GetInstance().savedata.account.saveaccount;
            // Placeholder text until RefreshLastWriteTime replaces it.
            gcom.GetChild("savetime").text = "???";
            if (ServerSaveData.GetInstance().gamearchiving.ID == 0)
                UpdateSave(false);
            else
            {
                RefreshLastWriteTime(true);
            }
        }
    }

    private void DesBtn()
    {
        SettingDesPanel.GetInstance().Show(true);
    }

    private void UpdateBtn()
    {
        // The stored time is cut to whole seconds, so a click at 12.7 seconds stores 12 and the
        // next update is allowed from 22.0 seconds, 9.3 seconds later; faster clicks only get a
        // notice.
        if (Time.realtimeSinceStartup - lastClickUpdateTime >= 10.0f)
        {
            lastClickUpdateTime = (int) Time.realtimeSinceStartup;
            UpdateSave(true);
        }
        else
        {
            NoticePanel.GetInstance().Refresh("点太快拉，请稍后再试", false, null);
        }
    }

    public void GetListBtn()
    {
        // In the Windows editor the list opens for the fixed "devtester" account without a login.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            SaveListPanel.GetInstance().Refresh("devtester");
        }
        else
        {
            GSDK.Instance.ChangeWXLoginUUID();
            GSDK.Instance.StartWXLoginWithGUI(result =>
            {
                switch (result.Status)
                {
                    case EWXLoginResultStatus.SUCCESS:
                        // The account key is "wx_" plus the WX account id, the same form Login
                        // passes to CreateAccount.
                        SaveListPanel.GetInstance().Refresh("wx_" + result.wxAccountInfo.AccountID);
                        break;
                    case EWXLoginResultStatus.CANCEL:
                        // A cancelled login does nothing; any other status reports the status name
                        // and number through NoticeNoInternet.
                        break;
                    default:
                        GameManager.GetInstance()
                            .NoticeNoInternet("微信登录错误。result.Status:" + result.Status + "  =  " + (int) result.Status);
                        break;
                }
            });
        }
    }

    private void RefreshLastWriteTime(bool success)
    {
        // On failure the cached string from the last success is shown if there is one; otherwise
        // the noTime controller switches to state 1.
        if (success)
        {
            SetControllerState("noTime", 0);
            var date = ServerSaveData.GetInstance().gamearchiving.LastWriteTime;
            lastWriteTime = date.ToShortDateString() + " " + date.ToShortTimeString();
            gcom.GetChild("savetime").text =
                "最后保存时间：" + lastWriteTime;
        }
        else
        {
            if (lastWriteTime != null)
            {
                SetControllerState("noTime", 0);
                gcom.GetChild("savetime").text =
                    "最后保存时间：" + lastWriteTime;
            }
            else
            {
                SetControllerState("noTime", 1);
            }
        }
    }

    private void UpdateSave(bool shownotice)
    {
        // The loading panel is shown before the request; the callback receives either the literal
        // "Error" or a JSON body with a numeric "status".
        HttpLoadingPanel.GetInstance().Show(true);
        ServerSaveData.GetInstance().UpdateSaveData(result =>
        {
            if (result.Equals("Error"))
            {
                // No connection gives c1 state 2 with the bound button table, after falling back
                // to any cached save time.
                NoInternetRefresh();
                GameManager.GetInstance().NoticeNoInternet(null);
            }
            else
            {
                var jd = JsonMapper.ToObject(result);
                if ((int) jd["status"] == 0)
                {
                    // Status 0 re-runs Refresh, which redraws the bound layout and the save time.
                    if (shownotice)
                        NoticePanel.GetInstance().Refresh("存档成功", false, null);
                    Refresh();
                }
                else
                {
                    switch ((int) jd["status"])
                    {
                        // Status 4001 switches to c1 state 3 with only the find-back button,
                        // passing 1 as the last table argument.
                        case 4001:
                            RefreshLastWriteTime(false);
                            SetControllerState("c1", 3);
                            control.refreshButtonsTable(btns2, btns2.Count, 1);
                            break;
                    }

                    // Other nonzero statuses keep the current layout and notify only when
                    // shownotice is true, using text from GetNoticeByStatus.
                    if (shownotice)
                        NoticePanel.GetInstance().Refresh(ServerSaveData.GetInstance().GetNoticeByStatus((int) jd["status"]),
                            false, null);
                }
            }
        });
    }

    private void NoInternetRefresh()
    {
        Debug.Log("NoInternetRefresh");
        RefreshLastWriteTime(false);
        SetControllerState("c1", 2);
        control.refreshButtonsTable(btns1, btns1.Count, btns1.Count);
    }

    private void Login()
    {
        var accountname = "devtester";

        // In the Windows editor the account is created at once as "devtester"; the WX login below
        // is started on every platform.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            CreateAccount(accountname);
        }

        GSDK.Instance.ChangeWXLoginUUID();
        GSDK.Instance.StartWXLoginWithGUI(result =>
        {
            switch (result.Status)
            {
                case EWXLoginResultStatus.SUCCESS:
                    accountname = "wx_" + result.wxAccountInfo.AccountID;
                    CreateAccount(accountname);
                    break;
                case EWXLoginResultStatus.CANCEL:
                    break;
                default:
                    NoticePanel.GetInstance().Refresh("登录发生错误" + (int) result.Status, false, null);
                    break;
            }
        });
    }

    private void CreateAccount(string n)
    {
        // The account name is stored locally before the server call, so it stays set even when the
        // request fails.
        GameManager.GetInstance().savedata.SetSaveAccount(n);
        ServerSaveData.GetInstance().AddSaveData(result =>
        {
            if (!result.Equals("Error"))
            {
                var jd = JsonMapper.ToObject(result);
                if ((int) jd["status"] == 0)
                {
                    Debug.Log("新建存档结果" + jd["data"].ToJson());
                    // The returned data fills the shared archive, and its ID becomes the local
                    // save id that the following Refresh checks.
                    ServerSaveData.GetInstance().gamearchiving.ToGameArchiving(jd["data"]);
                    GameManager.GetInstance().savedata.SetSaveID((int) ServerSaveData.GetInstance().gamearchiving.ID);
                    NoticePanel.GetInstance().Refresh("绑定成功！", false, null);
                    Refresh();
                }
                else
                {
                    NoticePanel.GetInstance().Refresh("绑定失败\n" + ServerSaveData.GetInstance().GetNoticeByStatus((int) jd["status"]),
                        false, null);
                }
            }
            else
            {
                GameManager.GetInstance().NoticeNoInternet(null);
            }
        });
    }


    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/setting");
            var c = UIPackage.CreateObject("setting", "SettingPanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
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
            // The package is removed along with the panel; the null check above reloads it on the
            // next Show(true).
            UIPackage.RemovePackage("ui/setting");
            Dispose();
        }
    }
}
