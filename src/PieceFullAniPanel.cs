/*
 * Plays a full-screen effect for one piece of equipment. Refresh opens the panel, draws the
 * equipment's icon and quality in seven slots and attaches a glow effect. When the open animation
 * finishes, the panel hides itself and passes the same equipment to PieceFullPanel.
 */
using UnityEngine;
using FairyGUI;

public class PieceFullAniPanel : GPanelBase
{
    EquipInfo reward;
    private static PieceFullAniPanel _instance;
    public PieceFullAniPanel()
    {
    }

    public static PieceFullAniPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PieceFullAniPanel();
        }
        return _instance;
    }


    /// <summary>
    /// Show(true) runs first because it creates gcom on first use. Slots Item01 to Item07 all get
    /// the same c1 page, computed as 4 minus the quality's enum value; for example, an enum value
    /// of 1 selects page 3.
    /// </summary>
    public void Refresh(EquipInfo reward)
    {
        Show(true);
        this.reward = reward;
        for(int i = 1; i <= 7; i++)
        {
            gcom.GetChild("Item0" + i).asCom.GetController("c1").selectedIndex = 4 - (int)reward.quality;
            gcom.GetChild("Item0" + i).icon = "ui://Lib/" + reward.icon;
        }
        GameObject equip_ff = GameObject.Instantiate(Resources.Load("hylm/fx/PowerupGlow")) as GameObject;
        GoWrapper ff = new GoWrapper(equip_ff);
        gcom.GetChild("fx").asGraph.SetNativeObject(ff);
    }
    override public void Show(bool b)
    {
        if (this.gcom == null || this.transform == null)
        {




            if (UIPackage.GetByName("rewardget") == null)
            {
                UIPackage.AddPackage("ui/rewardget");

            }
            GComponent com = UIPackage.CreateObject("rewardget", "PieceFullAniPanel").asCom;
            GRoot.inst.AddChild(com);
            this.Init(com);

            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            // The lambda reads the reward field when it runs rather than when it is created, so it
            // sees the equipment stored by the latest Refresh.
            openAct = () =>
            {
                Show(false);
                PieceFullPanel.GetInstance().refresh(reward);
            };

        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(this.transform.gameObject);
        }
        else
        {

            UIControlG.GetInstance().closeUI(this.transform.gameObject);


            Dispose();
        }

    }


}
