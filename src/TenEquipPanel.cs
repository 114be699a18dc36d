/*
 * Shows a reward batch of up to ten slots behind an animated Spine box. Refresh stores the rewards
 * and calls Show(true), which builds the component and slots on first use. It then fills the slots
 * and starts the box's "open" animation. The Spine "open" event plays the "openAct" transition,
 * and its completion hands the reward processes to ShowAllRewardManager. That manager's
 * over-callback, showover, enables closing. Show(false) unregisters the UI, removes the package
 * and disposes the panel, so each later Show(true) rebuilds everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;


public class TenEquipPanel : GPanelBase
{

    private ControlUITVG control;
    private List<RewardItem> rewardItemlist=new List<RewardItem>();
    private List<Reward> rewarddata=new List<Reward>();
    private SkeletonAnimation boxSkeleton;
    private GObject iconGraph;
    private List<RewardProcess> rewardprocesslist;
    private MonoComponent mono;
    /// <summary>
    /// Ensures the "open" event starts openAct only once per Show(true).
    /// </summary>
    private bool aniStart = false;
    static TenEquipPanel _instance;

    /// <summary>
    /// Set only by showover; until then Close does nothing.
    /// </summary>
    public bool isshowover=false;



    public TenEquipPanel() : base()
    {
      
    }

 
    public static TenEquipPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TenEquipPanel();
        }
        return _instance;
    }

    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        FairyGUI.GObject  btn = c.GetChild("CloseBtn");
        btn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(btn);
        // Hidden until showover makes the back button visible.
        btn.visible = false;
        rewardItemlist.Clear();
        for (int i = 0; i < 10; i++)
        {
            
            // Children are named item1 to item10; each slot stays hidden until ShowReward fills
            // it.
            FairyGUI.GObject icon = c.GetChild("item" + (i+1));
            RewardItem reward = new RewardItem();
            reward.Init(icon.asCom);
            rewardItemlist.Add(reward);
            reward.gcom.visible = false;
           
        }
        List<TVBtnG> tablelist = new List<TVBtnG>();
        tablelist.Add(control.backBtn);
        control.refreshButtonsTable(tablelist, tablelist.Count);

        iconGraph = gcom.GetChild("icon");
        // The box prefab is loaded from Resources, scaled by 60, given skin "3" and looped on
        // "idle1". It is then hosted inside the "icon" graph through a GoWrapper.
        GameObject go = GameObject.Instantiate(Resources.Load("hylm/box")) as GameObject;
        boxSkeleton = go.GetComponent<SkeletonAnimation>();
        boxSkeleton.transform.localScale = new Vector3(60, 60, 60);
        boxSkeleton.initialSkinName = "3";
        boxSkeleton.Reset();
        boxSkeleton.state.SetAnimation(0, "idle1", true);
        GoWrapper wrapper = new GoWrapper(boxSkeleton.gameObject);
        iconGraph.asGraph.SetNativeObject(wrapper);
        boxSkeleton.state.Event += HandleEvent;
       
        // Provides a component to run the ShowBg coroutine on.
        mono = gcom.displayObject.gameObject.AddComponent<MonoComponent>();
    }
    public override void Close()
    {
        if (!isshowover)
        {
            return;
        }
        base.Close();


    }
    void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.name == "open")
        {
            // The gcom check skips the event once the panel has been disposed.
            if (gcom!=null && aniStart==false)
            {
                AudioManager.GetInstance().PlaySound("play_magic_cast4");
                aniStart = true;
                gcom.GetTransition("openAct").Play(Complete  );
                mono.StartCoroutine(ShowBg());
            }
        }
        else if (e.Data.name == "over")
        {
            // After the box plays out, its object is destroyed and the graph is hidden.
            UnityEngine.GameObject.Destroy(boxSkeleton.gameObject);
            iconGraph.visible = false;
        }
    }
   
   
    private void showover()
    {
        isshowover = true;
        control.backBtn.gobj.visible = true;
    }
    private IEnumerator ShowBg()
    {
        yield return new WaitForSeconds(0.6f);
        SetControllerState("c2",1);
    }
    public void Refresh(List<Reward> rewardlist,List<RewardProcess> prolist=null)
    {
        isshowover = false;
        rewarddata = rewardlist;
        if (prolist == null)
        {
            // Without an explicit list, processes are derived from the rewards through
            // ToGetReward.
            prolist = GameManager.GetInstance().ToGetReward(rewardlist, true);
        }
        rewardprocesslist = prolist;
        // Must run before ShowReward, since it may be what creates gcom and the slots.
        Show(true);
        ShowReward();
        // Playing "open" without looping is what later raises the "open" and "over" events.
        if (boxSkeleton.state.GetCurrent(0).Animation.name != "open")
        {
            AudioManager.GetInstance().PlaySound("play_magic_cast16");
            boxSkeleton.state.SetAnimation(0, "open", false);
        }
  
    }
    private void ShowOne(RewardProcess pro,int index)
    {
        // The arguments are unused; this only advances the manager.
        ShowAllRewardManager.GetInstance().doNextShow();
      
    }
    private void ShowReward()
    {
        for (int i = 0; i < rewarddata.Count; i++)
        {
            // Rewards past the tenth are skipped; for example, 12 rewards show in 10 slots.
            if (i < rewardItemlist.Count)
            {
                rewardItemlist[i].gcom.visible=true;
                rewardItemlist[i].Refresh(rewarddata[i], 1, true);
                if (rewarddata[i].type == RewardType.Equip)
                {
                    rewardItemlist[i].SetControllerState("c4", 1);
                }
            }
        }
    }
    private void Complete()
    {
        // The callback is registered before BeginShow so that the manager can report completion.
        ShowAllRewardManager.GetInstance().SetOverCallBack(showover);
        ShowAllRewardManager.GetInstance().BeginShow(rewardprocesslist, false);
        ShowAllRewardManager.GetInstance().needRemovePackage = false;
        SetControllerState("c1",1);
    }
 

    public override void Show(bool b)
    {
        if (gcom == null || transform==null)
        {
            FairyGUI.UIPackage.AddPackage("ui/rewardget");
            FairyGUI.GComponent obj = FairyGUI.UIPackage.CreateObject("rewardget", "TenEquipPanel").asCom;
            FairyGUI.GRoot.inst.AddChild(obj);
            Init(obj);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            // Resetting the flag lets the next "open" event trigger the transition again.
            aniStart = false;
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            if (FairyGUI.UIPackage.GetByName("rewardget") != null)
            {
                FairyGUI.UIPackage.RemovePackage("ui/rewardget");
            }
            // Disposing here means the next Show(true) rebuilds the component, slots and box.
            this.Dispose();
        }
    }

}
