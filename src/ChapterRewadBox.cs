/*
 * Shows one chapter star-reward box. Init builds a Spine box animation and puts it into the "icon"
 * graph. Refresh, which needs Init to have run first, writes the reward text, adds up the
 * chapter's stars and picks an opened, claimable or locked state.
 */
using System;
using FairyGUI;
using LitJson;
using UnityEngine;
using UnityEngine.UI;


public class ChapterRewadBox : GPanelBase
{
    private SkeletonAnimation boxSkeleton;

    public int Index;

    public Reward reward;

    public ChapterSave chaptersave;

    public bool needGet;

    private GTextField rewardobj;

    public override void Init(GComponent c)
    {
        base.Init(c);

        rewardobj = gcom.GetChild("reward").asTextField;

        transform.gameObject.name = "Box" + Index;

        var iconobj=gcom.GetChild("icon");
        //加载动画
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load("hylm/box")) as GameObject;
        boxSkeleton = go.GetComponent<SkeletonAnimation>();
        boxSkeleton.transform.localScale = new Vector3(19f,19f,19f);
        // The skin is chosen by Index, so each box's look follows its position, and Reset rebuilds
        // the skeleton so that skin takes effect.
        boxSkeleton.initialSkinName = Index.ToString();
        boxSkeleton.Reset();
        boxSkeleton.state.SetAnimation(0, "idle2", true);

        GoWrapper wrapper = new GoWrapper(boxSkeleton.gameObject);
        iconobj.asGraph.SetNativeObject(wrapper);
    }

    public void Refresh(Reward _reward,ChapterSave _chaptersave)
    {
        reward = _reward;
        chaptersave = _chaptersave;

        if (reward.type == RewardType.Coin)
        {
            rewardobj.text = "<img src='ui://Lib/UI_ZJM_jb' width='25' height='25'/>X"+reward.count;
        }
        else if (reward.type == RewardType.Diamond)
        {
            rewardobj.text = "<img src='ui://Lib/UI_ZJM_zs' width='25' height='25'/>X"+reward.count;
        }

        // Adds up the stars of every level in the chapter. For example, stars 3, 3 and 2 give 8,
        // which meets needStar[1] (8) for box 2.
        int chapterprogress = 0;
        for (int i = 0; i < chaptersave.levelsavelist.Count; i++)
        {
            chapterprogress += chaptersave.levelsavelist[i].star;
        }

        needGet = false;

        // BoxRewardStat works as a count of claimed boxes: with a value of 2, boxes 1 and 2 show
        // open with c1 = 1.
        if (chaptersave.crewardstat.BoxRewardStat >= Index)
        {
            boxSkeleton.state.SetAnimation(0, "open2", true);
            SetControllerState("c1", 1);
        }
        else
        {
            // Index 1 maps to needStar[0] = 4. needGet only marks the box as claimable and does
            // not grant anything.
            if (chapterprogress >= needStar[Index - 1])
            {
                needGet = true;
            }
            boxSkeleton.state.SetAnimation(0, "idle2", true);
            SetControllerState("c1", 0);
        }
    }

    /// <summary>
    /// Star totals needed to claim boxes 1, 2 and 3.
    /// </summary>
    public static int[] needStar = new int[] { 4, 8, 12 };
}
