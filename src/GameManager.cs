using UnityEngine;
using System;
using FairyGUI;
using System.Collections.Generic;
using GSDKUnityLib;

/// <summary>
/// Other code reaches this object through GetInstance. _instance starts as null and is set partway
/// through Awake, so any call made before that point gets null.
/// </summary>
public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Both identifiers stay empty unless itempay is on and the Android calls in Awake succeed.
    /// </summary>
    public static string serialNum=string.Empty;
    public static string deviceID=string.Empty;
	
	/// <summary>
	/// Set from the "itempay" config entry. It gates SDK setup, the Android calls and the
	/// network-type choice in Awake, whether tutorial step 7 unlocks the gift button, and whether
	/// the shop step is skipped in UnlockDicOver.
	/// </summary>
	public bool itempay;
	/// <summary>
	/// Set from the "monthtotal" config entry; nothing in this class reads it.
	/// </summary>
	public bool monthtotal;
	
	/// <summary>
	/// ToGetReward sets this to EquipNotIn when an equipment piece arrives while guide[2] is still
	/// below 2.
	/// </summary>
	public BackMainType backtype = BackMainType.None;
	
	[Header("是否联网版本")]
    public GameNetType gamenettype = GameNetType.LOCAL;
	[Header("新记录")]
	public bool newGame;
	[Header("不要引导")]
	public bool skipguide;
	[Header("新手剧情，名字引导，战斗引导，召唤引导，训练引导,解锁图鉴，解锁商店，按游戏正常引导")]
	public GuideType guideIndex = GuideType.NormalGuide;
	[Header("正式流程(走登录界面）")]
	public bool openstartpanel;
	[Header("不要loading")]
	public bool skiploading = false;
	[Header("自动继续对话")]
	public bool continueTalking;
	public bool needPushHeroGift;

    static private GameManager _instance = null;

    /// <summary>
    /// Update overwrites this with UIControlG.controlList every frame, so values assigned here do
    /// not last.
    /// </summary>
    public List<ControlUITVG> controlList = new List<ControlUITVG>();

    public int HeroMaxLevel = 100;
    /// <summary>
    /// Power recovery runs only while account.power is below this cap.
    /// </summary>
    public int MaxPower = 150;
    [HideInInspector]
    int recoverPowerSpace = 4;
    [HideInInspector]
    int recoverPowerCount = 1;
    [HideInInspector]
    public int MaxLevelChallengeTimes = 5;
    [HideInInspector]
    public int powerOnce = 5;
	
	/// <summary>
	/// GetAnnouceList adds the same fetched notices to both lists, so they differ only if other
	/// code changes one of them.
	/// </summary>
	List<string> announceList = new List<string>();
  
	List<string> announceListPay = new List<string>();
	
	/// <summary>
	/// Chooses a list by the save's "pay" action: 0 returns announceList and any other integer
	/// returns announceListPay. int.Parse throws if the stored value is not an integer.
	/// </summary>
	public List<string> AnnounceList
	{
		get
		{
			if( int.Parse( savedata.GetAction("pay") ) == 0)
			{
				return announceList;
			}
			
			return announceListPay;
		}
		
	}
	
    /// <summary>
    /// Returns null until Awake has run on the scene's GameManager.
    /// </summary>
    public static GameManager GetInstance()
    {
        return _instance;
    }
    public LocalData localdata = new LocalData();
    public SaveData savedata = new SaveData();

    void Awake()
    {
        // Keeps the display from sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        // The config is a Resources text asset made of "name=value" entries separated by commas. A
        // value of 1 means true and any other integer means false. Entries without '=' are
        // skipped, unknown names are ignored, and a non-integer value makes int.Parse throw. For
        // example, "itempay=1,monthtotal=0" sets itempay true and monthtotal false.
        TextAsset ta = Resources.Load("config") as TextAsset;
        string[] configs = ta.text.Split(',');
        
        for (int i = 0; i < configs.Length; i++)
        {
            string[] str = configs[i].Split('=');
            if (str.Length > 1)
            {
                // The value is parsed before the name is checked, so even an unknown name must
                // carry an integer value.
                var action = int.Parse(str[1]) == 1;
                switch (str[0])
                {
                    case "itempay":
                        itempay = action;
                        break;
                    case "monthtotal":
                        monthtotal = action;
                        break;
					case "cyber":
						ControlUITVG.iscyber = action;
						break;
                }
            }
        }

        if (itempay)
        {
            // The SDK is initialized only if the payment wrapper reports it is not initialized
            // yet.
            if(!GSDKpay.IsInited())
            {
                GSDK.Instance.Initialize(null);
                GSDKpay.GetInstance().Init();
            }

            // AndroidJavaClass fails off-device, for example in the editor. The catch logs the
            // error and startup continues, leaving persistendatapath at its default and serialNum
            // and deviceID empty.
            try
            {
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                AndroidJavaClass storage = new AndroidJavaClass("com.daldemex.hylm.Storage");
                string extpath = storage.CallStatic<string>("GetExternalStoragePath",currentActivity);
                string intpath = storage.CallStatic<string>("GetInternalStoragePath",currentActivity);
                string storagepath = System.IO.Path.Combine(extpath, "savedata.db");
                string storagepath2 = System.IO.Path.Combine(intpath, "savedata.db");
                Debug.Log("通过安卓获取外部路径:" + storagepath);
                Debug.Log("通过安卓获取内部路径:" + storagepath2);
                // Only the internal directory is handed to the save data; both combined file paths
                // are just logged.
                savedata.persistendatapath = intpath;

                serialNum = storage.CallStatic<string>("GetSerialNum",currentActivity);
                deviceID = storage.CallStatic<string>("GetAndroidID",currentActivity);
            }
            catch (System.Exception e)
            {
                Debug.Log("路径获取错误" + e.Message);
            }

            // In the Windows editor the inspector choice of gamenettype is kept.
            if(Application.platform != RuntimePlatform.WindowsEditor)
            {
                if(GSDK.Instance.IsInternalNetworkPlatform())
                {
                    gamenettype = GameNetType.LOCAL;
                }
                else
                {
                    gamenettype = GameNetType.INTERNET;
                }
            }

            // NetManager is set up only for the online mode. Update calls NetManager only when
            // gamenettype is INTERNET.
            if (gamenettype == GameNetType.INTERNET)
            {
                NetManager.Init();
            }
        }

        // Runs before savedata.Init, so Init sees cleared PlayerPrefs on a new game.
        if (newGame)
        {
            PlayerPrefs.DeleteAll();
        }

        // Assigned before the data stores are initialized. From here on GetInstance returns this
        // object, even though localdata and savedata are not ready yet.
        _instance = this;

        localdata.Init("hylmdata.db");
        savedata.Init(newGame);

        // Caps the frame rate at 30 on the internal network.
        if(GSDKpay.IsInternalNetwork)
        {
            Application.targetFrameRate = 30;
        }

        // testHttp must be initialized before GetAnnouceList, which uses it to request notices.
        testHttp.GetInstance().Init();

        GetAnnouceList();


    }

    void Start()
    {
	    // On any non-editor platform the start panel is shown. In the editor, CheckGuide runs
	    // first and the main menu opens only if no tutorial step took over the screen.
	    if(Application.platform != RuntimePlatform.WindowsEditor || openstartpanel)
	    {
		    StartPanel.GetInstance().Show(true);
	    }
	    else
	    {
		    if( !CheckGuide() )
		    {
			    MainMenu.GetInstance().Show(true);
		    }
	    }
      
    }
    /// <summary>
    /// Does nothing once power reaches MaxPower. If no recovery start time is set
    /// (DateTime.MinValue), it records one instead of granting power. Otherwise it counts from the
    /// later of the recovery start time and the last recovery time. Example: start 10:00, now
    /// 10:13, space 4, count 1 gives 13 / 4 = 3 ticks, so RecoverPower(3, 10:13).
    /// </summary>
    void doPowerRecoverUpdate()
    {
        if (savedata.account.power < MaxPower)
        {
            if(savedata.account.powerRecoverBeginTime != DateTime.MinValue)
            {
                DateTime begintime;

                // 回复点数从需要恢复开始
                if((savedata.account.powerRecoverBeginTime - savedata.account.powerRecoverTime).TotalMinutes > 0)
                {
                    begintime = savedata.account.powerRecoverBeginTime;
                }
                else
                {
                    begintime = savedata.account.powerRecoverTime;
                }

                TimeSpan ts = TimeUtil.GetNowTime() - begintime; 

                if (ts.TotalMinutes > 0 && ts.TotalMinutes >= recoverPowerSpace)
                {
                    Debug.Log("tsnow:" + ts.TotalMinutes);
                    // Whole minutes are divided by the interval with integer division and then
                    // multiplied by points per tick. The time passed along is begintime plus all
                    // whole elapsed minutes.
                    int recount = ((int)(ts.TotalMinutes) / recoverPowerSpace) * recoverPowerCount;
                    savedata.RecoverPower(recount, begintime.AddMinutes((int)ts.TotalMinutes));
                }
            }
            else
            {
                // Sets the recovery start time so later frames have a point to measure from.
                savedata.RefreshPowerRecoverBegin();
            }
        }
    }
    void Update()
    {
        // Mirrors the UI control list so it can be inspected.
        controlList = UIControlG.controlList;

        if (gamenettype == GameNetType.INTERNET)
        {
            // Online, power recovers only after login and only while no network request is
            // pending.
            if(NetManager.IsLogin())
            {
                if (!NetManager.HasMessageToRequest())
                {
                    doPowerRecoverUpdate();
                }

                // Takes at most one queued rolling message per frame, and only while the panel
                // reports READY, so messages play one after another.
                if(NetManager.RollMessageQue.Count>0 && RollMessagePanel.GetInstance().status == RollMessageStatus.READY)
                {
                    RollMessagePanel.GetInstance().RollMessage(NetManager.RollMessageQue.Dequeue());
                }
            }
        }
        else
        {
            doPowerRecoverUpdate();
        }

        // On one specific channel, the Home key calls the Android activity's GoHome method.
        if(GSDK.Instance.GSDKChannelName == "coocaaTV" && Input.GetKeyDown(KeyCode.Home))
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call("GoHome");
        }
    }
    
    /// <summary>
    /// Skipped on the internal network and on one named channel. The request finishes later, so
    /// both lists stay empty until the callback runs. Every call appends the same entries again.
    /// </summary>
    public void GetAnnouceList()
    {
        if( !GSDK.Instance.IsInternalNetworkPlatform() && GSDK.Instance.GSDKChannelName != "cyberTV")
        {
            // The MainMenu ticker plays these (AnnounceList): the announcements testHttp fetches.
            testHttp.GetInstance().GetNotice(result =>
            {
                // Each entry in the response's "data" array supplies its "content" string to both
                // lists.
                for (int i = 0; i < result["data"].Count; i++)
                {
                    announceList.Add((string)result["data"][i]["content"]);
                    announceListPay.Add((string)result["data"][i]["content"]);
                }
            });
        }

    }
	
	/// <summary>
	/// Logs the error only when one is given, then always shows the same fixed no-network notice.
	/// </summary>
	public void NoticeNoInternet(string errorMessage = null)
	{
        if(errorMessage != null)
        {
            Debug.LogError("网络错误:" + errorMessage);
        }
        NoticePanel.GetInstance().Refresh( "网络连接失败\n请检查网络后重试", false, null, false, false );
	}
    /// <summary>
    /// True when the SDK channel name matches one of the listed names, false for any other name.
    /// </summary>
    public static bool isLocalGift()
    {
        return GSDK.Instance.GSDKChannelName == "HneGameTV" 
            || GSDK.Instance.GSDKChannelName == "eGameINTV" 
            || GSDK.Instance.GSDKChannelName == "HbeGameTV" 
            || GSDK.Instance.GSDKChannelName == "SceGameTV" 
            || GSDK.Instance.GSDKChannelName == "AheGameTV" 
            || GSDK.Instance.GSDKChannelName == "GdeGameTV" 
            || GSDK.Instance.GSDKChannelName == "HbeGameTV" 
            || GSDK.Instance.GSDKChannelName == "tjltINTV";
    }

    /// <summary>
    /// Resumes the tutorial from savedata.account.guide. Returns true when a step took over the
    /// screen. guide[0] is checked first for values 0 to 8. Only when it matches none of them do
    /// guide[2] == 1 (equipment) and then guide[3] == 1 (stage guide) apply.
    /// </summary>
    public bool CheckGuide()
    {
		if( skipguide )
		{
			// The preset leaves guide[0] at 9 and guide[2] and guide[3] at 2, so none of the
			// checks below match and the method returns false.
			savedata.account.guide[0] = 9;
			savedata.account.guide[1] = 1;
			savedata.account.guide[2] = 2;
			savedata.account.guide[3] = 2;
			savedata.account.guide[4] = 2;
			// transform is null while the main menu is not shown, so the menu is either opened or
			// switched to controller state 8.
			if( MainMenu.GetInstance().transform == null )
			{
				MainMenu.GetInstance().Show(true);
			}
			else
			{
				MainMenu.GetInstance().SetControllerState("c1", 8);
			}
		}
		else if( guideIndex != GuideType.NormalGuide )
		{
			savedata.account.guide[0] = (int)guideIndex;
			guideIndex = GuideType.NormalGuide;
		}
        if( savedata.account.guide[0] == 0 )
        {
            // Step 0 starts the tutorial from the beginning.
            GuideAction.GetInstance().StartGuide();
            return true;
        }
        else if( savedata.account.guide[0] == 1 )
        {
            if( MainMenu.GetInstance().transform == null )
            {
                MainMenu.GetInstance().Show(true);
            }
            if( Guide01.GetInstance().transform == null )
            {
                Guide01.GetInstance().Show(true);
            }
            return true;

        }
        else if( savedata.account.guide[0] == 2 )
        {
            if( MainMenu.GetInstance().transform == null )
            {
                MainMenu.GetInstance().Show(true);
                // The mask is enlarged only when this step has just opened the menu.
                MainMenu.GetInstance().gcom.GetChild("mask").scale = Vector2.one * 12f;
            }
            if( Guide02.GetInstance().transform == null )
            {
                Guide02.GetInstance().Show(true);
            }
            return true;
        }
		else if( savedata.account.guide[0] == 3 )
        {
			// Step 3 removes the hero with ID 2 from the save every time it resumes, before
			// Guide03 is shown.
			savedata.DeleteHeroByID(2);
            if( MainMenu.GetInstance().transform == null )
            {
                MainMenu.GetInstance().Show(true);
            }
            if( Guide03.GetInstance().transform == null )
            {
                Guide03.GetInstance().Show(true);
            }
            return true;
        }
		else if( savedata.account.guide[0] == 4 )
        {
            if( MainMenu.GetInstance().transform == null )
            {
                MainMenu.GetInstance().Show(true);
            }
			if( Guide04.GetInstance().transform == null )
			{
				Guide04.GetInstance().Show(true);
			}
			return true;
		}
		else if( savedata.account.guide[0] == 5 )
        {
			if( MainMenu.GetInstance().transform == null )
			{
				MainMenu.GetInstance().Show(true);
			}
			// Step 5 focuses the picture-book button, then the unlock panel plays UnlockDic when
			// it finishes.
			MainMenu.GetInstance().control.ChangeChooseBtn((MainMenu.GetInstance().dicbtn.displayObject.gameObject.GetComponent<TVBtnG>()));
			UnlockPanel.GetInstance().Unlock(UnlockType.Dic,UnlockDic);
			return true;
        }
		else if( savedata.account.guide[0] == 6 )
        {
            if( MainMenu.GetInstance().transform == null )
            {
                MainMenu.GetInstance().Show(true);
            }
			MainMenu.GetInstance().control.ChangeChooseBtn((MainMenu.GetInstance().shopbtn.displayObject.gameObject.GetComponent<TVBtnG>()));
            UnlockPanel.GetInstance().Unlock(UnlockType.Shop,UnlockShop);
            return true;
        }
		else if( savedata.account.guide[0] == 7 )
        {
			// Step 7 unlocks the gift button only with itempay on and outside the internal
			// network. Otherwise guide[0] goes to 8 in memory and the arena unlock starts at once;
			// UnlockArenaOver then raises it to 9 and saves. Trace: 7, then 8, then 9 saved.
			if(itempay && !GSDKpay.IsInternalNetwork)
			{
				if( MainMenu.GetInstance().transform == null )
				{
					MainMenu.GetInstance().Show(true);
				}
				MainMenu.GetInstance().control.ChangeChooseBtn((MainMenu.GetInstance().giftbtn.displayObject.gameObject.GetComponent<TVBtnG>()));
            	UnlockPanel.GetInstance().Unlock(UnlockType.Gift,UnlockGift);
			}
			else
			{
				savedata.account.guide[0] ++;
                if( MainMenu.GetInstance().transform == null )
                {
                    MainMenu.GetInstance().Show(true);
                }
                MainMenu.GetInstance().control.ChangeChooseBtn((MainMenu.GetInstance().arenabtn.displayObject.gameObject.GetComponent<TVBtnG>()));
                UnlockPanel.GetInstance().Unlock(UnlockType.Arena,UnlockArena);
			}
            return true;
        }
		else if( savedata.account.guide[0] == 8 )
        {
   
             if( MainMenu.GetInstance().transform == null )
             {
                MainMenu.GetInstance().Show(true);
             }
			MainMenu.GetInstance().control.ChangeChooseBtn((MainMenu.GetInstance().arenabtn.displayObject.gameObject.GetComponent<TVBtnG>()));
            UnlockPanel.GetInstance().Unlock(UnlockType.Arena,UnlockArena);
            return true;
        }
		else if( savedata.account.guide[2] == 1 )
        {
			
             if( MainMenu.GetInstance().transform == null )
             {
                MainMenu.GetInstance().Show(true);
             }
			
			UnlockPanel.GetInstance().Unlock(UnlockType.Equip,UnlockEquip);
            return true;
        }
		else if( savedata.account.guide[3] == 1 )
        {	
             if( MainMenu.GetInstance().transform == null )
             {
                MainMenu.GetInstance().Show(true);
             }
             if (GuideStage.GetInstance().transform == null)
             {
                 GuideStage.GetInstance().Show(true);
             }
			return true;
        }
        return false;
    }
    /// <summary>
    /// Sets menu state 7, blocks input and plays the unlock animation; GuideEquipAct runs when the
    /// animation ends. guide[2] is not changed here.
    /// </summary>
    void UnlockEquip()
    {
		
		MainMenu.GetInstance().SetControllerState("c1", 7);
        MainMenu.GetInstance().control.StopReceivingTouch = true;
		MainMenu.GetInstance().gcom.GetTransition("unlockEquip"
		                                         ).Play(GuideEquipAct);
		MainMenu.GetInstance().control.ChangeChooseBtn((MainMenu.GetInstance().equipbtn.displayObject.gameObject.GetComponent<TVBtnG>()));
    }

    /// <summary>
    /// Runs at the end of the equipment unlock animation. It restores input, sets the final menu
    /// state 8 and opens the equipment guide once.
    /// </summary>
    void GuideEquipAct()
    {
		MainMenu.GetInstance().control.StopReceivingTouch = false;
        MainMenu.GetInstance().SetControllerState("c1", 8);
        if( GuideEquip.GetInstance().transform == null )
        {
            GuideEquip.GetInstance().Show(true);
        }
    }

    /// <summary>
    /// Input stays blocked until UnlockArenaOver runs at the end of the animation.
    /// </summary>
    void UnlockArena()
    {
		
        MainMenu.GetInstance().gcom.GetTransition("unlockArena").Play(UnlockArenaOver);
        MainMenu.GetInstance().control.ChangeChooseBtn((MainMenu.GetInstance().arenabtn.displayObject.gameObject.GetComponent<TVBtnG>()));
        MainMenu.GetInstance().control.StopReceivingTouch = true;
    }

    /// <summary>
    /// Ends the arena unlock: menu state 6, the next guide step, and a save of the first four guide
    /// slots.
    /// </summary>
    void UnlockArenaOver()
    {
        MainMenu.GetInstance().SetControllerState("c1", 6);
        savedata.account.guide[0] ++;
        MainMenu.GetInstance().control.StopReceivingTouch = false;
        savedata.SetGuide(savedata.account.guide[0],savedata.account.guide[1],savedata.account.guide[2],savedata.account.guide[3]);
    }

    /// <summary>
    /// Blocks input, deselects the battle button and plays the gift unlock; unlockGiftOver runs
    /// when it ends.
    /// </summary>
    void UnlockGift()
    {
        MainMenu.GetInstance().control.ChangeChooseBtn((MainMenu.GetInstance().giftbtn.displayObject.gameObject.GetComponent<TVBtnG>()));
        MainMenu.GetInstance().control.StopReceivingTouch = true;
        MainMenu.GetInstance().gcom.GetTransition("unlockGift").Play(unlockGiftOver);
		MainMenu.GetInstance().battlebtn.displayObject.gameObject.GetComponent<TVBtnG>().Choose(false);
    }

    /// <summary>
    /// Moves guide[0] from 7 to 8, saves it, and starts the arena unlock straight away, so gift and
    /// arena unlock back to back.
    /// </summary>
    void unlockGiftOver()
    {
        MainMenu.GetInstance().control.StopReceivingTouch = false;
        MainMenu.GetInstance().SetControllerState("c1", 5);
        savedata.account.guide[0] ++;
        savedata.SetGuide(savedata.account.guide[0],savedata.account.guide[1],savedata.account.guide[2],savedata.account.guide[3]);
        UnlockPanel.GetInstance().Unlock(UnlockType.Arena,UnlockArena);
    }

    /// <summary>
    /// Blocks input and moves focus from the battle button to the shop button while the shop unlock
    /// animation plays.
    /// </summary>
    void UnlockShop()
    {
        MainMenu.GetInstance().control.StopReceivingTouch = true;
        MainMenu.GetInstance().gcom.GetTransition("unlockShop").Play(UnlockShopOver);
		MainMenu.GetInstance().battlebtn.displayObject.gameObject.GetComponent<TVBtnG>().Choose(false);
		MainMenu.GetInstance().control.ChangeChooseBtn((MainMenu.GetInstance().shopbtn.displayObject.gameObject.GetComponent<TVBtnG>()));
    }

    /// <summary>
    /// Moves guide[0] from 6 to 7 and saves it. The gift or arena unlock is not started here; the
    /// next CheckGuide call starts it.
    /// </summary>
    void UnlockShopOver()
    {
        MainMenu.GetInstance().control.StopReceivingTouch = false;
        MainMenu.GetInstance().SetControllerState("c1", 4);
        savedata.account.guide[0] ++;
        savedata.SetGuide(savedata.account.guide[0],savedata.account.guide[1],savedata.account.guide[2],savedata.account.guide[3]);
    }

    /// <summary>
    /// Blocks input and plays the picture-book unlock; UnlockDicOver runs when it ends.
    /// </summary>
    void UnlockDic()
    {
        MainMenu.GetInstance().control.StopReceivingTouch = true;
		MainMenu.GetInstance().gcom.GetTransition("unlockDic").Play(UnlockDicOver);
		MainMenu.GetInstance().control.ChangeChooseBtn((MainMenu.GetInstance().dicbtn.displayObject.gameObject.GetComponent<TVBtnG>()));
    }

    /// <summary>
    /// With itempay on: menu state 3, guide[0] from 5 to 6, and the shop unlock is queued, with
    /// input re-enabled later by UnlockShopOver. Without itempay: menu state 4, guide[0] from 5 to
    /// 7 so the shop step is skipped, and input is re-enabled here. The new step is saved in both
    /// cases.
    /// </summary>
    void UnlockDicOver()
    {
		if(itempay){
	        MainMenu.GetInstance().SetControllerState("c1", 3);
	        UnlockPanel.GetInstance().Unlock(UnlockType.Shop,UnlockShop);
	        savedata.account.guide[0] ++;
		}
		else{
			MainMenu.GetInstance().SetControllerState("c1", 4);
            savedata.account.guide[0] +=2;
			MainMenu.GetInstance().control.StopReceivingTouch = false;
		}
        savedata.SetGuide(savedata.account.guide[0],savedata.account.guide[1],savedata.account.guide[2],savedata.account.guide[3]);

    }
    /// <summary>
    /// After a story level at or beyond the first level of chapter index 2 in map scene 2, suggests
    /// raising one under-levelled hero. The chosen hero is an S-or-better team member not in
    /// training whose level is below half that of the strongest monster in the level.
    /// </summary>
    void toStrongPanel()
    {
        if (BattleManager.GetInstance().battletype == BattleType.STORY && BattleManager.GetInstance().currentlevel.id > 0)
        {
            int bounduaryLv = BattleManager.GetInstance().currentlevel.id;
            MapSceneInfo map = GameManager.GetInstance().localdata.GetMapSceneInfo(2);
            if (bounduaryLv >= map.ChapterList[2].LevelList[0].id)
            {
                int monsterpower = 0;
                MonsterIdLv maxmonster = null;
                // Only positive round entries are looked up as monster teams. The first monster
                // found is always taken, and a later one replaces it only with a strictly higher
                // fight power.
                for (int i = 0; i < BattleManager.GetInstance().currentlevel.roundlist.Count; i++)
                {
                    if (BattleManager.GetInstance().currentlevel.roundlist[i] > 0)
                    {
                        var mon = GetInstance().localdata.GetMonsterTeam(BattleManager.GetInstance().currentlevel.roundlist[i]);
                        for (int k = 0; k < mon.monsterIdLvList.Count; k++)
                        {
                            if (mon.monsterIdLvList[k].id > 0)
                            {
                                var moninfo = GetInstance().localdata.GetMonsterInfo(mon.monsterIdLvList[k].id);
                                var monatt = GetInstance().GetMonsterAttribute(moninfo, mon.monsterIdLvList[k].lv, mon.monsterIdLvList[k].step);
                                if (maxmonster == null || monatt.fightpower > monsterpower)
                                {
                                    monsterpower = monatt.fightpower;
                                    maxmonster = mon.monsterIdLvList[k];
                                }
                            }
                        }
                    }
                }
                if (maxmonster == null)
                {
                    // No monster found means there is nothing to compare against, so no panel is
                    // shown.
                    return;
                }

                var teamlist = GetInstance().savedata.herolist;
                List<HeroSave> herolist = new List<HeroSave>();
                Quality heroqua = Quality.B;
                int herolv = -1;
                for (int i = 0; i < teamlist.Count; i++)
                {
                    // A hero qualifies only if it is on the team, has quality S or better, is not
                    // in training, and has a level below half of the strongest monster's level.
                    if (GetInstance().savedata.IsOnBattle(teamlist[i].id) > 0 && teamlist[i].GetInfo().quality >= Quality.S && !GetInstance().savedata.IsOnTrain(teamlist[i].id) && teamlist[i].lv < maxmonster.lv / 2)
                    {
                        if (teamlist[i].GetInfo().quality > heroqua)
                        {
                            heroqua = teamlist[i].GetInfo().quality;
                        }
                        if (herolv == -1)
                        {
                            herolv = teamlist[i].lv;
                        }
                        if (teamlist[i].lv < herolv)
                        {
                            herolv = teamlist[i].lv;
                        }
                        herolist.Add(teamlist[i]);
                    }
                }
                // Keeps only candidates that have both the lowest candidate level and the highest
                // candidate quality. If no single hero has both, the list is empty and no panel
                // appears.
                List<HeroSave> stronglist = new List<HeroSave>();
                for (int i = 0; i < herolist.Count; i++)
                {
                    if (herolist[i].lv == herolv && herolist[i].GetInfo().quality == heroqua)
                    {
                        stronglist.Add(herolist[i]);
                    }
                }
                if (stronglist.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, stronglist.Count);
                    HeroSave strongHero = stronglist[index];
                    // Target level is the hero's level plus the gap to half the monster level,
                    // with a gap of at least 10. Example: monster 60, hero 20 gives gap 10, target
                    // 30; monster 50, hero 22 gives gap 3, raised to 10, target 32.
                    int lv = maxmonster.lv / 2 - strongHero.lv;
                    if( lv < 10 )
                    {
                        lv = 10;
                    }
                    StrongPanel.GetInstance().Refresh(strongHero.GetInfo(),strongHero.lv + lv);
                }
            }
        }
    }

    /// <summary>
    /// True when the team has fewer than 9 members and more heroes are owned than are on the team.
    /// Example: 5 on the team and 7 owned gives true.
    /// </summary>
    public bool CheckCanUpHero()
    {
        int teamcount = GetInstance().savedata.GetTeamCount();
        if (teamcount < 9)
        {
            return GetInstance().savedata.herolist.Count > teamcount;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// In battle, levels below 24 open the send panel and return true; later levels may open the
    /// strength suggestion but return false. Outside battle, a panel opens on a 50% roll or always
    /// below level 24, and the method returns true.
    /// </summary>
    public bool CheckSend( bool isonbattle = false )
    {
		
        if( isonbattle )
        {
            if (GameManager.GetInstance().savedata.NewLevelID < 24)
            {
                SendPanel.GetInstance().Show(true);
                return true;
            }
            else
            {
                toStrongPanel();
            }
        }
        else
        {
            // Random.Range with int arguments returns 0 to 99, so "< 50" holds half the time.
            if( UnityEngine.Random.Range( 0,100 ) < 50 || GameManager.GetInstance().savedata.NewLevelID < 24 )
            {
				// Parses the account's action JSON. The basic send panel is shown until the send
				// button has 3 or more clicks, unless the hero-send button already has more than 1
				// click; otherwise the hero send panel opens.
				LitJson.JsonData json = LitJson.JsonMapper.ToObject(GameManager.GetInstance().savedata.account.action);	
				if(int.Parse(json["clicksendbtn"].ToString())<3 || int.Parse(json["clicksendherobtn"].ToString())>1)
				{
	                SendPanel.GetInstance().Show(true);
				}
				else
				{
					SendHeroPanel.GetInstance().Show(true);
				}
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Heroes and AI draw from one pool of lines and every other role from another. The int
    /// Random.Range upper bound is exclusive, so every line can be picked.
    /// </summary>
    public string RandomWinTalk( RoleType type )
    {
        List<string> list = new List<string>();
        if( type == RoleType.HERO || type == RoleType.AI )
        {
            list.Add( "不堪一击" );
            list.Add( "知道我的厉害了吧" );
            list.Add( "想挑战我还早了100年" );
            list.Add( "连个能打的都没有" );
            list.Add( "还有谁,我要打一百个" );
            list.Add( "赶紧起来再与我大战三百回合" );
            list.Add( "正义终将取得胜利" );
            list.Add( "怎么都倒了,简直轻而易举" );
            list.Add( "嘿嘿,谨遵召唤而来" );
        }
        else
        {
            list.Add( "一群战五渣，也想打败我们" );
            list.Add( "嘿嘿,此路不通" );
            list.Add( "好弱的冒险者哦" );
            list.Add( "感受到我们的恐怖了嘛" );
            list.Add( "哈哈哈，回去练下等级再来吧" );
        }
        return list[UnityEngine.Random.Range( 0, list.Count )]; 
    }

	/// <summary>
	/// Counts heroes of this quality that are not fully advanced: unowned ones and owned ones with
	/// step below 5. The loop runs backwards so RemoveAt does not shift indices it has yet to
	/// visit.
	/// </summary>
	public int GetHeroCanGet(Quality qua)
	{
		List<HeroInfo> tmplist = GetInstance().localdata.GetHeroInfoByQuality(qua);
		for(int i = tmplist.Count - 1; i >= 0; i --)
		{
			HeroSave hero = GetInstance().savedata.GetHeroSave(tmplist[i].id);
			if(hero != null)
			{
				if(hero.step >= 5)
					tmplist.RemoveAt(i);
			}
		}
		return tmplist.Count;
	}
	
    /// <summary>
    /// Returns the frame image URL for B, A or S quality, and an empty string for any other
    /// quality.
    /// </summary>
    public string GetQualityKUrl(Quality qua)
    {
        switch (qua)
        {
            case Quality.B:
                return "ui://Lib/UI_HDDJ_k_b1";
            case Quality.A:
                return "ui://Lib/UI_HDDJ_k_a1";
            case Quality.S:
                return "ui://Lib/UI_HDDJ_k_s1";
        }
        return string.Empty;
    }
    /// <summary>
    /// Returns the text color for B, A or S quality, and white for any other.
    /// </summary>
    public Color GetQualityColor(Quality qua)
    {
        switch (qua)
        {
            case Quality.B:
                return new Color(61f / 255f, 254f / 255f, 124f / 255f);
            case Quality.A:
                return new Color(34f / 255f, 211f / 255f, 1f);
            case Quality.S:
                return new Color(1f, 224f / 255f, 80f / 255f);
        }
        return Color.white;
    }
    /// <summary>
    /// Returns rich-text markup that inserts a 31×31 star image inline.
    /// </summary>
    public string GetStarUrl()
    {
        return "<img src='ui://Lib/UI_SL_xx2' width='31' height='31' />";
    }

    /// <summary>
    /// Adds up the fight power of every team slot above 0 and treats other slots as empty.
    /// Attributes include the equipment in this instance's savedata.
    /// </summary>
    public int GetFightPower()
    {
        int fpower = 0;
        for( int i = 0; i < savedata.account.teamlist.Count; i++)
        {
            if(savedata.account.teamlist[i] > 0)
            {
                HeroSave his = savedata.GetHeroSave(savedata.account.teamlist[i]);
                fpower += GetHeroAttribute(his).fightpower;
            }
        }
        return fpower;
    }
    /// <summary>
    /// Same sum, but for another SaveData: its heroes' level, step and equipment are used, while
    /// base stats still come from localdata.
    /// </summary>
    public int GetFightPower(SaveData data)
    {
        int fpower = 0;
        for (int i = 0; i < data.account.teamlist.Count; i++)
        {
            if (data.account.teamlist[i] > 0)
            {
                HeroSave his = data.GetHeroSave(data.account.teamlist[i]);
                var att = GetHeroAttribute(his.id,his.lv,his.step,data);
                fpower += att.fightpower;
            }
        }
        return fpower;
    }

    /// <summary>
    /// True when no team slot holds a positive hero ID, and also when the team list is empty.
    /// </summary>
    public bool TeamIsEmpty()
    {
        for (int i = 0; i < savedata.account.teamlist.Count; i++)
        {
            if (savedata.account.teamlist[i] > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the icon URL of the first filled team slot, or a fixed default icon when every slot
    /// is empty.
    /// </summary>
    public string GetTeamLeader()
    {
        for (int i = 0; i < savedata.account.teamlist.Count; i++)
        {
            if (savedata.account.teamlist[i] > 0)
            {
                return "ui://Lib/" + localdata.GetHeroInfo(savedata.account.teamlist[i]).icon;
            }
        }
        return "ui://Lib/c1010001_icon";
    }
    /// <summary>
    /// Same lookup on another player's save data; the icon name still comes from localdata.
    /// </summary>
    public string GetTeamLeader(SaveData data)
    {
        for (int i = 0; i < data.account.teamlist.Count; i++)
        {
            if (data.account.teamlist[i] > 0)
            {
                return "ui://Lib/" + localdata.GetHeroInfo(data.account.teamlist[i]).icon;
            }
        }
        return "ui://Lib/c1010001_icon";
    }
    /// <summary>
    /// Same lookup on a list of hero saves, skipping entries whose ID is 0 or less.
    /// </summary>
    public string GetTeamLeader(List<HeroSave> teamlist )
    {
        for (int i = 0; i < teamlist.Count; i++)
        {
            if (teamlist[i].id > 0)
            {
                return "ui://Lib/" + localdata.GetHeroInfo(teamlist[i].id).icon;
            }
        }
        return "ui://Lib/c1010001_icon";
    }

    /// <summary>
    /// Each known hero can add up to 3 points: step 5 or more gives 3, step 2 to 4 gives 2, owned
    /// at a lower step gives 1, unowned gives 0. Example: four heroes at steps 5, 3, 1 and unowned
    /// give 6 of 12, which is 50.
    /// </summary>
    public int GetStoryPercent()
    {
        int totalstep = localdata.herolist.Count * 3;
        int finishstep = 0;
        for( int i = 0; i < localdata.herolist.Count; i++)
        {
            var t_save = savedata.GetHeroSave(localdata.herolist[i].id);
            if (t_save != null)
            {
                if (t_save.step >= 5)
                {
                    finishstep += 3;
                }
                else if (t_save.step >= 2)
                {
                    finishstep += 2;
                }
                else
                {
                    finishstep += 1;
                }
            }
        }
        
        return Mathf.FloorToInt((float)finishstep / totalstep*100f);
    } 

    /// <summary>
    /// Checks and spends in one call. Price type 1 means coins and any other value means diamonds.
    /// The amount is deducted only when the balance covers it. When it does not, and act is true, a
    /// notice with the shortfall is shown; for example, 80 coins against a price of 100 reports 20.
    /// </summary>
    public bool IsMoneyEnough( int pricetype, int price, bool act = true )
    {
        if( pricetype == 1 )
        {
            if( savedata.account.coin >= price )
            {
                savedata.AddCoin( -price );
                return true;
            }
            else
            {
                if(act)
                {
					int lackcount = price - savedata.account.coin;
                    NoticePanel.GetInstance().Refresh(ShopPanel.GetInstance().GetNoticeWord(1,lackcount), true, ShopPanel.GetInstance().GetTargetAct(1,lackcount), false, true );
                }
            }
        }
        else
        {
            if( savedata.account.diamond >= price )
            {
                savedata.AddDiamond( -price );
                return true;
            }
            else
            {
                if(act)
                {
					int lackcount = price - savedata.account.diamond;
                	NoticePanel.GetInstance().Refresh(ShopPanel.GetInstance().GetNoticeWord(2,lackcount), true, ShopPanel.GetInstance().GetTargetAct(2,lackcount), false, true );
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Looks up the hero's save by ID and returns attributes for its current level and step.
    /// </summary>
    public Attribute GetHeroAttribute( int id )
    {
        return GetHeroAttribute( savedata.GetHeroSave(id) );
    }

    /// <summary>
    /// Uses the saved level and step with equipment from this instance's savedata.
    /// </summary>
    public Attribute GetHeroAttribute( HeroSave _herosave )
    {
		Attribute att = new Attribute();
		att = GetHeroAttribute(_herosave.id,_herosave.lv,_herosave.step);
        return att;
    }


	
	
    /// <summary>
    /// Each stat is base plus lv times the per-level gain plus (step - 1) times the per-step gain,
    /// so step 1 adds no step bonus. Example: att 10, lvatt 2, stepatt 5, lv 3, step 2 gives 10 + 6
    /// + 5 = 21. Returns null when localdata has no hero with that ID.
    /// </summary>
    public Attribute GetHeroAttribute( int id, int lv, int step, SaveData data = null)
    {
        Attribute att = new Attribute();
        HeroInfo info = localdata.GetHeroInfo( id );
        if(info == null)
        {
            Debug.LogError("GetHeroAttribute no heroid:" + id);
            return null;
        }
        att.lv = lv;
        att.step = step;
        att.att = info.att + lv * info.lvatt + ( step - 1 ) * info.stepatt;
        att.def = info.def + lv * info.lvdef + ( step - 1 ) * info.stepdef;
        att.maxhp = info.hp + lv * info.lvhp + ( step - 1 ) * info.stephp;
        att.speed = info.speed + lv * info.lvspeed + ( step - 1 ) * info.stepspeed;
        List<EquipSave> elist = new List<EquipSave>();
        // Equipment comes from the given SaveData when one is passed, otherwise from this
        // instance's savedata.
        if(data == null)
        {
            elist = savedata.GetEquipSaveListByHero(id);
        }
        else
        {
            elist = data.GetEquipSaveListByHero(id);
        }
        for (int i = 0; i < elist.Count;i++ )
        {
            if (elist[i] != null)
            {
                EquipAddition info2 = elist[i].GetAddition();
                // Each equipment addition raises exactly one stat according to its type. Other
                // types are ignored.
                if (info2.type == AdditionType.Att)
                {
                    att.att += info2.value;
                }
                else if (info2.type == AdditionType.Def)
                {
                    att.def += info2.value;
                }
                else if (info2.type == AdditionType.Life)
                {
                    att.maxhp += info2.value;
                }
                else if (info2.type == AdditionType.Speed)
                {
                    att.speed += info2.value;
                }
            }
        }
        // Hero fight power is attack plus defense plus max HP plus speed, with speed truncated to
        // an integer.
        att.fightpower = att.att + att.def + att.maxhp + (int)att.speed;
        return att;
    }
    /// <summary>
    /// The bonus value is the base add value plus the per-step value times (step - 1). Example:
    /// base 20, per step 5, step 3 gives 30.
    /// </summary>
    public EquipAddition GetEquipAddition(EquipInfo info, int step)
    {
        EquipAddition tmpeadd = new EquipAddition();
        EquipAdditionInfo tmpeaddinfo = info.GetAdditionInfo();
        tmpeadd.type = tmpeaddinfo.addtype;
        tmpeadd.value = tmpeaddinfo.addvalue + tmpeaddinfo.stepvalue * (step - 1);
        tmpeadd.info = tmpeaddinfo;
		return tmpeadd;
	}
    /// <summary>
    /// Uses the same base, level and step formula as heroes, with no equipment. Fight power here
    /// leaves speed out.
    /// </summary>
    public Attribute GetMonsterAttribute ( MonsterInfo monsterinfo, int lv, int step )
    {
        Attribute att = new Attribute();
        att.lv = lv;
        att.step = step;
        att.att = monsterinfo.att + lv * monsterinfo.lvatt + (step - 1) * monsterinfo.stepatt;
        att.def = monsterinfo.def + lv * monsterinfo.lvdef + (step - 1) * monsterinfo.stepdef;
        att.maxhp = monsterinfo.hp + lv * monsterinfo.lvhp + (step - 1) * monsterinfo.stephp;
        att.speed = monsterinfo.speed + lv * monsterinfo.lvspeed + (step - 1) * monsterinfo.stepspeed;

        att.fightpower = att.att + att.def + att.maxhp;

        return att;

    }

    /// <summary>
    /// Sorts a copy so the saved hero list keeps its order. TRAIN and TEAM use their own comparers;
    /// any other type returns the copy unsorted.
    /// </summary>
    public List<HeroSave> GetMyHeroList(ChooseHeroType type = ChooseHeroType.TEAM)
    {
        List<HeroSave> tmplist = new List<HeroSave>();
        tmplist = new List<HeroSave>(savedata.herolist);
        switch (type)
        {
            case ChooseHeroType.TRAIN:
                tmplist.Sort(new HeroComparerTrain());
                break;
            case ChooseHeroType.TEAM:
                tmplist.Sort(new HeroComparerTeam());
                break;
        }
        return tmplist;
    }

    /// <summary>
    /// Applies every reward with a count above 0 to savedata. With GetProcess set, it also builds
    /// an ordered list of RewardProcess entries that describe what changed. Rewards with a count of
    /// 0 or less are skipped without a process entry, and unknown types are only logged.
    /// </summary>
    public List<RewardProcess> ToGetReward(List<Reward> rewardlist, bool GetProcess = false)
    {
        List<RewardProcess> processlist = new List<RewardProcess>();
        for (int i = 0; i < rewardlist.Count; i++)
        {
            if (rewardlist[i].count > 0)
            {
                if (rewardlist[i].type == RewardType.Coin)
                {
                    savedata.AddCoin(rewardlist[i].count);
                    if (GetProcess)
                    {
                        RewardProcess pro = new RewardProcess(rewardlist[i], RewardActionType.Get);
                        processlist.Add(pro);
                    }
                }
                else if (rewardlist[i].type == RewardType.Diamond)
                {
                    savedata.AddDiamond(rewardlist[i].count);
                    if (GetProcess)
                    {
                        RewardProcess pro = new RewardProcess(rewardlist[i], RewardActionType.Get);
                        processlist.Add(pro);
                    }
                }
                else if (rewardlist[i].type == RewardType.Power)
                {
                    savedata.BuyPower(rewardlist[i].count);
                    if (GetProcess)
                    {
                        RewardProcess pro = new RewardProcess(rewardlist[i], RewardActionType.Get);
                        processlist.Add(pro);
                    }
                }
                else if (rewardlist[i].type == RewardType.Hero)
                {
                    // Process entries are built before GetHeroByID applies the reward, using the
                    // hero's state before the grant.
                    if (GetProcess)
                    {
                        HeroSave existhero = savedata.GetHeroSave(rewardlist[i].id);
                        if (existhero == null)
                        {
                            RewardProcess pro = new RewardProcess(rewardlist[i], RewardActionType.GetNew);
                            processlist.Add(pro);
                            existhero = new HeroSave();
                            existhero.id = rewardlist[i].id;
                            existhero.lv = 1;
                            existhero.step = 1;
                            // A new hero gets one "new" entry, and each extra copy becomes one
                            // step-up entry, with the count capped at 5. The cap changes the
                            // reward itself, so GetHeroByID also receives the capped count.
                            // Example: count 7 becomes 5, giving UpCount 4.
                            if (rewardlist[i].count > 1)
                            {
                                if (rewardlist[i].count > 5)
                                {
                                    rewardlist[i].count = 5;
                                }
                                RewardProcess pro2 = new RewardProcess(rewardlist[i], RewardActionType.HeroUpStep);
                                pro2.SetHeroSave(existhero);
                                pro2.UpCount = rewardlist[i].count - 1;
                                processlist.Add(pro2);
                            }
                        }
                        else
                        {
                            RewardProcess pro = new RewardProcess(rewardlist[i], RewardActionType.Get);
                            processlist.Add(pro);
                            RewardProcess pro2 = new RewardProcess(rewardlist[i], RewardActionType.HeroUpStep);
                            pro2.SetHeroSave(existhero);
                            pro2.UpCount = rewardlist[i].count;
                            // Step-ups are limited so the step does not pass 5. Example: step 3
                            // with count 4 gives UpCount 2.
                            if (pro2.UpCount + existhero.step > 5)
                            {
                                pro2.UpCount = 5 - existhero.step;
                            }
                            processlist.Add(pro2);

                            // Compares skill unlock states before and after the step-up. Each
                            // skill that turns from locked to open gets a NewHeroSkill entry; the
                            // index matches the hero's skilllist order.
                            List<bool> oldskillstat = GetHeroSkillOpenStat(existhero.id, existhero.lv, existhero.step);
                            List<bool> newskillstat = GetHeroSkillOpenStat(existhero.id, existhero.lv, existhero.step + pro2.UpCount);
                            for( int newi = 0; newi < oldskillstat.Count; newi++ )
                            {
                                if(oldskillstat[newi] == false && newskillstat[newi] == true)
                                {
                                    RewardProcess pro3 = new RewardProcess(rewardlist[i], RewardActionType.NewHeroSkill);
                                    pro3.heroskillid = (existhero.GetInfo().skilllist[newi]);
                                    pro3.SetHeroSave(existhero);
                                    processlist.Add(pro3);
                                    Debug.Log(" 新技能開啟：herosave："+ existhero.id + " skill:" + pro3.heroskillid);
                                    continue;
                                }
                            }
                        }
                    }
                    // The grant runs whether or not GetProcess is set.
                    savedata.GetHeroByID(rewardlist[i].id, rewardlist[i].count);
                }
                else if (rewardlist[i].type == RewardType.EquipPiece)
                {
					// The first equipment piece moves guide[2] from 0 to 1 and saves it, which
					// makes CheckGuide run the equipment unlock. While guide[2] is below 2,
					// backtype is set each time.
					if(savedata.account.guide[2] < 2 )
					{
						GameManager.GetInstance().backtype = BackMainType.EquipNotIn;
						if(savedata.account.guide[2] == 0)
						{
							savedata.account.guide[2] = 1;
						}
						savedata.SetGuide(savedata.account.guide[0],savedata.account.guide[1],savedata.account.guide[2],savedata.account.guide[3]);
					}
                    if (GetProcess)
                    {
                        RewardProcess pro = new RewardProcess(rewardlist[i], RewardActionType.Get);
                        processlist.Add(pro);

                        EquipPieceSave epieceSave = savedata.AddEquipPiece(rewardlist[i].id, rewardlist[i].count);

                        // The existing equipment is copied before composing, so the copy keeps the
                        // step it had before the pieces combined.
                        EquipSave equipSave = savedata.GetEquipSave(rewardlist[i].id);

                        if(equipSave != null)
                        {
                            equipSave = new EquipSave(savedata.GetEquipSave(rewardlist[i].id));
                        }

                        int composecount = savedata.EquipPieceCompose(rewardlist[i].id);
                        // For equipment that did not exist before, the copy is taken after
                        // composing and its step is reduced by the number of composes to rebuild a
                        // starting point.
                        if (equipSave == null && composecount > 0)
                        {
                            equipSave = new EquipSave(savedata.GetEquipSave(rewardlist[i].id));
                            equipSave.step = equipSave.step - composecount;
                        }

                        // Each compose adds one compose entry, and also a one-step upgrade entry
                        // when the working copy already had a step above 0; then the copy's step
                        // goes up by one. Starting from step 0, the first compose shows only as a
                        // compose and each later one also as a step-up.
                        for (int a = 0; a < composecount; a++)
                        {
                            RewardProcess pro3 = new RewardProcess(rewardlist[i], RewardActionType.EquipPieceCompose);
                            processlist.Add(pro3);

                            if (equipSave.step > 0)
                            {
                                RewardProcess pro2 = new RewardProcess(rewardlist[i], RewardActionType.EquipUpStep);
                                pro2.SetEquipSave(equipSave);
                                pro2.UpCount = 1;
                                processlist.Add(pro2);
                            }

                            equipSave.step = equipSave.step + 1;
                        }

                    }
                    else
                    {
                        EquipPieceSave epieceSave = savedata.AddEquipPiece(rewardlist[i].id, rewardlist[i].count);

                        int composecount = savedata.EquipPieceCompose(rewardlist[i].id);
                    }
                }
                else if (rewardlist[i].type == RewardType.Equip)
                {
                    if (GetProcess)
                    {
                        EquipSave existequip = savedata.GetEquipSave(rewardlist[i].id);
                        if (existequip == null)
                        {
                            RewardProcess pro = new RewardProcess(rewardlist[i], RewardActionType.GetNew);
                            processlist.Add(pro);
                            existequip = new EquipSave();
                            existequip.id = rewardlist[i].id;
                            existequip.lv = 1;
                            existequip.step = 1;
                            // A new piece of equipment gets one "new" entry, and any extra copies
                            // become one step-up entry with count - 1 steps.
                            if (rewardlist[i].count > 1)
                            {
                                RewardProcess pro2 = new RewardProcess(rewardlist[i], RewardActionType.EquipUpStep);
                                pro2.SetEquipSave(existequip);
                                pro2.UpCount = rewardlist[i].count - 1;
                                processlist.Add(pro2);
                            }
                        }
                        else
                        {
                            RewardProcess pro = new RewardProcess(rewardlist[i], RewardActionType.Get);
                            processlist.Add(pro);

                            // Copies the existing equipment so the process keeps its state from
                            // before AddEquipById. Unlike heroes, UpCount is not capped here.
                            existequip = new EquipSave(existequip);

                            RewardProcess pro2 = new RewardProcess(rewardlist[i], RewardActionType.EquipUpStep);
                            pro2.SetEquipSave(existequip);
                            pro2.UpCount = rewardlist[i].count;
                            processlist.Add(pro2);
                        }
                    }
                    savedata.AddEquipById(rewardlist[i].id, rewardlist[i].count);
                }
                else
                {
                    Debug.Log("未解析的奖励类型：" + rewardlist[i].type);
                }
            }
        }
        return processlist;
    }
    /// <summary>
    /// Applies each inner reward list in order and returns one process list per inner list, at the
    /// same index.
    /// </summary>
    public List<List<RewardProcess>> ToGetReward(List<List<Reward>> rewardlist, bool GetProcess = false)
    {
        List<List<RewardProcess>> processlist = new List<List<RewardProcess>>();
        for (int i = 0; i < rewardlist.Count; i++)
        {
            var l = ToGetReward(rewardlist[i], GetProcess);
            processlist.Add(l);
        }
        return processlist;
    }

    /// <summary>
    /// Returns one flag per skill in the hero's skilllist order. A skill is open when both the
    /// level and the step reach its unlock values. ToGetReward relies on this order to map a newly
    /// opened flag back to a skill ID.
    /// </summary>
    public List<bool> GetHeroSkillOpenStat(int heroid, int herolv, int herostep)
    {
        List<bool> tmpskilllist = new List<bool>();
        HeroInfo info = localdata.GetHeroInfo(heroid);
        for (int i = 0; i < info.skilllist.Count; i++)
        {
            var skinfo = localdata.GetSkillInfo(info.skilllist[i]);
            if (herolv >= skinfo.unlocklv && herostep >= skinfo.unlockstep )
            {
                tmpskilllist.Add(true);
            }
            else
            {
                tmpskilllist.Add(false);
            }
        }
        return tmpskilllist;
    }
}
