/*
 * Runs the recruitment shop with four purchase buttons: a coin and a diamond hero draw, and a coin
 * and a diamond equipment draw. Show builds the panel from the pub package, then refreshBtn sets
 * each button's state and the focus table. The equipment buttons get their prices and click
 * handlers only while guide[2] is above zero. Hero draws pick a reward and pass it to
 * GameManager.ToGetReward through ShowGet before the reveal chain plays. Equipment draws hand
 * their rewards to ShowAllRewardManager or TenEquipPanel. RefreshRedPoint keeps the red dots on
 * the shop and its buttons in step with the account's coins.
 */
using UnityEngine;
using FairyGUI;
using System.Collections.Generic;
using System;
using DG.Tweening;
using LitJson;




public class PubPanel : GPanelBase
{
	GObject coinBtn;

	GObject diamondBtn;

	GObject equipCoinBtn;
	GObject equipDiamondBtn;
	private static PubPanel _instance;
	public ControlUITVG control;

	/// <summary>
	/// These prices are checked through IsMoneyEnough, whose first argument is 1 for the coin
	/// prices and 2 for the diamond prices in this class.
	/// </summary>
	int coinPrice = 10000;
	int diamondPrice = 150;

    int equipCoinPrice = 50000;
    int equipDiamondPrice = 100;

    public PubPanel()
	{
	}

	public static PubPanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new PubPanel();
		}
		return _instance;
	}

	/// <summary>
	/// Each button gets its own instantiated effect, and the two chest animations use skins "1" and
	/// "3" at scale 35. The equipment buttons are looked up here only to attach effects; their
	/// click handlers are added in refreshBtn.
	/// </summary>
	override public void Init(GComponent c)
	{
		base.Init(c);     
		this.control = c.displayObject.gameObject.AddComponent<ControlUITVG>();



		GObject backBtn = c.GetChild("CloseBtn");
		backBtn.onClick.Add(Close);
		this.control.backBtn=UIManager.GetInstance().AddTvBtnG(backBtn);

		coinBtn = c.GetChild("coinBtn");
		diamondBtn = c.GetChild("diamondBtn");


		GameObject fx = GameObject.Instantiate(Resources.Load("hylm/fx/choose/pubchoose01")) as GameObject;
		GoWrapper fxWrapper = new GoWrapper(fx);
		coinBtn.asCom.GetChild ("fx").asGraph.SetNativeObject (fxWrapper);

		fx = GameObject.Instantiate(Resources.Load("hylm/fx/choose/pubchoose02")) as GameObject;
		fxWrapper = new GoWrapper(fx);
		diamondBtn.asCom.GetChild ("fx").asGraph.SetNativeObject (fxWrapper);

		coinBtn.asCom.text = coinPrice.ToString ();
		diamondBtn.asCom.text = diamondPrice.ToString ();

		coinBtn.onClick.Add (coinBuy);
		diamondBtn.onClick.Add (diamondBuy);


        equipCoinBtn = gcom.GetChild("equipCoinBtn");
        equipDiamondBtn = gcom.GetChild("equipDiamondBtn");

        fx = GameObject.Instantiate(Resources.Load("hylm/fx/choose/pubchoose01")) as GameObject;
        fxWrapper = new GoWrapper(fx);
        equipCoinBtn.asCom.GetChild("fx").asGraph.SetNativeObject(fxWrapper);

        fx = GameObject.Instantiate(Resources.Load("hylm/fx/choose/pubchoose02")) as GameObject;
        fxWrapper = new GoWrapper(fx);
        equipDiamondBtn.asCom.GetChild("fx").asGraph.SetNativeObject(fxWrapper);

        GameObject box = GameObject.Instantiate(Resources.Load("hylm/box")) as GameObject;
        SkeletonAnimation boxAni = box.GetComponent<SkeletonAnimation>();
        boxAni.transform.localScale = new Vector3(35, 35, 35);
        boxAni.initialSkinName = "1";
        boxAni.Reset();
        boxAni.state.SetAnimation(0, "idle", true);
        GoWrapper boxWrapper = new GoWrapper(boxAni.gameObject);
        equipCoinBtn.asCom.GetChild("chest").asGraph.SetNativeObject(boxWrapper);

        box = GameObject.Instantiate(Resources.Load("hylm/box")) as GameObject;
        boxAni = box.GetComponent<SkeletonAnimation>();
        boxAni.transform.localScale = new Vector3(35, 35, 35);
        boxAni.initialSkinName = "3";
        boxAni.Reset();
        boxAni.state.SetAnimation(0, "idle", true);
        boxWrapper = new GoWrapper(boxAni.gameObject);
        equipDiamondBtn.asCom.GetChild("chest").asGraph.SetNativeObject(boxWrapper);

        AccountUI accountUI = new AccountUI();
        accountUI.Init(gcom.GetChild("account").asCom);
        UIManager.GetInstance().accountlist.Add (accountUI);
    }
    /// <summary>
    /// With freeGuide, money is not checked and the hero is fixed: hero 2 while guide[3] is 0,
    /// otherwise the id held in GuideStage.heroIndex. The paid path first refuses with a notice
    /// when PubHeroByQuality(B) returns null. It then gives heroes 2, 3 and 4, in that order, to an
    /// account that lacks them, and otherwise uses PubHeroByQuality(B). If that also yields null,
    /// the reward becomes coins equal to the price.
    /// </summary>
    public void coinBuyAction(bool freeGuide = false)
    {
        if (freeGuide)
        {

            int oldpower = GameManager.GetInstance().GetFightPower();
            if (GameManager.GetInstance().savedata.account.guide[3] == 0)
            {
                ShowGet(new Reward(RewardType.Hero, 2, 1), oldpower);
            }
            else
            {
                // heroIndex is chosen only while it is still 0. It becomes 1, or 3 if hero 1 is at
                // step 5, or 2 if hero 3 is also at step 5. Later free draws reuse the stored
                // index.
                if (GuideStage.GetInstance().heroIndex == 0)
                {
                    GuideStage.GetInstance().heroIndex = 1;
                    if (GameManager.GetInstance().savedata.GetHeroSave(1).step == 5)
                    {
                        GuideStage.GetInstance().heroIndex = 3;
                        if (GameManager.GetInstance().savedata.GetHeroSave(3).step == 5)
                        {
                            GuideStage.GetInstance().heroIndex = 2;
                        }
                    }
                }
                ShowGet(new Reward(RewardType.Hero, GuideStage.GetInstance().heroIndex, 1),oldpower);
            }
        }
        else
        {
            if (GameManager.GetInstance().savedata.PubHeroByQuality(Quality.B) == null)
            {
                NoticePanel.GetInstance().Refresh("已集齐所有B级战娘",false);
                return;
            }
               
            if (GameManager.GetInstance().IsMoneyEnough(1, coinPrice))
            {
                int oldpower = GameManager.GetInstance().GetFightPower();
                Reward reward = null;
                if (GameManager.GetInstance().savedata.GetHeroSave(2) == null)
                {
                    reward =new Reward(RewardType.Hero, 2, 1);
                }
                else if (GameManager.GetInstance().savedata.GetHeroSave(3) == null)
                {
                    reward = new Reward(RewardType.Hero, 3, 1);
                }
                else if (GameManager.GetInstance().savedata.GetHeroSave(4) == null)
                {
                    reward = new Reward(RewardType.Hero, 4, 1);
                }
                else
                {
                    reward = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.B);

                }
                if (reward == null)
                {
                    reward = new Reward(RewardType.Coin,0, coinPrice);
                }
                ShowGet(reward,oldpower);
                // After a paid draw the buttons are rebuilt with first set to false, so the focus
                // keeps its current column.
                refreshBtn(false);

            }
        }
    }
    void coinBuy()
	{
        coinBuyAction(false);
    }
    void equipCoinBuy()
    {
        equipCoinBuyAction(false);
    }
    /// <summary>
    /// With free set, the coin check is skipped and the reward is always an Arms equipment of
    /// quality A. A paid draw rolls 1 to 10, because Random.Range excludes its upper bound for
    /// integers. A roll of 6 to 10, half of all rolls, asks for quality S, and 1 to 5 asks for A.
    /// </summary>
    public void equipCoinBuyAction(bool free=false)
    {
        if(free || GameManager.GetInstance().IsMoneyEnough(1, equipCoinPrice))
        {
            Quality q = Quality.A;
            int qint = UnityEngine.Random.Range(1, 11);
            if (qint > 5)
            {
                q = Quality.S;
            }
            Reward rewar = null;
            if (!free)
            {
                rewar = GameManager.GetInstance().savedata.PubEquipByQuality(q);
            }
            else
            {
                rewar = GameManager.GetInstance().savedata.PubEquipByTypeAndQuality(EquipType.Arms, Quality.A);
            }

            List<Reward> list2 = new List<Reward>();

            list2.Add(rewar);

            ShowAllRewardManager.GetInstance().BeginShow(list2, true);

            this.RefreshRedPoint();
        }
    }

    /// <summary>
    /// Builds a ten-slot diamond draw holding two whole equipments and eight piece stacks. The
    /// first whole equipment is picked from the S quality list. The second is picked from the A
    /// list, or from the S list on a roll of 6 to 10.
    /// </summary>
    public void equipDiamondBuy()
    {
        if (GameManager.GetInstance().IsMoneyEnough(2,equipDiamondPrice))
        {
            List<Reward> rewardlist = new List<Reward>();
            List<int> sminequiplist = new List<int>();
            List<EquipInfo> smpieclist = new List<EquipInfo>(GameManager.GetInstance().localdata.equiplist);
            List<EquipInfo> sselist =new List<EquipInfo>(GameManager.GetInstance().localdata.GetEquipInfoByQuality(Quality.S));
            List<EquipInfo> aselist = new List<EquipInfo>(GameManager.GetInstance().localdata.GetEquipInfoByQuality(Quality.A));
            int sint = UnityEngine.Random.Range(1,sselist.Count+1);
            int equipId = sselist[sint - 1].id;
            sminequiplist.Add(equipId);

            for (int i = smpieclist.Count - 1; i >= 0; i--)
            {
                if (smpieclist[i].id == equipId)
                {
                    smpieclist.RemoveAt(i);
                }
                if (i < sselist.Count && sselist[i].id == equipId)
                {
                    sselist.RemoveAt(i);
                }
                if (i < aselist.Count && aselist[i].id == equipId)
                {
                    aselist.RemoveAt(i);
                }
            }
            int qint = UnityEngine.Random.Range(1, 11);
            List<EquipInfo> eqqlist = aselist;
            if (qint > 5)
            {
                eqqlist = sselist;
            }
            int qint2 = UnityEngine.Random.Range(1, eqqlist.Count + 1);
            int equipId2 = eqqlist[qint2 - 1].id;
            sminequiplist.Add(equipId2);
            for (int i = smpieclist.Count - 1; i >= 0; i--)
            {
                if (smpieclist[i].id == equipId2)
                {
                    smpieclist.RemoveAt(i);
                }
                if (i < sselist.Count && sselist[i].id == equipId2)
                {
                    sselist.RemoveAt(i);
                }
                if (i < aselist.Count && aselist[i].id == equipId2)
                {
                    aselist.RemoveAt(i);
                }
            }
            // A slot pays out a pending whole equipment on a roll of 9 or 10, or when the slots
            // left, 10 - i, are no more than the equipments still pending. For example, with both
            // still pending at i = 8, 2 <= 2 forces one, and at i = 9 the last is forced, so both
            // always land in the ten. Every other slot gives 2 to 5 pieces of an equipment drawn
            // from smpieclist.
            for (int i = 0; i < 10; i++)
            {
                int intii = UnityEngine.Random.Range(1, 11);
                if (sminequiplist.Count>0)
                {
                    if (intii > 8 || 10 - i <= sminequiplist.Count)
                    {
                        int ga = UnityEngine.Random.Range(1, sminequiplist.Count + 1);
                        Reward rwa = new Reward(RewardType.Equip, sminequiplist[ga - 1],1);
                        rewardlist.Add(rwa);
                        sminequiplist.RemoveAt(ga - 1);
                        continue;
                    }
                }
                int ga2 = UnityEngine.Random.Range(1, smpieclist.Count + 1);
                int piecenum = UnityEngine.Random.Range(2, 6);
                Reward rw =new Reward(RewardType.EquipPiece, smpieclist[ga2 - 1].id,piecenum);
                rewardlist.Add(rw);
            }
            // TenEquipPanel receives the list with a null second argument, and the game is saved
            // after the red dots are updated.
            TenEquipPanel.GetInstance().Refresh(rewardlist, null);


            this.RefreshRedPoint();
            MainMenu.GetInstance().SaveGame();
        }
        
    }

    /// <summary>
    /// Refuses with a notice when PubHeroByQuality returns null for both A and S. A roll of 6 to 10
    /// tries S first and falls back to A, while 1 to 5 tries A first and then S. If both give null,
    /// the reward becomes diamonds equal to the price.
    /// </summary>
    void diamondBuy()
	{
        if (GameManager.GetInstance().savedata.PubHeroByQuality(Quality.A) == null && GameManager.GetInstance().savedata.PubHeroByQuality(Quality.S) == null)
        {
            NoticePanel.GetInstance().Refresh("已集齐所有A,S级战娘",false);
            return;
        }
        if (GameManager.GetInstance().IsMoneyEnough(2, diamondPrice))
        {
            int oldpower = GameManager.GetInstance().GetFightPower();
            List<HeroSave> heroSaves = GameManager.GetInstance().savedata.herolist;
            // nohasAS stays true only while no owned hero has quality A or S. For such an account,
            // a hero reward with id 5 or 8 is replaced by further PubHeroByQuality(A) results
            // until the id differs.
            bool nohasAS = true;
            for (int i = 0; i < heroSaves.Count; i++)
            {
                if (heroSaves[i].GetInfo().quality == Quality.A || heroSaves[i].GetInfo().quality == Quality.S)
                {
                    nohasAS = false;
                    break;
                }
            }
            int intq = UnityEngine.Random.Range(1, 11);
            Reward reward = null;
            if (intq > 5)
            {
                reward = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.S);
                if (reward == null)
                {
                    reward = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.A);
                }
            }
            else
            {
                reward = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.A);

                if (reward == null)
                {
                    reward = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.S);
                }
            }
         
            if (reward == null)
            {
                reward = new Reward(RewardType.Diamond, 0, diamondPrice);
            }            
            if(nohasAS && reward.type== RewardType.Hero)
            {
          
                while (reward.id == 5 || reward.id == 8)
                {
                    reward = GameManager.GetInstance().savedata.PubHeroByQuality(Quality.A);
                }
            }     
            if (reward != null)
            {
                ShowGet(reward, oldpower);
            }
            refreshBtn(false);
            MainMenu.GetInstance().SaveGame();
        }
    }
    /// <summary>
    /// hasB, hasA and hasS each stay true only when every hero of that quality in localdata has a
    /// save at step 5 or more; for example, one B hero with no save makes hasB false. A complete
    /// quality switches the matching button's c2 to page 1.
    /// </summary>
    void refreshBtn(bool first = false)
    {
        List<TVBtnG> btns = new List<TVBtnG>();     
        bool hasB = true;
        bool hasA = true;
        bool hasS = true;
        for (int i = 0; i < GameManager.GetInstance().localdata.herolist.Count; i++)
        {
            if (hasB && GameManager.GetInstance().localdata.herolist[i].quality == Quality.B)
            {
                HeroSave h = GameManager.GetInstance().savedata.GetHeroSave(GameManager.GetInstance().localdata.herolist[i].id);
                if (h == null || h.step < 5)
                {
                    hasB = false;
                }
            }
            else
            if (hasA && GameManager.GetInstance().localdata.herolist[i].quality == Quality.A)
            {
                HeroSave h = GameManager.GetInstance().savedata.GetHeroSave(GameManager.GetInstance().localdata.herolist[i].id);
                if (h == null || h.step < 5)
                {
                    hasA = false;
                }
            }
            else
            if (hasS && GameManager.GetInstance().localdata.herolist[i].quality == Quality.S)
            {
                HeroSave h = GameManager.GetInstance().savedata.GetHeroSave(GameManager.GetInstance().localdata.herolist[i].id);
                if (h == null || h.step < 5)
                {
                    hasS = false;
                }
            }
        }
        // blevel matters only on the first call: it is 1 when all B heroes are complete, 2 when A
        // and S are complete as well, and 0 when A and S are complete but B is not. Later calls
        // pass control.nowBtn.IndexX in its place, and alevel is always 0.
        int blevel=0;
        int alevel =0;
        TVBtnG tvGB = UIManager.GetInstance().AddTvBtnG(coinBtn);
        btns.Add(tvGB);
            if (hasB)
            {
                gcom.GetChild("coinBtn").asCom.GetController("c2").selectedIndex = 1;
                blevel = 1;
            }
        TVBtnG tvGA = UIManager.GetInstance().AddTvBtnG(diamondBtn);
        btns.Add(tvGA);
            if (hasA && hasS)
            {
                gcom.GetChild("diamondBtn").asCom.GetController("c2").selectedIndex = 1;
            if (hasB)
            {
                blevel = 2;
            }
            else
            {
                blevel = 0;
            }
        }
        // When guide[2] is above zero, the panel goes to c1 page 2 and the two equipment buttons
        // join the focus table with their prices and click handlers. Otherwise it goes to c1 page
        // 1 and only the two hero buttons are listed.
        if (GameManager.GetInstance().savedata.account.guide[2] > 0)
        {

            equipCoinBtn = gcom.GetChild("equipCoinBtn");
            equipDiamondBtn = gcom.GetChild("equipDiamondBtn");
            this.SetControllerState("c1", 2);
        
            equipCoinBtn.asCom.text = equipCoinPrice.ToString();
            equipDiamondBtn.asCom.text = equipDiamondPrice.ToString();
            btns.Add(UIManager.GetInstance().AddTvBtnG(equipCoinBtn));
            btns.Add(UIManager.GetInstance().AddTvBtnG(equipDiamondBtn));
            equipCoinBtn.onClick.Add(equipCoinBuy);
            equipDiamondBtn.onClick.Add(equipDiamondBuy);
        }
        else
        {
            this.SetControllerState("c1", 1);
        }
            if (first)
            {
            this.control.refreshButtonsTable(btns, btns.Count,btns.Count, 2, blevel, alevel);
        }
            else
            {
            this.control.refreshButtonsTable(btns, btns.Count, btns.Count, 2, this.control.nowBtn.IndexX, alevel);
        }
      
    }
    /// <summary>
    /// Passes the single reward to GameManager.ToGetReward before any animation, then plays
    /// CallHeroPanel. When that calls back, ShowAllRewardManager steps through the resulting
    /// processes. Each branch below advances with doNextShow, either directly or from a panel's
    /// close callback, except when CheckShowOver reports the sequence finished after a non-hero
    /// reward.
    /// </summary>
    void ShowGet(Reward reward, int oldpower=0)
    {
        List<Reward> rwardlist = new List<Reward>();
        rwardlist.Add(reward);



        List<RewardProcess> prosslist= GameManager.GetInstance().ToGetReward(rwardlist, true);

        CallHeroPanel.GetInstance().Refresh(()=> {
            if (reward != null)
            {             
                if (TeamPanel.GetInstance().transform)
                {
                    TeamPanel.GetInstance().RefreshAll();
                }
                ShowAllRewardManager.GetInstance().BeginShow(prosslist, false, (RewardProcess process,int index)=> {
                    if (process.actiontype == RewardActionType.GetNew)
                    {
                        // A new hero is shown from a HeroSave built from its save with step set to
                        // 1. The fight power change is shown at once, alongside the hero panel.
                        HeroSave hero1 = new HeroSave(GameManager.GetInstance().savedata.GetHeroSave(process.rewarddata.id));
                        hero1.step = 1;
                        NewHeroPanel.GetInstance().Refresh(hero1, () =>
                        {
                            NewHeroPanel.GetInstance().Close();

                            ShowAllRewardManager.GetInstance().doNextShow();


                        });

                        if (oldpower > 0 && oldpower != GameManager.GetInstance().GetFightPower())
                        {
                            PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
                        }
                    }
                    else if (process.actiontype == RewardActionType.Get)
                    {
                        if (process.rewarddata.type == RewardType.Hero)
                        {
                            // Here the fight power change appears only after NewHeroPanel is
                            // closed.
                            HeroSave hero1 = new HeroSave(GameManager.GetInstance().savedata.GetHeroSave(process.rewarddata.id));
                            hero1.step = 1;
                            NewHeroPanel.GetInstance().Refresh(hero1, () =>
                            {
                                NewHeroPanel.GetInstance().Close();

                                ShowAllRewardManager.GetInstance().doNextShow();
                                if (oldpower > 0 && oldpower != GameManager.GetInstance().GetFightPower())
                                {
                                    PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
                                }

                            });
                        }
                        else
                        {
                            // A non-hero reward goes through OneItemPanel with a freshly cleared
                            // queue, and its close callback continues the sequence unless
                            // CheckShowOver reports it is done.
                            OneItemPanel.GetInstance().ClearRewardQue();
                            OneItemPanel.GetInstance().AddItem(process.rewarddata);
                            OneItemPanel.GetInstance().CheckShowFirst(() => {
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
                    else
                    {
                        ShowAllRewardManager.GetInstance().doNextShow();
                    }

                });
            
                if (TeamPanel.GetInstance().transform)
                {
                    TeamPanel.GetInstance().RefreshAll();
                }
            }
            // This runs at the end of CallHeroPanel's callback even when reward is null.
            this.RefreshRedPoint();
        });



        
    }

    /// <summary>
    /// Refreshes the main menu's heroes and the account display before the base class disposes the
    /// panel.
    /// </summary>
    override public void Dispose()
    {
        if (MainMenu.GetInstance() != null)
        {
            MainMenu.GetInstance().RefreshHero();
        }
        UIManager.GetInstance().RefershAccount();
        base.Dispose();
    }

    /// <summary>
    /// Set as openAct in Show. It continues the guide only while GuideStage has a transform and
    /// guideOver is false.
    /// </summary>
    private void CheckGuide()
    {
        if (GuideStage.GetInstance().transform != null && !GuideStage.GetInstance().guideOver)
        {
            GuideStage.GetInstance().GoOnGuide();        
        }
       
    }

    /// <summary>
    /// On first use this adds the pub package without checking whether it is loaded, then builds
    /// the panel. Opening rebuilds the buttons with first set to true before base.Show, hides
    /// TeamPanel and MainMenu, and sets control.onPanelBack to refresh the red dots. Closing
    /// unloads the package and disposes the panel, and shows MainMenu again only when EquipPanel is
    /// built and visible.
    /// </summary>
    override public void Show(bool b)
	{
        if (this.gcom == null || this.transform == null)
        {

            UIPackage.AddPackage("ui/pub");
            GComponent com = UIPackage.CreateObject("pub", "PubPanel").asCom;
            GRoot.inst.AddChild(com);
            this.Init(com);

            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            RefreshRedPoint();
            this.openAct = CheckGuide;
        }
        if (b)
        {
            refreshBtn(true);

        base.Show(b);





            control.onPanelBack = () =>
            {
            this.RefreshRedPoint();
        };
            UIManager.GetInstance().RefershAccount();

            if (TeamPanel.GetInstance().gcom != null)
            {
                TeamPanel.GetInstance().gcom.visible = false;
            }
            MainMenu.GetInstance().gcom.visible = false;
            UIControlG.GetInstance().addUI(this.transform.gameObject);
     
        }
        else
        {
            base.Show(b);

            UIControlG.GetInstance().closeUI(this.transform.gameObject);
            UIPackage.RemovePackage("ui/pub");
            this.Dispose();
            if (EquipPanel.GetInstance().gcom != null && EquipPanel.GetInstance().gcom.visible)
            {
                MainMenu.GetInstance().gcom.visible = true;
            }
        }
		
	}

    /// <summary>
    /// Clears every red dot first. It then lights the coin button, the equipment coin button and
    /// the main menu's pub button only when guide[2] is above zero and coins reach equipCoinPrice,
    /// and the coin button stays dark once all B heroes are complete. For example, 60000 coins
    /// lights them and returns true, while 20000 coins lights nothing and returns false.
    /// </summary>
    public bool RefreshRedPoint()
    {
        List<HeroInfo> herolist = GameManager.GetInstance().localdata.GetHeroInfoByQuality(Quality.B);
        // hasB turns false at the first B hero that has no save or a step below 5.
        bool hasB = true;
        for (int i = 0; i < herolist.Count; i++)
        {
            HeroSave h = GameManager.GetInstance().savedata.GetHeroSave(herolist[i].id);
            if (h == null || h.step < 5)
            {
                hasB = false;
                break;
            }
        }
        MainMenu.GetInstance().pubbtn.asCom.GetController("redpoint").selectedIndex = 0;
        if (coinBtn != null && coinBtn.visible)
        {
            coinBtn.asCom.GetController("redpoint").selectedIndex = 0;
        }
        if (equipCoinBtn != null && equipCoinBtn.visible)
        {
            equipCoinBtn.asCom.GetController("redpoint").selectedIndex = 0;
        }
        if (GameManager.GetInstance().savedata.account.guide[2] > 0)
        {
            if (GameManager.GetInstance().savedata.account.coin >= coinPrice || hasB)
            {
                if (GameManager.GetInstance().savedata.account.coin >= equipCoinPrice)
                {
                    if (coinBtn != null && coinBtn.visible)
                    {
                        if (!hasB)
                        {
                            coinBtn.asCom.GetController("redpoint").selectedIndex = 1;
                        }
                    }
                    if (equipCoinBtn != null && equipCoinBtn.visible)
                    {
                        equipCoinBtn.asCom.GetController("redpoint").selectedIndex = 1;
                    }
                    MainMenu.GetInstance().pubbtn.asCom.GetController("redpoint").selectedIndex = 1;
                    return true;
                }



            }
        }
        return false;
    }
}
