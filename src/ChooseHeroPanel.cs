/*
 * Lets the player pick a hero for a team position or for a training slot, through one singleton
 * panel that is built only when needed. Show(true) builds the view from the choosehero package,
 * and Init creates a grid of hero buttons sized from the saved hero count. Show(false) disposes
 * the view and removes the package, so each opening rebuilds it. RefreshByTeam or RefreshByTrain
 * stores the mode in type and fills the buttons, ChooseHero scrolls to a hero and shows its
 * details, and ClickHero uses type to send the picked id to TeamPanel or to the stored training
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class ChooseHeroPanel : GPanelBase
{
    private static ChooseHeroPanel _instance;

    private HeroDetail teamdetail = new HeroDetail();
    public List<ChooseHeroBtn> btnlist = new List<ChooseHeroBtn>();
    private GList list;
    private ChooseHeroType type;
    private GComponent teamcurrent;
    /// <summary>
    /// Set by RefreshByTrain and called with the chosen hero id in TRAIN mode only.
    /// </summary>
    private Action<int> action;

    public ChooseHeroPanel()
    {

    }
    public static ChooseHeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChooseHeroPanel();
        }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);

        // Init runs again after every Dispose, so the old button wrappers are dropped before the
        // new ones are made.
        btnlist.Clear();

        //管理关闭按钮
        ControlUITVG controlUITVG = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(Close);
        controlUITVG.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);
       

        teamdetail.Init(c.GetChild("teamdetail").asCom);

        teamcurrent = c.GetChild("teamcurrent").asCom;

        List<TVBtnG> btns = new List<TVBtnG>();


        List<HeroSave> herolist= GameManager.GetInstance().savedata.herolist;
       
        list = gcom.GetChild("herolist").asList;

        // Rounds the hero count up to a multiple of 6, with a minimum of 12: 7 heroes give 7 + (6
        // - 1) = 12, 13 give 18, and 6 is raised to 12.
        int heroFullCount = herolist.Count % 6 == 0 ? herolist.Count : herolist.Count + (6 - herolist.Count % 6);
        if (heroFullCount < 12)
        {
            heroFullCount = 12;
        }

        for (int i = 0; i < heroFullCount; i++)
        {
            GObject item = UIPackage.CreateObject("main", "heroicon");
            btns.Add( UIManager.GetInstance().AddTvBtnG(item));
            list.AddChild(item);
            ChooseHeroBtn btnterm = new ChooseHeroBtn();
            btnterm.Init(item.asCom);
            btnlist.Add(btnterm);
        }

        list.scrollItemToViewOnClick = true;
        list.foldInvisibleItems = true;
        controlUITVG.IrregularArray = true;
        controlUITVG.refreshButtonsTable(btns, heroFullCount, heroFullCount, 1, 0, 0);

        //添加场景背景
        GameObject scene = GameObject.Instantiate(UnityEngine.Resources.Load("hylm/scene/scene1")) as GameObject;
        GoWrapper wrapper = new GoWrapper(scene);
        gcom.GetChild("back").asGraph.SetNativeObject(wrapper);

       
    }

    //选择战斗娘--通过队伍
    public void RefreshByTeam(int choosepos,int choosehid)
    {
        type = ChooseHeroType.TEAM;
        List<HeroSave> iheros = GameManager.GetInstance().GetMyHeroList(type);
        // With at most one hero available and a team that already has members, the panel is not
        // shown and a prompt offers PubPanel instead; with an empty team the list still opens.
        if (iheros.Count<=1)
        {
            if (GameManager.GetInstance().savedata.GetTeamCount() > 0)
            {
               
                NoticePanel.GetInstance().Refresh("没有其他战斗娘可以上阵,是否前往召唤?", true, () => {
                    PubPanel.GetInstance().Show(true);
                });
                return;
            }
        }

        Show(true);

        SetControllerState("c1", 0);



        // index is the next free button. The hero already in this position (choosehid) is skipped
        // without advancing index, so later heroes move down one button and the loop below hides
        // the leftovers. For heroes [3, 5, 8] with choosehid 5, buttons 0 and 1 show 3 and 8.
        int index = 0;
        for (int i = 0; i < btnlist.Count; i++)
        {
            if (i < iheros.Count)
            {
                if (choosehid != iheros[i].id)
                {
                    btnlist[index].Refresh(iheros[i], type);

                }
                else
                {
                    btnlist[index].Show(false);
                    continue;
                }
            }
            else
            {
                btnlist[index].Show(false);
            }

            index++;
        }


        for (int i = index; i < btnlist.Count; i++)
        {
            btnlist[i].Show(false);
        }


        // A positive choosehid means the position is filled. c1 index 1 then shows that hero, with
        // its quality on c2 and its idle Spine animation loaded from hylm/hero0 plus the id;
        // otherwise c1 index 0 shows an empty slot.
        if (choosehid > 0)
        {
            teamcurrent.GetController("c1").SetSelectedIndex(1);
            HeroInfo heroInfo = GameManager.GetInstance().localdata.GetHeroInfo(choosehid);
            HeroSave herosave = GameManager.GetInstance().savedata.GetHeroSave(choosehid);
            teamcurrent.GetController("c2").selectedIndex = (int)heroInfo.quality;

            GGraph g1 =teamcurrent.GetChild("icon").asGraph;
            GameObject herogo = GameObject.Instantiate(UnityEngine.Resources.Load("hylm/hero0" + heroInfo.id)) as GameObject;
            SkeletonAnimation skeletonAnimation = herogo.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
            skeletonAnimation.transform.localScale = new Vector3(100, 100, 100);
            skeletonAnimation.state.SetAnimation(0, "idle", true);
            GoWrapper g2 = new GoWrapper(skeletonAnimation.gameObject);
            g1.SetNativeObject(g2);
            GameObject.Destroy(herogo);

        }
        else
        {
            teamcurrent.GetController("c1").SetSelectedIndex(0);
        }

        teamcurrent.GetChild("pos").text = choosepos+"号位";


        list.ScrollToView(1,false,false);
        // Starts the selection on the first button.
        btnlist[0].OnChoose();
      
        
    }

    //选择战斗娘--通过训练场
    public void RefreshByTrain(Action<int> act,int trainpos)
    {
        type = ChooseHeroType.TRAIN;
        action = act;
        List<HeroSave> iheros = GameManager.GetInstance().GetMyHeroList(type);
        // Walks backwards so RemoveAt does not shift entries that are still to be checked; heroes
        // already on a training slot are dropped.
        for (int i = iheros.Count-1; i >= 0; i--)
        {
            if (GameManager.GetInstance().savedata.IsOnTrain(iheros[i].id))
            {
                iheros.RemoveAt(i);
            }
        }

        if (iheros.Count==0)
        {
            NoticePanel.GetInstance().Refresh("没有其他战娘可以训练,是否前往召唤?", true, () => {
                PubPanel.GetInstance().Show(true);
            });
            return;
        }


        Show(true);

        SetControllerState("c1", 1);


        // c1 index 2 is the header's training layout; c3 takes the 1-based training slot as a
        // 0-based index.
        teamcurrent.GetController("c1").SetSelectedIndex(2);
        teamcurrent.GetChild("pos").text = trainpos + "号训练场";
        teamcurrent.GetController("c3").SetSelectedIndex(trainpos-1);

        for (int i = 0; i < btnlist.Count; i++)
        {
            if (i < iheros.Count)
            {

                btnlist[i].Refresh(iheros[i], type);

            }
            else
            {
                btnlist[i].Show(false);
            }
        }

        list.ScrollToView(1, false, false);
        btnlist[0].OnChoose();
    }

    public void ChooseHero(int pos,bool anim,int heroid)
    {
        // pos is 1-based, while ScrollToView takes a 0-based item index.
        list.ScrollToView(pos-1, anim, true);
        teamdetail.Refresh(heroid);



        GObject g1 = gcom.GetChild("leftarrow");
        GObject g2 = gcom.GetChild("rightarrow");
        ScrollPane scrollPane = list.scrollPane;
        // oneper is half an item's width as a share of the content width. With 200-wide items and
        // 2000 of content it is 0.05, so a percX of 0.05 or less shows only the right arrow and
        // 0.95 or more shows only the left one. Arrows appear only when the list can scroll by
        // more than half an item.
        float oneper = (list.GetChildAt(0).actualWidth / 2) / (scrollPane.contentWidth);

        if (scrollPane.contentWidth - scrollPane.viewWidth > list.GetChildAt(0).actualWidth / 2)
        {
         
            if (scrollPane.percX <= oneper)
            {
                g1.visible = false;
                g2.visible = true;
            }
            else if (scrollPane.percX >= 1-oneper)
            {
                g1.visible = true;
                g2.visible = false;
            }
            else
            {
                g1.visible = true;
                g2.visible = true;
            }

        }
        else
        {
            g1.visible = false;
            g2.visible = false;
        }


    }

    //选中战斗娘的事件
    public void ClickHero(HeroSave save)
    {
       
        // In TEAM mode the pick goes straight to TeamPanel. In TRAIN mode a hero below
        // HeroMaxLevel is confirmed through NoticePanel once Guide04 is over, or passed to action
        // at once while the guide runs; a max-level hero only gets a notice.
        if (type == ChooseHeroType.TEAM)
        {
            Show(false);
            TeamPanel.GetInstance().ClickHero(save.id);
        }
        else
        {
            if (save.lv< GameManager.GetInstance().HeroMaxLevel)
            {
                if (Guide04.GetInstance().guideOver)
                {
                    NoticePanel.GetInstance().Refresh("是否开始训练" + save.GetInfo().name + "？", true, () => {
                        Show(false);
                        action.Invoke(save.id);

                    });
                }
                else
                {
                    Show(false);
                    action.Invoke(save.id);
                }
            }
            else
            {
                NoticePanel.GetInstance().Refresh("战娘已经满级", false);
            }
            

        }
    }


    public override void Show(bool b)
    {
        // After Show(false) disposes the view, gcom or transform is null again, so the next call
        // reloads the package and runs Init.
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/choosehero");
            GComponent panel = UIPackage.CreateObject("choosehero", "ChooseHeroPanel").asCom;

            GRoot.inst.AddChild(panel);
            Init(panel);

            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }

        base.Show(b);

        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            
            UIPackage.RemovePackage("ui/choosehero");
            Dispose();
        }

    }
}
