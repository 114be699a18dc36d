/*
 * Shows one cloud save's summary and can restore it over the local save. Refresh fetches the save
 * through ServerSaveData and opens the panel only when the reply's status is 0. It fills the
 * account, rank, map progress and nine team icons from a SaveData built from that reply. The
 * find-back button asks for confirmation, fetches the same save again and passes it to
 * RestoreSave, which replaces the local save and marks the restore on the server. Reload then
 * tears down the menus and shows the main menu after a loading screen. gamearchiving is set by
 * Refresh and reused along the restore path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using UnityEngine.Events;
using DG.Tweening;
using LitJson;

public class SaveDetailPanel : GPanelBase {

    private static SaveDetailPanel Instance;

    AccountUI accountUI;
    RankUI rankUI;


    GameArchiving gamearchiving;


    GObject mapProgress;

    public SaveDetailPanel()
    {

    }

    public static SaveDetailPanel GetInstance()
    {
        if (Instance == null)
        {
            Instance = new SaveDetailPanel();
        }
        return Instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);

        //管理关闭按钮
        ControlUITVG controlUITVG = transform.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("CloseBtn");
        controlUITVG.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);
        closebtn.onClick.Add(Close);

        List<TVBtnG> btns = new List<TVBtnG>();

        btns.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("findBackBtn")));

        c.GetChild("findBackBtn").onClick.Add(OnClick);

        // The TV button grid holds only the find-back button.
        controlUITVG.refreshButtonsTable(btns, btns.Count, 1, 0, 0, 0);



        accountUI = new AccountUI();
        accountUI.Init(gcom.GetChild("account").asCom);

        rankUI = new RankUI();
        rankUI.Init(gcom.GetChild("RankImage").asCom);


        mapProgress = c.GetChild("mapProgress");

    }



    public void Refresh(GameArchiving ga)
    {
        gamearchiving = ga;

        ServerSaveData.GetInstance().LoadSaveData(gamearchiving, result => {

            // The callback gets either the text "Error" for a failed request or the JSON reply. A
            // reply with a non-zero status leaves the panel hidden and shows no notice.
            if (!result.Equals("Error"))
            {

                JsonData json_result = JsonMapper.ToObject(result);

                if ((int)(json_result["status"]) == 0)
                {
                    Show(true);

                    JsonData temp = json_result["data"]["data"];

                    // The nested data field is turned back into text and parsed a second time
                    // before SaveData reads it.
                    JsonData tempdata = JsonMapper.ToObject(temp.ToString());

                    SaveData savedata = GameManager.GetInstance().savedata.GetSaveFromNet(tempdata);



                    accountUI.Refresh(savedata);
                    rankUI.Refresh(savedata.account.rank,savedata.account.rankstar);

                    mapProgress.text = "征战进度：第" + (savedata.NewMapSceneID) + "章";

                    RefreshTeam(savedata);



                }
            }
            else
            {
                GameManager.GetInstance().NoticeNoInternet();
            }

        });



       
    }


    //刷新娘头像
    private void RefreshTeam(SaveData savedata)
    {

      


        // Team slots are numbered 1 to 9 in the UI but stored 0-based in teamlist, and a hero id
        // of 0 marks an empty slot, which sets c1 to index 1. A filled slot shows the level as
        // text, the step on the step icon's c1, and quality B, A or S as c2 index 0, 1 or 2; any
        // other quality leaves c2 as it was.
        for (int i = 1; i <= 9; i++)
        {
            int heroid = savedata.account.teamlist[i - 1];
            if (heroid!=0)
            {
                gcom.GetChild("myheroicon" + i).asCom.text = savedata.GetHeroSave(heroid).lv.ToString();
                gcom.GetChild("myheroicon" + i).asCom.GetChild("icon").icon = "ui://Lib/" + GameManager.GetInstance().localdata.GetHeroInfo(heroid).icon;
                gcom.GetChild("myheroicon" + i).asCom.GetChild("step").asCom.GetController("c1").selectedIndex = savedata.GetHeroSave(heroid).step;
                switch (GameManager.GetInstance().localdata.GetHeroInfo(heroid).quality)
                {
                    case Quality.B:
                        gcom.GetChild("myheroicon" + i).asCom.GetController("c2").selectedIndex = 0;
                        break;
                    case Quality.A:
                        gcom.GetChild("myheroicon" + i).asCom.GetController("c2").selectedIndex = 1;
                        break;
                    case Quality.S:
                        gcom.GetChild("myheroicon" + i).asCom.GetController("c2").selectedIndex = 2;
                        break;
                }
            }
            else
            {
                gcom.GetChild("myheroicon" + i).asCom.GetController("c1").selectedIndex =1;
            }
          
        }
    }

    private void RestoreSaveConnect()
    {
        ServerSaveData.GetInstance().LoadSaveData(gamearchiving, result =>
        {
            if (!result.Equals("Error"))
            {
                RestoreSave(result);
            }
            else
            {
                GameManager.GetInstance().NoticeNoInternet();
            }
        });
    }

    private void RestoreSave(string result)
    {

       JsonData json_result = JsonMapper.ToObject(result);

        if ((int)(json_result["status"]) == 0)
        {
            JsonData temp = json_result["data"]["data"];

            JsonData tempdata = JsonMapper.ToObject(temp.ToString());


            GameManager.GetInstance().savedata.RestoreSave(tempdata);
            // Account and ID come from the chosen archive, not from the downloaded data.
            GameManager.GetInstance().savedata.SetSaveAccount(gamearchiving.Account);
            GameManager.GetInstance().savedata.SetSaveID((int)(gamearchiving.ID));

            // A status of 0 reloads the menus. A non-zero status is taken to mean the count was
            // already raised by a reconnect, so it reloads only when the save came from this
            // device. A failed request reloads too, as the local save is already replaced.
            ServerSaveData.GetInstance().Mark(markresult => {
                if (!markresult.Equals("Error"))
                {
                    json_result = JsonMapper.ToObject(markresult);
                    if ((int)(json_result["status"]) == 0)
                    {
                        Reload();
                    }
                    else
                    {
                        //认为是重连导致的已经增加回档次数
                        if (gamearchiving.Device == GameManager.deviceID)
                        {
                            Reload();
                        }

                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("网络故障！增加回档次数失败！");
                    Reload();
                }
            });


        }

    }

    /// <summary>
    /// Drops the view of every menu singleton and unloads their UI packages so that the next
    /// showing builds them anew. start, main and test are removed only if loaded, while setting is
    /// removed without a check.
    /// </summary>
    private void Reload()
    {
        Show(false);
        SaveListPanel.GetInstance().Dispose();
        SettingPanel.GetInstance().Dispose();
        TestPanel.GetInstance().Dispose();
        MainMenu.GetInstance().Dispose();

        StartPanel.GetInstance().Dispose();
        if (UIPackage.GetByName("start") != null)
        {
            UIPackage.RemovePackage("ui/start");
        }
        if (UIPackage.GetByName("main")!=null)
        {
            UIPackage.RemovePackage("ui/main");
        }

        UIPackage.RemovePackage("ui/setting");
        if (UIPackage.GetByName("test") != null)
        {
            UIPackage.RemovePackage("ui/test");
        }


        // MainMenu appears only after the fake loading finishes, but backtype is set to ROOT at
        // once.
        LoadingPanel.GetInstance().LoadingFake(() =>
        {
            MainMenu.GetInstance().Show(true);

        });

        GameManager.GetInstance().backtype = BackMainType.ROOT;
    }

    /// <summary>
    /// Restoring starts only after the player confirms the warning; RestoreSaveConnect then fetches
    /// the save again.
    /// </summary>
    public void OnClick()
    {
        NoticePanel.GetInstance().Refresh("是否要恢复成这个存档,恢复后现有存档将被替换！", true, RestoreSaveConnect);
    }

    public override void Show(bool b)
    {
        // Builds the view from the setting package, which this method does not load, so the
        // package must already be present, as SaveListPanel.Show makes it.
        if (transform == null || gcom == null)
        {
            GComponent panel = UIPackage.CreateObject("setting", "SaveDetailPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
            panel.fairyBatching = true;
            panel.MakeFullScreen();
        }

        base.Show(b);

        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            // Hiding disposes the view, so each Refresh builds it again.
            Dispose();
        }



    }
}
