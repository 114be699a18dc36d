/*
 * Shows a reward chest as a Spine animation inside a full-screen panel. Refresh stores the reward
 * data and shows the panel, and a click on BoxBtn plays the chest's open animation. When that
 * animation raises its "over" event, the stored rewards are handed to a display panel and this one
 * closes. Show builds and initializes the UI on first use, and Show(false) closes and disposes it.
 */
using Spine;
using System.Collections.Generic;
using FairyGUI;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 战斗宝箱
/// </summary>
public class BattleBoxPanel : GPanelBase
{
    private SkeletonAnimation boxSkeleton;
    /// <summary>
    /// Single shared instance, created on the first GetInstance call.
    /// </summary>
    private static BattleBoxPanel _instance;
    /// <summary>
    /// Set by Refresh and read when the "over" event fires; its count decides which panel shows the
    /// rewards.
    /// </summary>
    private List<RewardProcess> rewardProcess;
    private List<Reward> rewardlist;

    public static BattleBoxPanel GetInstance() 
	{
        if (_instance == null)
        {
            _instance = new BattleBoxPanel();
        }

        return _instance;
    }

    public override void Init( GComponent c ) 
	{
        base.Init(c);

        var tvg = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        var boxBtn = c.GetChild("BoxBtn");
        boxBtn.onClick.Add(OpenBox);
        var boxBtnG = new List<TVBtnG>();
        boxBtnG.Add(UIManager.GetInstance().AddTvBtnG(boxBtn));
        tvg.isGetOldBut = false;
        tvg.refreshButtonsTable(boxBtnG, boxBtnG.Count, boxBtnG.Count, 1, 0, 0);

        var icon = gcom.GetChild("icon");

        var go = UnityEngine.Object.Instantiate(Resources.Load("hylm/box")) as GameObject;
        boxSkeleton = go.GetComponent<SkeletonAnimation>();
        boxSkeleton.transform.localScale = new Vector3(60, 60, 60);
        // The skin name is set before Reset so the rebuilt skeleton uses skin "1". Then idle1
        // loops on track 0 until the box is opened.
        boxSkeleton.initialSkinName = "1";
        boxSkeleton.Reset();
        boxSkeleton.state.SetAnimation(0, "idle1", true);
        var goWrapper = new GoWrapper(boxSkeleton.gameObject);
        icon.asGraph.SetNativeObject(goWrapper);

        // The handler is attached after Reset, which rebuilds the animation state, so it is bound
        // to the state that later plays "open".
        boxSkeleton.state.Event += HandleEvent;
    }

    void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.name)
        {
            case "open":
                AudioManager.GetInstance().PlaySound("play_magic_cast4");
                break;
            // A single reward process goes to ShowAllRewardManager, which shows rewards in
            // sequence. Two or more go to MopUpPanel together with the full reward list. The panel
            // hides in either case.
            case "over":
                if (rewardProcess != null && rewardProcess != null)
                {
                    if (rewardProcess.Count == 1)
                    {
                        ShowAllRewardManager.GetInstance().BeginShow(rewardProcess);
                    }
                    else
                    {
                        MopUpPanel.GetInstance().Refresh(rewardlist, rewardProcess, rewardlist.Count);
                    }
                }

                Show(false);
                break;
        }
    }

    private void OpenBox()
    {
        // After Init, track 0 plays idle1 or open, so a second click during or after opening does
        // not restart the animation.
        if (boxSkeleton.state.GetCurrent(0).Animation.name != "open")
        {
            boxSkeleton.state.SetAnimation(0, "open", false);
            gcom.GetChild("hide").visible = false;
            AudioManager.GetInstance().PlaySound("play_magic_cast16");
        }
    }

    public void Refresh(List<RewardProcess> prolist, List<Reward> rewardlist)
    {
        // An empty list leaves the stored rewards unchanged and the panel hidden.
        if (prolist.Count > 0)
        {
            rewardProcess = prolist;
            this.rewardlist = rewardlist;
            Show(prolist.Count > 0);
        }
    }

	#region show

	public override void Show ( bool b )
	{
		// Creates the component lazily on the first Show call.
		if ( gcom == null || transform == null )
		{
            var com = UIPackage.CreateObject("battlewin", "BattleBoxPanel").asCom;
			GRoot.inst.AddChild (com);
			Init (com);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen ();
		}

		base.Show (b);

		if (b == true)
		{
			UIControlG.GetInstance ().addUI (this.transform.gameObject);
		} else {
			UIControlG.GetInstance ().closeUI (this.transform.gameObject);
			this.Dispose ();
		}
	}

	#endregion
}
