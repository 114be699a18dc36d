using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using CyvaTec.Games.Entity;
using GameServer;
using LitJson;
using UnityEngine;
using Xunit;

// The game online (itempay on, GSDK_INTERNAL 0) against the server stand-in (stubs/GameServer) started here on
// loopback ports chosen free; the client reaches its HTTP hosts through the stand-in as its proxy.
[Collection("engine")]
public class OnlineTests
{
    // Runs frames until done() or 20 s of real time (replies come from sockets, so real time must pass).
    static void RunUntil(Func<bool> done)
    {
        Stopwatch w = Stopwatch.StartNew();
        while (!done() && w.Elapsed.TotalSeconds < 20)
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(done(), FairyGUI.GRoot.inst.Print() + string.Join("\n", EngineLoop.Errors));
    }

    // The game started online on a new save against the server: its config has come, and Back has closed the
    // announcements that came up first.
    static GameManager StartOnline(StandInServer server)
    {
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.HttpPort);
        Environment.SetEnvironmentVariable("GSDK_INTERNAL", "0");
        EngineLoop.Reset();
        EngineLoop.ProjectRoot = TestGame.Root();
        EngineLoop.PersistentDataPath = TestGame.NewDir();
        Player.Start(false);
        EngineLoop.RunUntilIdle();
        GameManager gm = GameManager.GetInstance();
        Assert.Equal(GameNetType.INTERNET, gm.gamenettype);
        RunUntil(() => NetManager.loginIP == "127.0.0.1" && gm.AnnounceList.Count > 0 && AnnoucePanel.GetInstance().IsShow());
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.RunUntilIdle();
        return gm;
    }

    [Fact]
    public void TheStartPanelsLogButtonOpensLogPanelWhichListsTheLog()
    {
        using (StandInServer server = StandInServer.Start(0, 0, 0))
        {
            StartOnline(server);
            Assert.True(Player.Click("log"));
            EngineLoop.RunUntilIdle();
            Assert.True(LogPanel.GetInstance().IsShow());
            // The WeChat login logs its steps.
            EngineLoop.PressKey(KeyCode.Return);
            RunUntil(() => LogPanel.GetInstance().gcom.GetChild("list").asList.numChildren > 0);
            Assert.Empty(EngineLoop.Errors);
        }
    }

    [Fact]
    public void AWeChatLoginWhenTheRuleAllowsTwoCharactersListsTheCharacterAndAnEmptySlot()
    {
        using (StandInServer server = StandInServer.Start(0, 0, 0))
        {
            server.State.MaxCharacterCount = 2;
            long id = server.State.NewCharacter("wx_player1", "First").Data.Id;
            StartOnline(server);
            EngineLoop.PressKey(KeyCode.Return);
            RunUntil(() => CharacterListPanel.GetInstance().IsShow());
            FairyGUI.GList slots = CharacterListPanel.GetInstance().gcom.GetChild("n2").asList;
            Assert.Equal(2, slots.numChildren);
            Assert.Equal("ID:" + id, slots.GetChildAt(0).asCom.GetChild("time").text);
            Assert.Equal(0, slots.GetChildAt(1).asCom.GetController("c1").selectedIndex);
        }
    }

    [Fact]
    public void CloudSaveRestoresOnLoginEnterGameHasTheEightPartsAndMailRewardsReachTheSave()
    {
        using (StandInServer server = StandInServer.Start(0, 0, 0))
        {
            GameManager gm = StartOnline(server);

            // Upload a cloud save for the WeChat account the SDK stand-in signs in, then list it.
            string account = "wx_player1";
            gm.savedata.SetSaveAccount(account);
            // The form body holds the save: a nickname with '&' and '+' comes back whole.
            gm.savedata.SetNickName("Cloud&Co+");
            for (int i = 0; i < gm.savedata.account.guide.Count; i++) gm.savedata.account.guide[i] = 1;
            string added = null, listed = null;
            ServerSaveData.GetInstance().AddSaveData(r => added = r);
            RunUntil(() => added != null);
            Assert.Equal(0, (int)JsonMapper.ToObject(added)["status"]);
            ServerSaveData.GetInstance().LoadList(account, r => listed = r);
            RunUntil(() => listed != null);
            Assert.Equal(1, JsonMapper.ToObject(listed)["data"].Count);

            // WeChat login (the start panel's focused button): no character yet, so the cloud save (its tutorial
            // done) is restored and a character is made with its nickname; entering uploads the eight parts.
            EngineLoop.PressKey(KeyCode.Return);
            RunUntil(() => NetManager.IsLogin() && NetManager.checkDataFull() && !NetManager.HasMessageToRequest() && MainMenu.GetInstance().transform != null);
            Character character = server.State.Accounts[account].Single();
            Assert.Equal("Cloud&Co+", character.Data.Name);
            Assert.Equal(NetManager.namelist.OrderBy(n => n), character.Entities.Keys.OrderBy(n => n));
            Assert.Empty(server.State.CloudSaves);
            // The server's roll message scrolls over the main menu.
            RunUntil(() => RollMessagePanel.GetInstance().status == RollMessageStatus.ROLLING);
            Assert.Equal(server.State.RollMessages[0], RollMessagePanel.GetInstance().gcom.GetChild("n4").asCom.GetChild("title").text);

            // Mail: take the first mail's rewards as the mail item does; the coins reach the save and the server
            // marks the mail received.
            GetMailsResponse mails = null;
            // ClientCommand (internal) hands the reply to its MailsResultAct, as MailPanel sets it.
            var resultAct = typeof(NetManager).Assembly.GetType("ClientCommand").GetField("MailsResultAct");
            resultAct.SetValue(null, (Action<GetMailsResponse>)(r => mails = r));
            NetManager.Session.GetMails(new GetMailsRequest { Index = 0, Count = 50 });
            RunUntil(() => mails != null);
            Assert.Equal(3, mails.Items.Count);
            MailItem item = new MailItem { _data = mails.Items[0] };
            int coin = gm.savedata.account.coin;
            gm.ToGetReward(item.Take(), true);
            NetManager.Session.ReceiveMail(new IdMessage { Id = item._data.Id });
            RunUntil(() => !NetManager.HasMessageToRequest());
            Assert.Equal(coin + 5000, gm.savedata.account.coin);
            Assert.Equal(MailStatus.Received, character.Mails[0].Status);
            resultAct.SetValue(null, null);
        }
    }
}
