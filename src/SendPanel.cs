/*
 * Shows a full-screen panel that offers up to three randomly drawn S-quality heroes for 200
 * diamonds and grants one of them at random. Show(true) returns early when GameManager reports
 * fewer than three obtainable S heroes. Otherwise it builds the "ui/send" component on first use,
 * runs Init to wire the buttons and effects, then runs Refresh to draw and display the heroes.
 * BuyBtn charges the player, grants the hero, hides the panel and passes the reward to
 * ShowAllRewardManager. BuyAction then chains SendBoxPanel into NewHeroPanel. Show(false) removes
 * the package and disposes the component, so the next Show rebuilds it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using FairyGUI;
using LitJson;
using DG.Tweening;

public class SendPanel : GPanelBase
{
	/// <summary>
	/// Filled by Refresh with at most three heroes. BuyBtn indexes into it, so it must be non-empty
	/// before a purchase.
	/// </summary>
	private List<HeroInfo> herolist = new List<HeroInfo>();
	/// <summary>
	/// Built from the granted hero's stored save with step set to 1, and handed to NewHeroPanel in
	/// BuyAction.
	/// </summary>
	private HeroSave herosave;

	private MonoComponent mono;
    private static SendPanel _instance;
    
    public static SendPanel GetInstance()
    {
		if(_instance == null)
		{
			_instance = new SendPanel();
		}
			
		return _instance;
	}

	public override void Init(FairyGUI.GComponent c)
	{
		base.Init(c);
		// Registers the close button as the back button and a one-button table holding the buy
		// button for TV-style navigation.
		ControlUITVG controlg = c.displayObject.gameObject.AddComponent<ControlUITVG>();
		
		FairyGUI.GObject closeBtn = c.GetChild("CloseBtn");
		closeBtn.onClick.Add(Close);
		controlg.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);	

		FairyGUI.GObject buybtn = c.GetChild("BuyBtn");
		buybtn.onClick.Add(BuyBtn);
		List<TVBtnG> buybtns = new List<TVBtnG>();
		buybtns.Add(UIManager.GetInstance().AddTvBtnG(buybtn));
		controlg.refreshButtonsTable(buybtns, buybtns.Count, buybtns.Count, 1, 0,0);


		// The label is fixed text and matches the 200 that BuyBtn checks.
		gcom.GetChild("price").text = "200";

		GameObject tmp = GameObject.Instantiate(Resources.Load("hylm/fx/ItemSparkleYellow")) as GameObject;
		FairyGUI.GoWrapper gw = new FairyGUI.GoWrapper(tmp);
		gcom.GetChild("fx").asGraph.SetNativeObject(gw);


		// The panel is not itself a component, so this component is what runs the PlayMusic
		// coroutine.
		mono = c.displayObject.gameObject.AddComponent<MonoComponent>();

		AccountUI account = new AccountUI();
		account.Init(gcom.GetChild("account").asCom);
		UIManager.GetInstance().accountlist.Add(account);
	}

	private void BuyBtn()
	{
		if(GameManager.GetInstance().IsMoneyEnough(MoneyType.zuanshi,200,true))
			{
				// The integer Random.Range excludes its upper bound, so with three heroes the
				// index is 0, 1 or 2.
				int tmpid = herolist[UnityEngine.Random.Range(0,herolist.Count)].id;
				// Power is captured before the reward is applied, so the later difference is the
				// gain from this hero.
				int oldpower = GameManager.GetInstance().GetFightPower();
				List<Reward> tmprewardlist = new List<Reward>();
				tmprewardlist.Add(new Reward(RewardType.Hero,tmpid,1));
				List<RewardProcess> processlist = GameManager.GetInstance().ToGetReward(tmprewardlist, true);
				// Hiding disposes the panel before the reward sequence plays.
				Show(false);
				ShowAllRewardManager.GetInstance().BeginShow(processlist, false, (process, index) =>
				{
					if (process.actiontype == RewardActionType.GetNew || process.actiontype == RewardActionType.Get)
					{
						if (process.rewarddata.type == RewardType.Hero)
						{
							herosave = new HeroSave(GameManager.GetInstance().savedata.GetHeroSave(process.rewarddata.id));
							herosave.step = 1;
							SendBoxPanel.GetInstance().ShowHeroSendBox(()=>{
								BuyAction(process,oldpower);
							});
						}
						else
						{
							OneItemPanel.GetInstance().ClearRewardQue();
    						OneItemPanel.GetInstance().AddItem(process.rewarddata);
							OneItemPanel.GetInstance().CheckShowFirst(() =>
							{
								// If more rewards remain, closing hands over doNextShow to
								// continue the sequence; otherwise the panel just closes.
								if (!ShowAllRewardManager.GetInstance().CheckShowOver())
									{
										OneItemPanel.GetInstance().Close(ShowAllRewardManager.GetInstance().doNextShow);
									}
									else
									{
										OneItemPanel.GetInstance().Close();
									}
		
							});
						}		
					}
				}, false);
				
				// Counted only after the diamond check has passed.
				GameManager.GetInstance().savedata.AddBuySendCount();
			}
	}

	private void BuyAction(RewardProcess process,int oldpower)
	{
		// For an already-owned hero (Get), the power change appears after NewHeroPanel closes. For
		// a new hero (GetNew), it appears immediately, below.
		NewHeroPanel.GetInstance().Refresh(herosave,()=>{
							NewHeroPanel.GetInstance().Close();
							ShowAllRewardManager.GetInstance().doNextShow();
							if(process.actiontype == RewardActionType.Get)
							{
								if ( oldpower != GameManager.GetInstance().GetFightPower())
								{
									PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
								}
							}
						});
						if(process.actiontype == RewardActionType.GetNew)
						{
							if ( oldpower != GameManager.GetInstance().GetFightPower())
							{
								PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
							}
						}
	}

	private void Refresh()
	{
		// Candidates are S-quality heroes that have no save or whose step is below 5.
		List<HeroInfo> qualityherolist = new List<HeroInfo>();
		for(int i = 0; i < GameManager.GetInstance().localdata.herolist.Count;i++)
		{
			if(GameManager.GetInstance().localdata.herolist[i].quality == Quality.S)
			{
				HeroSave heroSave = GameManager.GetInstance().savedata.GetHeroSave(GameManager.GetInstance().localdata.herolist[i].id);
				if(heroSave == null || heroSave.step < 5)
				{
					qualityherolist.Add(GameManager.GetInstance().localdata.herolist[i]);
				}
			}
		}
		herolist.Clear();
		// Draws without replacement and stops at three. With only two candidates, both are taken
		// in random order.
		while(qualityherolist.Count > 0 )
		{
			int index = UnityEngine.Random.Range(0,qualityherolist.Count);
			herolist.Add(qualityherolist[index]);
			qualityherolist.RemoveAt(index);
			if(herolist.Count >= 3)
			break;
		}

		GGroup herogroup = gcom.GetChild("teamgroup").asGroup;
		int num = gcom.numChildren;
		int herocount = 0;
		for (int i = 0; i < num; i++)
		{
			GObject child = gcom.GetChildAt(i);
			// Slots are panel children in teamgroup, in child order. herocount also counts slots
			// beyond herolist, and those slots are left untouched.
			if (child.group == herogroup)
			{
				if(herocount<herolist.Count)
				{
					FairyGUI.GGraph graph = child.asCom.GetChild("hero").asGraph;
					GameObject tmp = GameObject.Instantiate(Resources.Load("hylm/hero0" + herolist[herocount].id)) as GameObject;

					SkeletonAnimation spine = tmp.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
					spine.transform.localScale = new Vector3(100, 100, 100);
					spine.state.SetAnimation(0, "idle", true);
					FairyGUI.GoWrapper tmpw = new FairyGUI.GoWrapper(spine.gameObject);
					graph.SetNativeObject(tmpw);
					GameObject.Destroy(tmp);
					child.text = herolist[herocount].name;
				}
				herocount++;
			}
		}		
	}

	IEnumerator PlayMusic()
    {
		
        // The sound plays 0.4 seconds after the panel opens.
        yield return new WaitForSeconds(0.4f);
		AudioManager.GetInstance().PlaySound("ui_alarm_quest");
    }

	public override void Show(bool b)
    {
		if(b == true)
		{
			if(GameManager.GetInstance().GetHeroCanGet(Quality.S) < 3)
			{
			 	return;
			}
		}

        // True on first use and after a Dispose, so each reopening runs Init again, which adds new
        // components and another account entry.
        if (gcom == null || transform == null)
        {
			UIPackage.AddPackage("ui/send");	
			GComponent panel = UIPackage.CreateObject("send", "SendPanel").asCom;
            GRoot.inst.AddChild(panel);
            Init(panel);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
        }
		base.Show(b);
		if(b == true)
		{
			Refresh();
		    UIControlG.GetInstance().addUI(transform.gameObject);
			mono.StartCoroutine(PlayMusic());
			
			GameManager.GetInstance().savedata.AddClickSendBtnCount();
			if(UIManager.GetInstance())
			{
				UIManager.GetInstance().RefershAccount();
			}
		}
		else
		{
			UIControlG.GetInstance().closeUI(transform.gameObject);
			UIPackage.RemovePackage("ui/send");
			Dispose();
			UIManager.GetInstance().RefershAccount();
		}
	}
}
