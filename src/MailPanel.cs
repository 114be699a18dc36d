/*
 * Shows the player's mailbox as a singleton panel: Open requests the first 50 mails and registers
 * five ClientCommand callbacks, and Show builds the UI from the "ui/mail" package when it is
 * missing. The mails-result callback sorts the mails and creates one MailItem per mail, while the
 * created, received, updated and list callbacks insert or refresh items matched by mail Id.
 * TakeAll merges the rewards of every item into one list and sends a single receive-all request.
 * Hiding the panel sets the main menu red point from unread items, disposes the items and clears
 * the callbacks through Dispose.
 */
using FairyGUI;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CyvaTec.Games.Entity;

public class MailPanel : GPanelBase
{
    /// <summary>
    /// Paging index sent with the mail request; Open resets it to 0 and nothing here changes it
    /// afterwards.
    /// </summary>
    int currentIndex;
    /// <summary>
    /// Kept in the same order as the GList children: GetMailOver appends to both and MailCreated
    /// inserts at index 0 in both, so index i in one matches index i in the other.
    /// </summary>
    List<MailItem> itemlist = new List<MailItem>();

    ControlUITVG control;
    GList list;

    static MailPanel _instance;
    public static MailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new MailPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        // The controller gets the close button here and later the full button table built in
        // GetMailOver and MailCreated.
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject backBtn = c.GetChild("CloseBtn");
        backBtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(backBtn);


        gcom.GetChild("takeall").onClick.Add(TakeAll);
        takeallbtn = UIManager.GetInstance().AddTvBtnG(gcom.GetChild("takeall"));
        list = gcom.GetChild("n22").asList;

        // Update has an empty body, so this per-frame hook runs no work.
        MonoComponent monoComp = transform.gameObject.AddComponent<MonoComponent>();
        monoComp.OnUpdate = Update;
    }

    public override void Dispose()
    {
        base.Dispose();
        // Clearing the callbacks stops network mail events from reaching the panel after its items
        // are disposed; Open assigns them again.
        ClientCommand.MailsResultAct = null;
        ClientCommand.MailCreatedAct = null;
        ClientCommand.MailReceivedAct = null;
        ClientCommand.MailUpdatedAct = null;
        ClientCommand.MailListReceivedAct = null;
    }

    void Update()
    {
    }

    public void OnChoose(MailItem item)
    {
        list.ScrollToView(list.GetChildIndex(item.gcom), true, true);
    }

    public void TakeAll()
    {
        // Combined rewards of all items; each item's Take result is merged into it entry by entry.
        List<Reward> list = new List<Reward>();
        Queue<long> deletelist = new Queue<long>();

        for(int i = 0; i< itemlist.Count; i++)
        {
            List<Reward> rewardlist = itemlist[i].Take();
            if(rewardlist.Count > 0)
            {
                while (rewardlist.Count > 0)
                {
                    // Merges by type and id: rewards (type 1, id 5, count 10) from one mail and
                    // (type 1, id 5, count 3) from another leave one entry with count 13. The
                    // first matching Reward object is added as is, and later counts are added onto
                    // that object.
                    Reward r = list.Find(p => { return p.type == rewardlist[0].type && p.id == rewardlist[0].id; });
                    if(r != null)
                    {
                        r.count += rewardlist[0].count;
                    }
                    else
                    {
                        list.Add(rewardlist[0]);
                    }
                    // Removing index 0 on each pass consumes the list returned by Take until it is
                    // empty.
                    rewardlist.RemoveAt(0);
                }
                deletelist.Enqueue(itemlist[i]._data.Id);
            }
        }
        if(list.Count > 0)
        {
            // Runs only when at least one item returned rewards, so no receive-all request is sent
            // when nothing was taken.
            List<RewardProcess> process = GameManager.GetInstance().ToGetReward(list, true);
            ShowAllRewardManager.GetInstance().BeginShow(process, false, null, false);
            NetManager.Session.ReceiveAllMail();
        }
        // Runs in every case so the take-all icon matches the items' state after Take.
        RefreshTakeAll();
    }


    TVBtnG takeallbtn;

    void RefreshTakeAll()
    {
        // An item counts as claimable when its AwardString parses to a non-empty JSON value and
        // its status is Unread or Read; the icon is grayed when no item qualifies.
        MailItem item = itemlist.Find(p =>
        {
            JsonData d = JsonMapper.ToObject(p._data.AwardString);
            if (d != null && d.Count > 0 && (p._data.Status == MailStatus.Unread || p._data.Status == MailStatus.Read))
            {
                return true;
            }
            return false;
        });
        if (item != null)
        {
            gcom.GetChild("takeall").asCom.GetChild("icon").grayed = false;
        }
        else
        {
            gcom.GetChild("takeall").asCom.GetChild("icon").grayed = true;
        }
    }

    void MailListReceived(AbstractMailDataListResponse req)
    {
        // Only the status of existing items changes; ids with no matching item are skipped.
        for (int i = 0; i < req.Items.Count; i++)
        {
            MailItem item = itemlist.Find(p => { return p._data.Id == req.Items[i].Id; });
            if (item != null)
            {
                item.Refresh(req.Items[i].Status);
            }
        }
    }

    void GetMailOver(GetMailsResponse response)
    {
        DebuggerTest.Log($"邮件{response.Items.Count}封,总数:{response.Total}");

        // Orders by ascending Status. Among Read mails, those whose AwardString still holds
        // entries come first; among equal statuses other than Read, the newer CreationTimestamp
        // comes first. For example, two mails with the same non-Read status and timestamps 100 and
        // 200 sort as 200, then 100.
        int sortMethod(MailData A, MailData B)
        {
            if (A.Status > B.Status)
            {
                return 1;
            }
            else if (A.Status == B.Status)
            {
                if (A.Status == MailStatus.Read)
                {
                    var aAwardStr = JsonMapper.ToObject(A.AwardString);
                    var bAwardStr = JsonMapper.ToObject(B.AwardString);

                    bool isGotA = aAwardStr != null && aAwardStr.Count > 0;
                    bool isGotB = bAwardStr != null && bAwardStr.Count > 0;
                    // 反向排序——将已读已领取的邮件排在最后面
                    if (isGotA == false && isGotB == true)
                    {
                        return 1;
                    }
                    else if (isGotA == true && isGotB == false)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    // 反向排序——时间最新的排在前面
                    return B.CreationTimestamp.CompareTo(A.CreationTimestamp);
                }
            }
            else
            {
                return -1;
            }
        }
        response.Items.Sort(sortMethod);

        // The take-all button heads the table, followed by one button per mail in sorted order.
        List<TVBtnG> buttons = new List<TVBtnG>();
        buttons.Add(takeallbtn);

        for (int i = 0; i < response.Items.Count; i++)
        {
            MailItem item = new MailItem();
            GComponent g = UIPackage.CreateObjectFromURL(list.defaultItem).asCom;
            item.Init(g);
            item.Refresh(response.Items[i]);
            buttons.Add(item.AddTvBtnG());

            list.AddChild(g);
            itemlist.Add(item);
        }

        // The last argument is 1 when at least one mail button follows the take-all button,
        // otherwise 0.
        control.refreshButtonsTable(buttons, buttons.Count, 1, buttons.Count, 0, buttons.Count > 1 ? 1 : 0);
        gcom.GetChild("n8").text = $"邮件数:{response.Items.Count}";
        RefreshTakeAll();
    }

    void MailCreated(MailData data)
    {
        List<TVBtnG> buttons = new List<TVBtnG>();
        buttons.Add(takeallbtn);

        MailItem item = new MailItem();
        GComponent g = UIPackage.CreateObjectFromURL(list.defaultItem).asCom;
        item.Init(g);
        item.Refresh(data);

        // New mail goes to the top of both the GList and itemlist to keep them aligned, and the
        // button table is rebuilt from every item.
        list.AddChildAt(g, 0);
        itemlist.Insert(0, item);
        for (int i = 0; i < itemlist.Count; i++)
        {
            buttons.Add(itemlist[i].AddTvBtnG());
        }

        control.refreshButtonsTable(buttons, buttons.Count, 1, buttons.Count, 0, buttons.Count > 1 ? 1 : 0);
        gcom.GetChild("n8").text = $"邮件数:{itemlist.Count}";

        RefreshTakeAll();
    }

    void MailRecieved(MailData data)
    {
        MailItem item = itemlist.Find(p => { return p._data.Id == data.Id; });
        if (item != null)
        {
            Debug.Log("找到了匹配的邮件即将更新");
            item.Refresh(data);
            if (MailDetailPanel.GetInstance()._data != null)
            {
                // The detail panel is refreshed only when it shows this same mail and still has a
                // transform.
                if (MailDetailPanel.GetInstance()._data.Id.Equals(data.Id) && MailDetailPanel.GetInstance().transform != null)
                {
                    MailDetailPanel.GetInstance().RefreshDetail(data);
                }
            }
            RefreshTakeAll();
        }
        else
        {
            Debug.Log("没有找到匹配的邮件" + data.Id);
        }
    }

    void MailUpdated(MailData data)
    {
        MailItem item = itemlist.Find(p => { return p._data.Id == data.Id; });
        if (item != null)
        {
            Debug.Log("找到了匹配的邮件即将更新");
            item.Refresh(data);
            RefreshTakeAll();
        }
        else
        {
            Debug.Log("没有找到匹配的邮件" + data.Id);
        }
    }

    public void Open()
    {
        currentIndex = 0;
        // Clearing before the request means GetMailOver appends the fetched items to an empty
        // list.
        itemlist.Clear();

        GetMailsRequest r = new GetMailsRequest();
        r.Index = currentIndex;//邮件下标（分页）
        r.Count = 50;//获取邮件条数
        // The result comes back through MailsResultAct, assigned below, to GetMailOver.
        NetManager.Session.GetMails(r);

        ClientCommand.MailsResultAct = GetMailOver;
        ClientCommand.MailCreatedAct = MailCreated;
        ClientCommand.MailReceivedAct = MailRecieved;
        ClientCommand.MailUpdatedAct = MailUpdated;
        ClientCommand.MailListReceivedAct = MailListReceived;
        Show(true);
    }



    public override void Show(bool b)
    {
        // Builds the component from the package when either gcom or transform is missing, such as
        // on first use.
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/mail");
            GComponent g = UIPackage.CreateObject("mail", "MailPanel").asCom;
            GRoot.inst.AddChild(g);
            Init(g);
            gcom.fairyBatching = true;
        }

        base.Show(b);
        if (b == true)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            // The red point is recomputed from scratch: it is cleared, then set if any held item
            // is Unread, before the items are disposed.
            MainMenu.GetInstance().mailRedPoint = false;
            foreach (MailItem item in itemlist)
            {
                if (item._data.Status == MailStatus.Unread)
                {
                    MainMenu.GetInstance().mailRedPoint = true;
                }
                item.Dispose();
            }
            itemlist.Clear();

            UIControlG.GetInstance().closeUI(transform.gameObject);
            UIPackage.RemovePackage("ui/mail");
            // Dispose also clears the ClientCommand callbacks, so mail events stop reaching the
            // panel while it is hidden.
            Dispose();//单例
        }
    }
}
