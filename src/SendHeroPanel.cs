/*
 * Offers one randomly chosen S-quality hero for 200 and plays the reward sequence when it is
 * bought. Show(true) returns at once while GetHeroCanGet(Quality.S) is below 1; otherwise it
 * builds the view on demand and calls Refresh, which rolls the hero into randhero and shows its
 * animation, texts and skill icons. BuyBtn, once IsMoneyEnough(2, 200, true) passes, grants
 * randhero through ToGetReward, hides the panel and hands each resulting RewardProcess to
 * ShowAllRewardManager. Show(false) unregisters and disposes the view, so every opening rebuilds
 * it and rolls a new hero.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

public class SendHeroPanel : GPanelBase
{
	/// <summary>
	/// herosave is a display copy built in BuyBtn's reward callback; randhero is the hero rolled by
	/// the latest Refresh and is what BuyBtn grants.
	/// </summary>
	HeroSave herosave;
	HeroInfo randhero;
	static SendHeroPanel _instance;
    public SendHeroPanel()
    {

    }

    public static SendHeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SendHeroPanel();
        }

        return _instance;
    }

    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        var ccut = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        FairyGUI.GObject backbtn = c.GetChild("CloseBtn");
        backbtn.onClick.Add(Close);
        ccut.backBtn = UIManager.GetInstance().AddTvBtnG(backbtn);
        FairyGUI.GObject buyBtn = c.GetChild("BuyBtn");
        buyBtn.onClick.Add(BuyBtn);
        List<TVBtnG> btnsTable = new List<TVBtnG>();
        btnsTable.Add(UIManager.GetInstance().AddTvBtnG(buyBtn));
        ccut.refreshButtonsTable(btnsTable, btnsTable.Count, btnsTable.Count, 1, 0, 0);
        gcom.GetChild("price").text = "200";
    }


    void BuyBtn()
    {
        if (GameManager.GetInstance().IsMoneyEnough(2, 200, true))
        {
            // Captured before ToGetReward so the later difference reflects only this purchase,
            // e.g. 1500 before and 1720 after shows +220.
            int oldpower = GameManager.GetInstance().GetFightPower();
            List<Reward> rewards = new List<Reward>();
            rewards.Add(new Reward(RewardType.Hero, randhero.id, 1));

            List<RewardProcess> show = GameManager.GetInstance().ToGetReward(rewards, true);
            // Hiding runs Show(false), which disposes the view before the reward show begins.
            Show(false);

            ShowAllRewardManager.GetInstance().BeginShow(show, false, delegate (RewardProcess process, int index)
            {
                if (process.actiontype == RewardActionType.GetNew || process.actiontype == RewardActionType.Get)
                {
                    if (process.rewarddata.type == RewardType.Hero)
                    {
                        // A new HeroSave is built from the saved entry and its step set to 1 on
                        // that new object before NewHeroPanel displays it.
                        herosave = new HeroSave( GameManager.GetInstance().savedata.GetHeroSave(process.rewarddata.id));  herosave.step = 1;
                        NewHeroPanel.GetInstance().Refresh(herosave, delegate ()
                        {
                            NewHeroPanel.GetInstance().Close();
                            ShowAllRewardManager.GetInstance().doNextShow();
                            // For an owned hero (Get) the power change appears after NewHeroPanel
                            // closes; for a new hero (GetNew) it appears at once below; nothing
                            // appears if power is unchanged.
                            if (process.actiontype == RewardActionType.Get)
                            {
                                if (oldpower != GameManager.GetInstance().GetFightPower())
                                {
                                    PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
                                }
                            }
                        });
                        if (process.actiontype == RewardActionType.GetNew)
                        {
                            if (oldpower != GameManager.GetInstance().GetFightPower())
                            {
                                PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);

                            }
                        }
                    }
                    else
                    {
                        // Any non-hero reward goes through OneItemPanel one at a time: queue
                        // cleared, item added, and on its callback the panel closes, calling
                        // doNextShow only while CheckShowOver reports more.
                        OneItemPanel.GetInstance().ClearRewardQue();
                        OneItemPanel.GetInstance().AddItem(process.rewarddata);
                        OneItemPanel.GetInstance().CheckShowFirst(delegate ()
                        {
                            if (!ShowAllRewardManager.GetInstance().CheckShowOver())
                            {
                                OneItemPanel.GetInstance().Close(delegate ()
                                {
                                    ShowAllRewardManager.GetInstance().doNextShow();
                                });
                            }
                            else
                            {
                                OneItemPanel.GetInstance().Close();
                            }
                        });
                    }
                }

            }, false);
            GameManager.GetInstance().savedata.AddBuySendHeroCount();
        }
    }


    void Refresh()
    {
        List<HeroInfo> herolist = GameManager.GetInstance().localdata.GetHeroInfoByQuality(Quality.S);
        // Walks backwards so RemoveAt does not shift entries still to be visited; owned S heroes
        // at step 5 or more are dropped, unowned ones stay.
        for (int j = herolist.Count - 1; j >= 0; j--)
        {
            HeroSave tempdata = GameManager.GetInstance().savedata.GetHeroSave(herolist[j].id);
            if(tempdata != null)
            {
                if(tempdata.step >= 5)
                {
                    herolist.RemoveAt(j); 
                }
            }
        }

        // Random.Range with ints excludes the upper bound, so every remaining index can be picked;
        // an empty list would make this herolist[0] and throw.
        randhero = herolist[Random.Range(0, herolist.Count)];
        FairyGUI.GGraph heroGraph = gcom.GetChild("hero").asGraph;

        // The skeleton child of a fresh prefab instance is scaled by 100, loops idle and is
        // wrapped into the hero graph; the instantiated root is then destroyed.
        GameObject heroPrefab = UnityEngine.Object.Instantiate(Resources.Load("hylm/hero0" + randhero.id)) as GameObject;
        SkeletonAnimation heroAni = heroPrefab.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        heroAni.transform.localScale = new Vector3(100f, 100f, 100f);
        heroAni.state.SetAnimation(0, "idle", true);

        GoWrapper go = new GoWrapper(heroAni.gameObject);
        heroGraph.SetNativeObject(go);
        UnityEngine.Object.Destroy(heroPrefab);

        DicInfo dicInfo = GameManager.GetInstance().localdata.GetDicInfoByHeroID(randhero.id);
        gcom.text = randhero.name; ;
        gcom.GetChild("des").text = dicInfo.damageType;
        gcom.GetChild("attackType").text = dicInfo.attackType;
        HeroInfo temp = GameManager.GetInstance().localdata.GetHeroInfo(randhero.id);
        // Skills 1 to 3 read skilllist[0] to [2], so the hero needs at least three skills.
        for (int j = 1; j <= 3; j++)
        {
            SkillInfo tempInfo = GameManager.GetInstance().localdata.GetSkillInfo(temp.skilllist[j - 1]);
            gcom.GetChild("skill" + j).icon = "ui://Lib/" + tempInfo.icon;
        }
    }

    public override void Show(bool b)
    {
		if (b && GameManager.GetInstance ().GetHeroCanGet (Quality.S) < 1) {
            return;
		}

        if (this.gcom == null || this.transform == null)
        {
            UIPackage.AddPackage("ui/send");
            FairyGUI.GComponent view = FairyGUI.UIPackage.CreateObject("send", "SendHeroPanel").asCom;
            GRoot.inst.AddChild(view);
            Init(view);

			gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);


        if (b)
        {

            Refresh();
            UIControlG.GetInstance().addUI(this.transform.gameObject);

			GameManager.GetInstance ().savedata.AddClickSendHeroBtnCount ();

        }
        else
        {
            UIControlG.GetInstance().closeUI(this.transform.gameObject);


            // RefershAccount then updates the account displays, which a purchase may have changed.
            FairyGUI.UIPackage.RemovePackage("ui/send");
            this.Dispose();

			UIManager.GetInstance ().RefershAccount ();
        }

    }
}
