using System;
using UnityEngine;
using Xunit;

// The game's clock (TimeUtil) and the currency rule of GameManager.IsMoneyEnough (MoneyType).
public class TimeUtilTests
{
    [Fact]
    public void BeforeLoginTheClockIsTheMachinesAtTheStartPlusRealTime()
    {
        EngineLoop.Reset();
        NetManager.loginTimeStamp = 0;
        DateTime start = TimeUtil.GetNowTime();
        // The engine stand-in's real time runs ahead of the machine's while frames are simulated, so the start
        // taken once may lie somewhat before this process's.
        Assert.InRange(start, DateTime.Now.AddHours(-1), DateTime.Now);

        Time.timeScale = 0.5f;
        EngineLoop.RunFor(600f);
        Assert.InRange((TimeUtil.GetNowTime() - start).TotalSeconds, 599.9, 600.1);
    }

    [Fact]
    public void AfterLoginTheClockIsServerTimePlusRealTimeSinceLogin()
    {
        EngineLoop.Reset();
        try
        {
            EngineLoop.RunFor(2f);
            NetManager.loginTimeStamp = 1700000000;
            TimeUtil.LoginRealTime = Time.realtimeSinceStartup;
            DateTime server = NetManager.ConvertLongToDateTime(1700000000);
            Assert.Equal(server, TimeUtil.GetNowTime());

            Time.timeScale = 0.5f;
            EngineLoop.RunFor(10f);
            double elapsed = (TimeUtil.GetNowTime() - server).TotalSeconds;
            // Real time counts, not game time slowed by timeScale.
            Assert.InRange(elapsed, 9.99, 10.05);
        }
        finally
        {
            NetManager.loginTimeStamp = 0;
            TimeUtil.LoginRealTime = 0;
        }
    }

    [Fact]
    public void IsMoneyEnoughSpendsDiamondsForZuanshiAndCoinsForOne()
    {
        GameManager gm = TestGame.Open(TestGame.NewDir());
        gm.savedata.account.diamond = 300;
        gm.savedata.account.coin = 500;

        Assert.True(gm.IsMoneyEnough(MoneyType.zuanshi, 200, true));
        Assert.Equal(100, gm.savedata.account.diamond);
        Assert.Equal(500, gm.savedata.account.coin);

        Assert.True(gm.IsMoneyEnough(1, 500));
        Assert.Equal(0, gm.savedata.account.coin);
        Assert.Equal(100, gm.savedata.account.diamond);
    }
}
