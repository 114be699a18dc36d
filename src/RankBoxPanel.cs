/*
 * Shows a rank reward chest that the player opens by clicking. Refresh merges the rank rewards and
 * passes them to GameManager.ToGetReward, then records the highest rank. Only if that returns at
 * least one reward process does Refresh show the panel, pick a chest skin from the highest rank
 * and subscribe HandleEvent to the skeleton's events. Clicking BoxBtn plays "open", and the "over"
 * event sends the stored processes to ShowAllRewardManager or MopUpPanel before the panel closes.
 * Init runs from Show on first use and creates the chest skeleton that Refresh then configures.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Object = UnityEngine.Object;

public class RankBoxPanel : GPanelBase
{
    private SkeletonAnimation boxSkeleton;
    private List<Reward> rewardlist;
    private static RankBoxPanel _instance;
    /// <summary>
    /// Only set by Refresh when the process list is non-empty; HandleEvent checks it for null
    /// before routing rewards.
    /// </summary>
    private List<RewardProcess> rewardProcess = null;

    public RankBoxPanel()
    {
    }

    public static RankBoxPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new RankBoxPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
         
        ControlUITVG ConAPC = c.displayObject.gameObject.AddComponent<ControlUITVG>();
          
          GObject otemp;
          

        otemp = c.GetChild("BoxBtn"); otemp.onClick.Add(OpenBox);
        // BoxBtn is the single entry in the button list given to the controller, and its click is
        // bound to OpenBox above.
        List<TVBtnG> BTNList = new List<TVBtnG> { UIManager.GetInstance().AddTvBtnG(otemp)

        };
        ConAPC.isGetOldBut = false;
        ConAPC.refreshButtonsTable(BTNList, BTNList.Count, BTNList.Count, 1);

        GameObject obj = Object.Instantiate(Resources.Load("hylm/box")) as GameObject;
        boxSkeleton = obj.GetComponent<SkeletonAnimation>();
        // The skeleton is not attached to the UI here; Refresh sets its skin and wraps it into the
        // "icon" graph.
        boxSkeleton.transform.localScale = new Vector3(60, 60, 60);
    }

    void HandleEvent(AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.name)
        {
            case "open":
                AudioManager.GetInstance().PlaySound("play_magic_cast4");
                break;
            case "over":
                if(rewardProcess != null)
                {
                    // With exactly one process, that process goes to ShowAllRewardManager; with
                    // two or more, MopUpPanel receives the merged reward list and its count.
                    if (rewardProcess.Count == 1)
                    {
                        ShowAllRewardManager.GetInstance().BeginShow(rewardProcess);
                    }
                    else
                    {
                        MopUpPanel.GetInstance().Refresh(rewardlist, rewardProcess,rewardlist .Count, false,true);
                    }
                }
                // Runs whether or not rewards were routed, so the panel closes once the open
                // animation signals "over".
                Show(false);
                break;

        }
    }

    void OpenBox()
    {
        // A click while "open" is already the current track-0 animation does nothing, so the
        // animation and sound are not restarted.
        if (boxSkeleton.state.GetCurrent(0).animation.name != "open")
        {
            boxSkeleton.state.SetAnimation(0, "open", false);
            gcom.GetChild("hide").visible = false;
            AudioManager.GetInstance().PlaySound("play_magic_cast16");

        }
    }

    public void Refresh()
    {
        // All Coin entries are summed into one reward, and likewise all Diamond entries; other
        // types are kept in their original order.
        List<Reward> rewards = GameManager.GetInstance().localdata.GetRankReward();
        rewardlist = new List<Reward>();
        Reward CoinReward = new Reward(RewardType.Coin, 0, 0);
        Reward DiamondReward = new Reward(RewardType.Diamond, 0, 00);
        // Example: Coin 100, Diamond 5, Coin 50, item X gives rewardlist [Coin 150, Diamond 5, X].
        for (int i = 0; i < rewards.Count; i++)
        {
            if (rewards[i].type == RewardType.Coin)
            {
                CoinReward.count += rewards[i].count;
            }
            else if (rewards[i].type == RewardType.Diamond)
            {
                DiamondReward.count += rewards[i].count;
            }
            else
            {
                rewardlist.Add(rewards[i]);
            }
        }

        // A merged total of zero is dropped. Diamond is inserted at index 0 first and Coin goes in
        // front of it, so Coin ends up first.
        if(DiamondReward.count > 0)
        {
            rewardlist.Insert(0,DiamondReward);
        }
        if(CoinReward.count > 0)
        {
            rewardlist.Insert(0,CoinReward);
        }

        // ToGetReward and SetHighestRank run before the early return below, so both are called
        // even when the panel is never shown.
        var process = GameManager.GetInstance().ToGetReward(rewardlist,true);
        GameManager.GetInstance().savedata.SetHighestRank();

        // With no reward process the panel is not shown and nothing more is set.
        if (process.Count == 0)
        {
            return;
        }
        rewardProcess = process;
        Show(true);
        // The title is the name of the highest rank followed by a fixed suffix, wrapped in a
        // two-colour UBB colour tag.
        gcom.GetChild("title").text = "[color=#F0E0B6,#F0B63A]" +
                                      GameManager.GetInstance().localdata
                                          .GetRankInfo(GameManager.GetInstance().savedata.account.highestRank)
                                          .name + "段位奖励[/color]";
        // Example: highestRank 6 or below (including values under 1) gives skin "1", 7 to 12 gives
        // "2", and 13 or above gives "3".
        if(GameManager.GetInstance().savedata.account.highestRank <= 6)
        {
            boxSkeleton.initialSkinName = "1";
        }
        else if (GameManager.GetInstance().savedata.account.highestRank >= 7 && GameManager.GetInstance().savedata.account.highestRank <= 12)
        {
            boxSkeleton.initialSkinName = "2";
        }
        else
        {
            boxSkeleton.initialSkinName = "3";
        }
       
        // Reset applies the skin chosen above before the "idle1" loop starts.
        boxSkeleton.Reset();
        boxSkeleton.state.SetAnimation(0, "idle1", true);
        GoWrapper go = new GoWrapper(boxSkeleton.gameObject);
        gcom.GetChild("icon").asGraph.SetNativeObject(go);
        // The handler is subscribed after Reset, so it attaches to the animation state the
        // skeleton uses from now on.
        boxSkeleton.state.Event += HandleEvent;
    }

    
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // The component comes from the "arena" package and is built on first show or after
            // disposal.
            GComponent go = UIPackage.CreateObject("arena", "RankBoxPanel").asCom;
            GRoot.inst.AddChild(go);
            Init(go);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(this.transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(this.transform.gameObject);
            // Hiding disposes the panel, so the next Show(true) builds a new component and runs
            // Init again.
            this.Dispose();
        }
    }
}
