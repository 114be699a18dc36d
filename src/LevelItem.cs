/*
 * Drives one level button in a chapter's level list. Refresh(LevelInfo, LevelSave) stores the
 * data, redraws the number, name, stars and lock state, and sets the icon to the strongest monster
 * across the level's rounds. Init must run first, since it creates tvbtnG and finds nameText.
 * onBattle and onMopUp check unlock, the daily challenge count and power, then spend power and
 * record challenges through savedata. After that they start the battle or collect mop-up rewards,
 * optionally through a caller-supplied act that receives the power cost and a continuation. When
 * power is short, both offer a power purchase through the pay SDK.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

// 菜单关卡Item
public class LevelItem : GPanelBase
{
    public LevelInfo levelinfo;

    public LevelSave levelsave;

    public TVBtnG tvbtnG;

    public int Index;

    /// <summary>
    /// Set by Refresh to the monster entry with the highest fight power; its id picks the item
    /// icon.
    /// </summary>
    public MonsterIdLv BestMonsterIdLv;

    public Action onclick;

    /// <summary>
    /// Written only by the private Refresh; onBattle and onMopUp read it before doing anything.
    /// </summary>
    public bool isUnLock;

    private GObject nameText;

    public override void Init(GComponent c)
    {
        base.Init(c);

        // tvbtnG handles focus selection; when this item is chosen, OnChoose tells
        // LevelDetailPanel which Index it is.
        tvbtnG = UIManager.GetInstance().AddTvBtnG(gcom);
        gcom.onClick.Add(OnClick);
        tvbtnG.tvonchoose = OnChoose;

        nameText = gcom.GetChild("name");
    }

    /**
    * @description 刷新
    * @param LevelInfo _levelinfo 关卡信息
    * @param LevelSave _levelsave 关卡存档信息
    */
    public void Refresh(LevelInfo _levelinfo, LevelSave _levelsave)
    {
        levelinfo = _levelinfo;
        levelsave = _levelsave;
        // Redraws text and lock state first; the icon search below needs levelinfo to be already
        // stored.
        Refresh();
        //找最高战力英雄头像

        int maxpower = 0;
        for (var i = 0; i < levelinfo.roundlist.Count; i++)
        {
            // Round ids of 0 or less count as empty and are skipped, and so are monster ids of 0
            // or less.
            if (levelinfo.roundlist[i] > 0)
            {
                MonsterTeamInfo monsterTeamInfo =
                    GameManager.GetInstance().localdata.GetMonsterTeam(levelinfo.roundlist[i]);

                for (var j = 0; j < monsterTeamInfo.monsterIdLvList.Count; j++)
                {
                    if (monsterTeamInfo.monsterIdLvList[j].id > 0)
                    {
                        MonsterInfo monsterInfo =
                            GameManager.GetInstance().localdata.GetMonsterInfo(monsterTeamInfo.monsterIdLvList[j].id);
                        Attribute attribute =
                            GameManager.GetInstance().GetMonsterAttribute(monsterInfo,
                                monsterTeamInfo.monsterIdLvList[j].id, monsterTeamInfo.monsterIdLvList[j].step);
                        // The null check accepts the first valid monster even at 0 power. After
                        // that only a strictly higher power replaces it, so powers 120, 300, 300
                        // keep the first 300 entry.
                        if (BestMonsterIdLv == null || attribute.fightpower > maxpower)
                        {
                            maxpower = attribute.fightpower;
                            BestMonsterIdLv = monsterTeamInfo.monsterIdLvList[j];
                        }
                    }
                }
            }
        }

        if (BestMonsterIdLv != null)
        {
            MonsterInfo monsterInfo =
                GameManager.GetInstance().localdata.GetMonsterInfo(BestMonsterIdLv.id);
            gcom.icon = "ui://Lib/" + monsterInfo.icon;
        }
    }

    /**
    * @description 刷新
    */
    private void Refresh()
    {
        // Returns early until both the level info and the save are set; this method is also called
        // again after a mop-up.
        if (levelinfo == null || levelsave == null)
        {
            return;
        }
        gcom.text = "[color=#FFFAAD,#E86300]" + Index + "[/color]";
        nameText.text = levelinfo.name;

        // The c1 page equals the star count; for example, 2 stars selects page 2.
        SetControllerState("c1", levelsave.star);

        // Level 1 is always open. Any other level opens when its id is at most NewLevelID, so
        // NewLevelID 5 unlocks ids 1 to 5.
        if (levelinfo.id == 1 || levelinfo.id <= GameManager.GetInstance().savedata.NewLevelID)
        {
            tvbtnG.canchoose = true;
            isUnLock = true;
            SetControllerState("c2", 1);
        }
        else
        {
            tvbtnG.canchoose = false;
            isUnLock = false;
            SetControllerState("c2", 0);
        }
    }

    public void OnChoose()
    {
        LevelDetailPanel.GetInstance().chooseItem(Index, true);
    }

    /**
    * @description 战斗
    */
    public void onBattle(Action<int, Action> act = null)
    {
        if (!isUnLock)
        {
            NoticePanel.GetInstance().Refresh("关卡未解锁，必须先通关上一关卡！", false, null);
            return;
        }

        Debug.Log("正常战斗~");
        if (levelsave != null)
        {
            // The daily limit applies only once the level has at least one star, so a level never
            // cleared can be retried while power lasts.
            if (levelsave.star > 0 && levelsave.challengeTimes >= GameManager.GetInstance().MaxLevelChallengeTimes)
            {
                NoticePanel.GetInstance().Refresh("本关今日挑战次数已用完！", false, null);
                return;
            }
        }

        // For example, with powerOnce 6 and power 5 the code goes to the purchase offer below.
        if (GameManager.GetInstance().savedata.account.power >= GameManager.GetInstance().powerOnce)
        {
            // In online mode a lost connection stops here, before any power is spent.
            if (GameManager.GetInstance().gamenettype == GameNetType.INTERNET)
            {
                if (NetManager.IsDisconnected())
                {
                    NetManager.TimeOut();
                    return;
                }
            }
            // Power and the challenge count are charged before the battle starts; refreshDetails
            // then shows the new totals.
            GameManager.GetInstance().savedata.UsePower(GameManager.GetInstance().powerOnce);
            GameManager.GetInstance().savedata.AddLevelChallengeTimes(levelinfo.id, 1);
            //刷新关卡界面
            LevelDetailPanel.GetInstance().refreshDetails();

            // act lets the caller run something first, given the power spent; the continuation
            // hides both panels and starts the battle. Without act that happens at once.
            if (act != null)
            {
                act(GameManager.GetInstance().powerOnce, () =>
                {
                    LevelDetailPanel.GetInstance().Show(false);

                    ChooseLevelPanel.GetInstance().CloseImmediately();
                    BattleManager.GetInstance().StartBattle(levelinfo);
                });
            }
            else
            {
                LevelDetailPanel.GetInstance().Show(false);
                ChooseLevelPanel.GetInstance().CloseImmediately();
                BattleManager.GetInstance().StartBattle(levelinfo);
            }
        }
        else
        {
            // The offer uses pay prop 7 worth 150 power by default; the two named channels use
            // prop 10 worth 60 instead.
            int goodCount=150;
            PayProp pprop = GSDKpay.GetInstance().getProp(7);

            if (GSDK.Instance.GSDKChannelName=="HbeGameTV" ||
                GSDK.Instance.GSDKChannelName=="SceGameTV" )
            {
                pprop = GSDKpay.GetInstance().getProp(10);
                goodCount = 60;
            }
            NoticePanel.GetInstance().Refresh(string.Format("体力不足\n是否花费{0}{1}购买\n" +
                "<img src='ui://Lib/UI_ZJM_tl' width='40' height='40'/>x{2}"
                ,pprop.ExchangePrice,pprop.ExchangeName,goodCount), true, () =>
            {
    
                GSDKpay.GetInstance().CallPay(pprop.id, delegate (PayInfo payinfo, PayResultInfo payresult) {
                });
            });
            return;
        }
    }

    /**
    * @description 扫荡
    */
    public void onMopUp(Action<int, Action> act = null)
    {
        if (!isUnLock)
        {
            NoticePanel.GetInstance().Refresh("关卡未解锁，必须先通关上一关卡！", false, null);
            return;
        }

        // account.action is parsed as JSON, and its "pay" value is read as a count. Mop-up needs
        // that count above zero or at least one free mop-up left.
        JsonData json = JsonMapper.ToObject(GameManager.GetInstance().savedata.account.action);
        int numbuy = int.Parse(json["pay"].ToString());

        if (numbuy <= 0 && GameManager.GetInstance().savedata.account.freemopupcount <= 0)
        {
            NoticePanel.GetInstance().Refresh("充值任意金额开启扫荡功能！", true, () =>
            {
                ShopPanel.GetInstance().Show(true);
            });
            return;
        }
        // A three-star clear and at least one remaining challenge are both required.
        if (levelsave.star < 3)
        {
            NoticePanel.GetInstance().Refresh("未达成三星,无法扫荡！", false, null);
            return;
        }
        if (levelsave.challengeTimes >= GameManager.GetInstance().MaxLevelChallengeTimes)
        {
            NoticePanel.GetInstance().Refresh("今日关卡挑战次数用完！", false, null);
            return;
        }
        
        // A mop-up runs up to 5 times, capped by the challenges left. With a maximum of 10 and 7
        // used, usenum is 3 and the cost is 3 × powerOnce.
        int usenum = 5;
        if (usenum > GameManager.GetInstance().MaxLevelChallengeTimes - levelsave.challengeTimes)
        {
            usenum = GameManager.GetInstance().MaxLevelChallengeTimes - levelsave.challengeTimes;
        }

        if (GameManager.GetInstance().savedata.account.power >= usenum * GameManager.GetInstance().powerOnce)
        {
            GameManager.GetInstance().savedata.UsePower(usenum * GameManager.GetInstance().powerOnce);
            // A free mop-up is consumed only when the "pay" count is zero or less; isuserfree lets
            // MopUpPanel report it on close.
            bool isuserfree = false;
            if (numbuy <= 0 && GameManager.GetInstance().savedata.account.freemopupcount > 0)
            {
                GameManager.GetInstance().savedata.SetFreeMopUpCount(GameManager.GetInstance().savedata.account.freemopupcount - 1);
                isuserfree = true;
            }

            Action<List<List<Reward>>> todo = (allreward) =>
            {
                List<Reward> rewardlist = new List<Reward>();
								
                Reward coinReward=new Reward(RewardType.Coin,0,0);
                Reward diamondReward=new Reward(RewardType.Diamond,0,0);
                for(var i=0;i<allreward.Count;i++)
                {
                    for(var j=0;j<allreward[i].Count;j++)
                    {
                        Reward rd=allreward[i][j];
                        if(rd.type==RewardType.Coin)
                        {
                            coinReward.count+=rd.count;
                        }
                        else if(rd.type==RewardType.Diamond)
                        {
                            diamondReward.count+=rd.count;
                        }
                        else
                        {
                            rewardlist.Add(rd);
                        }
                    }
                }

                if(diamondReward.count>0)
                {
                    rewardlist.Insert(0,diamondReward);
                }

                if(coinReward.count>0)
                {
                    rewardlist.Insert(0,coinReward);
                }

                // MopUpPanel has 10 slots, so random non-coin, non-diamond entries are removed
                // until 10 remain; 13 entries lose 3 random item rewards.
                if(rewardlist.Count>10)
                {
                    while(rewardlist.Count>10)
                    {
                        int index=UnityEngine.Random.Range(0,rewardlist.Count);

                        if(rewardlist[index].type!=RewardType.Coin && rewardlist[index].type!=RewardType.Diamond)
                        {
                            rewardlist.RemoveAt(index);
                        }
                    }
                }
								
                // The trimmed list goes to ToGetReward, and its result is handed to MopUpPanel for
                // the reveal animation.
                var prolist = GameManager.GetInstance().ToGetReward(rewardlist, true);
                Refresh();
                LevelDetailPanel.GetInstance().refreshDetails();
						
                MopUpPanel.GetInstance().Refresh(rewardlist, prolist, usenum, isuserfree);
            };

            var allrewards = GameManager.GetInstance().savedata.mopUpLevel(levelinfo.id, usenum);

            LevelDetailPanel.GetInstance().refreshDetails();

            if (act != null)
            {
                act(usenum * GameManager.GetInstance().powerOnce, () =>
                {
                    todo(allrewards);
                });
            }
            else
            {
                todo(allrewards);
            }
            
        }
        else
        {
            int goodCount=150;
            PayProp pprop = GSDKpay.GetInstance().getProp(7);

			if (GSDK.Instance.GSDKChannelName=="HbeGameTV" ||
                GSDK.Instance.GSDKChannelName=="SceGameTV" )
			{
				pprop = GSDKpay.GetInstance().getProp(10);
                goodCount=60;
			}
            NoticePanel.GetInstance().Refresh(string.Format("体力不足\n是否花费{0}{1}购买\n" +
                "<img src='ui://Lib/UI_ZJM_tl' width='40' height='40'/>x{2}"
                ,pprop.ExchangePrice,pprop.ExchangeName,goodCount), true, () =>
                {
                    GSDKpay.GetInstance().CallPay(pprop.id, delegate (PayInfo payinfo, PayResultInfo payresult) {
                    });
            });
            return;
        }
    }

    /// <summary>
    /// Forwards the click to onclick, which the owner sets; when onclick is null, the click only
    /// logs.
    /// </summary>
    private void OnClick()
    {
        Debug.Log("点击关卡 ~" + nameText.text);
        if (onclick != null)
        {
            onclick();
        }
    }
}
