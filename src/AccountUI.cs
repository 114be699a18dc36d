/// <summary>
/// Writes the player's account figures into whichever named children of the bound component exist,
/// and does nothing until Init has set gcom. The parameterless Refresh reads GameManager's own
/// savedata, while Refresh(SaveData) takes every value, fight power and leader url included, from
/// the save passed in; both print power as current/MaxPower, e.g. 35/120. Each child is looked up
/// and skipped when absent, so a layout may carry only some fields. Refresh(leader, nickname,
/// fightpower) instead switches controller c2 to state 1 and fills leader2, nickname2 and
/// fightpower2 without checks, so those children must exist.
/// </summary>
public class AccountUI : GPanelBase
{


    public AccountUI()
    {

    }

    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);


    }


    public void Refresh()
    {
        if (gcom != null)
        {
            if (gcom.GetChild("diamond") != null)
            {
                gcom.GetChild("diamond").text = GameManager.GetInstance().savedata.account.diamond + "";
            }
            if (gcom.GetChild("coin") != null)
            {
                gcom.GetChild("coin").text = GameManager.GetInstance().savedata.account.coin + "";
            }
            if (gcom.GetChild("nickname") != null)
            {
                gcom.GetChild("nickname").text = GameManager.GetInstance().savedata.account.nickname + "";
            }
            if (gcom.GetChild("fightpower") != null)
            {
                gcom.GetChild("fightpower").text = GameManager.GetInstance().GetFightPower() + "";
            }
            if (gcom.GetChild("power") != null)
            {
                gcom.GetChild("power").text = GameManager.GetInstance().savedata.account.power + "/" + GameManager.GetInstance().MaxPower;
            }
            if (gcom.GetChild("leader") != null)
            {
                gcom.GetChild("leader").asLoader.url = GameManager.GetInstance().GetTeamLeader();
            }

        }
    }
    public void Refresh(SaveData savedata)
    {
        if (gcom != null)
        {
            if (gcom.GetChild("diamond") != null)
            {
                gcom.GetChild("diamond").text = savedata.account.diamond + "";
            }
            if (gcom.GetChild("coin") != null)
            {
                gcom.GetChild("coin").text = savedata.account.coin + "";
            }
            if (gcom.GetChild("nickname") != null)
            {
                gcom.GetChild("nickname").text = savedata.account.nickname + "";
            }
            if (gcom.GetChild("fightpower") != null)
            {
                gcom.GetChild("fightpower").text = GameManager.GetInstance().GetFightPower(savedata) + "";
            }
            if (gcom.GetChild("power") != null)
            {
                gcom.GetChild("power").text = savedata.account.power + "/" + GameManager.GetInstance().MaxPower;
            }
            if (gcom.GetChild("leader") != null)
            {
                gcom.GetChild("leader").asLoader.url = GameManager.GetInstance().GetTeamLeader(savedata);
            }

        }
    }
    public void Refresh(string leader,string nickname, int fightpower)
    {
        if (gcom != null)
        {
            SetControllerState("c2", 1);

            gcom.GetChild("leader2").scaleX = 1;
            gcom.GetChild("leader2").asLoader.url = leader;
            gcom.GetChild("nickname2").text = nickname + "";
            gcom.GetChild("fightpower2").text = fightpower + "";

        }
    }



 
}
