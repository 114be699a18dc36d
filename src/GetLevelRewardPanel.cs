/*
 * Runs a treasure-box reward popup for a chapter. Refresh rejects a box already claimed, shows the
 * panel and sets the box's Spine skin, idle loop and reward. When the gcom or transform is
 * missing, Show builds them through Init. Clicking the box plays "open". Its Spine "over" event
 * hides the panel and calls Ok, which records the claim, grants and displays the reward and
 * refreshes the level detail panel.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class GetLevelRewardPanel : GPanelBase
{


	Spine.Unity.SkeletonAnimation boxSkeleton;
	
	ChapterSave chaptersave;
	//记录一下打开的是哪一个宝箱
	int BoxIndex;

	//箱子发奖
	Reward reward;
	GObject surebtn;
    GObject rewardobj;
    GObject desText;
    GObject iconGraph;
	#region 面板结构初始化
	
	static GetLevelRewardPanel _instance;
	
	public GetLevelRewardPanel()
	{
		
	}
	
	public static GetLevelRewardPanel GetInstance()
	{
		if(_instance == null)
		{
			_instance = new GetLevelRewardPanel();
		}
		
		return _instance;
	}
	
	public override void Init (GComponent c)
	{
		base.Init (c);

		var ControlUI = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        GObject surebtn = c.GetChild("BoxBtn");
        surebtn.onClick.Add(OpenBox);

        iconGraph = gcom.GetChild("icon");

        //箱子的动画
        GameObject nobj = UnityEngine.Object.Instantiate(Resources.Load("hylm/box")) as GameObject;
        // The box skeleton is created here. Refresh later puts it into the "icon" graph through a
        // GoWrapper.
        boxSkeleton = nobj.GetComponent<SkeletonAnimation>();

        //箱子缩放
        boxSkeleton.transform.localScale = new Vector3(60,60,60);
        rewardobj = gcom.GetChild("reward");

        List<TVBtnG> btnlist = new List<TVBtnG>();
		btnlist.Add(UIManager.GetInstance().AddTvBtnG(surebtn));
		ControlUI.isGetOldBut = false;
		ControlUI.refreshButtonsTable(btnlist,btnlist.Count);
	}
	#endregion



    //骨骼动画事件
    void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.name)
        {
            case "open":
                AudioManager.GetInstance().PlaySound("play_magic_cast4");
                break;
            case "over":
                this.Show(false);
                Ok();
                break;
        }
    }

    void OpenBox()
    {
        // Track 0 must already be playing something (Refresh sets "idle1"). Clicks while "open" is
        // playing are ignored, so the animation does not restart.
        if (boxSkeleton != null && boxSkeleton.state.GetCurrent(0) != null && boxSkeleton.state.GetCurrent(0).animation.name != "open")
        {
            AudioManager.GetInstance().PlaySound("play_magic_cast16");
            boxSkeleton.state.SetAnimation(0, "open", false);
            gcom.GetChild("hide").visible = false;
        }
    }


    void Ok()
    {
        
        // A stored stat above the index means the box is already claimed. For example, stat 3 and
        // index 2 returns without granting anything.
        if (chaptersave.crewardstat.BoxRewardStat > BoxIndex)
        {
            Debug.Log("无法领取 记录："+ chaptersave.crewardstat.BoxRewardStat + " BoxIndex:" + BoxIndex); 
            return;
        }
            // The claim is saved before the reward is granted.
            GameManager.GetInstance().savedata.SetChapterBoxStat(chaptersave.id, BoxIndex);
        

        List<Reward> callreward = new List<Reward>();
		callreward.Add(reward);

		//发放奖励在这一句话中进行
		List<RewardProcess> processlist = GameManager.GetInstance().ToGetReward(callreward,true);

        ShowAllRewardManager.GetInstance().BeginShow(processlist, false);


        LevelDetailPanel.GetInstance().RefreshBoxHave();
    }

    public void Refresh(int _BoxIndex, ChapterSave _chaptersave)
    {
        if (_chaptersave.crewardstat.BoxRewardStat > _BoxIndex)
        {
            Debug.Log("无法领取 记录：" + _chaptersave.crewardstat.BoxRewardStat + " _BoxIndex:" + _BoxIndex); return;
        }
        // Show comes before the skin setup because Show may run Init, which creates boxSkeleton.
        this.Show(true);
        BoxIndex = _BoxIndex;
        //箱子动画的外观
        boxSkeleton.initialSkinName = BoxIndex.ToString();
        //外观只有在下面的语句执行后才能看到
        boxSkeleton.Reset();
        boxSkeleton.state.SetAnimation(0, "idle1", true);

        GoWrapper gw = new GoWrapper(boxSkeleton.gameObject);
        iconGraph.asGraph.SetNativeObject(gw);
        boxSkeleton.state.Event += HandleEvent;


        chaptersave = _chaptersave;
        ChapterInfo info = chaptersave.GetInfo();

        // BoxIndex is 1-based. The controller page comes from the star requirement in groups of
        // four: needStar 1–4 gives page 0, and 9 gives (9-1)/4 = 2.
        SetControllerState("c1", ((ChapterRewadBox.needStar[BoxIndex - 1] - 1) / 4));
        // Only the first reward in this box's list is granted.
        reward = info.rewardlist[BoxIndex - 1][0];
    }
	public override void Show (bool b)
	{
        if (gcom == null || transform == null)
        {
            var UIclone = UIPackage.CreateObject("chooselevel", "LevelBoxPanel").asCom;
            GRoot.inst.AddChild(UIclone);
            Init(UIclone);
            gcom.fairyBatching = true;//加快渲染
            gcom.MakeFullScreen();
        }
        base.Show(b);
		if(b)
		{
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
		else
		{
            UIControlG.GetInstance().closeUI(transform.gameObject);
            // Hiding also disposes the panel after it is removed from UIControlG.
            Dispose();
		}
	}
}
