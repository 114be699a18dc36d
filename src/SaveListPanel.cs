/*
 * Lists the cloud saves of one account. Refresh opens the panel and asks ServerSaveData for the
 * account's configuration. On a status of 0, RefreshList loads the save list, builds one
 * SaveListIcon per entry, sorts them and fills the list UI in that order. A failed request or a
 * non-zero status hides the panel, which disposes it and drops the setting package unless
 * SettingPanel still has a view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using LitJson;

public class SaveListPanel : GPanelBase
{

    ControlUITVG control;

    GList listui;

    private static SaveListPanel _instance;

    private List<SaveListIcon> savelisticonlist = new List<SaveListIcon>();

	public SaveListPanel()
	{

	}
    public static SaveListPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SaveListPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);

        //管理关闭按钮
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);



        listui = c.GetChild("n2").asList;

    }

    public override void Dispose()
    {
        base.Dispose();
        savelisticonlist.Clear();
    }


    /// <summary>
    /// pos is 1-based, while ScrollToView takes a 0-based index.
    /// </summary>
    public void chooseItem(int pos, bool anim)
    {
        listui.ScrollToView(pos - 1, anim, true);
    }


    public void Refresh(string saveaccount)
    {

        Show(true);

        // note shows a placeholder until the list reply replaces it with the save count.
        gcom.GetChild("accountname").text = "账户名:" + saveaccount;
        gcom.GetChild("note").text = "...";
        ServerSaveData.GetInstance().GetConfiguration(saveaccount, result=> {

            if (!result.Equals("Error"))
            {
                JsonData json_result = JsonMapper.ToObject(result);

                if ((int)(json_result["status"]) == 0)
                {
                    RefreshList(saveaccount);
                }
                else
                {
                    Show(false);
                }
            }
            else
            {
                Show(false);
                GameManager.GetInstance().NoticeNoInternet();
            }

        });
    }

    public void RefreshList(string saveaccount)
    {

        List<TVBtnG> btns = new List<TVBtnG>();
      

        ServerSaveData.GetInstance().LoadList(saveaccount, result => {
            if (!result.Equals("Error"))
            {
                JsonData json_result = JsonMapper.ToObject(result);

                if ((int)(json_result["status"]) == 0)
                {
                    List<SaveListIcon> templist = new List<SaveListIcon>();


                    // An empty data array shows note2 and leaves both the list and the button
                    // table empty, so the count reads 0.
                    if (json_result["data"].Count==0)
                    {
                        UnityEngine.Debug.Log("帐号" + saveaccount + "没有存档");
                        gcom.GetChild("note2").visible = true;

                    }
                    else
                    {
                        gcom.GetChild("note2").visible = false;
                        for (int i = 0; i < json_result["data"].Count; i++)
                        {
                            SaveListIcon saveicon = new SaveListIcon();
                            templist.Add(saveicon);

                            GameArchiving ga = new GameArchiving();
                            ga.ToGameArchiving(json_result["data"][i]);
                            saveicon.gamearchiving = ga;

                            // An entry whose device field equals GameManager.deviceID is flagged
                            // as coming from this device; the others keep the default.
                            if (json_result["data"][i]["device"].ToString() == GameManager.deviceID)
                            {
                                saveicon.isSameDevice = true;
                            }
                        }

                        // Sorting happens before any list item exists, so list record i matches
                        // templist[i].
                        templist.Sort(new SaveListIconComparor());

                        for (int i = 0; i < templist.Count; i++)
                        {
                            GComponent save = UIPackage.CreateObject("setting", "record").asCom;
                            GObject savedes = listui.AddChild(save);
                            // Reads child i back instead of using save, which points to the new
                            // record only if listui had no children before this loop.
                            templist[i].Init(listui.GetChildAt(i).asCom);
                            templist[i].Refresh(i);
                            btns.Add(templist[i].tvbtnG);
                        }


                    }


                    gcom.GetChild("note").text = "云存档数量:" + templist.Count;
                    
                }
                else
                {
                    Show(false);
                }
                
                // The TV grid is rebuilt from the record buttons and is empty when there are none.
                control.refreshButtonsTable(btns, btns.Count, 1, btns.Count, 0, 0);

                // More than four records switch c1 to state 1.
                if (btns.Count > 4)
                {
                    SetControllerState("c1", 1);
                }
            }
            else
            {
                Show(false);
                GameManager.GetInstance().NoticeNoInternet();
            }

        });



        
    }




    public void Ceshi()
    {
       
        UnityEngine.Debug.Log(listui.GetChildAt(0).asCom.width);

    }




    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/setting");
            GComponent panel = UIPackage.CreateObject("setting", "SaveListPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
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
            // The setting package is removed only when SettingPanel has no view of its own.
            if (SettingPanel.GetInstance().transform == null)
            {
                UIPackage.RemovePackage("ui/setting");
            }

            Dispose();
        }

    }
}
