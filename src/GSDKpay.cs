using System;
using System.Collections.Generic;
using UnityEngine;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;

/// <summary>
/// Billing glue around the platform SDK: the products (Resources "payprops", one a line:
/// id,price,Name,Des,addDiamond,addCoin,addPower,ExchangeName,ExchangePrice), the payment call and
/// the delivery of a paid product.
/// </summary>
public class GSDKpay
{
    private static GSDKpay _instance;
    private static bool inited;

    // Set in Init from the SDK platform; false while the SDK is not used (config itempay=0).
    public static bool IsInternalNetwork;
    // Store builds keep unsent orders and show the re-check button (ShopPanel.BuDan).
    public static bool IsCheckOrder;
    // Test-payment switch set by the maker's gift codes; payments still go through the SDK and
    // nothing is granted without a paid answer.
    public static int openTestPay;

    public List<PayProp> myPayPropList = new List<PayProp>();
    // Stamina each product gives (PayProp has no field for it).
    Dictionary<int, int> addPower = new Dictionary<int, int>();

    public static GSDKpay GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GSDKpay();
            _instance.LoadProps();
        }
        return _instance;
    }

    public static bool IsInited()
    {
        return inited;
    }

    public void Init()
    {
        inited = true;
        IsInternalNetwork = GSDK.Instance.IsInternalNetworkPlatform();
        IsCheckOrder = !IsInternalNetwork;
    }

    void LoadProps()
    {
        TextAsset text = Resources.Load<TextAsset>("payprops");
        foreach (string line in text.text.Split('\n'))
        {
            string row = line.Trim();
            if (row == string.Empty || row.StartsWith("#"))
            {
                continue;
            }
            string[] f = row.Split(',');
            PayProp prop = new PayProp();
            prop.id = int.Parse(f[0]);
            prop.price = int.Parse(f[1]);
            prop.Name = f[2];
            prop.Des = f[3];
            prop.addDiamond = int.Parse(f[4]);
            prop.addCoin = int.Parse(f[5]);
            addPower[prop.id] = int.Parse(f[6]);
            prop.ExchangeName = f[7];
            prop.ExchangePrice = float.Parse(f[8], System.Globalization.CultureInfo.InvariantCulture);
            myPayPropList.Add(prop);
        }
    }

    public PayProp getProp(int id)
    {
        return myPayPropList.Find(p => p.id == id);
    }

    /// <summary>
    /// Asks the SDK to bill product id. Only a paid answer delivers the product; the callback gets
    /// every answer.
    /// </summary>
    public void CallPay(int id, Action<PayInfo, PayResultInfo> callback)
    {
        PayProp prop = getProp(id);
        PayInfo info = new PayInfo();
        info.PropID = id.ToString();
        info.PropName = prop.Name;
        info.Price = prop.price;
        Debug.Log("支付:" + prop.Name + (openTestPay > 0 ? " test" + openTestPay : ""));
        GSDK.Instance.StartPayAsync(info, (PayResultInfo result) =>
        {
            Debug.Log("支付结果:" + result.Status + " 订单号:" + result.Order);
            if (result.Status == EPayResultStatus.Success && IsCheckOrder)
            {
                // Store builds keep the order and deliver only on a Success order check; a failed
                // check leaves it for ShopPanel's re-check (BuDan).
                SaveData savedata = GameManager.GetInstance().savedata;
                savedata.AddPayStr(result.Order, info.PropID);
                GSDK.Instance.StartCheckOrderAsync(result.Order, (CheckOrderResultInfo check) =>
                {
                    if (check.Status == ECheckOrderResultStatus.Success)
                    {
                        savedata.DeletePayStr(check.Order);
                        BuySuccess(info);
                    }
                    else
                    {
                        savedata.UpdatePayStr(check.Order, 1);
                    }
                });
            }
            else if (result.Status == EPayResultStatus.Success)
            {
                BuySuccess(info);
            }
            if (callback != null)
            {
                callback(info, result);
            }
        });
    }

    /// <summary>
    /// Delivers a paid product: its diamonds, coins and stamina, and counts the payment.
    /// </summary>
    public void BuySuccess(PayInfo info)
    {
        int id;
        PayProp prop = int.TryParse(info.PropID, out id) ? getProp(id) : null;
        if (prop == null)
        {
            Debug.Log("未知道具:" + info.PropID);
            return;
        }
        SaveData savedata = GameManager.GetInstance().savedata;
        if (prop.addDiamond > 0)
        {
            savedata.AddDiamond(prop.addDiamond);
        }
        if (prop.addCoin > 0)
        {
            savedata.AddCoin(prop.addCoin);
        }
        if (addPower[prop.id] > 0)
        {
            savedata.BuyPower(addPower[prop.id]);
        }
        savedata.AddPayCount(1);
        if (UIManager.GetInstance() != null)
        {
            UIManager.GetInstance().RefershAccount();
        }
    }
}
