/*
 * Shows one mail's details: its title, body text and a list of reward items parsed from the mail's
 * JSON award string, with a receive button and a close button. Callers use GetInstance and then
 * Refresh. Refresh calls Show(true), which builds the component and runs Init when needed, and
 * then RefreshDetail stores the mail in _data and fills the reward list. The itemlist field is
 * shared by RefreshDetail, RecieveMail and Dispose. Show(false) hides the panel and disposes it.
 */
using FairyGUI;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using CyvaTec.Games.Entity;

public class MailDetailPanel : GPanelBase
{

    private GList rewardlist;
    /// <summary>
    /// RefreshDetail adds one RewardItem per parsed reward entry. RecieveMail checks its Count to
    /// decide whether there is anything to collect, and Dispose empties it.
    /// </summary>
    private List<RewardItem> itemlist = new List<RewardItem>();

    public MailData _data;

    public MailDetailPanel()
    {

    }

    static MailDetailPanel _instance;
    /// <summary>
    /// Creates the single shared panel object lazily. The UI component itself is only built later,
    /// in Show.
    /// </summary>
    public static MailDetailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new MailDetailPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        // Sets up focus navigation: the close button becomes the back button, and the n23 receive
        // button is the only entry in the navigable button table.
        var control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        var closeBtn = c.GetChild("CloseBtn");
        closeBtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);
        List<TVBtnG> btns = new List<TVBtnG>();
        gcom.GetChild("n23").onClick.Add(RecieveMail);
        btns.Add(UIManager.GetInstance().AddTvBtnG(gcom.GetChild("n23")));
        control.refreshButtonsTable(btns, btns.Count, btns.Count, 1, 0, 0);
        rewardlist = c.GetChild("n35").asList;
    }

    public override void Dispose()
    {
        base.Dispose();
        foreach (var item in itemlist)
        {
            item.Dispose();
        }
        itemlist.Clear();
    }

    /// <summary>
    /// For a mail in the None or Read status that has reward items, this starts the reward display
    /// and then sends ReceiveMail. With no items, or when the mail is already received or deleted,
    /// it only hides the panel.
    /// </summary>
    private void RecieveMail()
    {
        switch (_data.Status)
        {
            case MailStatus.None:
            case MailStatus.Read:
                IdMessage idMessage = new IdMessage();
                idMessage.Id = _data.Id;
                if (itemlist.Count > 0)
                {
                    List<Reward> rewardlist = new List<Reward>();
                    itemlist.ForEach((RewardItem p) =>
                    {
                        rewardlist.Add(p.reward);
                    });
                    var rewards = GameManager.GetInstance().ToGetReward(rewardlist, true);
                    ShowAllRewardManager.GetInstance().BeginShow(rewards, false, null, false);
                    NetManager.Session.ReceiveMail(idMessage);
                }
                else
                {
                    Show(false);
                }

                break;
            case MailStatus.Received:
            case MailStatus.Deleted:
                Show(false);
                break;
        }
    }

    /// <summary>
    /// 进入界面,初始化
    /// </summary>
    /// <param name="maildata"></param>
    public void Refresh(MailData maildata)
    {
        this.Show(true);
        RefreshDetail(maildata);
    }

    /// <summary>
    /// 刷新详情
    /// </summary>
    /// <param name="maildata"></param>
    public void RefreshDetail(MailData maildata)
    {
        _data = maildata;

        // Only a mail in the None status sends a ReadMail request. _data keeps the status exactly
        // as it was passed in.
        if (maildata.Status.Equals(MailStatus.None))
        {
            IdMessage idMessage = new IdMessage();
            idMessage.Id = maildata.Id;
            NetManager.Session.ReadMail(idMessage);
        }

        rewardlist.RemoveChildren();
        gcom.text = maildata.Title;
        gcom.GetChild("n22").text = maildata.Content;
        DebuggerTest.Log(string.Format("{0},{1}",maildata.Status,maildata.AwardString));
        // AwardString is read as a JSON array of objects with Type and Count fields. For example,
        // [{"Type":1,"Count":5}] yields one Reward with RewardType value 1 and count 5.
        var jsondata = JsonMapper.ToObject(maildata.AwardString);
        if (jsondata != null && jsondata.Count > 0)
        {
            // If any entry fails to parse, the loop stops and an error is logged. Items added
            // before that entry stay in the list.
            try
            {
                for (int p = 0; p < jsondata.Count; p++)
                {
                    Reward reward = new Reward();
                    reward.type = (RewardType)int.Parse(jsondata[p]["Type"].ToString());
                    reward.count = int.Parse(jsondata[p]["Count"].ToString());

                    GComponent goj = UIPackage.CreateObjectFromURL(rewardlist.defaultItem).asCom;
                    rewardlist.AddChild(goj);
                    RewardItem item = new RewardItem();
                    item.Init(goj);
                    item.Refresh(reward, 1, true);

                    itemlist.Add(item);
                }
            }
            catch
            {
                DebuggerTest.LogError("奖励格式错误,无法领取");
            }

            // Controller c1 uses state 1 for received or deleted mail and state 0 for other
            // statuses. State 2, set below, is for mail whose award data is empty.
            switch (maildata.Status)
            {
                case MailStatus.Received:
                case MailStatus.Deleted:
                    SetControllerState("c1", 1);
                    break;
                default:
                    SetControllerState("c1", 0);
                    break;
            }

        }
        else
        {
            SetControllerState("c1", 2);
        }
    }

    public override void Show(bool b)
    {
        // On the first call, or when the component or transform is missing, this creates the
        // component from the mail package and runs Init, so the button handlers exist before
        // showing.
        if (gcom == null || transform == null)
        {
            GComponent gcompent = UIPackage.CreateObject("mail", "MailDetailPanel").asCom;
            GRoot.inst.AddChild(gcompent);
            Init(gcompent);
            gcom.fairyBatching = true;           
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            // Hiding always disposes the panel along with its reward items.
            Dispose();
        }
    }
}
