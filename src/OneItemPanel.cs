/*
 * Shows queued rewards one at a time in a popup built from the rewardget package. Callers clear
 * and fill the queue with ClearRewardQue and AddItem, then call CheckShowFirst, which opens the
 * panel, takes the next reward and fills in its text, quality page and item view through refresh.
 * The close button runs the stored close callback if one was given; otherwise it hides the panel.
 * Hiding unloads the package and disposes the panel, so the next Show rebuilds it from scratch,
 * and Close also drops the callback so it does not carry over into the next use.
 */
using UnityEngine;
using System.Collections;
using FairyGUI;
using System.Collections.Generic;
using System;

public class OneItemPanel : GPanelBase
{
    private static OneItemPanel _instance;
    /// <summary>
    /// Rewards waiting to be shown, in arrival order; each CheckShowFirst call takes one from the
    /// front.
    /// </summary>
    private Queue<Reward> rewardQue = new Queue<Reward>();
    private ControlUITVG control;
    private RewardItem rewardItem;
    /// <summary>
    /// CheckShowFirst sets this only when it is passed a non-null callback, so an older callback
    /// stays in force until Close clears it.
    /// </summary>
    private Action OnCloseAction;
    public OneItemPanel()
    {
    }

    public static OneItemPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new OneItemPanel();
        }
        return _instance;
    }



    override public void Init(GComponent c)
    {
        base.Init(c);

        this.control = c.displayObject.gameObject.AddComponent <ControlUITVG>() ;



        GObject backBtn = c.GetChild("item").asCom.GetChild("CloseBtn");
        backBtn.onClick.Add(this.onbackBtn);
        this.control.backBtn=UIManager.GetInstance().AddTvBtnG(backBtn);

        rewardItem = new RewardItem();
        rewardItem.Init(gcom.GetChild("item").asCom.GetChild("item").asCom);

        List<TVBtnG> btns = new List<TVBtnG>();
        btns.Add(control.backBtn);



        this.control.refreshButtonsTable(btns, btns.Count, 1, 1, 0, 0);


    }
    /// <summary>
    /// When a callback is set, the callback alone decides what happens, so it must close or advance
    /// the panel itself.
    /// </summary>
    public void onbackBtn()
    {
        if (OnCloseAction != null)
        {
            OnCloseAction();
        }
        else
        {
            Show(false);
        }
        
    }
    /// <summary>
    /// Clearing the callback after hiding means a later CheckShowFirst without a callback falls
    /// back to plain hiding.
    /// </summary>
    public override void Close()
    {
        Show(false);
        OnCloseAction = null;
    }
    public void ClearRewardQue()
    {
        rewardQue.Clear();
    }
    public void AddItem(Reward reward)
    {
        rewardQue.Enqueue(reward);
    }
    void CloseAct()
    {
        gcom.GetTransition("open").Play(openComplete);

        gcom.GetChild("item").asCom.GetController("c1").selectedIndex = 0;

        Reward reward = rewardQue.Dequeue();
        refresh(reward);
        gcom.GetChild("item").text = reward.GetDescribe();
    }


    /// <summary>
    /// Returns false and shows nothing when the queue is empty. Show(true) comes before any child
    /// lookup because it builds gcom on first use.
    /// </summary>
    public bool CheckShowFirst(Action _OnCloseAction=null)
    {
        if (_OnCloseAction != null)
        {
            OnCloseAction = _OnCloseAction;
        }
        if (rewardQue.Count>0)
        {
            Show(true);
            Reward reward = rewardQue.Dequeue();
            gcom.GetChild("item").text = reward.GetDescribe();
            refresh(reward);
            // For an equipment reward whose saved step is exactly 1, this switches c3 to page 1
            // and writes the level-1 bonus as "description: value".
            if(reward.type == RewardType.Equip && GameManager.GetInstance().savedata.GetEquipSave(reward.id).step==1)
            {
                gcom.GetChild("item").asCom.GetController("c3").selectedIndex = 1;
               EquipAddition add= GameManager.GetInstance().GetEquipAddition(GameManager.GetInstance().localdata.GetEquipInfo(reward.id), 1);

                gcom.GetChild("item").asCom.GetChild ("equipText").text = add.info.des+": "+add.value;


            }
            return true;
        } else
        {
            return false;
        }
    }

    /// <summary>
    /// A null reward is ignored. c2 is set only for equip and equip piece rewards of quality S, A
    /// or B (pages 1, 2 and 3). Any other quality keeps whatever page the previous reward left.
    /// </summary>
    void refresh(Reward reward)
    {
        if (reward != null)
        {
            if(reward.type== RewardType.Equip || reward.type == RewardType.EquipPiece)
            {
                EquipInfo equip=GameManager.GetInstance().localdata.GetEquipInfo(reward.id);
                switch (equip.quality)
                {
                    case Quality.S:
                        gcom.GetChild("item").asCom.GetController("c2").selectedIndex = 1;
                        break;
                    case Quality.A:
                        gcom.GetChild("item").asCom.GetController("c2").selectedIndex = 2;
                        break;
                    case Quality.B:
                        gcom.GetChild("item").asCom.GetController("c2").selectedIndex = 3;
                        break;
                }
            }
            rewardItem.Refresh(reward, 0,true);
        }
    }


    /// <summary>
    /// Registered as openAct in Show. It switches c1 to page 1 and turns touch back on for both the
    /// control and the component.
    /// </summary>
    void openComplete()
    {
        gcom.GetChild("item").asCom.GetController("c1").selectedIndex = 1;
        if (this.control)
        {
            this.control.StopReceivingTouch=false;
         }
        gcom.touchable = true;
           
    }


    override public void Show(bool b)
	{
        // Builds the panel lazily. The package is added only if it is not already loaded, and the
        // new component starts hidden before base.Show runs.
        if (this.gcom == null || this.transform == null)
        {




            if (UIPackage.GetByName("rewardget") == null)
            {
                UIPackage.AddPackage("ui/rewardget");

            }
            GComponent com = UIPackage.CreateObject("rewardget", "OneItemPanel").asCom;
            GRoot.inst.AddChild(com);
            this.Init(com);








            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            openAct = openComplete;
            gcom.visible = false;
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(this.transform.gameObject);
        }
        else
        {

            // Hiding also unloads the package and disposes the panel, so any later Show goes back
            // through the build branch above.
            UIControlG.GetInstance().closeUI(this.transform.gameObject);
            if (UIPackage.GetByName("rewardget") != null)
            {
                UIPackage.RemovePackage("ui/rewardget");
            }
            
            
            Dispose();
        }
        
	}
}
