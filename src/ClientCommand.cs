/*
 * Receives server-to-client calls and applies them on the client: Command.Invoke routes each
 * incoming message through GameClientServiceMethodInvoker to the matching public method here. Each
 * handler updates NetManager state, Unity UI panels or the static entity cache, then raises a
 * static callback hook for screens that subscribed. Sign-in runs through LoginResponse, which
 * stores account data and then either raises LoginAct or sends EnterGame itself;
 * NewCharacterResponse also sends EnterGame; EnterGameResponse then loads the saved entities and
 * calls NetManager.Login. Many handlers call NetManager.ClearCurrentMessage, and failure branches
 * offer NetManager.ResendMessage as the retry action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvaTec.Games.Entity;
using CyvaTec.Games.Runtime.Serialization.Protobuf;
using UnityEngine;

class ClientCommand : Command, IGameClientService {
    /// <summary>
    /// Command.Invoke reads this through the Invoker property to find which method of this object a
    /// message targets.
    /// </summary>
    private IGameServiceMethodInvoker _Invoker = new GameClientServiceMethodInvoker();
    public override IGameServiceMethodInvoker Invoker {
        get { return _Invoker; }
    }

    /// <summary>
    /// These hooks are static, so every instance shares them; each handler checks for null, so an
    /// unassigned hook is skipped, and assigning with = replaces any earlier subscriber.
    /// </summary>
    public static Action<GameLoginResponse> LoginAct;
    public static Action EnterGameAct;
    public static Action BindAct;
    public static Action<GetMailsResponse> MailsResultAct;
    public static Action<MailData> MailCreatedAct;
    public static Action<MailData> MailUpdatedAct;
    public static Action<IdMessage> MailDeletedAct;
    public static Action<MailData> MailReceivedAct;
    public static Action<AbstractMailDataListResponse> MailListReceivedAct;
    
    /// <summary>
    /// Keyed by GameEntityData.Name; EnterGameResponse replaces the whole dictionary and
    /// GameEntityCreated adds or overwrites one entry.
    /// </summary>
    public static Dictionary<string, GameEntityData> gameEntities = new Dictionary<string, GameEntityData>();

    public delegate void entityDelegate(GameEntityData data);
    public delegate void eventDelegate();

    /// <summary>
    /// Raised once per entity during EnterGameResponse and once per GameEntityCreated or
    /// GameEntityUpdated message.
    /// </summary>
    public static entityDelegate eventhandler;

    /// <summary>
    /// 由服务器来确认玩家是否登录成功
    /// </summary>
    /// <param name="req"></param>
    public void LoginResponse(GameLoginResponse req) {
        if (req.Success) {
            // Account, rule and user data are stored before LoginAct runs, so subscribers can
            // already read them from NetManager.
            NetManager.accountdata = req.Account;
            NetManager.gameruledata = req.GameRule;
            NetManager.userdata = req.User;
            Debug.Log(string.Format("今日充值:{0},本月充值:{1},防沉迷规则:{2}", req.Account.PayMoneyOfDay, req.Account.PayMoneyOfMonth, req.GameRule.AddictionCategory));
            NetManager.ClearCurrentMessage();
            if (LoginAct != null)
                LoginAct(req);
            else {
                //服务器重启时,客户端直接进入游戏.
                EnterGameRequest msg = new EnterGameRequest();
                // This fallback needs NetManager.character to be set already; otherwise reading Id
                // fails.
                msg.Id = NetManager.character.Id;
                NetManager.Session.EnterGame(msg);
            }
        }
        else {
            // The loading panel is hidden before the retry prompt opens, and confirming the prompt
            // calls ResendMessage.
            TcpLoadingPanel.GetInstance().Show(false);
            NoticePanel.GetInstance().Refresh("login失败,是否重试?", true, NetManager.ResendMessage, false, false);
        }
    }

    /// <summary>
    /// 进入游戏，创建或加载保存游戏
    /// </summary>
    /// <param name="req"></param>
    public void EnterGameResponse(EnterGameResponse req) {
        // Cleared whether or not entering succeeded.
        NetManager.ClearCurrentMessage();
        if(req.Success) {
            DebuggerTest.Log(string.Format("进入游戏{0},存储数据{1}条，未读邮件{2}" , req.CharacterId, req.GameEntities.Count, req.UnreadMailCount));
            // Unity's overloaded bool check on transform skips hiding the panel when it is
            // missing.
            if (CharacterListPanel.GetInstance().transform) CharacterListPanel.GetInstance().Show(false);
            // eventhandler sees each entity before the dictionary is rebuilt below, so during
            // these callbacks gameEntities still holds the previous set.
            foreach (GameEntityData gameEntity in req.GameEntities) {
                Debug.Log(string.Format("{0}:长度{1}", gameEntity.Name, gameEntity.Content.Length));
                if (eventhandler != null)
                    eventhandler(gameEntity);
            }
            // ToDictionary throws ArgumentException if two entities share a Name; for entities "a"
            // and "b" the result has exactly those two keys.
            gameEntities = req.GameEntities.ToDictionary((GameEntityData p) => p.Name);
            // For example, UnreadMailCount 3 sets the red point and 0 clears it.
            MainMenu.GetInstance().mailRedPoint = req.UnreadMailCount > 0;
            if (EnterGameAct != null)
                EnterGameAct();
            // Runs after EnterGameAct, so subscribers act before NetManager.Login.
            NetManager.Login();
        } else {
            NoticePanel.GetInstance().Refresh(req.ErrMsg, false, null, false, false);
        }
    }

    /// <summary>
    /// 角色创建结果
    /// </summary>
    /// <param name="req"></param>
    public void NewCharacterResponse(NewCharacterResponse req) {
        if (req.Success) {
            // Stored first so that later code reading NetManager.character, such as the
            // LoginResponse fallback, gets the new character.
            NetManager.character = req.Character;
            DebuggerTest.Log(string.Format("角色创建成功{0}" , req.Character.Id));
            EnterGameRequest enterGameReq = new EnterGameRequest();
            enterGameReq.Id = req.Character.Id;
            // Sends through the Session inherited from Command, which Bind must have set, not
            // through NetManager.Session.
            Session.EnterGame(enterGameReq);
            NetManager.ClearCurrentMessage();
        } else {
            TcpLoadingPanel.GetInstance().Show(false);
            NoticePanel.GetInstance().Refresh("角色创建失败,是否重试?", true, NetManager.ResendMessage, false, false);
        }
    }

    /// <summary>
    ///  服务器返回错误消息提示
    /// </summary>
    /// <param name="req"><see cref="GameErrorRequest"/> 消息</param>
    public void ShowError(GameErrorRequest req) {
        DebuggerTest.LogError("服务返回错误信息:" + req.Message);
        // Does not call ClearCurrentMessage, unlike most handlers.
        UIManager.GetInstance().Notice(string.Format("错误:{0}", req.Message));
    }

    /// <summary>
    /// 游戏实体创建
    /// </summary>
    /// <param name="req"></param>
    public void GameEntityCreated(GameEntityData req) {
        DebuggerTest.Log(string.Format("字段创建成功{0}" , req.Name));
        // The indexer overwrites an existing entry with the same Name instead of throwing.
        gameEntities[req.Name] = req;
        if (eventhandler != null)
            eventhandler(req);
        NetManager.ClearCurrentMessage();
    }

    /// <summary>
    /// 游戏实体更新
    /// </summary>
    /// <param name="req"></param>
    public void GameEntityUpdated(GameEntityData req) {
        DebuggerTest.Log(string.Format("字段更新成功{0}" , req.Name));
        // Only notifies eventhandler; gameEntities keeps whatever entry it already had for this
        // name.
        if (eventhandler != null)
            eventhandler(req);
        NetManager.ClearCurrentMessage();
    }

    public void GameEntityUpdatedS(EntityUpdateResponse req) {
        // Only logs each entity; neither eventhandler nor gameEntities receives the batch.
        Debug.Log(string.Format("多个字段被更新 数量={0}", req.GameEntities.Count));
        foreach (var entity in req.GameEntities) {
            Debug.Log(string.Format("字段更新成功 {0}{1}" , entity.Name , entity.Content));
        }
        NetManager.ClearCurrentMessage();
    }

    /// <summary>
    /// 绑定帐号结果
    /// </summary>
    /// <param name="req"></param>
    public void ChangeAccountResult(ChangeAccountResponse req) {
        DebuggerTest.Log(string.Format("绑定帐号返回结果{0}", req.Value));
        if (req.Success) {
            // On success Value is the new account; on failure the same field is shown as the error
            // text.
            NetManager.Account = req.Value;
            if (BindAct != null)
                BindAct();
        } else {
            TcpLoadingPanel.GetInstance().Show(false);
            NoticePanel.GetInstance().Refresh("绑定失败:" + req.Value, false, null, false, false);
        }
        // Cleared in both branches.
        NetManager.ClearCurrentMessage();
    }

    /// <summary>
    /// 服务器断开连接
    /// </summary>
    /// <param name="req"></param>
    public void Disconnect(DisconnectionRequest req) {
        // Zero time scale pauses time-scaled gameplay while the disconnect notice is open.
        Time.timeScale = 0;
        NetManager.Disconnect();
        DebuggerTest.LogError("服务器主动断开:" + req.Message);
        // A null or empty message falls back to the default text; both prompts return to the start
        // screen through BacktoStart.
        if(req.Message != null && !req.Message.Equals(string.Empty)) {
            NoticePanel.GetInstance().Refresh(req.Message, false, () => NetManager.BacktoStart(), false, false);
        } else {
            NoticePanel.GetInstance().Refresh("网络连接已断开,确认后返回登录界面", false, () => NetManager.BacktoStart(), false, false);
        }
    }

    /// <summary>
    /// 系统消息接收
    /// </summary>
    /// <param name="req"></param>
    public void SystemMessage(CyvaTec.Games.Entity.SystemMessage req) {
        Debug.LogWarning("系统消息" + req);
    }

    public void RollMessage(CyvaTec.Games.Entity.RollMessage req) {
        // Only queued here; this handler does not display it.
        NetManager.RollMessageQue.Enqueue(req.Message);
        Debug.Log("跑马灯:" + req);
    }

    /// <summary>
    /// 平台newcookie充值更新
    /// </summary>
    /// <param name="req"></param>
    public void AccountUpdated(AccountData req) {
        NetManager.accountdata = req;
        // Refreshes the account view only when the main menu's transform exists.
        if (MainMenu.GetInstance().transform) MainMenu.GetInstance().RefreshAccount();
        Debug.Log(string.Format("基于平台今日充值:{0},本月充值:{1}", req.PayMoneyOfDay, req.PayMoneyOfMonth));
    }

    /// <summary>
    /// 游戏帐号newcookie充值更新
    /// </summary>
    /// <param name="req"></param>
    public void UserUpdated(UserData req) {
        NetManager.userdata = req;
        if (MainMenu.GetInstance().transform) MainMenu.GetInstance().RefreshAccount();
        Debug.Log(string.Format("基于游戏性今日充值:{0},本月充值:{1}", req.PayMoneyOfDay, req.PayMoneyOfMonth));
    }

    /// <summary>
    /// 角色累计充值更新(角色和帐户信息同步更新)
    /// </summary>
    /// <param name="req"></param>
    public void CharacterUpdated(CharacterData req) {
        Debug.Log(string.Format("更新了累计充值{0}", req.Totalpay));
        // Only Totalpay is copied; NetManager.character must be non-null.
        NetManager.character.Totalpay = req.Totalpay;
        // int.Parse throws if the saved "pay" value is not an integer; for example Totalpay 30
        // with saved "0" adds one pay count, while saved "1" adds nothing.
        if (req.Totalpay > 0 && int.Parse(GameManager.GetInstance().savedata.GetAction("pay")) == 0) {
            GameManager.GetInstance().savedata.AddPayCount(1);
        }
    }

    /// <summary>
    /// 得到邮件请求数据
    /// </summary>
    /// <param name="req"></param>
    public void GetMailsResult(GetMailsResponse req) {
        // Cleared before the callback, so subscribers can send a new request.
        NetManager.ClearCurrentMessage();
        if (MailsResultAct != null)
            MailsResultAct(req);
    }
    /// <summary>
    /// 新邮件
    /// </summary>
    /// <param name="req"></param>
    public void MailCreated(MailData req) {
        DebuggerTest.Log(string.Format("收到了邮件{0}", req.Id));
        // The notice appears even when no MailCreatedAct subscriber exists.
        UIManager.GetInstance().Notice("收到了新邮件!");
        if (MailCreatedAct != null)
            MailCreatedAct(req);
        //绘制主界面红点
        if (MainMenu.GetInstance().transform) {
            MainMenu.GetInstance().mailRedPoint = true;
            MainMenu.GetInstance().RefreshRedPoint();
        }
    }
    /// <summary>
    /// 邮件更新
    /// </summary>
    /// <param name="req"></param>
    public void MailUpdated(MailData req) {
        DebuggerTest.Log(string.Format("邮件更新了{0}", req.Id));
        NetManager.ClearCurrentMessage();
        if (MailUpdatedAct != null)
            MailUpdatedAct(req);
    }
    /// <summary>
    /// 邮件删除
    /// </summary>
    /// <param name="req"></param>
    public void MailDeleted(IdMessage req) {
        DebuggerTest.Log(string.Format("邮件删除了{0}", req.Id));
        // Neither this handler nor MailListDeleted calls ClearCurrentMessage.
        if (MailDeletedAct != null)
            MailDeletedAct(req);
    }
    /// <summary>
    /// 邮件领取
    /// </summary>
    /// <param name="req"></param>
    public void MailReceived(MailData req) {
        DebuggerTest.Log(string.Format("邮件已领奖{0}", req.Id));
        NetManager.ClearCurrentMessage();
        if (MailReceivedAct != null)
            MailReceivedAct(req);
    }
    /// <summary>
    /// 批量删除
    /// </summary>
    /// <param name="req"></param>
    public void MailListDeleted(AbstractMailDataListResponse req) {
        DebuggerTest.Log(string.Format("有邮件被删除{0}", req.Items.Count));
    }
    /// <summary>
    /// 批量领取
    /// </summary>
    /// <param name="req"></param>
    public void MailListReceived(AbstractMailDataListResponse req) {
        DebuggerTest.Log(string.Format("邮件批量被领取{0}", req.Items.Count));
        NetManager.ClearCurrentMessage();
        if (MailListReceivedAct != null)
            MailListReceivedAct(req);
    }

    /// <summary>
    /// 获取累计充值
    /// </summary>
    /// <param name="req"></param>
    public void GetTotalPay(TotalPayResponse req) {
        Debug.Log(string.Format("累计充值回复{0}:", req.TotalPay));
        NetManager.ClearCurrentMessage();
    }

    /// <summary>
    /// 获取随机玩家
    /// </summary>
    /// <param name="req"></param>
    public void RandPlayer(RandPlayerResponse req) {
        string log = string.Empty;
        // Joins names with trailing spaces; players "A" and "B" give "A B ".
        req.Player.ForEach(d => log += d.Name + " ");
        Debug.Log(string.Format("获取随机玩家:{0}", log));
        NetManager.ClearCurrentMessage();
    }

}
