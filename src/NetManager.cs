/*
 * Runs the client's TCP session from static state. Login connects to a login endpoint and sends
 * one login request; LoginOver then connects to the endpoint named in the response and binds the
 * command handler to the new session. Network callbacks only push into queues. Update, pumped each
 * frame by the MonoComponent that Init creates, drains those queues, dispatches responses and
 * sends one request at a time, holding it in currentMessage until ClearCurrentMessage releases it.
 * Save entities are created on or updated to the server depending on whether ClientCommand already
 * holds them, and helpers at the end convert timestamps and ages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using CyvaTec.Games.Entity;
using CyvaTec.Games.Framework.Networking;
using CyvaTec.Games.Runtime.Serialization.Protobuf;

/// <summary>
/// 网络连接管理类
/// </summary>
public class NetManager
{
    /// <summary>
    /// 成功请求登录部署的时间戳
    /// </summary>
    public static long loginTimeStamp;
    /// <summary>
    /// Read by GetPayMoneyOfMonth and GetPayMoneyOfDay, which use accountdata when gameruledata's
    /// AddictionCategory is Account and userdata for any other category.
    /// </summary>
    public static AccountData accountdata;
    public static UserData userdata;
    public static GameRuleData gameruledata;

    /// <summary>
    /// 当前连接的服务器
    /// </summary>
    public static string loginIP;

    public static ushort loginPort;

    /// <summary>
    /// 当前静默帐号
    /// </summary>
    public static int visitoryType;

    /// <summary>
    /// Stored by the four-argument Login and passed back into it by ReconnectServer;
    /// NewCharacterCheck consults cloud saves only when this is WX.
    /// </summary>
    public static LoginType logintype;

    /// <summary>
    /// 当前连接帐号
    /// </summary>
    public static string Account;


    /// <summary>
    /// 断线后需要重新连接所用的
    /// </summary>
    private static EndpointData currentEndPointData;
    /// <summary>
    /// Kept with currentEndPointData so ReconnectServer can repeat the same login; its
    /// BirthTimestamp also feeds GetLoginBirth and GetLoginAge.
    /// </summary>
    private static LoginRequest currentRequest;
    /// <summary>
    /// Replaced on each login step: first a connection to the login endpoint, then one to the game
    /// endpoint named in the LoginResponse.
    /// </summary>
    public static Connection connection;

    /// <summary>
    /// 接受消息的回调
    /// </summary>
    private static Command command;
    public static CharacterData character;

    #region TCP访问

    /// <summary>
    /// Login response bytes from the RequestOnce callback, queued so that LoginOver runs inside
    /// Update rather than in the callback.
    /// </summary>
    private static Queue<byte[]> bytesQue = new Queue<byte[]>();
    /// <summary>
    /// Filled by Connection_MessageReceived and drained in Update, where each message goes to
    /// command.Invoke in arrival order.
    /// </summary>
    private static Queue<Message> responseQue = new Queue<Message>();
    /// <summary>
    /// Outgoing messages wait here; Update takes the next one only when currentMessage is null, so
    /// at most one request is in flight.
    /// </summary>
    private static Queue<Message> requestQue = new Queue<Message>();
    /// <summary>
    /// 需要被更新的请求队列
    /// </summary>
    private static List<string> requestUpload = new List<string>();
    /// <summary>
    /// Entity names iterated by checkDataFull, GetAllSaveData and upLoadOrUpdateAllData.
    /// </summary>
    public static string[] namelist = new string[] { "Account", "Chapter", "Equip", "EquipPiece", "Hero", "Level", "PayStrList", "Train" };

    /// <summary>
    /// Holds the in-flight and queued messages across a reconnect until EnterGameAct moves them
    /// back; Connection_Disconnected empties it.
    /// </summary>
    private static Queue<Message> tempQue = new Queue<Message>();
    /// <summary>
    /// Connect callbacks enqueue closures here, and Update runs at most one per frame.
    /// </summary>
    private static Queue<Action> actionQue = new Queue<Action>();

    #endregion
    /// <summary>
    /// 当前服务器的滚动消息需求
    /// </summary>
    public static Queue<string> RollMessageQue = new Queue<string>();
    /// <summary>
    /// 最后一个未响应的消息
    /// </summary>
    private static Message currentMessage = null;
    

    /// <summary>
    /// Set by EnQueRequest and consumed by Update, which uses it as the trigger to resend the
    /// in-flight message while the socket is down.
    /// </summary>
    private static bool newMessage = false;

    private static bool _isLogin = false;

    public static bool OpenVistorLogin()
    {
        // True when visitoryType is zero or more, or when the saved account uid is anything other
        // than "0".
        return visitoryType >= 0 || GameManager.GetInstance().savedata.account.uid != "0";
    }
    public static void Init()
    {
        // The MonoComponent's OnUpdate is pointed at Update, which is what drives all queue
        // processing.
        GameObject go = new GameObject("net");
        MonoComponent mComponent = go.AddComponent<MonoComponent>();
        mComponent.OnUpdate = Update;
        responseQue.Clear();
        requestQue.Clear();
        requestUpload.Clear();
        RollMessageQue.Clear();
        currentMessage = null;
    }
    /// <summary>
    /// 网络连接对象
    /// </summary>
    public static IGameServerService Session { get; private set; }
    
    /// <summary>
    /// 成功登陆后初始化网络模块
    /// </summary>
    public static void Login()
    {
        // Only sets the flag; IsLogin also needs a non-empty Account, which LoginOver assigns.
        _isLogin = true;
    }
    public static bool IsLogin()
    {
        // Example: after Login() with Account still empty, IsLogin returns false.
        bool hasAccount = Account != null && !Account.Equals(string.Empty);
        return hasAccount && _isLogin;
    }


    public static bool HasMessageToRequest()
    {
        // Pending save uploads count as outstanding work alongside queued and in-flight messages.
        return requestQue.Count > 0 || currentMessage != null || requestUpload.Count > 0;
    }

    /// <summary>
    /// 断开连接时重置数据
    /// </summary>
    public static void Disconnect()
    {
        // Clears the login flag and pending request state before closing the connection;
        // responseQue and tempQue are left as they are.
        _isLogin = false;

        currentMessage = null;
        requestUpload.Clear();
        requestQue.Clear();
        connection.DisConnect();
    }

    public static void EnQueRequest(Message msg)
    {
        // Queued only; Update sends it once the in-flight slot is free.
        requestQue.Enqueue(msg);
        newMessage = true;
    }
    public static void TimeOut()
    {
        // Picks the prompt by socket state: a closed socket offers a reconnect, an open one offers
        // to resend the in-flight message.
        if (IsDisconnected())
        {
            //断开,连接已断开,是否重新连接？
            //超时,网络不通畅,是否重试？
            if (Time.timeScale == 1) //断开时消息也需要暂停游戏
            {
                // Pauses the game while the reconnect prompt is shown; the confirm callback sets
                // the time scale back to 1 after starting the reconnect.
                Time.timeScale = 0;
            }
            NoticePanel.GetInstance().Refresh("连接已断开,是否重新连接?", true, () =>
            {
                ReconnectServer();
                Time.timeScale = 1;
            });
        }
        else
        {
            NoticePanel.GetInstance().Refresh("连接超时,是否重试?", true, ResendMessage);
        }
        // Declining either prompt leads to BacktoStart.
        NoticePanel.GetInstance().NoAction = BacktoStart;
    }

    /// <summary>
    /// 返回到初始界面
    /// </summary>
    public static void BacktoStart()
    {
        // Closes the connection, clears the login identity so IsLogin turns false, removes all UI
        // packages and children, and reloads scene 0.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Time.timeScale = 1f;
        //断开网络
        if (connection != null)
            Disconnect();
        loginIP = string.Empty;
        loginPort = 0;
        Account = string.Empty;
        _isLogin = false;
        FairyGUI.UIPackage.RemoveAllPackages();
        FairyGUI.GRoot.inst.RemoveChildren(0, FairyGUI.GRoot.inst.GetChildren().Length, true);
        ShowAllRewardManager.GetInstance().Dispose();
        RollMessagePanel.GetInstance().Dispose();
        SceneManager.LoadScene(0);//重新加载场景
    }
    /// <summary>
    /// 清除掉当前的消息
    /// 把Panel变回可点击模式
    /// </summary>
    public static void ClearCurrentMessage()
    {
        // Frees the in-flight slot so that Update can send the next queued request, and hides the
        // loading panel.
        currentMessage = null;
        TcpLoadingPanel.GetInstance().Show(false);
    }
    public static void ResendMessage()
    {
        TcpLoadingPanel.GetInstance().Show(true);
        // Sends the same message again without touching requestQue, so it stays in flight.
        connection.SendMessage(currentMessage);
        DebuggerTest.Log(string.Format("当前消息{0}总共消息数：{1}",currentMessage.Method,requestQue.Count));
    }
    public static void ReconnectServer()
    {
        // Moves the in-flight message first and the queued ones after it, so their send order
        // survives the reconnect.
        if (currentMessage != null)
        {
            tempQue.Enqueue(currentMessage);
        }
        while (requestQue.Count > 0)
        {
            tempQue.Enqueue(requestQue.Dequeue());
        }
        currentMessage = null;
        requestQue.Clear();
        // Repeats the four-argument Login with the endpoint, request, command and login type saved
        // from the last login.
        Login(currentEndPointData, currentRequest, command, logintype);
        DebuggerTest.Log("重连前需要重发的消息数："+tempQue.Count);
        // The saved messages return to requestQue only when EnterGameAct runs; a disconnect before
        // then clears tempQue and drops them.
        ClientCommand.EnterGameAct = () =>
        {
            DebuggerTest.Log("断线后需要重发的消息数：" + tempQue.Count);
            while (tempQue.Count > 0)
            {
                requestQue.Enqueue(tempQue.Dequeue());
            }
        };
    }
    public static bool IsDisconnected()
    {
        // Counts a missing socket as disconnected as well as one that reports not connected.
        return connection.socket == null || !connection.socket.Connected;
    }

    static void Update()
    {
        //处理已经接收到的二进制数据
        while (bytesQue.Count > 0)
        {
            // Each queued byte array is one login response; LoginOver either reports an error or
            // opens the game connection.
            LoginOver(bytesQue.Dequeue());
        }

        //接受响应
        if (responseQue.Count == 0)
        {
            // Save uploads are flushed only on frames with no responses waiting, so responses are
            // processed first.
            CheckUploadList();
        }
        while (responseQue.Count > 0)
        {
            // Responses are handled on the Update thread in the order the receive callback queued
            // them.
            command.Invoke(responseQue.Dequeue());
        }

        //请求队列操作

        if (LoadingPanel.GetInstance().loadname == string.Empty)
        {
            // Requests are sent only while LoadingPanel has an empty loadname.
            if (currentMessage == null) //没有上一条消息
            {
                if (requestQue.Count > 0)
                {
                    TcpLoadingPanel.GetInstance().Show(true);
                    // Dequeued before sending and kept in currentMessage, which blocks further
                    // sends until it is cleared.
                    currentMessage = requestQue.Dequeue();
                    connection.SendMessage(currentMessage);
                }
            }
            else if (newMessage)
            {
                // Reset first, so one EnQueRequest causes at most one resend.
                newMessage = false;
                if (IsDisconnected())
                {
                    TcpLoadingPanel.GetInstance().Show(true);
                    // The in-flight message is resent only when a new request was queued and the
                    // socket is down.
                    connection.SendMessage(currentMessage);
                }
                
            }
        }
        if(actionQue.Count > 0)
        {
            // At most one deferred connect action runs per frame.
            actionQue.Dequeue().Invoke();
        }
    }

    private static void Connection_MessageReceived(Message e)
    {
        Debug.Log(string.Format("接收到消息:{0}", e.Method));
        // Called from the connection, so the message is only queued here and dispatched later in
        // Update.
        responseQue.Enqueue(e);
    }

    private static void Connection_MessageSended(Message e)
    {
        // Whatever the connection reports as sent becomes the in-flight message.
        currentMessage = e;
    }

    private static void Connection_Disconnected(object sender)
    {
        DebuggerTest.Log("服务器断开连接");
        // Messages saved for a reconnect are discarded on disconnect before the timeout prompt
        // appears.
        tempQue.Clear();//断开时要清空临时消息队列
        TcpLoadingPanel.GetInstance().Show(false);
        TimeOut();
    }



    /// <summary>
    /// 面向用户的登陆
    /// </summary>
    /// <param name="endpoint">登陆服务器</param>
    /// <param name="request">登陆请求</param>
    /// <param name="cm">登陆后建立的连接管理器</param>
    public static void Login(EndpointData endpoint, LoginRequest request, Command cm,LoginType type)
    {
        // Each of endpoint, request and cm is required; the method throws ArgumentNullException on
        // the first null.
        if (endpoint == null)
        {
            throw new ArgumentNullException(nameof(endpoint));
        }
        if (request == null)
        {
            throw new ArgumentNullException(nameof(request));
        }
        if (cm == null)
        {
            throw new ArgumentNullException(nameof(cm));
        }
        // Stored before connecting so that ReconnectServer can repeat this call with the same
        // values.
        logintype = type;
        command = cm;
        currentEndPointData = endpoint;
        currentRequest = request;
        connection = new Connection(endpoint);
        try
        {
            HttpLoadingPanel.GetInstance().Show(true);
            // The connect callback does no work itself; it queues a closure that Update runs,
            // which then checks whether the connection succeeded.
            connection.Connect((asyn) =>
            {
                actionQue.Enqueue(()=> {
                    if (connection.IsConnected())
                    {
                        // Sends the login request once; the reply bytes are queued for LoginOver
                        // rather than handled here.
                        connection.RequestOnce(request,(b)=> {
                            bytesQue.Enqueue(b);
                        });
                        connection.Start();
                    }else
                    {
                        ConnectFailed();
                    }
                });
            });
        }
        catch (Exception e)
        {
            // A synchronous exception from Connect takes the same failure path as a failed
            // asynchronous connect.
            ConnectFailed();
            DebuggerTest.LogError("连接失败" + e.Message);
        }

    }

    private static void LoginOver(byte[] bytes)
    {
        HttpLoadingPanel.GetInstance().Show(false);
        // The login endpoint's reply is deserialized from the raw bytes queued by the RequestOnce
        // callback.
        LoginResponse response = ProtoSerializer.Deserialize<LoginResponse>(bytes);
        if (response.ErrCode != LoginStatusCode.OK)
        {
            // When already logged in, a failed reply is treated as a lost connection and shows the
            // reconnect prompt instead of an error.
            if (IsLogin())
            {
                TimeOut();
            }
            else
            {
                // The default text carries the server's ErrMsg; NotOpen and Forbidden replace it
                // with fixed maintenance and banned-account messages.
                string mess = "连接失败\n" + response.ErrMsg;
                switch (response.ErrCode)
                {
                    case LoginStatusCode.NotOpen:
                        mess = "服务器维护中";
                        break;
                    case LoginStatusCode.Forbidden:
                        mess = "该帐号已被封禁";
                        break;
                }
                NoticePanel.GetInstance().Refresh(mess, false);
            }
            DebuggerTest.LogError("获取登录节点失败" + response.ErrCode);
            return;
        }
        else
        {
            // Account comes from the authorization in the reply, which makes IsLogin true once
            // Login() has also been called.
            Account = response.GameLoginRequest.Authorization.Account;
            // The login-endpoint connection is disposed before switching to the game endpoint
            // named in the reply.
            connection.Dispose();
            connection = new Connection(response.Endpoint);
            try
            {
                HttpLoadingPanel.GetInstance().Show(true);
                connection.Connect((asyn) =>
                {
                    actionQue.Enqueue(()=> {
                        if (connection.IsConnected())
                        {
                            HttpLoadingPanel.GetInstance().Show(false);
                            // Handlers are assigned before Start, and Session is created before
                            // Bind because Bind passes Session to command.Bind.
                            connection.MessageReceived = Connection_MessageReceived;
                            connection.MessageSended = Connection_MessageSended;
                            connection.Disconnected = Connection_Disconnected;
                            connection.Start();
                            Session = new GameServerServiceProxy(connection);
                            Bind(command);
                            // The game login request from the reply is sent over the new session.
                            Session.Login(response.GameLoginRequest);
                                    
                        }else
                        {
                            ConnectFailed();
                        }
                    });
                });
            }
            catch (Exception e)
            {
                ConnectFailed();
                DebuggerTest.LogError("正式登录失败" + e.Message);
            }
        }
    }
    private static void ConnectFailed()
    {
        HttpLoadingPanel.GetInstance().Show(false);
        // Already logged-in players get the reconnect prompt; otherwise an error notice is shown
        // and the connection disposed.
        if (IsLogin())
        {
            TimeOut();
        }
        else
        {
            NoticePanel.GetInstance().Refresh("网络连接失败", false);
            connection.Dispose();
        }
    }

    /// <summary>
    /// 获取玩家真实生日
    /// </summary>
    /// <returns></returns>
    public static DateTime GetLoginBirth()
    {
        // Converts the birth timestamp of the last login request with the same shifted epoch as
        // ConvertLongToDateTime.
        return ConvertLongToDateTime(currentRequest.BirthTimestamp);
    }
    /// <summary>
    /// 获取玩家真实年龄
    /// </summary>
    /// <returns></returns>
    public static int GetLoginAge()
    {
        // Age is measured against loginTimeStamp, not the current clock.
        return TimeStampConvertToAge(currentRequest.BirthTimestamp);
    }

    /// <summary>
    /// 匿名登陆的角色创建逻辑
    /// </summary>
    public static void NewCharacterCheck()
    {
        // Only WX logins without local saves look up cloud saves; every other case goes straight
        // to NewCharacter.
        if (logintype == LoginType.WX && !HasOldData())
        {
            ServerSaveData.GetInstance().LoadList(Account, (string result) =>
            {
                // The callback result "Error" marks a failed request; any other string is parsed
                // as JSON with status 0 meaning success.
                if (!result.Equals("Error"))
                {
                    JsonData json_result = JsonMapper.ToObject(result);
                    if ((int)json_result["status"] == 0)
                    {
                        List<SaveListIcon> iconList = new List<SaveListIcon>();
                        if (json_result["data"].Count == 0)
                        {
                            //没有存档就跟没创角一样
                            DebuggerTest.Log("帐号" + Account + "没有存档");

                            // An empty cloud save list is treated the same as having no saves at
                            // all.
                            NewCharacter();
                        }
                        else
                        {
                            //云端保存的存档列表
                            for (int i = 0; i < json_result["data"].Count; i++)
                            {
                                SaveListIcon icon = new SaveListIcon();
                                iconList.Add(icon);
                                GameArchiving ga = new GameArchiving();
                                ga.ToGameArchiving(json_result["data"][i]);
                                icon.gamearchiving = ga;
                            }
                            // After sorting with SaveListIconComparor, element 0 is the save whose
                            // data is loaded and bound to StartPanel.
                            iconList.Sort(new SaveListIconComparor());
                            //云端保存的按照最新存档读取
                            DebuggerTest.Log("即将使用最近的存档作为创角" + iconList[0].gamearchiving.ID);
                            ServerSaveData.GetInstance().LoadSaveData(iconList[0].gamearchiving, (string result2) =>
                            {
                                if (!result2.Equals("Error"))
                                {
                                    json_result = JsonMapper.ToObject(result2);
                                    if ((int)json_result["status"] == 0)
                                    {
                                        JsonData j_save = json_result["data"]["data"];
                                        //先取存档数据
                                        JsonData json_save = JsonMapper.ToObject(j_save.ToString());
                                        // The character is created with the saved nickname only if
                                        // RestoreSave accepts the data; otherwise NewCharacter
                                        // runs without a name.
                                        if (GameManager.GetInstance().savedata.RestoreSave(json_save))
                                        {
                                            for (int i = 0; i < GameManager.GetInstance().savedata.trainsaves.Count; i++)
                                            {
                                                // Every restored training entry gets a fixed past
                                                // time.
                                                GameManager.GetInstance().savedata.trainsaves[i].traintime = new DateTime(2020, 1, 1).ToString();
                                            }
                                            StartPanel.GetInstance().bindingSaveData = iconList[0].gamearchiving;

                                            // The Account section is itself a JSON string, so it
                                            // is parsed again before NickName is read.
                                            JsonData json_account = JsonMapper.ToObject(json_save["Account"].ToString());
                                            //根据昵称创建角色
                                            NewCharacter(json_account["NickName"].ToString());
                                        }
                                        else
                                        {
                                            Debug.Log("存档解析异常，按新角色逻辑处理");

                                            NewCharacter();
                                        }
                                    }
                                    else
                                    {
                                        NoticePanel.GetInstance().Refresh("网络连接失败", false);
                                    }
                                }
                                else
                                {
                                    NoticePanel.GetInstance().Refresh("网络连接失败", false);
                                }
                            });
                        }
                    }
                    else
                    {
                        NoticePanel.GetInstance().Refresh("网络连接失败", false);
                    }
                }
                else
                {
                    //客户端直接给父类创的角
                    NewCharacter();
                }
            });
        }
        else
        {
            //客户端直接给父类创的角
            NewCharacter();
        }
    }
    private static void NewCharacter(string nickname = "")
    {
        // Name priority: a nickname passed in, then the nickname in local save data, then a name
        // the player enters in NamePanel.
        if (nickname != string.Empty)
        {
            //使用云存档角1读取创角
            DebuggerTest.Log("使用云存档创建新角色");
            NewCharacterRequest request = new NewCharacterRequest { Name = nickname };
            Session.NewCharacter(request);//给父类新建角色
        }
        //无用户但是有本地档就给昵称
        else if (HasOldData())
        {
            DebuggerTest.Log("使用旧存档名字创建新角色");
            NewCharacterRequest request = new NewCharacterRequest { Name = GameManager.GetInstance().savedata.account.nickname };
            Session.NewCharacter(request);//给父类新建角色
        }
        //本服务器未创角，提示修改名字
        else
        {
            DebuggerTest.Log("使用自定义名字创建新角色");
            NamePanel.GetInstance().Show(true);
            // The request is sent only after NamePanel finishes, reading the nickname from save
            // data at that point.
            NamePanel.GetInstance().overAct = () =>
            {
                NewCharacterRequest request = new NewCharacterRequest { Name = GameManager.GetInstance().savedata.account.nickname };
                Session.NewCharacter(request);//给父类新建角色
            };
        }
    }

    /// <summary>
    /// 检测数据是否已创建
    /// </summary>
    /// <returns></returns>
    public static bool checkDataFull()
    {
        // True only when ClientCommand holds every name in namelist; one missing entity makes it
        // false.
        bool result = true;
        foreach (string name in NetManager.namelist)
        {
            if (!ClientCommand.gameEntities.ContainsKey(name))
            {
                result = false;
            }
        }
        return result;
    }
    private static bool HasOldData()
    {
        // One hero or fewer is treated as having no local save.
        if (GameManager.GetInstance().savedata.herolist.Count <= 1)//只有系统自动生成的初始队列，说明没有存档
        {
            return false;
        }
        return true;
    }
    public static JsonData GetAllSaveData()
    {
        JsonData json_entity = new JsonData();
        foreach (string name in NetManager.namelist)
        {
            if (ClientCommand.gameEntities.ContainsKey(name))
            {
                if (name == "Account")
                {
                    // Account is stored by converting its Content to JsonData without parsing,
                    // while the other entities are parsed from their JSON text.
                    json_entity[name] = (JsonData)ClientCommand.gameEntities[name].Content;
                }
                else
                {
                    json_entity[name] = JsonMapper.ToObject(ClientCommand.gameEntities[name].Content);
                }
            }
            else
            {
                // An entity the server does not yet hold appears as an empty JSON array.
                JsonData jd = new JsonData(string.Empty);
                jd.SetJsonType(JsonType.Array);
                json_entity[name] = jd;
            }
        }
        return json_entity;
    }

    public static void upLoadOrUpdateAllData()
    {
        foreach (string name in NetManager.namelist)
        {
            if (ClientCommand.gameEntities.ContainsKey(name))
            {
                // Entities the server already holds are updated; missing ones are created.
                updateData(name);
            }
            else
            {
                upLoadData(name);
            }
        }
    }
    /// <summary>
    /// 请求一次存档：请求后，会在后台积累后异步执行
    /// </summary>
    /// <param name="name"></param>
    public static void autoUploadData(string name)
    {
        Debug.Log("存档需求" + name);
        // Duplicate requests for the same name are collapsed into one entry.
        if (!requestUpload.Contains(name))
        {
            requestUpload.Add(name);
        }
    }
    /// <summary>
    /// Each call either sends all names the server already holds as updates, or, when there are
    /// none, creates exactly one missing entity.
    /// </summary>
    private static void CheckUploadList()
    {
        if (requestUpload.Count > 0)
        {
            List<string> update1 = new List<string>();
            // Walks backwards so that RemoveAt does not shift the entries still to be visited.
            for (int i = requestUpload.Count - 1; i >= 0; i--)
            {
                if (ClientCommand.gameEntities.ContainsKey(requestUpload[i]))
                {
                    update1.Add(requestUpload[i]);
                    requestUpload.RemoveAt(i);
                }
            }
            if (update1.Count > 0)
            {
                // Example: with requests Hero and Train where only Hero exists, Hero is updated
                // now and Train is created on a later call.
                if (update1.Count == 1)
                {
                    Debug.Log("更新存档" + update1[0]);
                    updateData(update1[0]);
                }
                else
                {
                    Debug.Log("多个存档一起更新：" + update1.Count);
                    updateDataS(update1);
                }
            }
            else
            {
                // Only the first pending name is created per call; the rest wait for later frames.
                string saveName = requestUpload[0];
                requestUpload.RemoveAt(0);

                //需要special存档动作
                if (saveName == "Train")
                {
                    // Before a Train upload, every training time is set to a fixed past date.
                    Debug.Log("将训练场时间快速结束");
                    for (int i = 0; i < GameManager.GetInstance().savedata.trainsaves.Count; i++)
                    {
                        GameManager.GetInstance().savedata.trainsaves[i].traintime = new DateTime(2000, 1, 1).ToString();
                    }
                }
                else if (saveName == "Account")
                {
                    //用户要重新获得体力
                    GameManager.GetInstance().savedata.account.powerRecoverBeginTime = new DateTime(2000, 1, 1);
                    // Before an Account upload, both power recovery times are set to a fixed past
                    // date.
                    GameManager.GetInstance().savedata.account.powerRecoverTime = new DateTime(2000, 1, 1);
                }
                Debug.Log("上传存档" + saveName);
                upLoadData(saveName);
            }

        }
    }

    private static void upLoadData(string name)
    {
        if (Session != null)
        {
            // Creates a new entity on the server from the save JSON for this name; nothing is sent
            // before Session exists.
            GameEntityData gameEntityData = new GameEntityData
            {
                Name = name,
                Content = GameManager.GetInstance().savedata.GetJsonByName(name)
            };
            Session.GameEntityCreated(gameEntityData);
        }
        else
        {
            Debug.LogWarning("还没初始化就收到了发消息指令");
        }
    }

    private static void updateData(string name)
    {
        if (Session != null)
        {
            // Changes the cached entity's Content in place, then sends it as an update; the name
            // must already be in gameEntities.
            GameEntityData gameEntityData = ClientCommand.gameEntities[name];
            gameEntityData.Content = GameManager.GetInstance().savedata.GetJsonByName(name);
            Session.GameEntityUpdated(gameEntityData);
        }
        else
        {
            Debug.LogWarning("还没初始化就收到了发消息指令");
        }
    }
    
    public static void updateDataS(List<string> list)
    {
        if (Session != null)
        {
            // Batches several cached entities into one update request, refreshing each Content
            // from save data first.
            EntityUpdateRequest request = new EntityUpdateRequest();
            foreach (string name in list)
            {
                GameEntityData gameEntityData = ClientCommand.gameEntities[name];
                gameEntityData.Content = GameManager.GetInstance().savedata.GetJsonByName(name);
                request.GameEntities.Add(gameEntityData);
            }

            Session.GameEntityUpdatedS(request);
        }
        else
        {
            Debug.LogWarning("还没初始化就收到了发消息指令");
        }
    }

    /// <summary>
    /// 绑定消息处理
    /// </summary>
    /// <param name="command"></param>
    public static void Bind(Command command)
    {
        // Binds the command to the current Session, so Session must be set before calling.
        command.Bind(Session);
        NetManager.command = command;
    }

    public static int GetPayMoneyOfMonth()
    {
        switch (gameruledata.AddictionCategory)
        {
            case GameAddictionCategory.Account:
                return accountdata.PayMoneyOfMonth;
            default:
                return userdata.PayMoneyOfMonth;
        }
    }
    
    public static int GetPayMoneyOfDay()
    {
        switch (gameruledata.AddictionCategory)
        {
            case GameAddictionCategory.Account:
                return accountdata.PayMoneyOfDay;
            default:
                return userdata.PayMoneyOfDay;
        }
    }
    /// <summary>
    /// 将年龄换算成从登录时的时间戳（防沉迷的未成年人需求）
    /// </summary>
    /// <param name="age"></param>
    /// <returns></returns>
    public static long AgeToTimeStamp(int age)
    {
        // Returns 0 when loginTimeStamp is below age times a 365-day year; for age 18 the
        // threshold is 567,648,000 seconds.
        if (loginTimeStamp < age * 3600L * 24 * 365)
        {
            return 0;
        }
        else
        {
            DateTime login_time = ConvertLongToDateTime(loginTimeStamp);
            // 29 Feb maps to 28 Feb when the target year is not a leap year.
            DateTime birth_time = login_time.Date.AddYears(-age);
            return ConvertDateTimeToLong(birth_time);
        }
    }
    public static DateTime ConvertLongToDateTime(long timeStamp)
    {
        // Counts seconds from the Unix epoch plus eight hours; ConvertDateTimeToLong uses the same
        // base, so the two invert each other.
        DateTime time = new DateTime(1970, 1, 1, 8, 0, 0, 0).AddSeconds(timeStamp);
        return time;
    }
    public static long ConvertDateTimeToLong(DateTime time)
    {
        DateTime startTime = new DateTime(1970, 1, 1, 8, 0, 0, 0);
        return (long)(time - startTime).TotalSeconds;
    }
    /// <summary>
    /// 时间转换成年龄
    /// </summary>
    /// <param name="birth">统一时间戳</param>
    /// <returns></returns>
    public static int TimeStampConvertToAge(long birth)
    {
        // Integer division by a 365-day year: a gap of 567,648,000 seconds gives 18, and one
        // second less gives 17.
        long age = (loginTimeStamp - birth) / (3600 * 24 * 365);
        return (int)age;
    }
}
