/*
 * One shop tile on a FairyGUI button: Init needs Index set first, since tiles 3 and 6 get the big
 * selection effect and the rest the small one. Refresh stores a PayProp and prints its amount and
 * price; a click confirms through NoticePanel, whose yes action PayYes calls CallPay for
 * payprop.id unless the game is in INTERNET mode and disconnected.
 */
using UnityEngine;
using FairyGUI;

public class ShopIcon : GPanelBase
{
    public int Index;
    GObject propNum, price;
    public PayProp payprop;
    public ShopIcon()
    {

    }

    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        propNum = gcom.GetChild("item");
        price = gcom.GetChild("price");
        gcom.onClick.Add(OnClick);
        if (Index == 3 || Index == 6)
        {

            GameObject fxpre = UnityEngine.Object.Instantiate(Resources.Load("hylm/fx/choose/shopchoosebig")) as GameObject;
            GoWrapper fxgo = new GoWrapper(fxpre);
            c.GetChild("fx").asGraph.SetNativeObject(fxgo);
        }
        else
        {
            GameObject fxpre = UnityEngine.Object.Instantiate(Resources.Load("hylm/fx/choose/shopchoosesmall")) as GameObject;
            GoWrapper fxgo = new GoWrapper(fxpre);
            c.GetChild("fx").asGraph.SetNativeObject(fxgo);
        }
    }

    public void Refresh(PayProp _payprop)
    {
        payprop = _payprop;
        // Diamonds take precedence; when neither amount is positive the item text keeps its
        // previous value.
        if (payprop.addDiamond > 0)
        {
            // Tile 3 splits addDiamond into a base and a one-fifth bonus by integer division, e.g.
            // 600 shows 480 plus a bonus of 120; other tiles show the full amount.
            int addnum = payprop.addDiamond / 5;
            propNum.text = (Index == 3 ? payprop.addDiamond - addnum : payprop.addDiamond) + "";
            if (Index == 3)
            {
                gcom.GetChild("addItem").text = "[color=#F0E0B6,#F0B63A]赠送     " + addnum + "[/color]";
            }
        }
        else if (payprop.addCoin > 0)
        {
            int addnum = payprop.addCoin / 5;
            // Coins print in units of 10000; tile 6 uses integer division, e.g. 600000 gives 48
            // plus a bonus of 12, while other tiles keep fractions, e.g. 25000 gives 2.5.
            propNum.text = (Index == 6 ? (payprop.addCoin - addnum) / 10000 : payprop.addCoin / 10000.0f) + "万";
            if (Index == 6)
            {
                gcom.GetChild("addItem").text = "[color=#F0E0B6,#F0B63A]赠送     " + addnum / 10000 + "万[/color]";
            }
        }

        price.text = "[color=#F0E0B6,#F0B63A]" + payprop.ExchangePrice + payprop.ExchangeName + "[/color]";
    }

    void OnChoose()
    {


    }

    void OnClick()
    {
        // Clicks before Refresh has set payprop are ignored.
        if (payprop==null)
        {
            return;
        }

        if (payprop.addCoin > 0)
        {
            NoticePanel.GetInstance().Refresh("是否花费" + payprop.ExchangePrice + payprop.ExchangeName + "购买\n<img src = 'ui://Lib/UI_ZJM_jb' width='40' height='40'/>x" + payprop.addCoin, true, PayYes, false,true);
        }
        else
        {
            NoticePanel.GetInstance().Refresh("是否花费" + payprop.ExchangePrice + payprop.ExchangeName + "购买\n<img src = 'ui://Lib/UI_ZJM_zs' width='40' height='40'/>x" + payprop.addDiamond, true, PayYes, false, true);
        }
        
    }
    void PayYes()
    {
        if (GameManager.GetInstance().gamenettype == GameNetType.INTERNET && NetManager.IsDisconnected())
        {
            NetManager.TimeOut();
            return;
        }
        GSDKpay.GetInstance().CallPay(payprop.id,   delegate (GSDKUnityLib.Pay.PayInfo payinfo, GSDKUnityLib.Pay.PayResultInfo payresult)
        {

        });
    }
}
