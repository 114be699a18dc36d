/*
 * Runs the game's start screen. On first Show it builds the FairyGUI start panel, wires its
 * buttons, and chooses which buttons are shown and focusable for TV-remote navigation from the
 * network mode, the channel name and the saved login type. In internet mode it fetches the server
 * config over HTTP and stores the login endpoint in NetManager. The login methods then build a
 * LoginRequest and hand it to NetManager.Login. The server callbacks LoginResponse and
 * EnterGameResponse, registered on ClientCommand in Init, pick or create a character and then
 * check the server's entity data before restoring the local save and leaving for the main menu.
 * The panel is a lazily created singleton that is thrown away whenever it is hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FairyGUI;
using LitJson;
using CyvaTec.Games.Entity;
using CyvaTec.Games.Runtime.Security;
using GSDKUnityLib;
using GSDKUnityLib.Account.WXLogin;
using GSDKUnityLib.Account.Login;
using GSDKUnityLib.Account.RestorePass;

/// <summary>
/// Show(false) both hides and disposes this panel, and Dispose clears the singleton, so the next
/// GetInstance after closing builds a fresh panel and a fresh UI.
/// </summary>
public class StartPanel : GPanelBase
{

    /// <summary>
    /// Cleared by Dispose, which makes GetInstance create a new instance the next time it is
    /// called.
    /// </summary>
    static StartPanel _instance;

    /// <summary>
    /// Keys pressed so far, compared position by position against keycodeArr in GUIUpdate. It is
    /// cleared on the first mismatch and on a full match.
    /// </summary>
    List<KeyCode> keydownlist = new List<KeyCode>();
    /// <summary>
    /// The 12-key sequence GUIUpdate waits for: four Up, then four Down, then four Right.
    /// </summary>
    KeyCode[] keycodeArr = new KeyCode[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow,
             KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow };
    /// <summary>
    /// Added only in the internet branch of Init. It hosts both GUIUpdate, through OnGUIAct, and
    /// the checkData coroutine.
    /// </summary>
    MonoComponent mono;
    GObject startbtn;
    GObject startBtn2;
    GObject findBackBtn;
    GObject privatebtn;
    /// <summary>
    /// Remote-control navigator. Each refreshButtonsTable call replaces the whole focusable button
    /// table, so the last Set*Btn or TryGetServerConfig call decides what the remote can reach.
    /// </summary>
    ControlUITVG control;
    /// <summary>
    /// Reset to null at every SendLoginMsg. If it is non-null when EnterGameCheck passes, the
    /// server save with its ID and Account is removed before Start runs.
    /// </summary>
    public GameArchiving bindingSaveData;
    public StartPanel()
    {
    }

    /// <summary>
    /// Lazy singleton. It only constructs the object; the UI is built later by Show, when gcom or
    /// transform is still null.
    /// </summary>
    public static StartPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new StartPanel();
        }
        return _instance;
    }

    /// <summary>
    /// Binds children by name, so the "StartPanel" component must contain every name looked up
    /// here. gcom and transform are read further down, after base.Init has run.
    /// </summary>
    public override void Init(GComponent c)
    {
        base.Init(c);


        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        //返回按钮
        GObject tmpBtn = c.GetChild("CloseBtn");
        tmpBtn.onClick.Add(Quit);
        // CloseBtn becomes the remote's back target, so the back key goes through Quit as well.
        control.backBtn = UIManager.GetInstance().AddTvBtnG(tmpBtn);


        startbtn = c.GetChild("StartBtn");
        startbtn.onClick.Add(Start);
        startBtn2 = c.GetChild("startBtn2");
        startBtn2.onClick.Add(Start);
        privatebtn = c.GetChild("privatebtn");
        privatebtn.onClick.Add(() =>
        {
            ShowPrivateLaw(false);
        });
        findBackBtn = c.GetChild("findBackBtn");
        // Pointer clicks are off. The button is still reached through the remote table once
        // SetHaveSaveBtn adds it.
        findBackBtn.touchable = false;
        findBackBtn.onClick.Add(() =>
        {
            SettingPanel.GetInstance().GetListBtn();
        });

        #region 按键绑定
        // Start-up table holding only startbtn. Show later replaces it through
        // RefreshUIandBtnByAccount.
        List<TVBtnG> btnlinelist = new List<TVBtnG>();
        //绑定登录、注册、登陆。
        btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(startbtn));
        control.refreshButtonsTable(btnlinelist, btnlinelist.Count, btnlinelist.Count);
        #endregion

        // The label shows the channel name and the package version joined with no separator.
        gcom.GetChild("channel").asTextField.text = GSDK.Instance.GSDKChannelName + GSDK.Instance.PackageVersionName;
        //特效
        GameObject startfx = UnityEngine.Object.Instantiate(Resources.Load("hylm/fx/startfx")) as GameObject;
        GoWrapper wrapper = new GoWrapper(startfx);
        gcom.GetChild("fx").asGraph.SetNativeObject(wrapper);

        // The age notice stays visible only on the "konkaTV" channel.
        if (GSDK.Instance.GSDKChannelName != "konkaTV")
        {
            gcom.GetChild("agenotice").visible = false;
        }
        #region 测试的登录按钮
        // Debug buttons, the server callbacks, the secret key sequence and last-login highlighting
        // are all set up only in internet mode.
        if (GameManager.GetInstance().gamenettype == GameNetType.INTERNET)
        {
            //调试登录
            c.GetChild("log").onClick.Add(() =>
            {
                LogPanel.GetInstance().Show(true);
            });
            //链接网络
            c.GetChild("connect").onClick.Add(() =>
            {
                // Test login with a fixed account, WX login type, the IP typed into the "ip"
                // field, port 60000, and a birth timestamp for age 18.
                SendLoginMsg("testuser", LoginType.WX, gcom.GetChild("ip").text, 60000, NetManager.AgeToTimeStamp(18));
            });
            //进入游戏

            c.GetChild("entergame").onClick.Add(EnterGame);
            //创建数据
            c.GetChild("create").onClick.Add(CreateData);
            //更新数据
            c.GetChild("update").onClick.Add(UpdateData);
            //公告
            c.GetChild("annoucebtn").onClick.Add(() =>
            {
                GetAnnouceList(true);
            });
            c.GetChild("accountlogin").onClick.Add(AccountLogin);
            c.GetChild("wxlogin").onClick.Add(WXLogin);
            // Switches the WX login identity first, so the WXLogin call that follows logs in under
            // the new UUID.
            c.GetChild("changewxlogin").onClick.Add(() =>
            {
                GSDK.Instance.ChangeWXLoginUUID();
                WXLogin();
            });
            c.GetChild("visitorlogin").onClick.Add(VisitorLogin);


            //进入游戏成功
            ClientCommand.EnterGameAct = EnterGameResponse;
            //服务器请求所有已存在数据
            ClientCommand.LoginAct = LoginResponse;


            // GUIUpdate is driven from OnGUI, so the key sequence is checked only in internet
            // mode.
            mono = transform.gameObject.AddComponent<MonoComponent>();
            mono.OnGUIAct = GUIUpdate;

            // LastLogin holds a LoginType as an int and is written only after a successful
            // EnterGameCheck. A value of 0 (also the default when the key is missing) means no
            // highlight. Otherwise the matching login button gets controller c1 index 1.
            int lastlogin = PlayerPrefs.GetInt("LastLogin");
            if (lastlogin > 0)
            {
                switch ((LoginType)lastlogin)
                {
                    case LoginType.Vistor:
                        c.GetChild("visitorlogin").asCom.GetController("c1").selectedIndex = 1;
                        break;
                    case LoginType.Phone:
                        c.GetChild("accountlogin").asCom.GetController("c1").selectedIndex = 1;
                        break;
                    case LoginType.WX:
                        c.GetChild("wxlogin").asCom.GetController("c1").selectedIndex = 1;
                        break;
                }
            }

            #region 按键设置
            // These buttons ignore pointer input. They are operated through the remote table built
            // in TryGetServerConfig.
            c.GetChild("accountlogin").touchable = false;
            c.GetChild("wxlogin").touchable = false;
            c.GetChild("changewxlogin").touchable = false;
            c.GetChild("visitorlogin").touchable = false;
            #endregion
        }
        #endregion
        // Both start buttons are reached only through the remote table, and its arrow actions in
        // SetNoSaveBtn.
        startbtn.touchable = false;
        startBtn2.touchable = false;

    }

    /// <summary>
    /// Clears the singleton and LoginAct, so a login response that arrives after disposal is not
    /// delivered to this panel.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        _instance = null;
        ClientCommand.LoginAct = null;
    }

    /// <summary>
    /// Each key event is appended to keydownlist, then every filled position is checked against
    /// keycodeArr. For example, after Up, Up, Down, position 2 expects Up, so the list is cleared.
    /// That Down is dropped and the user must begin again from the first Up.
    /// </summary>
    void GUIUpdate()
    {
        if (Input.anyKeyDown)
        {
            Event e = Event.current;
            // OnGUI runs for layout and repaint events too. Only key events are recorded.
            if (e.isKey)
            {
                keydownlist.Add(e.keyCode);

                bool correctflag = true;
                for (int i = 0; i < keycodeArr.Length; i++)
                {
                    if (i < keydownlist.Count)
                    {
                        if (keycodeArr[i] != keydownlist[i])
                        {
                            correctflag = false;
                            keydownlist.Clear();
                            break;
                        }
                    }
                    else
                    {
                        // A position not yet typed marks the sequence as unfinished without
                        // clearing it, so a correct prefix is kept for the next key.
                        correctflag = false;
                    }
                }
                // Reached only when all 12 positions are filled and match.
                if (correctflag)
                {
                    keydownlist.Clear();
                    // Sets the channel to "dev", hides and disposes this panel, and hands control
                    // back through NetManager.BacktoStart.
                    GSDK.Instance.GSDKChannelName = "dev";
                    Show(false);
                    NetManager.BacktoStart();
                }
            }
        }
    }

    /// <summary>
    /// Shows the privacy policy as a one-item announcement list. When nf is true (the first-launch
    /// path from CheckAnnouce), closing it triggers a silent GetAnnouceList. When nf is false (the
    /// privacy button), there is no follow-up action.
    /// </summary>
    void ShowPrivateLaw(bool nf)
    {
        List<Annouce> annouces = new List<Annouce>();
        Annouce annouce = new Annouce();
        annouce.title = "隐私政策";
        annouce.content = @"星云互娱重视用户的隐私。您在使用我们的服务时，我们可能会收集和使用您的相关信息。我们希望通过本《隐私政策》向您说明，在使用我们的服务时，我们如何收集、使用、储存、分享这些信息，以及我们为您提供的访问、更新、控制和保护这些信息的方式。信息安全可靠。我们致力于维持您对我们的信任，恪守以下原则，保护您的个人信息：权责一致原则、目的明确原则、选择同意原则、最少够用原则、确保安全原则、主体参与原则、公开透明原则等。同时，我们承诺，我们将按业界成熟的安全标准，采取相应的安全保护措施来保护您的个人信息。
本《隐私政策》与您所使用的星云互娱服务息息相关，请在使用我们服务，仔细阅读并了解本《隐私政策》。如果您不同意本隐私政策的任何内容，您应立即停止使用我们服务。当您使用我们提出的任一服务时，即代表您已同意我们按照本隐私政策来收集、使用、储存、分享和保护您的个人信息。
一、我们收集哪些信息
为了向您提供我们的服务，我们将在法律允许的范围内和当且仅使用某些功能或者服务时，根据本政策规定收集您的个人信息和用户信息。如果您不提供这些信息，我们可能无法向您提供我们的产品或服务。
1.您提供给我们的信息： 在您使用我们的服务时，我们可能会建议您注册一个帐号，以方便您充分利用我们的服务及其优势。当您注册帐号时，我们会收集您所提供的可识别您身份的信息，这些信息包括您的帐号名称、移动电话号码等注册帐号所必须的信息。
2.设备信息: 当您在终端设备上使用我们的服务时，我们收集与您设备相关的信息。例如，国际移动电话设备识别码（“IMEI”）、广告标识符（“IDFA”与“IDFV”）、集成电路卡识别码（“ICCID”）和介质访问控制（“MAC”）地址、设备型号与设备分辨率，方便我们统计使用我们产品与服务的设备数量并进行设备机型数据分析与图形适配分析。
3.网络信息: 当您在连网状态下使用我们的服务时，我们收集您所使用的运营商名称与网络类型，目的是为了解用户的运营商和网络分布的情况，此外，我们还收集接入WIFI名称与WIFI接入时间以了解您使用服务的用户场景。
4.日志信息: 当您使用某些我们的服务，包括参与、生成、浏览与我们的服务相关的内容时，我们将会自动收集我们的应用程序产品内某些相关的日志信息，这些信息包括：(1)关于您的使用时间与使用频率的细节；(2)设备统计信息、关键操作路径、错误日志、崩溃记录、语言和时区等。这些日志信息能够帮助我们更好的了解和改善我们的服务，并非用于识别任何特定的个人。
5.图片信息: 当您选择使用我们的服务中的个人头像功能时，需要获取您的相册权限，以便上传图片作为头像，以满足用户的您的个性化头像展示需求。
6.元数据: 元数据通常是与用户内容相关联的技术数据，简而言之，它是描述数据的数据。正常情况下，这些元数据无法用于识别任何特定的个人。这些元数据是为了改进服务目的，并非用于识别任何特定的个人。 
7.笔记展示信息: 我们的应用程序提供面向公众的笔记展示服务。请知悉，如果您在应用程序上公开发布了信息，任何登录我们的应用程序的用户都将可以阅读到您的信息，或收集、使用。您可以自己在我们的应用程序内删除或选择“仅自己可见”。有时，我们可能无法删除您的个人信息，在这种情况下我们会将这一情况及其原因告知于您。
8.位置信息，指您开启设备定位功能并使用我们基于位置提供的相关服务时，收集的有关您位置的信息，包括：您通过具有定位功能的移动设备使用我们的服务时，通过GPS或WiFi等方式收集的您的地理位置信息；您或其他用户提供的包含您所处地理位置的实时信息，例如您提供的账户信息中包含的您所在地区信息，您或其他人上传的显示您当前或曾经所处地理位置的共享信息，您或其他人共享的照片包含的地理标记信息；您可以通过关闭定位功能，停止对您的地理位置信息的收集。
9.广告信息：我们可能在服务中放映广告并且可能出于追踪广告目的收集并使用有关您的信息，例如您的设备标识符、MAC地址、IMEI、地理位置及IP地址。这些信息是为了用于创建内部用户编号以帮助我们更好地计数和追踪基于语言、地理位置和其他细节的广告。我们不会将这些信息出售给第三方。
10.第三方服务收集的信息: 我们提供的服务可能包括属于我们的服务供应商的第三方追踪工具。该第三方可能会在我们提供的服务中使用cookies、APIs（应用程序编程接口）及SDKs（软件程序开发包），由此代表我们收集并分析用户信息。第三方可能会访问诸如您的设备标识符、MAC（媒体访问控制）地址、IMEI（移动设备国际身份码）、区域（使用给定语言的特定地点）、地理位置信息及IP地址等信息，旨在实现在其各自隐私政策下提供服务。我们的隐私政策不会覆盖到第三方追踪工具的使用。我们没有权限访问或控制这些第三方。
11.用户体验计划收集的信息: 我们可能在我们的产品中发布相应的用户体验计划，旨在帮助改善产品技术与服务、提升用户体验。当您同意参与相应产品的用户体验计划之后，我们将根据相应用户体验计划收集您的信息。这些信息为了帮助我们更好的了解和改善我们的技术和服务，并非用于识别任何特定的个人。
12.其他信息: 我们还可能收集其他各类与个人没有关联的信息。例如，操作系统类型与版本号以了解系统升级情况、系统语言以用于语言适配、应用列表以了解用户的兴趣偏好等。收集此类信息的目的在于改善我们向您提供的服务。
二、我们如何使用信息
收集用户信息和个人信息的目的在于向您提供我们的产品和服务，并且保证我们遵守适用法律。在“我们收集哪些信息”章节基础上，我们将您的用户信息与个人信息用于下列目的：
1. 产品服务。提供、处理、维护、改善、开发我们提供给您的服务，包括客户支持，以及通过设备或网站提供的其他服务。
2. 统计分析。分析和开发与我们产品及我们的服务的使用相关的统计信息，以更好地改进我们的产品和服务。
3. 创建您的账号。在通过我们的服务创建账号时收集的个人信息用于建立用户的个人账户和资料页。
4. 方便您使用笔记展示信息。与笔记有关的个人信息可能被用于个人资料页面展示、与其他用户互动、发布信息。
5. 改善用户体验。某些选择性加入功能，例如用户体验计划，允许我们的用户如何使用我们产品和服务的数据，以改善用户体验。
6.提供推送服务。账号和设备信息可能用于提供我们的推送服务，以评估广告表现和软件更新或新产品发布的通知。您可以随时通过更改“设置”项下的偏好选项来关闭这一功能。
7.验证用户身份。帐号登录时短信验证，确保未经授权的人员无法登录。
8.收集用户反馈。您的反馈意见对帮助我们改进服务而言极为珍贵。为了跟踪您的反馈，我们可能会使用您所提供的个人信息与您联系，并保留记录。
9. 其他《用户协议》中约定的使用情形及储存并维护与您相关的信息，用于我们运营业务或履行法律义务。
三、信息分享与披露
我们不会将任何个人信息出售给第三方。除非下列情形发生时，我们无权向第三方共享和/或披露您的全部或部分个人信息：
1. 为保护他人的人身或财产安全。
2. 为防止或解决网络欺诈。
3. 维护星云互娱的合法权利及权益。
4. 实现“我们收集哪些信息”部分所述目的，前提条件为该等披露接收方应同等接受本政策约束并可以提供信息充分保护。
5.根据法律、法规的规定，或遵从政府部门、司法机关的要求；通常前述要求都是为了保护网络安全和保护我们、我们的用户和第三方的权利、财产和安全。
6.其他《用户协议》中约定的分享与披露情形。
四、信息安全保障
我们使用合理措施，以防信息的丢失、不当使用、未经授权阅览或披露。例如，在某些服务中，我们将利用加密技术（例如SSL）来保护您的个人信息。但请您理解（在互联网行业）即便竭尽所能加强安全措施，也不可能始终保证信息百分之百的安全。您需要了解，您接入我们的服务所用的系统和通讯网络，有可能因我们可控范围外的因素而出现问题。
五、隐私政策的更新
1.公司有权随时修改本协议的任何条款，一旦本协议的内容发生变动，公司将会在其所属的产品上公布修改之后的协议内容，公司也可选择通过其他适当方式（比如系统通知）向用户通知修改内容。
2.如果不同意公司对本协议相关条款所做的修改，用户有权停止使用公司服务。如果用户继续使用公司服务，则视为用户接受公司对本协议相关条款所做的修改。
六、其它
1.法律适用
            1.1 本协议的订立、执行和解释及争议的解决均应适用中华人民共和国大陆地区法律并受中国大陆地区法院管辖。
            1.2 如双方就本协议内容或其执行发生任何争议，双方应尽量友好协商解决；协商不成时，任何一方均可向人民法院提起诉讼。
2. 其他规定
2.1 本协议构成双方对本协议之约定事项及其他有关事宜的完整协议，除本协议规定的之外，未赋予本协议各方其他权利。
2.2 如本协议中的任何条款无论因何种原因完全或部分无效或不具有执行力，本协议的其余条款仍应有效并且有约束力。
2.3 本协议中的标题仅为方便而设，在解释本协议时应被忽略，不能作为本协议条款解释的依据。";

        annouces.Add(annouce);
        System.Action tmp = () =>
        {
            GetAnnouceList(false);
        };
        // Only the first-launch path keeps the follow-up that loads the server announcements.
        if (!nf)
        {

            tmp = null;
        }

        AnnoucePanel.GetInstance().Refresh(annouces, nf, tmp);
    }

    /// <summary>
    /// Does nothing on internal-network platforms or on "cyberTV". Otherwise it fetches notices and
    /// turns each entry of result["data"] into an Annouce, using its title and content.
    /// </summary>
    public void GetAnnouceList(bool click)
    {
        if (!GSDK.Instance.IsInternalNetworkPlatform() && GSDK.Instance.GSDKChannelName != "cyberTV")
        {
            HttpLoadingPanel.GetInstance().Show(true);
            testHttp.GetInstance().GetNotice((result) =>
           {
               List<Annouce> annouces = new List<Annouce>();
               for (int i = 0; i < result["data"].Count; i++)
               {
                   string content = (string)result["data"][i]["content"];
                   string title = (string)result["data"][i]["title"];
                   Annouce annouce = new Annouce();
                   annouce.title = title;
                   annouce.content = content;
                   annouces.Add(annouce);
               }
               // Shows the announcement panel only when at least one entry came back. With none,
               // only a user click (click true) gets the "no announcements" notice, so automatic
               // checks stay silent.
               if (annouces.Count > 0)
               {
                   AnnoucePanel.GetInstance().Refresh(annouces, false, null);
               }
               else if (click)
               {
                   NoticePanel.GetInstance().Refresh("目前没有公告", false, null, false, false);
               }
           });

        }
    }

    /// <summary>
    /// Fetches the server config. On success it shows the login buttons and builds the remote table
    /// in this order: privatebtn (andTV only), visitorlogin (only if visitor login is open),
    /// accountlogin, wxlogin, changewxlogin, annoucebtn. It then starts the announcement check.
    /// </summary>
    void TryGetServerConfig()
    {
        GetServerConfig((b) =>
        {
            if (b)
            {

                // Controller c1 state 3 is the layout with the visitor button, and state 4 the
                // layout without it.
                if (NetManager.OpenVistorLogin())
                {
                    SetControllerState("c1", 3);
                }
                else
                {
                    SetControllerState("c1", 4);
                }


                #region 按键绑定
                List<TVBtnG> btnlinelist = new List<TVBtnG>();
                if (GSDK.Instance.GSDKChannelName.Equals("andTV"))
                {
                    btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(privatebtn));
                }
                //绑定登录、注册、登陆。
                if (NetManager.OpenVistorLogin())
                {
                    btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(gcom.GetChild("visitorlogin")));
                }
                btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(gcom.GetChild("accountlogin")));
                btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(gcom.GetChild("wxlogin")));
                btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(gcom.GetChild("changewxlogin")));
                btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(gcom.GetChild("annoucebtn")));
                // Starting focus index into btnlinelist. The base values assume there is no
                // privatebtn and that visitorlogin is present: Vistor 0, Phone 1, WX 2 (the
                // default).
                int lastlogin = 2;

                int lastloginnum = PlayerPrefs.GetInt("LastLogin");
                if (lastloginnum > 0)
                {
                    switch ((LoginType)lastloginnum)
                    {
                        case LoginType.Vistor:
                            if (NetManager.OpenVistorLogin())
                            {
                                lastlogin = 0;
                            }
                            break;
                        case LoginType.Phone:
                            lastlogin = 1;
                            break;
                        case LoginType.WX:
                            lastlogin = 2;
                            break;
                    }
                }
                // Adjusts the base index to the real list. For example, andTV with visitor login
                // closed and last login Phone gives 1 + 1 - 1 = 1, which is accountlogin after
                // privatebtn. A saved Vistor login with visitor login closed keeps 2 and becomes
                // 1, which is wxlogin.
                if (GSDK.Instance.GSDKChannelName.Equals("andTV"))
                {
                    lastlogin++;
                }
                if (!NetManager.OpenVistorLogin())
                {
                    lastlogin--;
                }
                control.refreshButtonsTable(btnlinelist, btnlinelist.Count, btnlinelist.Count, 1, lastlogin);
                #endregion

                // Controller c2 returns to 0 after SetInternetNoSaveBtn set it to 1 while the
                // config was loading.
                SetControllerState("c2", 0);
                CheckAnnouce();
            }
            else
            {
                // The retry dialog calls this method again. Its No button closes the app through
                // QuitYes.
                NoticePanel.GetInstance().Refresh("服务器连接失败\n是否再次尝试?", true, TryGetServerConfig);
                NoticePanel.GetInstance().NoAction = QuitYes;
            }
        });
    }

    /// <summary>
    /// Calls overAct(true) only when the response parses, status is true, and a non-empty login IP
    /// is present. The string "Error", a false status, a missing key, or a failed number parse
    /// (including a port above 65535 in ushort.Parse) all end in overAct(false).
    /// </summary>
    public void GetServerConfig(Action<bool> overAct)
    {
        HttpLoadingPanel.GetInstance().Show(true);
        testHttp.GetInstance().GetServerConfig((result) =>
        {
            if (result.Equals("Error"))
            {
                overAct(false);
            }
            else
            {
                try
                {
                    JsonData tmpData = (JsonMapper.ToObject(result));
                    bool status = (bool)tmpData["status"];
                    if (status)
                    {
                        JsonData platData = tmpData["data"]["platform"];
                        Debug.Log(tmpData.ToJson());
                        //这个是login服务器IP
                        string loginip = (platData["loginip"]).ToString();
                        int visitortype = int.Parse(((platData["vistortype"]).ToString()));
                        ushort loginport = ushort.Parse((platData["game_port"]).ToString());
                        // The server time and the local realtime clock are recorded together at
                        // the moment the response arrives. Both are stored even if the IP check
                        // below then fails.
                        NetManager.loginTimeStamp = long.Parse(((tmpData["data"]["time"]).ToString()));
                        TimeUtil.LoginRealTime = Time.realtimeSinceStartup;
                        Debug.Log("服务器时间:" + NetManager.loginTimeStamp);
                        // The endpoint and the visitor type are stored only as a group, so login()
                        // treats an empty loginIP as "config not loaded yet".
                        if (loginip != null && !loginip.Equals(string.Empty))
                        {
                            NetManager.loginIP = loginip;
                            NetManager.loginPort = loginport;
                            NetManager.visitoryType = visitortype;
                            overAct(true);
                        }
                        else
                        {
                            overAct(false);
                        }
                    }
                    else
                    {
                        overAct(false);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                    overAct(false);
                }
            }
        });
    }

    /// <summary>
    /// In internet mode every branch goes to SetInternetNoSaveBtn, which fetches the server config.
    /// Offline, the Windows player goes to SetHaveSaveBtn. Internal platforms and "cyberTV" go to
    /// SetNoSaveBtn. A save with account "0" or id 0 goes to SetHaveSaveBtn, and any other save to
    /// SetNoSaveBtn.
    /// </summary>
    void RefreshUIandBtnByAccount()
    {
        if (GameManager.GetInstance().gamenettype == GameNetType.INTERNET)
        {
            if (GSDK.Instance.IsInternalNetworkPlatform() || GSDK.Instance.GSDKChannelName == "cyberTV")
            {
                SetInternetNoSaveBtn();
            }else if(GameManager.GetInstance().savedata.account.saveaccount == "0" ||
               GameManager.GetInstance().savedata.account.saveid == 0)
            {
                //没有存档
                SetInternetNoSaveBtn();
            }
            else
            {
                SetInternetNoSaveBtn();
            }

        }
        else
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                SetHaveSaveBtn();
            }
            else
            {
                if (GSDK.Instance.IsInternalNetworkPlatform() || (GSDK.Instance.GSDKChannelName == "cyberTV"))
                {
                    SetNoSaveBtn();
                }
                else if (GameManager.GetInstance().savedata.account.saveaccount == "0" ||
               GameManager.GetInstance().savedata.account.saveid == 0)
                {
                    //没有存档
                    SetHaveSaveBtn();
                }
                else
                {
                    SetNoSaveBtn();
                }
            }
        }
    }

    /// <summary>
    /// Uses controller c1 state 4 with a five-button table. Starting focus index 2 selects wxlogin.
    /// </summary>
    void SetInternetHaveSaveBtn()
    {
        SetControllerState("c1", 4);
        #region 按键绑定
        List<TVBtnG> btnlinelist = new List<TVBtnG>();
        //绑定注册、登陆。
        btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(gcom.GetChild("visitorlogin")));
        btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(gcom.GetChild("accountlogin")));
        btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(gcom.GetChild("wxlogin")));
        btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(gcom.GetChild("changewxlogin")));
        btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(findBackBtn));
        control.refreshButtonsTable(btnlinelist, btnlinelist.Count, btnlinelist.Count, 1, 2);
        #endregion
    }

    /// <summary>
    /// Shows the waiting layout (c2 1, c1 3) while the config loads. TryGetServerConfig then sets
    /// both controllers to their final states, or shows the retry dialog.
    /// </summary>
    void SetInternetNoSaveBtn()
    {
        SetControllerState("c2", 1);
        SetControllerState("c1", 3);
        TryGetServerConfig();
    }

    /// <summary>
    /// Shows controller c1 state 1 with startBtn2 and findBackBtn. The focus index (1 with
    /// privatebtn on andTV, 0 otherwise) lands on startBtn2 in both cases.
    /// </summary>
    void SetHaveSaveBtn()
    {
        SetControllerState("c1", 1);
        #region 按键绑定
        List<TVBtnG> btnlinelist = new List<TVBtnG>();
        //绑定注册、登陆。
        if (GSDK.Instance.GSDKChannelName == "andTV")
        {
            btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(privatebtn));
            btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(startBtn2));
            btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(findBackBtn));

            control.refreshButtonsTable(btnlinelist, btnlinelist.Count, btnlinelist.Count, 1, 1);
        }
        else
        {
            btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(startBtn2));
            btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(findBackBtn));
            control.refreshButtonsTable(btnlinelist, btnlinelist.Count, btnlinelist.Count, 1, 0);
        }

        #endregion
    }

    /// <summary>
    /// On andTV it uses c1 state 2 and focuses startBtn2, which comes after privatebtn. Everywhere
    /// else it uses c1 state 0 with startbtn alone.
    /// </summary>
    void SetNoSaveBtn()
    {

        #region 按键绑定
        List<TVBtnG> btnlinelist = new List<TVBtnG>();

        //绑定登录、注册、登陆。
        if (GSDK.Instance.GSDKChannelName == "andTV")
        {
            SetControllerState("c1", 2);
            btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(privatebtn));
            btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(startBtn2));
            control.refreshButtonsTable(btnlinelist, btnlinelist.Count, btnlinelist.Count, 1, 1);
        }
        else
        {
            SetControllerState("c1", 0);
            btnlinelist.Add(UIManager.GetInstance().AddTvBtnG(startbtn));
            control.refreshButtonsTable(btnlinelist, btnlinelist.Count, btnlinelist.Count);
            // All four arrow keys call Start, so any direction press on the remote leaves the
            // start screen.
            control.upAction = control.downAction = control.leftAction = control.rightAction = Start;
        }

        #endregion
    }

    /// <summary>
    /// On andTV the privacy policy is shown once per install, tracked by the "ShowPrivate"
    /// PlayerPrefs flag, and its follow-up loads the announcements. Later launches, and every other
    /// channel, go straight to a silent announcement fetch.
    /// </summary>
    void CheckAnnouce()
    {
        if (GSDK.Instance.GSDKChannelName == "andTV")
        {
            gcom.GetChild("privatebtn").visible = true;
            int shown = PlayerPrefs.GetInt("ShowPrivate", 0);
            if (shown == 0)
            {
                ShowPrivateLaw(true);
                // The flag is set as soon as the policy is shown, so closing the app before
                // reading it still counts as shown.
                PlayerPrefs.SetInt("ShowPrivate", 1);
            }
            else
            {
                GetAnnouceList(false);
            }

        }
        else
        {
            gcom.GetChild("privatebtn").visible = false;
            GetAnnouceList(false);
        }
    }

    /// <summary>
    /// Uses the platform SDK's own exit flow when one exists, and exits only if the user confirms
    /// there. Otherwise it shows this game's confirm dialog, which calls QuitYes.
    /// </summary>
    void Quit()
    {
        if (GSDK.Instance.hasPlatformExitGame())
        {
            GSDK.Instance.platformExitGame((exit) =>
            {
                if (exit)
                {
                    GSDK.Instance.OnAppExiting();
                }
            });
        }
        else
        {
            NoticePanel.GetInstance().Refresh("是否退出游戏？", true, QuitYes);
        }
    }
    /// <summary>
    /// Show(false) disposes this panel before moving on. When CheckGuide returns false, a fake
    /// loading screen runs and then opens the main menu. When it returns true, nothing more happens
    /// here.
    /// </summary>
    void Start()
    {
        Show(false);
        if (!GameManager.GetInstance().CheckGuide())
        {
            LoadingPanel.GetInstance().LoadingFake(() =>
            {
                MainMenu.GetInstance().Show(true);
            });
        }
    }

    /// <summary>
    /// On "coocaaTV" it calls GoHome on the current Android activity instead of quitting. Every
    /// other channel notifies the SDK and quits the application.
    /// </summary>
    void QuitYes()
    {
        if (GSDK.Instance.GSDKChannelName == "coocaaTV")
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("GoHome");
        }
        else
        {
            GSDK.Instance.OnAppExiting();
            Application.Quit();
        }
    }

    /// <summary>
    /// The UI is (re)built from the "ui/start" package whenever gcom or transform is missing, which
    /// happens on first use and after any Show(false). Showing refreshes the buttons and plays the
    /// entrance animation. Hiding removes the package and disposes the panel.
    /// </summary>
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/start");
            GComponent com = UIPackage.CreateObject("start", "StartPanel").asCom;
            GRoot.inst.AddChild(com);
            Init(com);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            RefreshUIandBtnByAccount();
            //控件入场动画
            UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);
            // Outside internet mode the announcements are checked now. In internet mode
            // CheckAnnouce runs only after the server config loads successfully.
            if (GameManager.GetInstance().gamenettype != GameNetType.INTERNET)
            {
                CheckAnnouce();
            }
        }
        else
        {
            UIPackage.RemovePackage("ui/start");
            Dispose();
        }
    }

    void VisitorLogin()
    {

        // A uid of "0" means no visitor id yet. A new GUID is stored in the save so later visitor
        // logins reuse it.
        if (GameManager.GetInstance().savedata.account.uid == "0")
        {
            GameManager.GetInstance().savedata.SetUID(Guid.NewGuid().ToString());
        }

        // Visitor type 3 logs in as age 50, any other type as age 12. SendLoginMsg sends a birth
        // timestamp only for ages 1 to 29.
        login(GameManager.GetInstance().savedata.account.uid, LoginType.Vistor, NetManager.AgeToTimeStamp(NetManager.visitoryType == 3 ? 50 : 12));
    }

    /// <summary>
    /// On SDK success the server account name is "P_" plus the SDK UID. On "miTV" and "leTV" the
    /// channel name and "_" are inserted, for example "P_miTV_&lt;uid&gt;". The age comes from the
    /// SDK's ExtraJson "Age".
    /// </summary>
    void AccountLogin()
    {

        GSDK.Instance.StartLoginAsnyc((result) =>
        {
            ELoginResultStatus status = result.Status;
            if (status == ELoginResultStatus.Success)
            {
                DebuggerTest.Log("手机号登录结果:" + result.AccountInfo.UID);
                int age = result.AccountInfo.ExtraJson["Age"].AsInt;
                DebuggerTest.Log("年龄:" + age);
                string sepical = string.Empty;
                if (GSDK.Instance.GSDKChannelName == "miTV" || GSDK.Instance.GSDKChannelName == "leTV")
                {
                    sepical = GSDK.Instance.GSDKChannelName + "_";
                }
                login("P_" + sepical + result.AccountInfo.UID, LoginType.Phone, NetManager.AgeToTimeStamp(age));

            }
            else
            {
                Debug.Log("登录失败" + result.Status);
            }
        });
    }

    void RestorePass()
    {
        GSDK.Instance.StartRestorePassAsync((result) =>
        {

        });
    }

    void WXLogin()
    {
        // The Windows player skips the SDK. It uses a fixed account name with the age typed in the
        // "age" field, or age 99 when that field is not a number.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            int tmp;
            if (int.TryParse(gcom.GetChild("age").text, out tmp))
            {
                login("wx_" + 18, LoginType.WX, NetManager.AgeToTimeStamp(tmp));
            }
            else
            {
                login("wx_" + 16, LoginType.WX, NetManager.AgeToTimeStamp(99));

            }
        }
        else
        {
            GSDK.Instance.StartWXLoginWithGUI((result) =>
            {
                EWXLoginResultStatus status = result.Status;
                if (status == EWXLoginResultStatus.Success)
                {
                    DebuggerTest.Log("微信号登录结果:" + result.wxAccountInfo.AccountID);
                    int age = result.wxAccountInfo.ExtraJson["Age"].AsInt;
                    DebuggerTest.Log("年龄:" + age);
                    // A numeric "age" field overrides the age reported by the SDK. The account
                    // name is "wx_" plus the WX account id.
                    int tmp;
                    if (int.TryParse(gcom.GetChild("age").text, out tmp))
                    {
                        Debug.Log("使用fake age:" + age);
                        age = tmp;
                    }
                    login("wx_" + result.wxAccountInfo.AccountID, LoginType.WX, NetManager.AgeToTimeStamp(age));
                }
                else
                {
                    Debug.Log("登录失败" + result.Status);
                }
            });
        }
    }


    /// <summary>
    /// Debug entry point. It uses the character NetManager already holds, so it works only after a
    /// login has set one.
    /// </summary>
    void EnterGame()
    {
        //这个是针对测试
        EnterGameRequest req = new EnterGameRequest();
        req.Id = NetManager.character.Id;
        Debug.Log("EnterGame,角色id:" + req.Id);
        NetManager.Session.EnterGame(req);
    }
    /// <summary>
    /// Debug entry point that creates a "money" entity with the content "1000".
    /// </summary>
    void CreateData()
    {
        //这个只检测玩家的钱想更新就存当前玩家的钱
        GameEntityData gameEntityData = new GameEntityData();
        gameEntityData.Name = "money";
        gameEntityData.Content = "1000";
        NetManager.Session.GameEntityCreated(gameEntityData);
    }
    void UpdateData()
    {
        if (ClientCommand.gameEntities.Count > 0)
        {
            Debug.Log("更新数据");
            //这个只检测玩家的钱想更新就存当前玩家的钱
            GameEntityData gameEntityData = ClientCommand.gameEntities[ClientCommand.gameEntities.Keys.First()];
            gameEntityData.Content = UnityEngine.Random.Range(1, 1000).ToString();
            NetManager.Session.GameEntityUpdated(gameEntityData);
        }
        else
        {
            Debug.Log("没有数据");
        }
    }


    /// <summary>
    /// Loads the server config first when no login IP is stored yet. On failure it shows a notice
    /// and sends no login.
    /// </summary>
    void login(string accountname, LoginType logintype, long birthTime)
    {
        if (NetManager.loginIP == null || NetManager.loginIP.Equals(string.Empty))
        {
            GetServerConfig((b) =>
            {
                if (b)
                {
                    SendLoginMsg(accountname, logintype, NetManager.loginIP, NetManager.loginPort, birthTime);
                }
                else
                {
                    NoticePanel.GetInstance().Refresh("服务器配置获取失败", false, null, false, false);
                }
            });
        }
        else
        {
            SendLoginMsg(accountname, logintype, NetManager.loginIP, NetManager.loginPort, birthTime);
        }



    }

    /// <summary>
    /// Builds the login request from ClientCredentials, which supply the name, timestamp and token,
    /// with GameId 1. IsVisitor is true only for visitor logins.
    /// </summary>
    void SendLoginMsg(string accountname, LoginType logintype, string ip, ushort port, long birthTime)
    {
        bindingSaveData = null;


        EndpointData endpoint = new EndpointData();
        endpoint.Address = ip;
        endpoint.Port = port;

        ClientCredentials credentials = new ClientCredentials(accountname, "YOUR_CLIENT_SECRET");
        IAuthorization auth = credentials.Create();

        LoginRequest request = new LoginRequest();
        request.GameId = 1;
        request.Name = auth.Account;
        request.Timestamp = auth.Timestamp;
        request.Token = auth.Token;
        request.IsVisitor = logintype == LoginType.Vistor;
        int age = NetManager.TimeStampConvertToAge(birthTime);
        Debug.Log("登录年龄:" + age);
        // The birth timestamp is sent only when the converted age is 1 to 29. Ages of 30 or more,
        // and non-positive ages, leave BirthTimestamp unset.
        if (age > 0 && age < 30)
        {
            request.BirthTimestamp = birthTime;
        }


        NetManager.Login(endpoint, request, new ClientCommand(), logintype);
    }

    /// <summary>
    /// Registered as ClientCommand.EnterGameAct in Init. It runs the data check before the panel
    /// can leave the start screen.
    /// </summary>
    void EnterGameResponse()
    {
        EnterGameCheck();
    }

    /// <summary>
    /// With no characters, creation goes through NetManager. Visitors, and accounts limited to one
    /// character that have exactly one, enter the game with their first character. All other cases
    /// open the character list. For example, MaxCharacterCount 3 with one character on a phone
    /// login shows the list.
    /// </summary>
    void LoginResponse(GameLoginResponse req)
    {
        DebuggerTest.Log(string.Format("服务器配置可建立最大角色数:{0}", req.GameRule.MaxCharacterCount));
        if (req.Characters.Count == 0)
        {
            //进入游戏加入新角色逻辑
            NetManager.NewCharacterCheck();
        }
        else
        {
            DebuggerTest.Log(string.Format("取得角色数据{0}个", req.Characters.Count));
            //多角色 对应直接进入游戏调用EnterGame
            if (NetManager.logintype.Equals(LoginType.Vistor) || (req.GameRule.MaxCharacterCount < 2 && req.Characters.Count == 1))
            {
                NetManager.character = req.Characters.First();
                EnterGameRequest enterreq = new EnterGameRequest();
                enterreq.Id = NetManager.character.Id;
                NetManager.Session.EnterGame(enterreq);

            }
            else
            {
                //选择角色

                CharacterListPanel.GetInstance().Refresh(NetManager.Account, req.Characters, req.GameRule.MaxCharacterCount);
            }
        }
    }

    /// <summary>
    /// Every name in NetManager.namelist must exist in ClientCommand.gameEntities. Missing names
    /// are re-uploaded and the check is retried later through checkData. Content that fails to
    /// parse as JSON, or an "Account" entry that serializes to an empty string, stops the
    /// coroutines, disconnects and shows the account-error notice.
    /// </summary>
    void EnterGameCheck()
    {
        DebuggerTest.Log("开始检查服务器数据是否正确...");

        bool check = true;
        foreach (var item in NetManager.namelist)
        {
            if (!ClientCommand.gameEntities.ContainsKey(item))
            {
                DebuggerTest.Log(string.Format("字段{0}不存在，即将重新上传", item));
                NetManager.autoUploadData(item);
                check = false;
            }
            else
            {
                try
                {
                    JsonData tmpjson = JsonMapper.ToObject(ClientCommand.gameEntities[item].Content);
                    if (item == "Account")
                    {
                        if (tmpjson.ToJson().Equals(string.Empty))
                        {
                            mono.StopAllCoroutines();
                            check = false;
                            NetManager.Disconnect();
                            NoticePanel.GetInstance().Refresh("帐号出现异常,请关注公众号联系客服", false, null, false, false);
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    Debug.Log(string.Format("字段{0}数据校验错误", item));
                    mono.StopAllCoroutines();
                    check = false;
                    NetManager.Disconnect();
                    NoticePanel.GetInstance().Refresh("帐号出现异常,请关注公众号联系客服", false, null, false, false);
                    return;
                }
            }
        }
        // Runs only after every entity is present and valid. The server data is restored into the
        // local save before any save value is read below.
        if (check)
        {
            //取得表格中对应的savedata
            GameManager.GetInstance().savedata.RestoreSave(NetManager.GetAllSaveData());

            GameManager.GetInstance().savedata.ResetSavedataDB();

            //处理老玩家成就问题
            if (NetManager.character.Totalpay > 0 && int.Parse(GameManager.GetInstance().savedata.GetAction("pay")) == 0)
            {
                GameManager.GetInstance().savedata.AddPayCount(1);
            }

            //进入开始界面
            if (bindingSaveData != null)
            {
                // The bound save is removed first. LastLogin is stored and Start runs only in the
                // removal callback.
                ServerSaveData.GetInstance().RemoveSaveData((s) =>
                {
                    PlayerPrefs.SetInt("LastLogin", (int)NetManager.logintype);
                    Start();
                }, bindingSaveData.ID, bindingSaveData.Account);
            }
            else
            {
                // LastLogin is written only after a successful entry, so the next launch
                // highlights and focuses this login type.
                PlayerPrefs.SetInt("LastLogin", (int)NetManager.logintype);
                Start();
            }


        }
        else
        {
            // Stops any earlier checkData, so only one wait loop is running when this one starts.
            mono.StopAllCoroutines();
            mono.StartCoroutine(checkData());
        }
    }
    /// <summary>
    /// Waits frame by frame until the entity count reaches namelist's length. It then polls
    /// NetManager.checkDataFull once per second until it passes, and runs EnterGameCheck again,
    /// which may start this coroutine anew.
    /// </summary>
    IEnumerator checkData()
    {
        while (ClientCommand.gameEntities.Count < NetManager.namelist.Length)
        {
            yield return new WaitForEndOfFrame();
        }
        while (true)
        {
            bool canentergame = NetManager.checkDataFull();
            if (canentergame)
            {
                break;
            }
            else
            {
                yield return new WaitForSeconds(1);
            }
        }
        EnterGameCheck();
    }
}
