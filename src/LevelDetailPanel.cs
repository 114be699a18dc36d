/*
 * Singleton panel that lists one chapter's levels beside a details pane for the chosen level,
 * together with the chapter's reward boxes and the battle and mop-up buttons. Show builds the UI
 * on first use, or after a close has disposed it. Init wires two ControlUITVG controllers, one for
 * the level list and close button and one for the details buttons, and right, back, left and up
 * actions move focus between them. Refresh(chapter, save) rebuilds the level items, and
 * chooseLevelID or chooseNewLevel then picks a level through chooseItem, which refreshDetails
 * draws. On opening, CheckBoxAward resumes guides and offers the first claimable box.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using FairyGUI;
using LitJson;
using System.Linq;

/// <summary>
/// 关卡详情层
/// </summary>
public class LevelDetailPanel : GPanelBase
{

    /// <summary>
    /// Box1 to Box3 under the scaler; box i shows chapterinfo.rewardlist[i] and carries Index i+1.
    /// </summary>
    List<ChapterRewadBox> RewadBoxs = new List<ChapterRewadBox>();
    List<RewardItem> rewardirtems = new List<RewardItem>();

    MonoComponent mono;
    #region 数据
    public ChapterInfo chapterinfo;
    public ChapterSave chaptersave;
    #endregion
    //全局的控制器
    public ControlUITVG control;
    //细节部分的控制器
    public ControlUITVG detailscontrol;

    #region 刷新组件
    /// <summary>
    /// 刷新的列表组件
    /// </summary>
    GList itemlistObj;
    /// <summary>
    /// 细节刷新的组件
    /// </summary>
    public GComponent details;
    /// <summary>
    /// 关卡敌人的图标
    /// </summary>
    GGraph iconSprite;
    #endregion
    /// <summary>
    /// 消耗的体力
    /// </summary>
    GObject tiliobj;

	private static LevelDetailPanel _instance;
    public LevelDetailPanel(){}

    /// <summary>
    /// The constructor builds nothing; the UI is created by Show, which Refresh calls first, so
    /// GetInstance alone gives an object with no components.
    /// </summary>
    public static LevelDetailPanel GetInstance()
    {
        if (_instance==null) {
			_instance = new LevelDetailPanel ();
		}
		return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtnobj = c.GetChild("CloseBtn");
        closebtnobj.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtnobj);

        itemlistObj = gcom.GetChild("scaler").asCom.GetChild("itemlist").asList;
        //获取details
        details = gcom.GetChild("scaler").asCom.GetChild("details").asCom;
        arrow = gcom.GetChild("scaler").asCom.GetChild("arrow");
        tiliobj = details.asCom.GetChild("tili");
        tiliobj.visible = false;

        iconSprite = details.GetChild("Icon").asGraph;

        //绑定details的滑动
        detailscontrol = details.displayObject.gameObject.AddComponent<ControlUITVG>();
        // Navigation between the two controllers: right on the list goes to the details, back from
        // the details returns to the list, and left or up from the details move to the list
        // controller.
        detailscontrol.backAction = backtolist;
        detailscontrol.fromUI = control;
        detailscontrol.leftControl = control;
        detailscontrol.upControl = control;
        control.rightAction = listtodetails;

        rewardirtems.Clear();
        for (int i = 0; i < 3; i++)
        {
            RewardItem item = new RewardItem();
            item.Init(details.GetChild("rewarditem" + (i + 1)).asCom);
            item.gcom.visible = false;
            rewardirtems.Add(item);
        }
        BattleBtn = details.GetChild("BattleBtn");
        MopUpBtn = details.GetChild("MopUpBtn");
        BattleBtn.onClick.Add(toBattleBtn);
        MopUpBtn.onClick.Add(toMopUpBtn);

        List<TVBtnG> tvbtnglist = new List<TVBtnG>();
        tvbtnglist.Add(UIManager.GetInstance().AddTvBtnG(BattleBtn));
        tvbtnglist.Add(UIManager.GetInstance().AddTvBtnG(MopUpBtn));
        foreach (TVBtnG btn in tvbtnglist)
        {
            btn.tvonchoose = () => {
                arrow.asImage.flip = FlipType.Horizontal;
            };
        }
        detailscontrol.refreshButtonsTable(tvbtnglist, tvbtnglist.Count, 2);

        RewadBoxs.Clear();
        for (int i = 0; i < 3; i++)
        {
            GObject rewardBox = gcom.GetChild("scaler").asCom.GetChild("Box" + (i + 1));

            ChapterRewadBox box = new ChapterRewadBox();
            box.Index = (i + 1);
            box.Init(rewardBox.asCom);

            RewadBoxs.Add(box);
        }

        detailscontrol.onPanelBack = refreshDetails;

        //初始化横向账户view
        AccountUI acc = new AccountUI();
        acc.Init(gcom.GetChild("account").asCom);
        UIManager.GetInstance().accountlist.Add(acc);

        //动画组件
        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }

    /// <summary>
    /// Does nothing until a level is selected. The callback handed to onBattle receives the power
    /// cost and a continuation. It shows the cost with a minus sign over the button, blocks key
    /// input, plays a sound and clears focus. Only when the open transition ends does it re-enable
    /// input, hide the cost label and call the continuation.
    /// </summary>
    public void toBattleBtn()
    {
        if (selectItem != null)
        {
            //预载入关卡
            selectItem.onBattle(
                (int num, System.Action act) => {
                    tiliobj.visible = true;
                    tiliobj.position = BattleBtn.position;
                    tiliobj.asCom.GetChild("title").text = "[color=#FFFAAD,#E86300]-" + num + "[/color]";
                    UIControlG.CanResponseKeyControlUITV = false;
                    AudioManager.GetInstance().PlaySound("ui_call");
                    UIControlG.GetInstance().ChooseBtn(null);
                    tiliobj.asCom.GetTransition("open").Play(() => {
                        UIControlG.CanResponseKeyControlUITV = true;
                        tiliobj.visible = false;
                        act();
                    });
                }
            );
        }
    }

    void toMopUpBtn()
    {
        if (selectItem != null)
        {
            //扫荡
            selectItem.onMopUp(
                (int num, System.Action act) => {
                    tiliobj.visible = true;
                    tiliobj.position = MopUpBtn.position;
                    tiliobj.asCom.GetChild("title").text = "[color=#FFFAAD,#E86300]-" + num + "[/color]";
                    UIControlG.CanResponseKeyControlUITV = false;
                    AudioManager.GetInstance().PlaySound("ui_call");
                    UIControlG.GetInstance().ChooseBtn(null);
                    tiliobj.asCom.GetTransition("open").Play(() => {
                        UIControlG.CanResponseKeyControlUITV = true;
                        tiliobj.visible = false;
                        act();
                    });
                }
            );
        }
    }

    void backtolist()
    {
        if (detailscontrol.nowBtn != null)
        {
            detailscontrol.nowBtn.Choose(false);
        }
        UIControlG.GetInstance().changeUIInPanel(control.gameObject);
    }
    /// <summary>
    /// Clears the list button's chosen look. If the details controller is already the active one,
    /// its chosen button is shown again. Then input moves to the details controller and its button
    /// 1 gets focus.
    /// </summary>
    void listtodetails()
    {
        if (control.nowBtn != null)
        {
            control.nowBtn.Choose(false);
        }
        if (UIControlG.NowShowControlUITV == detailscontrol)
        {
            detailscontrol.showChooseBtn(true);
        }
        UIControlG.GetInstance().changeUIInPanel(detailscontrol.gameObject);
        detailscontrol.ChangeChooseBtn(1);
    }

    public override void Close()
    {
        ChooseLevelPanel.GetInstance().refrehChoosePage();
        base.Close();
    }
    #region 关卡
    public List<LevelItem> levelitemlist = new List<LevelItem>();


    /// <summary>
    /// levelid is matched against each item's level id and turned into that item's 1-based Index. A
    /// levelid of zero or less, or one not in the list, gives 0, which selects no level but still
    /// runs the box check in chooselevel.
    /// </summary>
    public void chooseLevelID(int levelid)
    {
        int index = 0;
        if (levelid > 0)
        {
            //寻找那个ID的chapter 然后跳转过去
            for (int i = 0; i < levelitemlist.Count; i++)
            {
                if (levelitemlist[i].levelinfo.id == levelid)
                {
                    index = levelitemlist[i].Index;
                    break;
                }
            }
        }
        chooselevel(index);
    }

    /// <summary>
    /// index is 1-based, and 0 skips selection. The box check always runs: when no box is claimable
    /// and a hero gift push is pending, CheckSend is called. The pending flag is cleared in every
    /// case, so the push is tried at most once per request.
    /// </summary>
    void chooselevel(int index)
    {
        if (index > 0)
        {
            chooseItem(levelitemlist[index - 1].Index,false);
            control.ChangeChooseBtn(levelitemlist[index - 1].tvbtnG);
        }

        if (!RefreshBox()&& GameManager.GetInstance().needPushHeroGift)
        {
            //如果检查完无宝箱 推送礼包活动
            GameManager.GetInstance().CheckSend();
        }
        GameManager.GetInstance().needPushHeroGift = false;
    }

    /// <summary>
    /// Takes the position of the last unlocked item, not the number of unlocked items: unlock flags
    /// true, true, false, true give 4, and no unlocked item gives 0.
    /// </summary>
    public void chooseNewLevel()
    {
        int index = 0;
        for (int i = 0; i < levelitemlist.Count; i++)
        {
            if (levelitemlist[i].isUnLock)
            {
                index = i + 1;
            }
        }

        chooselevel(index);
    }

    #endregion

    public void Refresh(ChapterInfo _chapterinfo, ChapterSave _chaptersave)
    {
        // Show(true) comes first because on first use it creates gcom and runs Init, which sets
        // the itemlistObj and control used below.
        Show(true);
        chapterinfo = _chapterinfo;
        chaptersave = _chaptersave;

        // Old items are removed before rebuilding. chaptersave.levelsavelist is read by the same
        // index as LevelList, so it needs at least as many entries.
        itemlistObj.RemoveChildren();
        levelitemlist.Clear();

        List<TVBtnG> tvbtnglist = new List<TVBtnG>();

        for (int i = 0; i < chapterinfo.LevelList.Count; i++)
        {
            GObject obj = UIPackage.CreateObject("chooselevel", "LevelItem");
            GObject ins = itemlistObj.AddChild(obj);
            LevelItem litem = new LevelItem();
            litem.Index = i + 1;
            litem.Init(ins.asCom);

            litem.Refresh(chapterinfo.LevelList[i], chaptersave.levelsavelist[i]);
            litem.onclick = () => {
                if (control.nowBtn != litem.tvbtnG)
                {
                    control.ChangeChooseBtn(litem.tvbtnG);
                }
                listtodetails();
            };
            levelitemlist.Add(litem);
            tvbtnglist.Add(litem.tvbtnG);
        }
        control.refreshButtonsTable(tvbtnglist, tvbtnglist.Count, 1);

        Refresh();
        
        // Sums every saved star and shows the sum over a fixed 12; stars 3, 2, 2 give 7/12, with
        // the 7/ part in the highlight color.
        int AllStarCount = 0;
        for(int i=0; i<chaptersave.levelsavelist.Count; ++i)
        {
            AllStarCount += chaptersave.levelsavelist[i].star;
        }
        gcom.GetChild("scaler").asCom.GetChild("stars").text = "[color=#FFBA34]"+AllStarCount+"/[/color]12";
    }

    public void Refresh()
    {
        if (chapterinfo == null || chaptersave == null) return;
        for (int i = 0; i < levelitemlist.Count; i++)
        {
            levelitemlist[i].Refresh(chapterinfo.LevelList[i], chaptersave.levelsavelist[i]);
        }
    }
    /// <summary>
    /// Box i is shown only when rewardlist[i] has entries, and it is refreshed with the first
    /// entry, so rewardlist needs at least as many lists as there are boxes.
    /// </summary>
    public void RefreshBoxHave()
    {
        for (int i = 0; i < RewadBoxs.Count; i++)
        {
            if (chapterinfo.rewardlist[i].Count > 0)
            {
                RewadBoxs[i].gcom.visible = true;
                RewadBoxs[i].Refresh(chapterinfo.rewardlist[i][0], chaptersave);
            }
            else
            {
                RewadBoxs[i].gcom.visible = false;
            }
        }
    }

    /// <summary>
    /// Runs as the panel's open action. It resumes either guide that exists and is not finished,
    /// and restores the key input that Show blocked. It then opens the reward panel for the first
    /// visible box that still needs claiming and stops there, so boxes are offered one at a time.
    /// </summary>
    void CheckBoxAward()
    {
        //引导时的延迟执行
        //新手流程 宝箱过场 继续引导
        if (Guide02.GetInstance().transform != null && !Guide02.GetInstance().guideOver)
        {
            Guide02.GetInstance().GoOnGuide();
        }
        if (Guide03.GetInstance().transform != null && !Guide03.GetInstance().guideOver)
        {
            Guide03.GetInstance().GoOnGuide();
        }
        UIControlG.CanResponseKeyControlUITV = true;
        for (int i = 0; i < RewadBoxs.Count; i++)
        {
            if (RewadBoxs[i].gcom.visible && RewadBoxs[i].needGet)
            {
                GetLevelRewardPanel.GetInstance().Refresh(i + 1, chaptersave);
                break;
                //挨个领取
            }
        }
    }

    public bool RefreshBox()
    {
        RefreshBoxHave();
        for (int i = 0; i < RewadBoxs.Count; i++)
        {
            if (RewadBoxs[i].gcom.visible && RewadBoxs[i].needGet)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 选择一关
    /// </summary>
    LevelItem selectItem;
    GObject BattleBtn;
    GObject MopUpBtn;
    GObject arrow;
    /// <summary>
    /// pos is the 1-based level Index: the list scrolls to pos - 1, and that item becomes
    /// selectItem before the details are redrawn. The arrow stays unflipped until a details button
    /// takes focus.
    /// </summary>
    public void chooseItem(int pos,bool anim)
    {
        arrow.asImage.flip = FlipType.None;

        itemlistObj.ScrollToView(pos - 1, anim, true);
        var item = levelitemlist[pos - 1];
        selectItem = item;
        refreshDetails();
    }

    /// <summary>
    /// 刷新点击战斗时候的详细信息(怪物资料等)
    /// </summary>
    public void refreshDetails()
    {
        if (selectItem == null)
            return;
        LevelItem item = selectItem;
        //刷新怪物信息
        if(item.BestMonsterIdLv!=null)
        {
            MonsterInfo minfo =  GameManager.GetInstance().localdata.GetMonsterInfo(item.BestMonsterIdLv.id);
            //刷新名称
            details.GetChild("lv").text = "等级：" + item.BestMonsterIdLv.lv + "";
            //=> "Icon"
            GameObject prefab = null;
            if (Resources.Load("hylm/monster0" + minfo.id) == null)
            {
                prefab = UnityEngine.Object.Instantiate(Resources.Load("hylm/monster01")) as GameObject;
            }
            else
            {
                prefab = UnityEngine.Object.Instantiate(Resources.Load("hylm/monster0" + minfo.id)) as GameObject;
            }


            UnityEngine.Object.Destroy(prefab.GetComponent<Monster>());
            var monsterAnimation = prefab.transform.Find("skeleton").GetComponent<SkeletonAnimation>();

            // Negative x mirrors the skeleton. Bosses are drawn at half size and without the
            // 10-unit lift that ordinary monsters get.
            if (!minfo.boss)
            {
                monsterAnimation.transform.localScale = new Vector3(-100, 100, 100);
                monsterAnimation.transform.localPosition = monsterAnimation.transform.localPosition + new Vector3(0, 10);
            }
            else
            {
                monsterAnimation.transform.localScale = new Vector3(-50, 50, 50);
                monsterAnimation.transform.localPosition = monsterAnimation.transform.localPosition + new Vector3(0, 0);
            }
            // Per-id offsets are added on top of a shared 10-unit x shift. A non-boss id 27 ends
            // up 40 in x and -10 in y from its prefab position: the 10 lift, then 30 plus 10 in x
            // and -20 in y. Ids not listed only get the shared shift.
            float mposx = 0;
            float mposy = 0;
            switch(minfo.id)
            {
                case 6:
                case 7:
                mposy = -10;
                    break;
                case 16:
                    mposx = 10;
                    break;
                case 20:
                case 21:
                    mposy = -30;
                    break;
                case 19:
                    mposy = -10;
                    break;
                case 22:
                    mposx = 15;
                    break;
                case 27:
                    mposx = 30;
                    mposy = -20;
                    break;
                case 28:
                    mposx = 20;
                    break;

            }
            monsterAnimation.transform.localPosition = monsterAnimation.transform.localPosition + new Vector3(mposx+10, mposy);
            monsterAnimation.state.SetAnimation(0, "idle", true);

            GoWrapper monsterWrapper = new GoWrapper(monsterAnimation.gameObject);
            iconSprite.SetNativeObject(monsterWrapper);
            

            UnityEngine.Object.Destroy(prefab);
        }
        //刷新关卡名称
        details.GetChild("name").text = item.levelinfo.name;
        //刷新描述
        details.GetChild("des").text = item.levelinfo.des;
        //刷新剩余次数 ChallengeTimes
        if (GameManager.GetInstance().MaxLevelChallengeTimes - item.levelsave.challengeTimes<=0)
        {
            details.GetChild("challengeTimes").text = "今日挑战次数已用完";
        }
        else
        {
            details.GetChild("challengeTimes").text = "今日挑战次数：" + (GameManager.GetInstance().MaxLevelChallengeTimes - item.levelsave.challengeTimes) + "/" + GameManager.GetInstance().MaxLevelChallengeTimes;
        }

        //刷新星级
        if (item.levelsave.star > 0)
        {
            details.GetController("c1").selectedIndex = 1;
        }
        else
        {
            details.GetController("c1").selectedIndex = 0;
        }

        // pay comes from the account's action JSON; int.Parse throws if that field is not an
        // integer string.
        var jsonAction = JsonMapper.ToObject(GameManager.GetInstance().savedata.account.action);
        int paydata = int.Parse(jsonAction["pay"].ToString());

        // With no attempts left, c2 goes to 1, the battle button goes to grey state 2 and takes
        // focus, and the mop-up button keeps its previous state. Otherwise mop-up needs pay above
        // zero or a free mop-up left, and then three stars for state 0 (else state 2). With
        // neither pay nor a free mop-up, it gets state 1.
        if (GameManager.GetInstance().MaxLevelChallengeTimes - item.levelsave.challengeTimes <= 0)
        {
            details.GetController("c2").selectedIndex = 1;
            BattleBtn.asCom.GetController("IsGrey").selectedIndex = 2;
            detailscontrol.ChangeChooseBtn(BattleBtn.displayObject.gameObject.GetComponent<TVBtnG>());
        }
        else
        {
            BattleBtn.asCom.GetController("IsGrey").selectedIndex = 0;
            details.GetController("c2").selectedIndex = 0;
            if (paydata > 0 || GameManager.GetInstance().savedata.account.freemopupcount > 0)
            {
                //扫荡可用
                if (item.levelsave.star >= 3)
                {
                    MopUpBtn.asCom.GetController("IsGrey").selectedIndex = 0;
                }
                else
                {
                    MopUpBtn.asCom.GetController("IsGrey").selectedIndex = 2;
                }
            }
            else
            {
                MopUpBtn.asCom.GetController("IsGrey").selectedIndex = 1;
            }
        }



        //刷新奖励列表
        List<RewardChance> rewardlist = item.levelinfo.rewardChanceList;
        for (int i = 0; i < rewardirtems.Count; i++)
        {
            if (i < rewardlist.Count)
            {
                rewardirtems[i].gcom.visible = true;
                rewardirtems[i].Refresh(rewardlist[i].reward, 2, false);
            }
            else
            {
                rewardirtems[i].gcom.visible = false;
            }
        }

        // Battle costs powerOnce. Mop-up shows 25 while more than five attempts remain, and
        // otherwise remaining attempts times powerOnce; 3 left at 5 per attempt gives 15.
        BattleBtn.asCom.GetChild("count").text = GameManager.GetInstance().powerOnce + "";
        if (GameManager.GetInstance().MaxLevelChallengeTimes - item.levelsave.challengeTimes > 5)
        {
            MopUpBtn.asCom.GetChild("count").text = "25";
        }
        else
        {
            MopUpBtn.asCom.GetChild("count").text = (GameManager.GetInstance().MaxLevelChallengeTimes - item.levelsave.challengeTimes) * GameManager.GetInstance().powerOnce + "";
        }
    }

    /// <summary>
    /// Sets the panel's c1 controller 0.15 seconds later: to 0 when the panel is shown and to 1
    /// when it is hidden.
    /// </summary>
    IEnumerator ShowChest(int index)
    {
        yield return new WaitForSeconds(0.15f);
        SetControllerState("c1", index);
    }

    /// <summary>
    /// On first use, or after closeAct has disposed the panel, the UI is created and Init runs
    /// before base.Show. When shown, key input stays blocked until the open action CheckBoxAward
    /// re-enables it. The chapter panel's coroutines are stopped and that panel is hidden, and this
    /// panel is registered with UIControlG.
    /// </summary>
    public override void Show(bool b)
    {
        //增加延迟 保证引导过场在之前
        if (gcom == null || transform == null)
        {
            var ins = UIPackage.CreateObject("chooselevel", "LevelDetailPanel");
            GRoot.inst.AddChild(ins.asCom);

            Init(ins.asCom);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            closeAct = () =>
            {
                UIControlG.GetInstance().closeUI(transform.gameObject);
                Dispose();
            };
            openAct = CheckBoxAward;
        }
        base.Show(b);
        if (b)
        {
            mono.StartCoroutine(ShowChest(0));
            
            UIManager.GetInstance().RefershAccount();
            UIControlG.CanResponseKeyControlUITV = false;
            ChooseLevelPanel.GetInstance().mono.StopAllCoroutines();
            ChooseLevelPanel.GetInstance().gcom.visible = false;
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            mono.StartCoroutine(ShowChest(1));
        }
    }
}
