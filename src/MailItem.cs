/*
 * Displays one mail as a list entry, showing its title, creation time, whether it carries awards
 * and whether it was claimed. Clicking opens the detail panel, and choosing through the TV button
 * reports to the mail panel. Take turns the award JSON into rewards and marks the mail received.
 */
using System.Collections.Generic;
using LitJson;
using CyvaTec.Games.Entity;

public class MailItem: GPanelBase
{
    public MailData _data;
    public MailItem()
    {
        
    }
    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        gcom.onClick.Add(OnClick);
    }

    private void OnClick()
    {
        MailDetailPanel.GetInstance().Refresh(_data);
    }
    private void OnChoose()
    {
        MailPanel.GetInstance().OnChoose(this);
    }
    public TVBtnG AddTvBtnG()
    {
        var tv = UIManager.GetInstance().AddTvBtnG(gcom);
        tv.tvonchoose = OnChoose;
        return tv;
    }

    public void Refresh(MailData data)
    {
        this._data = data;
        gcom.text = data.Title;
        gcom.GetChild("n13").text = testHttp.ConvertUnixToDateTime(data.CreationTimestamp).ToString();
        
        JsonData js = JsonMapper.ToObject(data.AwardString);
        // Controller c3 is 0 when the award JSON has at least one entry, and 1 when it is null or
        // empty.
        if(js!=null&&js.Count>0)
            SetControllerState("c3",0);
        else
            SetControllerState("c3",1);
        
        // Other status values leave c2 unchanged.
        switch (data.Status)
        {
            case MailStatus.None:
            case MailStatus.Read:
                SetControllerState("c2", 0);
                break;
            case MailStatus.Received:
            case MailStatus.Deleted:
                SetControllerState("c2", 1);
                break;
        }
    }

    /// <summary>
    /// Needs _data already set, usually by Refresh(MailData).
    /// </summary>
    public void Refresh(MailStatus status)
    {
        _data.Status = status;
        Refresh(_data);
    }
    

    public List<Reward> Take()
    {
        List<Reward> rewards=new List<Reward>();
        JsonData js = JsonMapper.ToObject(_data.AwardString);
        if (js != null && js.Count > 0)
        {
            // Received or Deleted mails yield an empty list, so a second Take claims nothing.
            switch (_data.Status)
            {
                case MailStatus.None:
                case MailStatus.Read:
                    try
                    {
                        for (int i = 0; i < js.Count; i++)
                        {
                            Reward reward=new Reward();
                            reward.type = (RewardType)int.Parse((js[i]["Type"]).ToString());
                            reward.count = int.Parse((js[i]["Count"]).ToString());
                            rewards.Add(reward);
                        }

                        // This runs only once every entry parses, so a bad entry logs an error and
                        // leaves the status unchanged.
                        _data.Status = MailStatus.Received;
                    }
                    catch
                    {
                        DebuggerTest.LogError("奖励格式错误,无法领取");
                    }
                    break;
            }
        }
        else if(_data.Status==MailStatus.None)
        {
            // A mail without awards is reported read only while its status is None, and the local
            // status is not changed here.
            NetManager.Session.ReadMail(new IdMessage(){Id = _data.Id});
        }
        
        return rewards;
    }
    
}
