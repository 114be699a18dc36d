using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using UnityEngine;
using Xunit;

// GSDKpay's rules: a purchase ends unpaid on the SDK stand-in and grants nothing; a paid answer, which only a
// test can set (GSDK.TestPayAnswer is internal to the SDK stand-in and visible to this assembly), makes
// BuySuccess grant the product.
[Collection("engine")]
public class PayTests
{
    // A new save on the shipped data, GameManager without Awake, and the SDK set up as the store build does.
    static SaveData NewGame()
    {
        EngineLoop.Reset();
        EngineLoop.ProjectRoot = TestGame.Root();
        EngineLoop.PersistentDataPath = TestGame.NewDir();
        GameManager gm = (GameManager)RuntimeHelpers.GetUninitializedObject(typeof(GameManager));
        gm.gamenettype = GameNetType.LOCAL;
        gm.localdata = new LocalData();
        typeof(GameManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, gm);
        gm.localdata.Init("hylmdata.db");
        gm.savedata = new SaveData();
        gm.savedata.Init(true);
        Environment.SetEnvironmentVariable("GSDK_INTERNAL", "0");
        GSDK.Instance.Initialize(null);
        GSDKpay.GetInstance().Init();
        return gm.savedata;
    }

    static void BuyThroughShopIcon(PayProp prop)
    {
        ShopIcon icon = new ShopIcon();
        icon.payprop = prop;
        // The notice's "yes" button runs PayYes.
        typeof(ShopIcon).GetMethod("PayYes", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(icon, null);
        EngineLoop.RunUntilIdle();
    }

    [Fact]
    public void ShopPurchaseEndsUnpaidAndGrantsNothing()
    {
        SaveData save = NewGame();
        int coin = save.account.coin, diamond = save.account.diamond;
        Assert.Equal(6, GSDKpay.GetInstance().myPayPropList.FindAll(p => p.addCoin > 0 || p.addDiamond > 0).Count);
        foreach (PayProp prop in GSDKpay.GetInstance().myPayPropList.GetRange(0, 6))
            BuyThroughShopIcon(prop);
        Assert.Equal(coin, save.account.coin);
        Assert.Equal(diamond, save.account.diamond);
        Assert.Equal("0", save.GetAction("pay"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void PaidAnswerSetByTheTestMakesBuySuccessGrant()
    {
        SaveData save = NewGame();
        int coin = save.account.coin, diamond = save.account.diamond;
        PayProp diamonds = GSDKpay.GetInstance().getProp(1), coins = GSDKpay.GetInstance().getProp(4);
        GSDK.Instance.TestPayAnswer = EPayResultStatus.Success;
        try
        {
            BuyThroughShopIcon(diamonds);
            GSDKpay.GetInstance().BuySuccess(new PayInfo { PropID = coins.id.ToString() });
        }
        finally
        {
            GSDK.Instance.TestPayAnswer = EPayResultStatus.NotPaid;
        }
        Assert.Equal(diamond + diamonds.addDiamond, save.account.diamond);
        Assert.Equal(coin + coins.addCoin, save.account.coin);
        Assert.Equal("2", save.GetAction("pay"));
        Assert.Empty(EngineLoop.Errors);
    }
    [Fact]
    public void StaminaPurchaseEndsUnpaidAndGrantsNothing()
    {
        SaveData save = NewGame();
        int power = save.account.power;
        // LevelItem's "not enough stamina" notice buys pack 7 (or 10 on two channels) this way.
        GSDKpay.GetInstance().CallPay(GSDKpay.GetInstance().getProp(7).id, null);
        EngineLoop.RunUntilIdle();
        Assert.Equal(power, save.account.power);
        Assert.Equal("0", save.GetAction("pay"));
        Assert.Empty(save.paystrList);
    }

    [Fact]
    public void PaidOrderFailingItsCheckIsKeptForRecheckAndGrantsNothing()
    {
        SaveData save = NewGame();
        int diamond = save.account.diamond;
        GSDK.Instance.TestPayAnswer = EPayResultStatus.Success;
        try
        {
            GSDKpay.GetInstance().CallPay(1, null);
        }
        finally
        {
            GSDK.Instance.TestPayAnswer = EPayResultStatus.NotPaid;
        }
        EngineLoop.RunUntilIdle();
        Assert.Equal(diamond, save.account.diamond);
        Assert.Single(save.paystrList);
        Assert.Equal(1, save.paystrList[0].count);
    }
}
