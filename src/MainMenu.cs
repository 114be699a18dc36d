/*
 * Builds and drives the game's main menu, a singleton panel that is created lazily. The first
 * Show(true) loads the "main" UI package and calls Init. Init wires each menu button to its
 * sub-panel, places the buttons in the TV-remote navigation grid, and attaches a MonoComponent
 * whose OnUpdate runs Update every frame. Update runs countdowns for the once-a-minute login check
 * and auto-save, the 3-second training red point, and the scrolling announcement. Show(true) fills
 * the screen with a random monster and Spine skeletons for the leader and team, then opens a
 * sub-panel chosen by GameManager.backtype. Show(false) removes the package, stops the
 * MonoComponent's coroutines and disposes the panel.
 */
using DG.Tweening;
using FairyGUI;
using GSDKUnityLib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using LitJson;

public class MainMenu : GPanelBase
{
	/// <summary>
	/// Minimum number of minutes between automatic cloud saves, compared against TotalMinutes in
	/// doSaveUpdate.
	/// </summary>
	private int saveSpace = 20;
	public bool saveRedPoint = false;
	/// <summary>
	/// Public flag read by RefreshRedPoint to choose the mail button's "redpoint" controller page.
	/// </summary>
	public bool mailRedPoint = false;
	/// <summary>
	/// Countdown to the next announcement. CheckAnnounce uses negative values as states: -20 means
	/// the scroll coroutine is running. ShowAnnounce sets it back to checkAnnounceTimeConst when it
	/// finishes.
	/// </summary>
	private float checkAnnounceTime = 3;	//每次播放隔3秒
	private int checkAnnounceTimeConst = 60;    //每次播放间隔60秒
	/// <summary>
	/// -1 means no announcement has been shown yet, so SetAnnounceIndex starts at a random entry.
	/// </summary>
	private int announceIndex = -1;
	private GTextField announceText;
	private mainHero leader;
	public List<mainHero> herolist = new List<mainHero>();
	public ControlUITVG control;
	private MonoComponent mono;
	/// <summary>
	/// Countdown for the once-a-minute work in Update.
	/// </summary>
	private float checksecondtime = 60.0f;
	/// <summary>
	/// Starts at 0, so the training red point refreshes on the very first Update and every 3
	/// seconds after that.
	/// </summary>
	private float timer = 0;
	private AccountUI accountui;
	public GObject pubbtn;
    public GObject battlebtn;
    public GObject trainbtn;
    public GObject equipbtn;
    public GObject herobtn;
    public GObject teambtn;
    public GObject dicbtn;
    public GObject arenabtn;
    public GObject shopbtn;
    public GObject giftbtn;
    public GObject settingbtn;
    public GObject mailbtn;
    /// <summary>
    /// Kept so that RefreshHero can apply the no-talk state again to skeletons it has just rebuilt.
    /// </summary>
    bool hiding = false;

    private IEnumerator showannouce;

    /// <summary>
    /// Must run before any other member uses the buttons, accountui, control or mono. Show calls it
    /// only when the panel's component does not exist yet.
    /// </summary>
    public override void Init(GComponent c)
	{
		base.Init(c);

		// 初始化存档
		GameManager.GetInstance().savedata.Login();

		saveRedPoint = false;
		// 是否隐藏所有战娘
		hiding = false;
		// 清除上次的英雄
		herolist.Clear();

		control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

		// 设置退出按钮
		var closebtn = c.GetChild("CloseBtn");
		closebtn.onClick.Add(QuitChooseYes);
		control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);

		// 其他按钮初始化
		announceText = c.GetChild("announce").asCom.GetChild("n4").asCom.GetChild("title").asTextField;

		battlebtn = c.GetChild("BattleBtn");
		trainbtn = c.GetChild("TrainBtn");
		teambtn = c.GetChild("TeamBtn");
		pubbtn = c.GetChild("PubBtn");
		dicbtn = c.GetChild("DicBtn");
		equipbtn = c.GetChild("EquipBtn");
		arenabtn = c.GetChild("ArenaBtn");
		shopbtn = c.GetChild("ShopBtn");
		giftbtn = c.GetChild("GiftcodeBtn");
		herobtn = c.GetChild("HeroBtn");
		settingbtn = c.GetChild("SettingBtn");
		mailbtn = c.GetChild("MailBtn");
		// The mail button opens MailPanel from an inline handler instead of a named method like
		// the other buttons.
		mailbtn.asButton.onClick.Add(() => { MailPanel.GetInstance().Open(); });
		GObject testbtn = c.GetChild("TestBtn");

        battlebtn.onClick.Add(BattleBtn);
        trainbtn.onClick.Add(TrainBtn);
        teambtn.onClick.Add(TeamBtn);
        pubbtn.onClick.Add(PubBtn);
        dicbtn.onClick.Add(DicBtn);
        equipbtn.onClick.Add(EquipBtn);
        shopbtn.onClick.Add(ShopBtn);
        giftbtn.onClick.Add(GiftBtn);
        arenabtn.onClick.Add(ArenaBtn);
        herobtn.onClick.Add(HeroBtn);
        settingbtn.onClick.Add(SettingBtn);
        testbtn.onClick.Add(TestBtn);

        // Only the four buttons that get the "mainchoose2" effect below are switched to page 1 of
        // their "size" controller.
        battlebtn.asButton.GetController("size").selectedIndex = 1;
        arenabtn.asButton.GetController("size").selectedIndex = 1;
        settingbtn.asButton.GetController("size").selectedIndex = 1;
        mailbtn.asButton.GetController("size").selectedIndex = 1;
        // 添加选中效果
        UIManager.GetInstance().AddBtnChooseFx(teambtn, "mainchoose");
        UIManager.GetInstance().AddBtnChooseFx(trainbtn, "mainchoose");
        UIManager.GetInstance().AddBtnChooseFx(pubbtn, "mainchoose");
        UIManager.GetInstance().AddBtnChooseFx(shopbtn, "mainchoose");
        UIManager.GetInstance().AddBtnChooseFx(herobtn, "mainchoose");
        UIManager.GetInstance().AddBtnChooseFx(equipbtn, "mainchoose");
        UIManager.GetInstance().AddBtnChooseFx(dicbtn, "mainchoose");
        UIManager.GetInstance().AddBtnChooseFx(giftbtn, "mainchoose");
        UIManager.GetInstance().AddBtnChooseFx(battlebtn, "mainchoose2");
        UIManager.GetInstance().AddBtnChooseFx(arenabtn, "mainchoose2");
        UIManager.GetInstance().AddBtnChooseFx(settingbtn, "mainchoose2");
        UIManager.GetInstance().AddBtnChooseFx(mailbtn, "mainchoose2");

        // 这一块代码跟常规TVGcomponent初始化略有不同
        // 由于项目：按钮都在同一父层，因此无法像正常初始化相同判断isControlled。只能得到父组件实例化后采取添加列表的方式。
        List<TVBtnG> btns = new List<TVBtnG>();
		// The list is a flattened grid for refreshButtonsTable. The order of the Adds fixes each
		// button's index, and null entries are empty cells. For example, the settings button gets
		// index 8, mail gets 17, and the last ten buttons get 26 to 35, for 36 entries in all.
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(UIManager.GetInstance().AddTvBtnG(settingbtn));
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(UIManager.GetInstance().AddTvBtnG(mailbtn));
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(null);
		btns.Add(UIManager.GetInstance().AddTvBtnG(arenabtn));
		btns.Add(UIManager.GetInstance().AddTvBtnG(giftbtn));
		btns.Add(UIManager.GetInstance().AddTvBtnG(shopbtn));
		btns.Add(UIManager.GetInstance().AddTvBtnG(dicbtn));
		btns.Add(UIManager.GetInstance().AddTvBtnG(equipbtn));
		btns.Add(UIManager.GetInstance().AddTvBtnG(trainbtn));
		btns.Add(UIManager.GetInstance().AddTvBtnG(pubbtn));
		btns.Add(UIManager.GetInstance().AddTvBtnG(herobtn));
		btns.Add(UIManager.GetInstance().AddTvBtnG(teambtn));
		btns.Add(UIManager.GetInstance().AddTvBtnG(battlebtn));

		// Passes the entry count 36 and 36 / 4 = 9, together with the column count 4.
		control.refreshButtonsTable(btns, btns.Count, btns.Count / 4, 4, 8, 3);

		// 账号面板初始化
		accountui = new AccountUI();
		accountui.Init(gcom.GetChild("account").asCom);
		// Registers the account view in UIManager's shared accountlist, in addition to refreshing
		// it here.
		UIManager.GetInstance().accountlist.Add(accountui);
		accountui.Refresh();

		// 自动保存初始化
		mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
		// From here on, Update is driven by the MonoComponent on the panel's GameObject, not by
		// this plain class.
		mono.OnUpdate = Update;

		// 初始化解锁条件
		SetUnlockProcess();

		RefreshRedPoint();

		// RefreshRedPoint runs again each time control reports a return to this panel, so the
		// indicators pick up changes made in sub-panels.
		control.onPanelBack = RefreshRedPoint;
		// The gift-code button is hidden on the internal network unless local gift codes are
		// enabled.
		if (GSDKpay.IsInternalNetwork && !GameManager.isLocalGift())
        {
            gcom.GetChild("GiftcodeBtn").visible = false;
        }


        // Online mode shows the account details. Otherwise the mail button is hidden, since mail
        // is only wired for online play.
        if (GameManager.GetInstance().gamenettype == GameNetType.INTERNET)
        {
            RefreshAccount();
        }
        else
        {
            mailbtn.visible = false;
        }

    }

    public void RefreshAccount()
    {
        // The account, payment, age and time summary is written only in the Windows editor or on
        // the "dev" channel. Otherwise the loginaccount text is left as it is.
        if (Application.platform == RuntimePlatform.WindowsEditor || GSDK.Instance.GSDKChannelName.Equals("dev"))
        {
            gcom.GetChild("loginaccount").text =
                string.Format
                        (
                            "账号:{0}\n角色:{1}\n今日充值:{2}\n本月累充:{3}\n登录时间:{4}\n生日:{5},年龄:{6}\n防沉迷规则:{7}\n当前时间:{8}",
                            NetManager.Account,
                            NetManager.character.Id,
                            NetManager.GetPayMoneyOfDay(),
                            NetManager.GetPayMoneyOfMonth(),
                            NetManager.ConvertLongToDateTime(NetManager.loginTimeStamp).ToString(),
                            NetManager.GetLoginBirth().ToLongDateString(),
                            NetManager.GetLoginAge(),
                            NetManager.gameruledata.AddictionCategory,
                            TimeUtil.GetNowTime().ToString()

                        );
            Debug.Log("登录的角色ID" + NetManager.character.Id);
        }
    }

	/// <summary>
	/// Besides the indicators, this forces the panel visible, refreshes the pub, level and hero
	/// panels' red points and the account view, and clears any speech from the displayed heroes.
	/// </summary>
	public void RefreshRedPoint()
	{
		this.gcom.visible = true;
		PubPanel.GetInstance().RefreshRedPoint();
		ChooseLevelPanel.GetInstance().RefreshRedPoint();
		HeroPanel.GetInstance().RefreshRedPoint();
		accountui.Refresh();

		for (int i = 0; i < herolist.Count; i++)
		{
			herolist[i].ClearTalk();
		}

		// The team red point needs both the saved flag equal to 1 and CheckCanUpHero returning
		// true. Either check failing turns it off.
		if (GameManager.GetInstance().savedata.account.teamRedPoint == 1 && GameManager.GetInstance().CheckCanUpHero())
		{
			teambtn.asCom.GetController("redpoint").selectedIndex = 1;
		}
		else
		{
			teambtn.asCom.GetController("redpoint").selectedIndex = 0;
		}

		if (saveRedPoint)
		{
			saveRedPoint = false;
		}

		if (mailRedPoint)
		{
			mailbtn.asCom.GetController("redpoint").selectedIndex = 1;
		}
		else
		{
			mailbtn.asCom.GetController("redpoint").selectedIndex = 0;
		}
	}

	/// <summary>
	/// In online mode, turns the settings button into an account-binding entry for visitor logins
	/// and hides it for all other logins. It is also hidden in offline mode.
	/// </summary>
	public void RefreshSave()
	{
		if (GameManager.GetInstance().gamenettype == GameNetType.INTERNET)
		{
			settingbtn.asCom.GetController("redpoint").selectedIndex = 1;
			settingbtn.asCom.GetController("size").selectedIndex = 1;
			
			settingbtn.icon = UIPackage.GetItemURL("main", "UI_ZJM_bdzh");
			if (NetManager.logintype == LoginType.Vistor)
			{

				settingbtn.visible = true;
				// Clearing removes the SettingBtn handler added in Init, so a click opens only
				// BindPanel. Without it, both handlers would run.
				settingbtn.onClick.Clear();
				//绑定账号弹窗
				settingbtn.onClick.Add(() =>
				{
					BindPanel.GetInstance().Show(true);
				});
			}
			else
			{
				settingbtn.visible = false;
			}
		}
		else
		{
			settingbtn.visible = false;
		}
	}

	/// <summary>
	/// Called every 60 seconds from Update; it calls savedata.Login again.
	/// </summary>
	private void checkSecondDay()
	{
		GameManager.GetInstance().savedata.Login();
	}
	/// <summary>
	/// The countdown advances only while this panel's control is the one shown. While the value is
	/// 0 or more but another panel is shown, neither branch runs, so the countdown pauses. Example:
	/// starting from 3, once it drops to about -0.02, the next frame sets -20 and starts the
	/// coroutine. -20 matches neither branch until ShowAnnounce restores 60.
	/// </summary>
	private void CheckAnnounce()
	{
		if (GameManager.GetInstance().gamenettype == GameNetType.INTERNET)
		{
			if (GameManager.GetInstance().AnnounceList.Count > 0)
			{
				if (checkAnnounceTime >= 0 && UIControlG.NowShowControlUITV == control)
				{
					checkAnnounceTime -= Time.deltaTime;
				}
				else if (checkAnnounceTime < 0 && checkAnnounceTime > -10)
				{
					checkAnnounceTime = -20;
					// The coroutine is started on GameManager's MonoBehaviour, so its lifetime
					// follows that object rather than this panel's MonoComponent.
					GameManager.GetInstance().StartCoroutine(ShowAnnounce());
				}
			}
		}
	}
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the first index falls in [0,
	/// Count). Later calls step forward and wrap. Example: with 3 entries and a start of 2, the
	/// order is 2, 0, 1. The &gt;= check also resets to 0 if the list has shrunk.
	/// </summary>
	private void SetAnnounceIndex()
	{
		if (announceIndex == -1)
		{
			announceIndex = UnityEngine.Random.Range(0, GameManager.GetInstance().AnnounceList.Count);
		}
		else
		{
			announceIndex++;
			if (announceIndex >= GameManager.GetInstance().AnnounceList.Count)
			{
				announceIndex = 0;
			}
		}
	}
	/// <summary>
	/// Sets the text first, then waits frame by frame until the panel is visible. It then shows the
	/// "announce" page, holds for 3 seconds, and scrolls the text left from x = 0 at 30 units per
	/// second of deltaTime until it has moved past its own width. Example: a width of 300 takes 10
	/// seconds of accumulated time. It ends by hiding the page and re-arming the 60-second
	/// countdown.
	/// </summary>
	private IEnumerator ShowAnnounce()
	{
		SetAnnounceIndex();
		announceText.text = GameManager.GetInstance().AnnounceList[announceIndex];
		do
		{
			yield return new WaitForEndOfFrame();
		}
		while (!gcom.visible);
		SetControllerState("announce", 1);
		yield return new WaitForSeconds(3);
		announceText.position = new Vector3(0, 6);
		while (announceText.position.x > -announceText.width)
		{
			announceText.position = new Vector3(announceText.position.x - 30 * Time.deltaTime, announceText.position.y);
			yield return new WaitForFixedUpdate();
		}
		SetControllerState("announce", 0);
		checkAnnounceTime = checkAnnounceTimeConst;
	}

	/// <summary>
	/// Auto-save is skipped unless the "pay" action parses to a non-zero number and both
	/// saveaccount and saveid are set. It then saves only once at least saveSpace (20) minutes have
	/// passed since autoSaveTime.
	/// </summary>
	private void doSaveUpdate()
	{
		if (0 == int.Parse(GameManager.GetInstance().savedata.GetAction("pay")) || "0" == GameManager.GetInstance().savedata.account.saveaccount ||
			0 == GameManager.GetInstance().savedata.account.saveid)
		{
			return;
		}

		if ((TimeUtil.GetNowTime() - GameManager.GetInstance().savedata.account.autoSaveTime).TotalMinutes >= saveSpace)
		{
			SaveGame();
		}
	}

	/// <summary>
	/// Public entry point with the same guard as doSaveUpdate. The server reply is either the
	/// string "Error", which is ignored, or JSON whose "status" is 0 on success or an error code
	/// otherwise.
	/// </summary>
	public void SaveGame()
    {
		if (0 == int.Parse(GameManager.GetInstance().savedata.GetAction("pay")) || "0" == GameManager.GetInstance().savedata.account.saveaccount ||
			0 == GameManager.GetInstance().savedata.account.saveid)
		{
			return;
		}

		ServerSaveData.GetInstance().UpdateSaveData((result) =>
		{
			if (!result.Equals("Error"))
			{
				Debug.Log("存档时间：" + TimeUtil.GetNowTime().ToString());
				JsonData j = JsonMapper.ToObject(result);
				if ((int)j["status"] == 0)
				{
					Debug.Log("存档成功！");
				}
				else
				{
					Debug.LogError("存档失败！错误码：" + (int)j["status"]);
				}
			}
		});
	}

	/// <summary>
	/// Runs each frame through mono.OnUpdate. Countdowns are reset to fixed values rather than
	/// increased, so the time a frame overshoots below zero is dropped.
	/// </summary>
	private void Update()
	{
		checksecondtime -= Time.deltaTime;
		if (checksecondtime < 0)
		{
			checksecondtime = 60;
			checkSecondDay();

			doSaveUpdate();
		}

		timer -= Time.deltaTime;
		if (timer < 0)
		{
			timer = 3;
			TrainPanel.GetInstance().RefreshRedPoint();
		}

		CheckAnnounce();
	}

	/// <summary>
	/// Calls RefreshSave, then maps tutorial progress guide[0] to a page of the "c1" controller.
	/// 0–2 give page 0, 3 gives 1, 4–5 give 2, 6 gives 3, 7 gives 4 and 8 gives 5. Any other value
	/// gives 6, which guide[2] can move up to 7 (value 1) or 8 (value 2).
	/// </summary>
	public void SetUnlockProcess()
	{
		RefreshSave();
		switch (GameManager.GetInstance().savedata.account.guide[0])
        {
			case 0:
			case 1:
			case 2:
				{
					SetControllerState("c1", 0);
				}break;
			case 3:
				{
					SetControllerState("c1", 1);
				}break;
			case 4:
			case 5:
				{
					SetControllerState("c1", 2);
				}break;
			case 6:
				{
					SetControllerState("c1", 3);
				}break;
			case 7:
				{
					SetControllerState("c1", 4);
				}break;
			case 8:
				{
					SetControllerState("c1", 5);
				}break;
			default:
				{
					SetControllerState("c1", 6);

					if (GameManager.GetInstance().savedata.account.guide[2] == 1)
					{
						SetControllerState("c1", 7);
					}
					else if (GameManager.GetInstance().savedata.account.guide[2] == 2)
					{
						SetControllerState("c1", 8);
					}
				}break;
        }
	}


	/// <summary>
	/// One channel passes false and every other channel passes true. Quit turns this into the
	/// opposite value as the last argument of NoticePanel.Refresh.
	/// </summary>
	private void QuitChooseYes()
	{
		if(GSDK.Instance.GSDKChannelName == "domyTV")
        {
			Quit(false);
		}
		else
        {
			Quit(true);
		}
	}

	/// <summary>
	/// If the platform has its own exit flow, the choice is left to it, and OnAppExiting runs only
	/// when it reports exit. Otherwise a confirmation notice calls QuitYes.
	/// </summary>
	public void Quit(bool chooseYes = false)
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
			if (chooseYes)
            {
				NoticePanel.GetInstance().Refresh("是否退出游戏？", true, QuitYes, false);
            }
			else
            {
				NoticePanel.GetInstance().Refresh("是否退出游戏？", true, QuitYes, true);
			}
		}
	}

	/// <summary>
	/// On one channel the app calls a "GoHome" method on the current Android activity, reached
	/// through UnityPlayer.currentActivity, instead of calling Application.Quit.
	/// </summary>
	private void QuitYes()
	{
		GSDK.Instance.OnAppExiting();
		if (GSDK.Instance.GSDKChannelName == "coocaaTV")
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("GoHome");
		}
		else
        {
			Application.Quit();
		}
	}
    #region 按钮功能
    /// <summary>
    /// Battles need at least one team member. If there is one, the level selection opens at the
    /// newest unlocked level, NewLevelID.
    /// </summary>
    private void BattleBtn()
	{
		if (GameManager.GetInstance().TeamIsEmpty())
		{
			NoticePanel.GetInstance().Refresh("至少上阵1个战娘才能\n参加战斗！", false);
		}
		else
		{
			ChooseLevelPanel.GetInstance().RefreshWithLevelID(GameManager.GetInstance().savedata.NewLevelID, false);
		}
	}
	private void TeamBtn()
	{
		TeamPanel.GetInstance().Show(true);
	}
	private void PubBtn()
	{
		PubPanel.GetInstance().Show(true);
	}
	private void DicBtn()
	{
		DicPanel.GetInstance().Refresh();
	}
	private void EquipBtn()
	{
		EquipPanel.GetInstance().Show(true);
	}
	private void ShopBtn()
	{
		ShopPanel.GetInstance().Show(true);
	}
	private void TrainBtn()
	{
		TrainPanel.GetInstance().Show(true);
	}
	private void GiftBtn()
	{
		GiftPanel.GetInstance().Show(true);
	}
	private void ArenaBtn()
	{
		ArenaPanel.GetInstance().Show(true);
	}
	private void HeroBtn()
	{
		HeroPanel.GetInstance().open(0);
	}
	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, settings open when the cloud-save account is fully
	/// set or any payment is recorded. Otherwise a notice offers the shop, with ShopBtn as its
	/// callback.
	/// </summary>
	private void SettingBtn()
	{
		if ("0" != GameManager.GetInstance().savedata.account.saveaccount && 0 != GameManager.GetInstance().savedata.account.saveid
			|| 0 != int.Parse(GameManager.GetInstance().savedata.GetAction("pay")))
		{ 
			SettingPanel.GetInstance().Show(true);
			settingbtn.asCom.GetController("redpoint").selectedIndex = 0;
		}
		else
		{
			NoticePanel.GetInstance().Refresh("充值任意金额开启云存档功能!", false, ShopBtn, false);
		}
	}

	private void TestBtn()
	{
		TestPanel.GetInstance().Show(true);
	}
    #endregion

    #region 刷新界面

    /// <summary>
    /// Scenes below 5 draw from fixed monster ID ranges. Scenes 1, 3 and 4 use IDs 1–8, and scene 2
    /// uses 9–16. Any other scene below 5 keeps min = max = 1, so only monster 1 is possible. From
    /// scene 5 on, the whole monsterlist is used. One random entry then sets the board's title,
    /// icon and description.
    /// </summary>
    public void RefreshBoard()
	{
		List<MonsterInfo> ls = new List<MonsterInfo>();
		if (GameManager.GetInstance().savedata.NewMapSceneID < 5)//稻荷有敌人6
		{
			int min = 1;
			int max = 1;

			switch (GameManager.GetInstance().savedata.NewMapSceneID)
			{
				case 1:
					{
						min = 1;
						max = 8;
					}
					break;
				case 2:
					{
						min = 9;
						max = 16;
					}
					break;
				case 3:
					{
						min = 1;
						max = 8;
					}
					break;
				case 4:
					{
						min = 1;
						max = 8;
					}
					break;
			}

			for (int i = min; i <= max; i++)
			{
				MonsterInfo m = GameManager.GetInstance().localdata.GetMonsterInfo(i);
				ls.Add(m);
			}
		}
		else
		{
			ls = GameManager.GetInstance().localdata.monsterlist;
		}

		MonsterInfo minfo = ls[UnityEngine.Random.Range(0, ls.Count)];

		gcom.text = minfo.name;
		// Icons are resolved from the "Lib" UI package by the monster's icon name.
		gcom.icon = "ui://Lib/" + minfo.icon;
		gcom.GetChild("des").asTextField.text = minfo.note;
	}

	/// <summary>
	/// The leader is rebuilt when it is missing or its transform has been destroyed. The slots are
	/// the children of the "TeamList" group. Existing heroes are reconciled with the saved team,
	/// new team members are placed into random free slots, and unused slots are hidden. Example:
	/// with team [3, 0, 5] and displayed heroes 3 and 7, hero 7 is removed, hero 3 keeps its slot,
	/// and hero 5 loads the prefab "hero05".
	/// </summary>
	public void RefreshHero()
	{
		if (leader == null || leader.transform == null)
		{
			leader = InitSkeletonObj("leader", gcom.GetChild("leader").asCom, true);
		}
		else
		{
			leader.Refresh();
		}

		List<GComponent> gcomlist = new List<GComponent>();
		GGroup grp = gcom.GetChild("TeamList").asGroup;       //获取组件中的组
		int len = gcom.numChildren;  //获取子对象个数

		for (int i = 0; i < len; i++)
		{
			GObject obj = gcom.GetChildAt(i); //获得每一个子对象
			if (obj.group == grp)  //判断子对象是否属于某个组
			{
				gcomlist.Add(obj.asCom);
			}
		}

		List<int> idlist = new List<int>();

		// Iterates backwards so that RemoveAt does not shift entries that have not been visited
		// yet.
		for (int i = herolist.Count - 1; i >= 0; i--)
		{
			if (GameManager.GetInstance().savedata.IsOnBattle(herolist[i].heroid) == 0)
			{
				idlist.Remove(herolist[i].heroid);
				herolist[i].Show(false);
				herolist[i] = null;
				herolist.RemoveAt(i);
			}
			else
			{
				idlist.Add(herolist[i].heroid);
				gcomlist.Remove(herolist[i].gcom);
				herolist[i].Refresh();
			}
		}

		for (int i = 0; i < GameManager.GetInstance().savedata.account.teamlist.Count; i++)
		{
			if (GameManager.GetInstance().savedata.account.teamlist[i] > 0 &&
				!idlist.Contains(GameManager.GetInstance().savedata.account.teamlist[i]))
			{
				// When there are more team members than free slots, the extra members are not
				// shown.
				if (gcomlist.Count <= 0)
				{
					break;
				}
				int num = UnityEngine.Random.Range(0, gcomlist.Count);
				mainHero h = InitSkeletonObj("hero0" + GameManager.GetInstance().savedata.account.teamlist[i], gcomlist[num], false);
				gcomlist.RemoveAt(num);
				h.heroid = GameManager.GetInstance().savedata.account.teamlist[i];
				h.Refresh();
				herolist.Add(h);
			}
		}

		for (int i = 0; i < gcomlist.Count; i++)
		{
			gcomlist[i].visible = false;
		}

		HideHero(hiding);
	}

	/// <summary>
	/// Stores the flag and sets noTalk on the leader and every hero. The leader must already exist,
	/// which RefreshHero makes sure of before calling this.
	/// </summary>
	public void HideHero(bool b)
	{
		hiding = b;

		leader.noTalk = b;

		for (int i = 0; i < herolist.Count; i++)
		{
			herolist[i].noTalk = b;
		}
	}

	/// <summary>
	/// Loads the prefab "hylm/" + n from Resources and takes its "skeleton" child. The "hp" child
	/// is moved under the skeleton first so it goes along when the GoWrapper takes the skeleton
	/// into the "icon" graph. Only then is the prefab's root destroyed.
	/// </summary>
	private mainHero InitSkeletonObj(string n, GComponent gcom, bool isleader)
	{
		mainHero h = new mainHero();
		h.Init(gcom);

		// 设置idle背景
		GGraph gobj = gcom.GetChild("icon").asGraph;

		GameObject obj = Object.Instantiate(Resources.Load<GameObject>("hylm/" + n));
		SkeletonAnimation s = obj.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        obj.transform.Find("hp").parent = s.transform;

        // Non-leaders have a 50% chance of a negative x scale, which mirrors them to face the
        // other way. The leader always keeps the positive scale.
        if (UnityEngine.Random.Range(0, 100) < 50 || isleader)
		{
			s.transform.localScale = new Vector3(100, 100, 100);
		}
		else
        {
			s.transform.localScale = new Vector3(-100, 100, 100);
		}
		// A copy of the renderer's material with the "Spine/SkeletonGhostG" shader is set as the
		// skeleton's custom material.
		Material mat = new Material(s.meshRenderer.material);
		mat.shader = Shader.Find("Spine/SkeletonGhostG");
		s.customMat = mat;
		GoWrapper gw = new GoWrapper(s.gameObject);

		gw.supportStencil = true;

		gobj.asGraph.SetNativeObject(gw);
		Object.Destroy(obj);
		gobj.visible = true;
		h.skeleton = s;
		h.leader = isleader;

		return h;
	}
    #endregion

    #region 控制
    /// <summary>
    /// Builds the panel on demand whenever gcom or transform is missing, including after an earlier
    /// Show(false) disposed it. SetUnlockProcess runs again once Init has finished.
    /// </summary>
    public override void Show(bool b)
	{
		if (this.gcom == null || this.transform == null)
		{
			UIPackage.AddPackage("ui/main");
			GComponent gcom = UIPackage.CreateObject("main", "MainMenu").asCom;
			GRoot.inst.AddChild(gcom);
			Init(gcom);
			this.gcom.fairyBatching = true;
			this.gcom.MakeFullScreen();
			SetUnlockProcess();
		}

		// When showing, the order is: indicators, making this the active UI, board, heroes, music,
		// then routing on backtype, and finally the guide check.
		base.Show(b);
		if (b)
		{
			RefreshRedPoint();

			UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);

			RefreshBoard();
			RefreshHero();

			AudioManager.GetInstance().ChangeBGM("08_pub_bgm_loop");

			switch (GameManager.GetInstance().backtype)
			{
				case BackMainType.ROOT:
					break;
				// After a level win, the level selection reopens at the level just played. After a
				// loss, it reopens only when CheckSend(false) returns false.
				case BackMainType.LEVELWIN:
				case BackMainType.LEVELLOSE:
					{
						if (GameManager.GetInstance().backtype == BackMainType.LEVELLOSE)
						{
							if (!GameManager.GetInstance().CheckSend(false))
							{
								ChooseLevelPanel.GetInstance().RefreshWithLevelID(BattleManager.GetInstance().currentlevel.id, true);
							}
						}
						else
						{
							ChooseLevelPanel.GetInstance().RefreshWithLevelID(BattleManager.GetInstance().currentlevel.id, true);
						}
					}
					break;
				// After an arena match, focus moves to the arena button and the arena panel
				// reopens. After a loss, CheckSend(false) is also called, without using its
				// result.
				case BackMainType.AIWIN:
				case BackMainType.AILOSE:
					{
						control.ChangeChooseBtn(gcom.GetChild("ArenaBtn").displayObject.gameObject.GetComponent<TVBtnG>());
						ArenaPanel.GetInstance().Show(true);

						if (GameManager.GetInstance().backtype == BackMainType.AILOSE)
						{
							GameManager.GetInstance().CheckSend(false);
						}

					}
					break;
				case BackMainType.TRAIN:
					{
						control.ChangeChooseBtn(trainbtn.displayObject.gameObject.GetComponent<TVBtnG>());
						TrainBtn();
					}
					break;
				// Hero and Equip both open the pub panel, but they select entry 2 or entry 4 on
				// its control.
				case BackMainType.Hero:
					{
						control.ChangeChooseBtn(pubbtn.displayObject.gameObject.GetComponent<TVBtnG>());
						PubBtn();
						PubPanel.GetInstance().control.ChangeChooseBtn(2);
					}
					break;
				case BackMainType.Equip:
					{
						control.ChangeChooseBtn(pubbtn.displayObject.gameObject.GetComponent<TVBtnG>());
						PubBtn();
						PubPanel.GetInstance().control.ChangeChooseBtn(4);
					}
					break;
				// Only moves the focus to the equipment button; no sub-panel is opened.
				case BackMainType.EquipNotIn:
					{
						control.ChangeChooseBtn(equipbtn.displayObject.gameObject.GetComponent<TVBtnG>());
					}
					break;
				case BackMainType.GUIDE:
					{
						Debug.Log("GUIDE");
					}
					break;
			}
			GameManager.GetInstance().CheckGuide();
		}
		else
		{
			// Hiding releases the UI package, stops the coroutines on this panel's MonoComponent,
			// and disposes the panel.
			UIPackage.RemovePackage("ui/main");
			mono.StopAllCoroutines();
			Dispose();
		}
	}
    #endregion


    #region 单例与Mono初始化
    /// <summary>
    /// Created on the first GetInstance call and kept from then on. Show(true) rebuilds the UI when
    /// it is missing.
    /// </summary>
    private static MainMenu _instance;
	public static MainMenu GetInstance()
	{
		if (_instance == null)
		{
			_instance = new MainMenu();
		}
		return _instance;
	}
    #endregion

    #region 消除warning
    private new static EventCallback0 qe;

    private new static EventCallback0 qf;

    private new static System.Action<string> qg;

    private new static System.Action<bool> qh;
    #endregion
}
