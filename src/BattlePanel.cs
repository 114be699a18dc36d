/*
 * Drives the in-battle HUD as a lazily created singleton built from the ui/battle package on the
 * first Show(true), which also fills in the player's account and resets the round display to 1.
 * Battle code pushes state in through the public Refresh and Set methods: turn-order icons,
 * remaining time, round counters, speed-button state and the opponent panel for AI battles. The
 * close and speed buttons only act while BattleManager reports BATTLE or LOADING. Show(false)
 * removes the package and disposes this panel together with PausePanel and the skill panel.
 */
using FairyGUI;
using LitJson;
using System;
using System.Collections.Generic;

public class BattlePanel : GPanelBase
{
	public List<GComponent> actionlist = new List<GComponent>();
	public GObject bossHp;
	public UseSkillPanel skillpanel = new UseSkillPanel();
	private List<TVBtnG> btns;

	private static BattlePanel _instance;

	public static BattlePanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new BattlePanel();
		}
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		MonoComponent mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
		mono.OnUpdate = Update;
		ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

		GObject closebtn = c.GetChild("CloseBtn");
		closebtn.onClick.Add(Pause);
		control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);

		GObject speedbtn = c.GetChild("SpeedBtn");
		speedbtn.onClick.Add(SpeedBtn);
		btns = new List<TVBtnG>();
		btns.Add(UIManager.GetInstance().AddTvBtnG(speedbtn));
		control.refreshButtonsTable(btns, btns.Count, btns.Count, 1, 0, 0);

		// actionlist is cleared before refilling because Init runs again each time Show rebuilds
		// the UI. Its length is fixed by the number of items in the package's actionlist, and
		// those icons start blank.
		actionlist.Clear();
		GList list = gcom.GetChild("actionBar").asCom.GetChild("actionlist").asList;
		for (int i = 0; i < list.numItems; i++)
		{
			actionlist.Add(list.GetChildAt(i).asCom);
			list.GetChildAt(i).icon = string.Empty;
		}
		skillpanel.Init(gcom.GetChild("skill").asCom);
	}

	private void Update()
	{

	}

	public void RefreshActionList(Queue<Role> roleque)
	{
		// This works on a copy so the caller's queue is not drained. Dead roles and roles whose
		// transform is gone are dropped in a backwards loop so that RemoveAt does not skip the
		// next entry.
		Queue<Role> q = new Queue<Role>(roleque);
		List<Role> tempList = new List<Role>();
		while (q.Count > 0)
		{
			tempList.Add(q.Dequeue());
		}
		for (int i = tempList.Count - 1; i >= 0; i--)
		{
			if (tempList[i].attribute.hp <= 0 || tempList[i].transform == null)
			{
				tempList.RemoveAt(i);
			}
		}
		for (int i = 0; i < actionlist.Count; i++)
		{
			if (i < tempList.Count)
			{
				string url = string.Empty;
				switch (tempList[i].type)
				{
					case RoleType.HERO:
					case RoleType.AI:
						url = tempList[i].GetComponent<Hero>().info.icon;
						break;
					case RoleType.MONSTER:
						url = tempList[i].GetComponent<Monster>().info.icon;
						break;
				}
				actionlist[i].icon = "ui://Lib/" + url;
			}
			else
			{
				actionlist[i].icon = string.Empty;
			}
		}
	}

	public void RefreshBattleMode(BattleType type)
	{
		switch (type)
		{
			case BattleType.LEVEL:
                this.SetControllerState("c1", 0);
                // In level 1 with Guide02 present, both buttons are hidden, touch is stopped and
                // the navigation table is emptied, so nothing is selectable.
                if (BattleManager.GetInstance().currentlevel.id == 1 && Guide02.GetInstance().transform)
                {
                    this.transform.GetComponent<ControlUITVG>().StopReceivingTouch = true;
                    gcom.GetChild("CloseBtn").visible = false;
                    gcom.GetChild("SpeedBtn").visible = false;
                    transform.GetComponent<ControlUITVG>().refreshButtonsTable(new List<TVBtnG>(), 0, 0, 0, 0, 0);
                    transform.GetComponent<ControlUITVG>().nowBtn = null;
                    UIControlG.GetInstance().ChooseBtn(null);
                }
				else if (GameManager.GetInstance().savedata.account.guide[4] == 0)
				{
					gcom.GetChild("SpeedBtn").visible = false;
					gcom.GetChild("SpeedBtn").onClick.Clear();
					transform.GetComponent<ControlUITVG>().refreshButtonsTable(new List<TVBtnG>(), 0, 0, 0, 0, 0);
					transform.GetComponent<ControlUITVG>().nowBtn = null;
					UIControlG.GetInstance().ChooseBtn(null);
				}
				break;
			case BattleType.AI:
                this.SetControllerState("c1", 1);
				break;
		}
	}

	public void OpenSpeedPanel()
	{
		gcom.GetChild("SpeedBtn").visible = true;
		gcom.GetChild("SpeedBtn").onClick.Add(SpeedBtn);
		transform.GetComponent<ControlUITVG>().refreshButtonsTable(btns, btns.Count, btns.Count, 1, 0, 0);
	}

    private void RefreshMyAccount()
    {
        AccountUI myau = new AccountUI();
        myau.Init(gcom.GetChild("player").asCom);
        myau.Refresh();
    }

    public void RefreshAI(AiInfo info)
    {
        RankUI ran = new RankUI();
        RankUI air = new RankUI();
        ran.Init(gcom.GetChild("myrank").asCom);
        air.Init(gcom.GetChild("airank").asCom);
        ran.Refresh(false, 2);
        air.Refresh(info.rank, 0, false, 2);

        RefreshMyAccount();

        AccountUI au = new AccountUI();
        au.Init(gcom.GetChild("enemy").asCom);
        au.Refresh(GameManager.GetInstance().GetTeamLeader(info.teamlist), info.name, info.GetFightPower());
    }

	public void RefreshSpeedBtn(int speed)
	{
		// action holds JSON whose pay field is read as an integer, and int.Parse throws if it is
		// not one. A pay of 0 or less selects state 1 of the button's c1 controller. Otherwise
		// state 0 is used, and the icon is grayed when speed is 0 or less.
		JsonData pay = JsonMapper.ToObject(GameManager.GetInstance().savedata.account.action);
		int pays = int.Parse(pay["pay"].ToString());
		if (pays <= 0)
		{
			gcom.GetChild("SpeedBtn").asCom.GetController("c1").selectedIndex = 1;
		}
		else
		{
			gcom.GetChild("SpeedBtn").asCom.GetController("c1").selectedIndex = 0;
			if (speed > 0)
			{
				gcom.GetChild("SpeedBtn").asCom.GetChild("icon").grayed = false;
			}
			else
			{
				gcom.GetChild("SpeedBtn").asCom.GetChild("icon").grayed = true;
			}
		}
	}


	private void SpeedBtn()
	{
		// Speed changes are refused outside BATTLE and LOADING. For a pay of 0 or less, a sound
		// and a notice are shown instead of calling ChangeSpeed.
		if (BattleManager.GetInstance().battleprogress == BattleProgress.BATTLE || BattleManager.GetInstance().battleprogress == BattleProgress.LOADING)
		{
			JsonData pay = JsonMapper.ToObject(GameManager.GetInstance().savedata.account.action);
			int pays = int.Parse(pay["pay"].ToString());
			if (pays <= 0)
			{
				AudioManager.GetInstance().PlaySound("cant");
				UIManager.GetInstance().Notice("充值任意金额开启加速功能!");
				return;
			}
			BattleManager.GetInstance().ChangeSpeed();
		}
	}

	public void RefreshTime(int sec)
	{
		if (sec <= 0)
		{
			gcom.GetChild("time").asTextField.text = "0:00";
		}
		else
		{
			// This formats minutes and zero-padded seconds; for example, 125 gives 2:05 and 600
			// gives 10:00.
			gcom.GetChild("time").asTextField.text = sec / 60 + ":" + (sec % 60 < 10 ? "0" + sec % 60 : sec % 60 + string.Empty);
		}
	}

	public void ShowTimeOver(bool b)
	{
		gcom.GetChild("timeover").visible = b;
	}

	public void SetSmallRound(int round)
	{
		gcom.GetChild("smallround").asTextField.text = "[color=#F0E0B6,#F0B63A]第" + round + "回合[/color]";
	}

	public void SetRound(int round)
	{
		gcom.GetChild("process").asCom.GetController("c2").selectedIndex = round;
	}

	public void SetMaxRound(int round)
	{
	}

	public void SkillMode(bool b)
	{
		// In GUIDE battles the round display is left as it is; otherwise it is hidden while skill
		// mode is on.
		if (BattleManager.GetInstance().battletype != BattleType.GUIDE)
		{
			if (b)
			{
				gcom.GetChild("process").visible = false;
				gcom.GetChild("smallround").visible = false;
			}
			else
			{
				gcom.GetChild("process").visible = true;
				gcom.GetChild("smallround").visible = true;
			}
		}
	}

	private void Pause()
	{
		if (BattleManager.GetInstance().battleprogress == BattleProgress.BATTLE || BattleManager.GetInstance().battleprogress == BattleProgress.LOADING)
		{
			// The button is ignored while SlowlyAction is set. AI battles ask for confirmation,
			// and only if the battle has not already ended; other battle types open PausePanel
			// directly.
			if (!BattleManager.GetInstance().SlowlyAction)
			{
                if (BattleManager.GetInstance().battletype == BattleType.AI)
                {
                    if (!BattleManager.GetInstance().CheckAIBattleEnd())
                    {
                        NoticePanel.GetInstance().Refresh("放弃比赛将视为挑战失败\n是否继续？", true, AIQuit, true, false);
                    }
                }
                else
				    PausePanel.GetInstance().Show(true);
			}
		}
	}

    private void AIQuit()
    {
        // This re-checks at confirmation time, so a battle that ended while the notice was open is
        // not given up.
        if (!BattleManager.GetInstance().CheckAIBattleEnd())
        {
            BattleManager.GetInstance().GiveUpFight();
        }
    }

	public override void Show(bool b)
	{
		if (gcom == null || transform == null)
		{
			UIPackage.AddPackage("ui/battle");
			GComponent ui = UIPackage.CreateObject("battle", "BattlePanel").asCom;
			GRoot.inst.AddChild(ui);
			Init(ui);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }

		base.Show(b);
        if (b)
        {
            RefreshMyAccount();
            SetRound(1);
            UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);
        }
        else
        {
            UIPackage.RemovePackage("ui/battle");
            Dispose();
            PausePanel.GetInstance().Dispose();
            skillpanel.Dispose();
        }
	}
}
