/*
 * Builds the shop screen: six ShopIcon tiles on button1 to button6 filled from the first six
 * entries of myPayPropList, a close button, a budan button for re-checking stored orders, and an
 * AccountUI registered in accountlist. Controller c2 and the tile order given to ControlUITVG
 * depend on the GSDK channel name. BuDan starts an order check for each qualifying paystrInfo and
 * callback settles each result. GetNoticeWord and GetTargetAct pick the same top-up pack for a
 * coin or diamond shortfall, one for the prompt text, one for the pay action.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

public class ShopPanel : GPanelBase
{
    static ShopPanel _instance;
    GObject buDanBtn;
	public ShopPanel()
	{
		
	}

	public static ShopPanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new ShopPanel();
		}

		return _instance;
	}

	public override void Init(FairyGUI.GComponent c)
	{
		base.Init(c);
        var ccut = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject backbtn = c.GetChild("CloseBtn");
		backbtn.onClick.Add(Close);
        ccut.backBtn = UIManager.GetInstance().AddTvBtnG(backbtn);

        // The budan entry is added four times, filling a first row of four ahead of the tiles;
        // with eight tile entries that gives 12 against the 4 and 3 passed below, and 4 plus 4
        // against 4 and 2 in the first channel branch.
        List<TVBtnG> btnsTable = new List<TVBtnG>();
        buDanBtn = gcom.GetChild("budan");
        TVBtnG buDanTV = UIManager.GetInstance().AddTvBtnG(buDanBtn);
        buDanTV.AppointDownBtn = 8;
        buDanBtn.onClick.Add(BuDan);

        btnsTable.Add(buDanTV);
        btnsTable.Add(buDanTV);
        btnsTable.Add(buDanTV);
        btnsTable.Add(buDanTV);



        // Index must be set before Init, which picks the tile's effect from it; tile i takes
        // myPayPropList[i - 1], so the list needs at least six entries.
        for (int i = 1; i <= 6; i++)
        {
            GObject btngcom = gcom.GetChild("button" + i);
            TVBtnG btnG = UIManager.GetInstance().AddTvBtnG(btngcom);
            ShopIcon shopIcon = new ShopIcon();
            shopIcon.Index = i;
            shopIcon.Init(btngcom.asCom);
            shopIcon.Refresh(GSDKpay.GetInstance().myPayPropList[i - 1]);
            if (i == 5 || i == 6)
            {
                btnG.AppointUpBtn = 1;
            }

        }

        // These two channel names use controller state 1 and four tiles, button4, 5, 1 and 2;
        // SceGameTV sets state 2, any other channel leaves the controller alone, and both list
        // eight entries with some tiles twice.
        if (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "AheGameTV1" || GSDKUnityLib.GSDK.Instance.GSDKChannelName == "HbeGameTV")
        {
            SetControllerState("c2", 1);

            btnsTable.Add(gcom.GetChild("button" + 4).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 5).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 1).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 2).displayObject.gameObject.GetComponent<TVBtnG>());
            ccut.refreshButtonsTable(btnsTable, btnsTable.Count,4, 2,0,1);
        }
        else if(GSDKUnityLib.GSDK.Instance.GSDKChannelName == "SceGameTV")
        {
            SetControllerState("c2", 2);

            btnsTable.Add(gcom.GetChild("button" + 3).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 6).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 5).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 4).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 3).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 6).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 2).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 1).displayObject.gameObject.GetComponent<TVBtnG>());
            ccut.refreshButtonsTable(btnsTable, btnsTable.Count, 4,3, 0,1);
        }
        else
        {
            btnsTable.Add(gcom.GetChild("button" + 3).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 6).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 5).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 4).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 3).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 6).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 2).displayObject.gameObject.GetComponent<TVBtnG>());
            btnsTable.Add(gcom.GetChild("button" + 1).displayObject.gameObject.GetComponent<TVBtnG>());
            ccut.refreshButtonsTable(btnsTable, btnsTable.Count, 4,3, 0,1);
        }
        // The budan group is visible only when GSDKpay.IsCheckOrder is set or when running in the
        // Windows editor.
        if (GSDKpay.IsCheckOrder || Application.platform == RuntimePlatform.WindowsEditor)
        {
            gcom.GetChild("budanGroup").visible = true;
        }
        else
        {
            gcom.GetChild("budanGroup").visible = false;
        }



        // A new AccountUI for the account child joins UIManager's accountlist on each Init.
        AccountUI account = new AccountUI();

        account.Init(gcom.GetChild("account").asCom);
        UIManager.GetInstance().accountlist.Add(account);
    }
    /// <summary>
    /// Walks paystrList from the end and checks only entries with hasSendMessage false, count below
    /// 3 and a non-empty orderid; each is marked with UpdatePayStatus(orderid, true) before
    /// StartCheckOrderAsync, and callback sets it back to false.
    /// </summary>
    void BuDan()
    {
        Debug.Log("点击补单~~~~~~~" + GameManager.GetInstance().savedata.paystrList.Count);
        for (int i = GameManager.GetInstance().savedata.paystrList.Count - 1; i >= 0; i--)
        {
            if (GameManager.GetInstance().savedata.paystrList[i].hasSendMessage == false)
            {
                if (GameManager.GetInstance().savedata.paystrList[i].count < 3)
                {
                    if (GameManager.GetInstance().savedata.paystrList[i].orderid != null && GameManager.GetInstance().savedata.paystrList[i].orderid != "")
                    {
                        Debug.Log("开始补单~~~orderid:" + GameManager.GetInstance().savedata.paystrList[i].orderid);
                        GameManager.GetInstance().savedata.UpdatePayStatus(GameManager.GetInstance().savedata.paystrList[i].orderid, true);
                        GSDKUnityLib.GSDK.Instance.StartCheckOrderAsync(GameManager.GetInstance().savedata.paystrList[i].orderid, callback);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clears the status set in BuDan in both outcomes. On Success with a non-empty order, the
    /// propid of the first matching paystrInfo is read, the stored order deleted, and BuySuccess
    /// gets a PayInfo carrying only that PropID, empty when nothing matched. Any other status calls
    /// UpdatePayStr(order, 1) and logs the status name and number.
    /// </summary>
    private void callback(GSDKUnityLib.Pay.CheckOrder.CheckOrderResultInfo result)
    {
        Debug.Log("收到回调" + result.Status + "订单号" + result.Order);
        GameManager.GetInstance().savedata.UpdatePayStatus(result.Order, false);
        if (result.Status == GSDKUnityLib.Pay.CheckOrder.ECheckOrderResultStatus.Success)
        {
            Debug.Log("验证成功，发货: " + result.Order);

            if (result.Order != string.Empty)
            {
                //分析订单的道具id
                string propid = string.Empty;
                // The lookup runs before DeletePayStr so it does not rely on the entry still being
                // listed.
                foreach (paystrInfo info in GameManager.GetInstance().savedata.paystrList)
                {
                    if (info.orderid == result.Order)
                    {
                        propid = info.propid;
                        break;
                    }
                }

                //删除订单
                GameManager.GetInstance().savedata.DeletePayStr(result.Order);
                //给道具
                GSDKUnityLib.Pay.PayInfo info2 = new GSDKUnityLib.Pay.PayInfo();
                info2.PropID = propid;

                GSDKpay.GetInstance().BuySuccess(info2);
                
            }
        }
        else
        {
            GameManager.GetInstance().savedata.UpdatePayStr(result.Order, 1);
            Debug.Log(string.Format("验证失败 {0} {1}", result.Status, (int)result.Status));
        }
    }

    /// <summary>
    /// type 1 means coins, any other value diamonds; cha is the shortfall. Among the first six
    /// packs the smallest amount still covering cha wins, starting from pack 5 for coins or pack 2
    /// for diamonds, which stays chosen if nothing smaller qualifies. E.g. coin amounts 100000,
    /// 300000, 600000 at indexes 3 to 5, the rest giving none, and cha 200000 choose index 4.
    /// </summary>
    public string GetNoticeWord(int type,int cha)
    {
        string tempword = string.Empty;
        if (type == 1)
        {
            PayProp payprop = GSDKpay.GetInstance().myPayPropList[5];
            for (int i = 0; i < GSDKpay.GetInstance().myPayPropList.Count; i++)
            {
                if (i < 6)
                {
                    if (GSDKpay.GetInstance().myPayPropList[i].addCoin >= cha && GSDKpay.GetInstance().myPayPropList[i].addCoin < payprop.addCoin)
                    {
                        payprop = GSDKpay.GetInstance().myPayPropList[i];
                    }
                }
            }
            tempword = "金币不足\n是否花费" + payprop.ExchangePrice + payprop.ExchangeName + "购买\n<img src = 'ui://Lib/UI_ZJM_jb'width='40' height='40'/>x" + payprop.addCoin;

        }
        else
        {
            PayProp payprop = GSDKpay.GetInstance().myPayPropList[2];
            for (int i = 0; i < GSDKpay.GetInstance().myPayPropList.Count; i++)
            {
                if (i < 6)
                {
                    if (GSDKpay.GetInstance().myPayPropList[i].addDiamond >= cha && GSDKpay.GetInstance().myPayPropList[i].addDiamond < payprop.addDiamond)
                    {
                        payprop = GSDKpay.GetInstance().myPayPropList[i];
                    }
                }
            }
            tempword = "钻石不足\n是否花费" + payprop.ExchangePrice + payprop.ExchangeName + "购买\n<img src='ui://Lib/UI_ZJM_zs'width='40' height='40'/>x" + payprop.addDiamond;


        }
        return tempword;
    }

    /// <summary>
    /// Chooses the pack exactly as GetNoticeWord does for the same type and cha, so prompt text and
    /// returned action refer to one pack.
    /// </summary>
    public System.Action GetTargetAct(int type , int cha)
    {
        PayProp payprop = null;
        if (type == 1)
        {
            payprop = GSDKpay.GetInstance().myPayPropList[5];
            for (int i = 0; i < GSDKpay.GetInstance().myPayPropList.Count; i++)
            {
                if (i < 6)
                {
                    if (GSDKpay.GetInstance().myPayPropList[i].addCoin >= cha && GSDKpay.GetInstance().myPayPropList[i].addCoin < payprop.addCoin)
                    {
                        payprop = GSDKpay.GetInstance().myPayPropList[i];
                    }
                }
            }
        }
        else
        {
            payprop = GSDKpay.GetInstance().myPayPropList[2];
            for (int i = 0; i < GSDKpay.GetInstance().myPayPropList.Count; i++)
            {
                if (i < 6)
                {
                    if (GSDKpay.GetInstance().myPayPropList[i].addDiamond >= cha && GSDKpay.GetInstance().myPayPropList[i].addDiamond < payprop.addDiamond)
                    {
                        payprop = GSDKpay.GetInstance().myPayPropList[i];
                    }
                }
            }

        }



        // The network check runs when the action is invoked, not when it is built; in INTERNET
        // mode while disconnected it calls TimeOut and pays nothing. The pay callback is empty, so
        // nothing here reacts to the outcome.
        System.Action tempact =
            delegate ()
            {
                if (GameManager.GetInstance().gamenettype == GameNetType.INTERNET && NetManager.IsDisconnected())
                {
                    NetManager.TimeOut();
                    return;
                }
                GSDKpay.GetInstance().CallPay(payprop.id, delegate (GSDKUnityLib.Pay.PayInfo payinfo, GSDKUnityLib.Pay.PayResultInfo payresult)
                {
                });
            };
        return tempact;
    }

    public override void Show(bool b)
    {
        if (this.gcom == null || this.transform == null)
        {
            UIPackage.AddPackage("ui/shop");
			FairyGUI.GComponent view = (FairyGUI.GComponent)FairyGUI.UIPackage.CreateObject("shop", "ShopPanel").asCom;
            GRoot.inst.AddChild(view);
            Init(view);

			this.gcom.fairyBatching = true;
            this.gcom.MakeFullScreen();
        }
        base.Show(b);

        if (b)
        {
            // Opening hides MainMenu's component and refreshes account displays when
            // UIManager.GetInstance() tests true.
            MainMenu.GetInstance().gcom.visible = false;
            UIControlG.GetInstance().addUI(this.transform.gameObject);

            if (UIManager.GetInstance())
            {
                UIManager.GetInstance().RefershAccount();
            }

        }
        else
        {
            UIControlG.GetInstance().closeUI(this.transform.gameObject);


            // Hiding unregisters the view, removes the shop package and disposes; the gcom and
            // transform check above decides whether Show(true) builds the view again.
            FairyGUI.UIPackage.RemovePackage("ui/shop");
            this.Dispose();
        }
    }

}
