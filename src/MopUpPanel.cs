/*
 * Reward result panel for mop-up runs, and for arena when isArena is set, created lazily as a
 * singleton. Refresh shows the panel, stores the rewards and RewardProcess list, and fills up to
 * 10 RewardItem slots. The openAct set in Show starts ShowItem, which plays one transition per
 * slot 0.25 s apart and then calls OpenAction. OpenAction runs ShowAllRewardManager and reveals
 * the close button when that finishes. Show(false) removes the package and disposes the panel, so
 * the next Show rebuilds it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/*
 * 扫荡界面
 */
public class MopUpPanel : GPanelBase
{
    //是否全展示结束
    public bool isshowover;

    private MonoComponent mono;

    private List<Reward> rewardlist;

    private List<RewardProcess> prolist;

    private List<RewardItem> rewarditemlist=new List<RewardItem>();

    private int showcount;

    private GObject closebtn;
    private ControlUITVG control;

    private bool IsFree;

    public override void Init(GComponent c)
    {
        base.Init(c);
        control=c.displayObject.gameObject.AddComponent<ControlUITVG>();

        closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);

        closebtn.visible = false;

        rewarditemlist.Clear();
        // Exactly 10 slots, item1 to item10; this count caps showcount in Refresh.
        for (var i = 0; i < 10; i++)
        {
            RewardItem ritem = new RewardItem();
            ritem.Init(c.GetChild("item"+(i+1)).asCom);
            rewarditemlist.Add(ritem);
        }

        List<TVBtnG> tblist = new List<TVBtnG>();
        tblist.Add(control.backBtn);
        control.refreshButtonsTable(tblist,tblist.Count);

        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }

    public override void Close()
    {
        base.Close();
        if(IsFree)
        {
            // Shown only when the mop-up used a free count; the remaining count is read at close
            // time.
            NoticePanel.GetInstance().Refresh("您使用了一次免费扫荡次数\n剩余免费扫荡次数："+GameManager.GetInstance().savedata.account.freemopupcount,false,null);
        }
    }

    public void Refresh(List<Reward> _rewardlist, List<RewardProcess> _prolist,int num,bool isuserfree=false,bool isArena=false)
    {
        Show(true);
        if (isArena)
        {
            SetControllerState("c4", 1);
        }
        IsFree = isuserfree;
        isshowover = false;
        rewardlist = _rewardlist;
        prolist = _prolist;
        closebtn.visible = false;

        // showcount is capped at the slot count. c1 picks a layout for up to 6 rewards and c3
        // covers the extra ones: 8 rewards give c1 = 5 and c3 = 2.
        showcount = rewardlist.Count;

        if (showcount > rewarditemlist.Count)
        {
            showcount = rewarditemlist.Count;
        }

        //改变展示状态
        if (showcount >= 6)
        {
            SetControllerState("c1", 5);
            SetControllerState("c3",showcount - 6);
        }
        else
        {
            SetControllerState("c1", showcount - 1);
        }

        //刷新
        int gseq=0;
        // Hidden slots are skipped without using a reward, so gseq moves through the list only
        // across visible slots. If slot 3 is hidden, slot 4 shows reward 3.
        for (var i = 0; i < showcount; i++)
        {
            if (rewarditemlist[i].gcom.visible)
            {
                gseq++;
                rewarditemlist[i].Refresh(rewardlist[gseq-1],1,true);
            }
        }


        // The run count is written separately into the "num" field.
        gcom.GetChild("title").text="[color=#F0E0B6,#F0B63A]扫荡    次[/color]";
        gcom.GetChild("num").text="[color=#F0E0B6,#F0B63A]"+num+"[/color]";

    }

    public void OpenAction()
    {
        ShowAllRewardManager.GetInstance().SetOverCallBack(()=>
        {
            isshowover=true;
            closebtn.visible = true;
            control.showChooseBtn(true);
        });
        ShowAllRewardManager.GetInstance().BeginShow(prolist, false, null, true);
        
    }

    IEnumerator ShowItem()
    {
        for (int i = 1; i <= showcount; i++) 
        {
            gcom.GetTransition("item"+i).Play();
            yield return new WaitForSeconds(0.25f);
        }
        OpenAction();
        SetControllerState("c2",1);
        // Key input, turned off in Show(true), comes back only after every item transition has
        // played.
        UIControlG.CanResponseKeyControlUITV=true;
    }

    //隐藏/显示
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            // The package is loaded on demand here and removed again when the panel hides.
            if(UIPackage.GetByName("rewardget")==null)
            {
                UIPackage.AddPackage("ui/rewardget");
            }

            GComponent c = UIPackage.CreateObject("rewardget", "MopUpPanel").asCom;

            GRoot.inst.AddChild(c);
            Init(c);

            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            openAct=()=>{
                mono.StartCoroutine(ShowItem());
            };
        }
        base.Show(b);
        if (b)
        {
            //更改UI控制状态
            UIControlG.CanResponseKeyControlUITV=false;
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            //更改UI控制状态
            UIControlG.GetInstance().closeUI(transform.gameObject);

            if(UIPackage.GetByName("rewardget")!=null)
            {
                UIPackage.RemovePackage("ui/rewardget");
            }

            Dispose();
        }
    }

    private static MopUpPanel _instance;

    public static MopUpPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new MopUpPanel ();
        }
        return _instance;
    }
}
