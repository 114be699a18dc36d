/*
 * Presents earned rewards as a sequence: a singleton manager plays a Spine box-opening animation,
 * then walks a RewardProcess list one item at a time, sending each item to the popup that matches
 * its action type. Each popup gets a close callback. That callback either advances the walk
 * through doNextShow or, once the list is exhausted, hides and disposes the manager and runs one
 * queued follow-up. Requests made while the manager is visible are queued the same way and
 * replayed afterwards. RewardItem styles a single reward cell through controllers, and the
 * equipment step-up panel reuses it beside the old and new step values.
 */
using FairyGUI;
using Spine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Binds a reward to a cell component, mapping its type and looked-up quality onto the cell's
/// controllers and texts; Init must run before Refresh so the count child is resolved.
/// </summary>
public class RewardItem : GPanelBase
{
    /// <summary>
    /// Last reward passed to Refresh, so callers can read which reward the cell currently shows.
    /// </summary>
    public Reward reward;

    /// <summary>
    /// The child named "count", which holds the quantity with an "x" prefix; resolved once in Init.
    /// </summary>
    private GObject counttext;

    public RewardItem()
    {
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        this.counttext = c.GetChild("count");
    }

    /// <summary>
    /// Sets c3 from shownamecount, then branches on reward type; types not matched below change
    /// nothing but c3. For Hero, Equip and piece types the quality picks c1 and c5 together: S
    /// gives c1=1,c5=0, A gives 2,1, B gives 3,2, and any other quality leaves both as they were.
    /// Example: a Hero of quality A with count 3 ends with c1=2, c5=1, c2=0 and count text "x3".
    /// </summary>
    public void Refresh(Reward _reward, int shownamecount = 1, bool ShowDetailName = true)
    {
        this.reward = _reward;
        base.SetControllerState("c3", shownamecount, "c3");
        // Coin is handled after this block; every other type returns from inside it.
        if (this.reward.type != RewardType.Coin)
        {
            // Diamond uses c1=0, c2=0, c5=1 and takes its icon from the reward itself rather than
            // from a data table.
            if (this.reward.type == RewardType.Diamond)
            {
                base.SetControllerState("c1", 0, "c1");
                base.SetControllerState("c2", 0, "c2");
                base.SetControllerState("c5", 1, "c5");
                this.gcom.icon = this.reward.GetIconUrl();
                this.gcom.text = "钻石";
                this.counttext.text = string.Concat("x", this.reward.count);
                return;
            }
            if (this.reward.type == RewardType.Hero)
            {
                // Hero name, icon and quality come from the local data table keyed by reward.id,
                // not from the reward.
                HeroInfo heroInfo = GameManager.GetInstance().localdata.GetHeroInfo(this.reward.id);
                Quality quality = heroInfo.quality;
                switch (quality)
                {
                    case Quality.S:
                        {
                            base.SetControllerState("c1", 1, "c1");
                            base.SetControllerState("c5", 0, "c5");
                            break;
                        }
                    case Quality.A:
                        {
                            base.SetControllerState("c1", 2, "c1");
                            base.SetControllerState("c5", 1, "c5");
                            break;
                        }
                    case Quality.B:
                        {
                            base.SetControllerState("c1", 3, "c1");
                            base.SetControllerState("c5", 2, "c5");
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                base.SetControllerState("c2", 0, "c2");
                // Table icons are stored as item names inside the Lib package, so the package URL
                // prefix is prepended here.
                this.gcom.icon = string.Concat("ui://Lib/", heroInfo.icon);
                this.gcom.text = heroInfo.name;
                this.counttext.text = string.Concat("x", this.reward.count);
                return;
            }
            if (this.reward.type == RewardType.Equip)
            {
                // Equip rewards look up the item by reward.id the same way heroes do.
                EquipInfo equipInfo = GameManager.GetInstance().localdata.GetEquipInfo(this.reward.id);
                switch (equipInfo.quality)
                {
                    case Quality.S:
                        {
                            base.SetControllerState("c1", 1, "c1");
                            base.SetControllerState("c5", 0, "c5");
                            break;
                        }
                    case Quality.A:
                        {
                            base.SetControllerState("c1", 2, "c1");
                            base.SetControllerState("c5", 1, "c5");
                            break;
                        }
                    case Quality.B:
                        {
                            base.SetControllerState("c1", 3, "c1");
                            base.SetControllerState("c5", 2, "c5");
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                base.SetControllerState("c2", 0, "c2");
                this.gcom.icon = string.Concat("ui://Lib/", equipInfo.icon);
                this.gcom.text = equipInfo.name;
                // A single equipment shows no quantity; StageEquipPanel always passes count 1, so
                // its cell shows none.
                if (this.reward.count == 1)
                {
                    this.counttext.text = string.Empty;
                    return;
                }
                this.counttext.text = string.Concat("x", this.reward.count);
                return;
            }
            // Generic EquipPiece is handled after this block, where reward.id is an equipment id;
            // the typed pieces inside use reward.id differently.
            if (this.reward.type != RewardType.EquipPiece)
            {
                if (this.reward.type != RewardType.ArmsEquipPiece && this.reward.type != RewardType.ArmorEquipPiece && this.reward.type != RewardType.OrnamentsEquipPiece)
                {
                    // Power uses the same layout as Diamond (c1=0, c2=0, c5=1) with its own label.
                    if (this.reward.type == RewardType.Power)
                    {
                        base.SetControllerState("c1", 0, "c1");
                        base.SetControllerState("c2", 0, "c2");
                        base.SetControllerState("c5", 1, "c5");
                        this.gcom.icon = this.reward.GetIconUrl();
                        this.gcom.text = "体力";
                        this.counttext.text = string.Concat("x", this.reward.count);
                        return;
                    }
                    // Any other reward type leaves only c3 changed.
                    return;
                }
                // Typed pieces switch to the piece layout (c2=1) and pick c9 and the title2 label
                // from the slot: Arms 0, Armor 1, Ornaments 2.
                base.SetControllerState("c2", 1, "c2");
                EquipType equipType = EquipType.Arms;
                switch (this.reward.type)
                {
                    case RewardType.ArmsEquipPiece:
                        {
                            equipType = EquipType.Arms;
                            this.gcom.GetChild("title2").text = "武器碎片";
                            base.SetControllerState("c9", 0, "c9");
                            break;
                        }
                    case RewardType.ArmorEquipPiece:
                        {
                            equipType = EquipType.Armor;
                            this.gcom.GetChild("title2").text = "防具碎片";
                            base.SetControllerState("c9", 1, "c9");
                            break;
                        }
                    case RewardType.OrnamentsEquipPiece:
                        {
                            equipType = EquipType.Ornaments;
                            this.gcom.GetChild("title2").text = "饰品碎片";
                            base.SetControllerState("c9", 2, "c9");
                            break;
                        }
                }
                // For typed pieces reward.id is cast to a Quality, not used as an item id; the
                // first equipment of that slot and quality supplies the styling and name. Example:
                // an ArmorEquipPiece whose id equals (int)Quality.A looks up Armor items of
                // quality A.
                List<EquipInfo> equipInfoListByTypeAndQuality = GameManager.GetInstance().localdata.GetEquipInfoListByTypeAndQuality(equipType, (Quality)this.reward.id);
                // With no matching equipment the icon is cleared and the title shows a
                // placeholder, while c1, c5 and the count text keep their previous values.
                if (equipInfoListByTypeAndQuality.Count <= 0)
                {
                    this.gcom.icon = string.Empty;
                    this.gcom.text = "NULL";
                    return;
                }
                EquipInfo item = equipInfoListByTypeAndQuality[0];
                switch (item.quality)
                {
                    case Quality.S:
                        {
                            base.SetControllerState("c1", 1, "c1");
                            base.SetControllerState("c5", 0, "c5");
                            break;
                        }
                    case Quality.A:
                        {
                            base.SetControllerState("c1", 2, "c1");
                            base.SetControllerState("c5", 1, "c5");
                            break;
                        }
                    case Quality.B:
                        {
                            base.SetControllerState("c1", 3, "c1");
                            base.SetControllerState("c5", 2, "c5");
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                base.SetControllerState("c2", 1, "c2");
                // This branch assigns no icon, so the cell keeps whatever icon it had before.
                this.gcom.text = string.Concat(item.name, "碎片");
                this.counttext.text = string.Concat("x", this.reward.count);
                return;
            }
            // Generic EquipPiece: reward.id is the equipment id, and the cell shows that item's
            // icon with the piece suffix on its name.
            EquipInfo equipInfo1 = GameManager.GetInstance().localdata.GetEquipInfo(this.reward.id);
            base.SetControllerState("c2", 1, "c2");
            switch (equipInfo1.quality)
            {
                case Quality.S:
                    {
                        base.SetControllerState("c1", 1, "c1");
                        base.SetControllerState("c5", 0, "c5");
                        break;
                    }
                case Quality.A:
                    {
                        base.SetControllerState("c1", 2, "c1");
                        base.SetControllerState("c5", 1, "c5");
                        break;
                    }
                case Quality.B:
                    {
                        base.SetControllerState("c1", 3, "c1");
                        base.SetControllerState("c5", 2, "c5");
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            base.SetControllerState("c2", 1, "c2");
            this.gcom.icon = string.Concat("ui://Lib/", equipInfo1.icon);
            this.gcom.text = string.Concat(equipInfo1.name, "碎片");
            this.counttext.text = string.Concat("x", this.reward.count);
            return;
        }
        // Coin resets all three layout controllers to 0 and sets both title and title2, since the
        // piece layout reads title2.
        base.SetControllerState("c1", 0, "c1");
        base.SetControllerState("c2", 0, "c2");
        base.SetControllerState("c5", 0, "c5");
        this.gcom.icon = this.reward.GetIconUrl();
        this.gcom.text = "金币";
        this.gcom.GetChild("title2").text = "金币";
        this.counttext.text = string.Concat("x", this.reward.count);
    }
}

/// <summary>
/// Singleton that plays the box-opening animation and then steps through a RewardProcess list; when
/// the list is done the instance is disposed and the singleton reference cleared.
/// </summary>
public class ShowAllRewardManager : GPanelBase
{
    /// <summary>
    /// Raw rewards from the List&lt;Reward&gt; overload; used only to build rewardprocesslist.
    /// </summary>
    private List<Reward> rewardlist;

    /// <summary>
    /// The sequence being shown; doNextShow reads it by showIndex.
    /// </summary>
    private List<RewardProcess> rewardprocesslist;

    public bool needRemovePackage = true;

    /// <summary>
    /// True from a successful BeginShow until CheckShowOver finds the list exhausted.
    /// </summary>
    public bool isOnShow;

    /// <summary>
    /// Count of items already taken from rewardprocesslist; the sequence is over when it reaches
    /// Count.
    /// </summary>
    private int showIndex;

    /// <summary>
    /// 1-based count of Get and GetNew items met in this sequence, passed to GetAction.
    /// </summary>
    private int getIndex;

    /// <summary>
    /// Optional handler for Get and GetNew items; when set it replaces the OneItemPanel popup, and
    /// nothing else advances the sequence after it unless it calls doNextShow.
    /// </summary>
    private Action<RewardProcess, int> GetAction;

    /// <summary>
    /// When true, Get items whose reward is neither Hero nor Equip are skipped without a popup.
    /// </summary>
    private bool OnlyShowGetFull;

    /// <summary>
    /// Box animation created in Init; destroyed when its "over" event fires or when BeginShow skips
    /// the opening.
    /// </summary>
    private SkeletonAnimation boxSkeleton;

    /// <summary>
    /// The "icon" graph that hosts the box animation through a GoWrapper.
    /// </summary>
    private GObject iconGraph;

    private static ShowAllRewardManager _instance;

    /// <summary>
    /// Follow-up actions, including BeginShow calls deferred while the panel was visible;
    /// CheckOverBack runs one per finished sequence.
    /// </summary>
    private Queue<Action> OverCallBack = new Queue<Action>();

    public ShowAllRewardManager()
    {
    }

    /// <summary>
    /// Dispose clears _instance, so a call after a finished sequence returns a fresh object.
    /// </summary>
    public static ShowAllRewardManager GetInstance()
    {
        if (ShowAllRewardManager._instance == null)
        {
            ShowAllRewardManager._instance = new ShowAllRewardManager();
        }
        return ShowAllRewardManager._instance;
    }

    public override void Dispose()
    {
        base.Dispose();
        ShowAllRewardManager._instance = null;
    }

    /// <summary>
    /// Builds the box: instantiates the prefab from Resources, scales it by 60, selects skin "1",
    /// resets it, loops "idle1" and embeds it in the icon graph. Its event handler is what moves
    /// the sequence on after the open animation.
    /// </summary>
    public override void Init(GComponent c)
    {
        base.Init(c);
        this.needRemovePackage = true;
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        this.iconGraph = this.gcom.GetChild("icon");
        GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("hylm/box")) as GameObject;
        this.boxSkeleton = gameObject.GetComponent<SkeletonAnimation>();
        this.boxSkeleton.transform.localScale = new Vector3(60f, 60f, 60f);
        this.boxSkeleton.initialSkinName = "1";
        this.boxSkeleton.Reset();
        this.boxSkeleton.state.SetAnimation(0, "idle1", true);
        GoWrapper goWrapper = new GoWrapper(this.boxSkeleton.gameObject);
        this.iconGraph.asGraph.SetNativeObject(goWrapper);
        this.boxSkeleton.state.Event += new Spine.AnimationState.EventDelegate(this.HandleEvent);
    }

    /// <summary>
    /// Reacts to Spine events on the box: "open" only plays a sound, "over" removes the box and
    /// starts the first reward, and any other event is ignored.
    /// </summary>
    private void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        string name = e.Data.name;
        if (string.Equals(name, "open"))
        {
            AudioManager.GetInstance().PlaySound("play_magic_cast4");
            return;
        }
        if (!string.Equals(name, "over"))
        {
            return;
        }
        UnityEngine.Object.Destroy(this.boxSkeleton.gameObject);
        this.iconGraph.visible = false;
        this.doNextShow();
    }

    /// <summary>
    /// Callbacks run in FIFO order, one each time a sequence ends through CheckOverBack.
    /// </summary>
    public void SetOverCallBack(Action callback)
    {
        this.OverCallBack.Enqueue(callback);
    }

    /// <summary>
    /// Converts raw rewards into process steps via ToGetReward, stores both lists, then defers to
    /// the overload below, which may itself queue the call.
    /// </summary>
    public void BeginShow(List<Reward> _rewardlist, bool needShowOpen = true, Action<RewardProcess, int> getaction = null, bool _OnlyShowGetFull = false)
    {
        this.rewardlist = _rewardlist;
        this.rewardprocesslist = GameManager.GetInstance().ToGetReward(this.rewardlist, true);
        this.BeginShow(this.rewardprocesslist, needShowOpen, getaction, _OnlyShowGetFull);
    }

    public void BeginShow(List<RewardProcess> _prolist, bool needShowOpen = true, Action<RewardProcess, int> getaction = null, bool _OnlyShowGetFull = false)
    {
        // While a sequence is on screen, the call is captured with its arguments and replayed when
        // the current sequence ends; the lambda captures this instance, so the replay runs on this
        // object.
        if (this.gcom != null && this.gcom.visible)
        {
            this.SetOverCallBack(() => this.BeginShow(_prolist, needShowOpen, getaction, _OnlyShowGetFull));
            return;
        }
        // An empty list only logs; nothing is shown and queued callbacks are not run.
        if (_prolist.Count == 0)
        {
            UnityEngine.Debug.Log(" RewardProcess 长度为零 应该是调用ToGetReward没有正确传参");
            return;
        }
        this.OnlyShowGetFull = _OnlyShowGetFull;
        // Show(true) comes first because, on first use, it creates the component and, through
        // Init, the box skeleton used below.
        this.Show(true);
        this.GetAction = getaction;
        this.rewardprocesslist = _prolist;
        this.showIndex = 0;
        this.getIndex = 0;
        this.isOnShow = true;
        // Without the opening animation the box is removed and the first item is shown at once.
        if (!needShowOpen)
        {
            if (this.boxSkeleton != null && this.boxSkeleton.gameObject != null)
            {
                UnityEngine.Object.Destroy(this.boxSkeleton.gameObject);
            }
            this.iconGraph.visible = false;
            this.doNextShow();
            return;
        }
        // The open animation is not restarted when it is already current; its "over" event later
        // reaches doNextShow through HandleEvent.
        if (!string.Equals(this.boxSkeleton.state.GetCurrent(0).animation.name, "open"))
        {
            AudioManager.GetInstance().PlaySound("play_magic_cast16");
            this.boxSkeleton.state.SetAnimation(0, "open", false);
        }
    }

    /// <summary>
    /// Has a side effect: when the list is exhausted it hides the panel, which disposes the
    /// instance. Example: with 3 items and showIndex 3 it returns true and closes; with showIndex 2
    /// it returns false and changes nothing.
    /// </summary>
    public bool CheckShowOver()
    {
        if (this.showIndex < this.rewardprocesslist.Count)
        {
            return false;
        }
        this.isOnShow = false;
        this.Show(false);
        return true;
    }

    /// <summary>
    /// Runs at most one queued callback, so there is one follow-up per finished sequence.
    /// </summary>
    private void CheckOverBack()
    {
        if (this.OverCallBack.Count > 0)
        {
            Action action = this.OverCallBack.Dequeue();
            action();
        }
    }

    /// <summary>
    /// Increments showIndex first, then reads the item at the previous index, so the first call
    /// shows item 0. Each popup branch passes a close callback that calls CheckShowOver again. If
    /// items remain, the callback closes the popup and recurses; otherwise it closes the popup and
    /// runs one queued follow-up.
    /// </summary>
    public void doNextShow()
    {
        if (this.CheckShowOver())
        {
            this.CheckOverBack();
            return;
        }
        this.showIndex = this.showIndex + 1;
        RewardProcess item = this.rewardprocesslist[this.showIndex - 1];
        if (item.actiontype != RewardActionType.Get && item.actiontype != RewardActionType.GetNew)
        {
            if (item.actiontype != RewardActionType.EquipPieceCompose)
            {
                if (item.actiontype != RewardActionType.EquipUpStep)
                {
                    if (item.actiontype != RewardActionType.HeroUpStep)
                    {
                        // The unlock panel gets the save held in savedata under the item's hero id
                        // rather than the item's own herosave.
                        if (item.actiontype == RewardActionType.NewHeroSkill)
                        {
                            int num = item.heroskillid;
                            HeroSave heroSave = item.herosave;
                            UnityEngine.Debug.Log(string.Concat("show NewHeroSkill :", num));
                            UnlockSkillPanel.GetInstance().Refresh(GameManager.GetInstance().savedata.GetHeroSave(heroSave.id), num, 1, () => {
                                if (!this.CheckShowOver())
                                {
                                    UnlockSkillPanel.GetInstance().Close();
                                    this.doNextShow();
                                    return;
                                }
                                UnlockSkillPanel.GetInstance().Close();
                                this.CheckOverBack();
                            });
                        }
                        // Any other action type returns with nothing shown and no callback
                        // pending, so the sequence does not advance from here.
                        return;
                    }
                    HeroSave heroSafe = item.herosave;
                    // Shows the range from the save's current step to step plus UpCount; for step
                    // 4 and UpCount 2 that is 4 to 6.
                    StageHeroPanel.GetInstance().Refresh(new HeroStageUpInfo(heroSafe, heroSafe.step, heroSafe.step + item.UpCount), () => {
                        if (!this.CheckShowOver())
                        {
                            StageHeroPanel.GetInstance().Close();
                            this.doNextShow();
                            return;
                        }
                        StageHeroPanel.GetInstance().Close();
                        this.CheckOverBack();
                    });
                    return;
                }
                EquipSave equipSafe = item.equipsave;
                // The panel's queue is cleared first so only this entry is shown and its close
                // callback drives the next step.
                StageEquipPanel.GetInstance().ClearRewardQue();
                StageEquipPanel.GetInstance().AddItem(equipSafe, equipSafe.step, equipSafe.step + item.UpCount);
                StageEquipPanel.GetInstance().CheckShowFirst(() => {
                    if (!this.CheckShowOver())
                    {
                        StageEquipPanel.GetInstance().Close();
                        this.doNextShow();
                        return;
                    }
                    StageEquipPanel.GetInstance().Close();
                    this.CheckOverBack();
                });
                return;
            }
            // Piece-full entries use rewarddata.id as an equipment id to find the composed item.
            EquipInfo equipInfo = GameManager.GetInstance().localdata.GetEquipInfo(item.rewarddata.id);
            PieceFullPanel.GetInstance().ClearRewardQue();
            PieceFullPanel.GetInstance().AddItem(equipInfo);
            PieceFullPanel.GetInstance().CheckShowFirst(() => {
                if (!this.CheckShowOver())
                {
                    PieceFullPanel.GetInstance().Close();
                    this.doNextShow();
                    return;
                }
                PieceFullPanel.GetInstance().Close();
                this.CheckOverBack();
            });
            return;
        }
        // getIndex counts only Get and GetNew items, so it can lag showIndex; with items [Get,
        // HeroUpStep, Get] the second Get receives 2.
        this.getIndex = this.getIndex + 1;
        if (this.GetAction != null)
        {
            this.GetAction(item, this.getIndex);
            return;
        }
        // Starts as true so every Get item is shown unless OnlyShowGetFull filters it.
        bool onlyShowGetFull = true;
        if (this.OnlyShowGetFull)
        {
            switch (item.rewarddata.type) {
                case RewardType.Hero:
                case RewardType.Equip:
                    {
                        onlyShowGetFull = true;
                        break;
                    }
                default:
                    {
                        onlyShowGetFull = false;
                        break;
                    }
            }
        }
        // Skipped items recurse straight into the next step, so each skipped item in a run adds
        // one stack frame.
        if (!onlyShowGetFull)
        {
            this.doNextShow();
            return;
        }
        // Same pattern as the other popups: one queued reward, with the close callback advancing
        // the sequence.
        OneItemPanel.GetInstance().ClearRewardQue();
        OneItemPanel.GetInstance().AddItem(item.rewarddata);
        OneItemPanel.GetInstance().CheckShowFirst(() => {
            if (!this.CheckShowOver())
            {
                OneItemPanel.GetInstance().Close();
                this.doNextShow();
                return;
            }
            OneItemPanel.GetInstance().Close();
            this.CheckOverBack();
        });
    }

    /// <summary>
    /// Creates the component on first use or after disposal, loading the rewardget package only if
    /// absent. Hiding unregisters the view from UIControlG, disposes the instance, and then lets
    /// two guide flows continue if they exist and are not finished. The package stays loaded.
    /// </summary>
    public override void Show(bool b)
    {
        if (this.gcom == null || this.transform == null)
        {
            if (UIPackage.GetByName("rewardget") == null)
            {
                UIPackage.AddPackage("ui/rewardget");
            }
            GComponent gComponent = UIPackage.CreateObject("rewardget", "ShowAllRewardManager").asCom;
            GRoot.inst.AddChild(gComponent);
            this.Init(gComponent);
            this.gcom.fairyBatching = true;
            this.gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(base.transform.gameObject);
            return;
        }
        UIControlG.GetInstance().closeUI(base.transform.gameObject);
        // Dispose runs before the guides resume, so _instance is already cleared when they
        // continue.
        this.Dispose();
        if (Guide02.GetInstance().transform != null && !Guide02.GetInstance().guideOver)
        {
            Guide02.GetInstance().GoOnGuide();
        }
        if (GuideEquip.GetInstance().transform != null && !GuideEquip.GetInstance().guideOver)
        {
            GuideEquip.GetInstance().GoOnGuide();
        }
    }
}

/// <summary>
/// Singleton popup for equipment step-ups; entries wait in rewardQue and are shown one at a time,
/// and the panel only closes once the queue is empty.
/// </summary>
public class StageEquipPanel : GPanelBase
{
    /// <summary>
    /// Set by CheckShowFirst; when present, the close button calls it instead of Close, leaving
    /// closing to the caller.
    /// </summary>
    private Action OnCloseAction;

    /// <summary>
    /// Reused reward cell that shows the upgraded item.
    /// </summary>
    private RewardItem rewardItem;

    /// <summary>
    /// Component on the panel's display object that runs the FlyWord coroutine.
    /// </summary>
    private MonoComponent mono;

    private static StageEquipPanel _instance;

    /// <summary>
    /// Pending step-up entries, shown in FIFO order.
    /// </summary>
    private Queue<EquipStageUpInfo> rewardQue = new Queue<EquipStageUpInfo>();

    public StageEquipPanel()
    {
    }

    public static StageEquipPanel GetInstance()
    {
        if (StageEquipPanel._instance == null)
        {
            StageEquipPanel._instance = new StageEquipPanel();
        }
        return StageEquipPanel._instance;
    }

    /// <summary>
    /// Wires the close button to onbackBtn and to TV navigation as the only button in the table,
    /// binds the Item child to a RewardItem, and adds the coroutine host.
    /// </summary>
    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject child = c.GetChild("CloseBtn");
        child.onClick.Add(new EventCallback0(this.onbackBtn));
        control.backBtn = UIManager.GetInstance().AddTvBtnG(child);
        this.rewardItem = new RewardItem();
        this.rewardItem.Init(c.GetChild("Item").asCom);
        List<TVBtnG> tVBtnGs = new List<TVBtnG>();
        tVBtnGs.Add(control.backBtn);
        control.refreshButtonsTable(tVBtnGs, tVBtnGs.Count, 1, 1, 0, 0);
        this.mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }

    public void onbackBtn()
    {
        if (this.OnCloseAction != null)
        {
            this.OnCloseAction();
            return;
        }
        this.Close();
    }

    /// <summary>
    /// Closing with entries still queued shows the next entry instead; only an empty queue clears
    /// OnCloseAction and closes.
    /// </summary>
    public override void Close()
    {
        if (this.CheckShow())
        {
            return;
        }
        this.OnCloseAction = null;
        base.Close();
    }

    public void ClearRewardQue()
    {
        this.rewardQue.Clear();
    }

    public void AddItem(EquipSave equip, int oldstage, int nowstage)
    {
        this.rewardQue.Enqueue(new EquipStageUpInfo(equip, oldstage, nowstage));
    }

    /// <summary>
    /// Stores the callback even when the queue is empty and then returns false without showing;
    /// otherwise shows the panel and dequeues the first entry.
    /// </summary>
    public bool CheckShowFirst(Action _OnCloseAction = null)
    {
        this.OnCloseAction = _OnCloseAction;
        if (this.rewardQue.Count <= 0)
        {
            return false;
        }
        this.Show(true);
        EquipStageUpInfo equipStageUpInfo = this.rewardQue.Dequeue();
        this.refresh(equipStageUpInfo);
        return true;
    }

    /// <summary>
    /// Same as CheckShowFirst but keeps the current OnCloseAction; Close uses it to show the next
    /// entry.
    /// </summary>
    public bool CheckShow()
    {
        if (this.rewardQue.Count <= 0)
        {
            return false;
        }
        this.Show(true);
        EquipStageUpInfo equipStageUpInfo = this.rewardQue.Dequeue();
        this.refresh(equipStageUpInfo);
        return true;
    }

    /// <summary>
    /// Sets c3 to 1 one second after the panel is shown; each Show(true) starts a new run.
    /// </summary>
    private IEnumerator FlyWord()
    {
        yield return new WaitForSeconds(1f);
        base.SetControllerState("c3", 1, "c3");
    }

    /// <summary>
    /// Fills the cell with a count-1 Equip reward and c3=0, so the cell shows no quantity. The old
    /// step gives the "description: value" line and the new step only its value; both step labels
    /// are the star URL followed by the step number. Quality sets the panel's c1 (S 1, A 2, B 3);
    /// other qualities leave it unchanged.
    /// </summary>
    private void refresh(EquipStageUpInfo stageUpInfo)
    {
        UnityEngine.Debug.Log(string.Concat(new object[] { " StageEquipPanel ~", stageUpInfo.oldstage, " =>", stageUpInfo.nowstage }));
        this.rewardItem.Refresh(new Reward(RewardType.Equip, stageUpInfo.save.id, 1), 0, true);
        EquipInfo info = stageUpInfo.save.GetInfo();
        this.gcom.GetChild("title").text = info.name;
        EquipAddition equipAddition = GameManager.GetInstance().GetEquipAddition(info, stageUpInfo.oldstage);
        this.gcom.GetChild("numText1").text = string.Concat(equipAddition.info.des, ": ", equipAddition.value);
        EquipAddition equipAdditionL = GameManager.GetInstance().GetEquipAddition(info, stageUpInfo.nowstage);
        this.gcom.GetChild("numText2").text = string.Empty + equipAdditionL.value;
        this.gcom.GetChild("stepBefore").text = string.Concat(GameManager.GetInstance().GetStarUrl(), stageUpInfo.oldstage);
        this.gcom.GetChild("stepAfter").text = string.Concat(GameManager.GetInstance().GetStarUrl(), stageUpInfo.nowstage);
        switch (info.quality)
        {
            case Quality.S:
                {
                    base.SetControllerState("c1", 1, "c1");
                    return;
                }
            case Quality.A:
                {
                    base.SetControllerState("c1", 2, "c1");
                    return;
                }
            case Quality.B:
                {
                    base.SetControllerState("c1", 3, "c1");
                    return;
                }
            default:
                {
                    return;
                }
        }
    }

    /// <summary>
    /// Builds the component lazily like the manager and sets openAct to switch c2 to 1. Hiding
    /// unregisters the view, unloads the rewardget package if it is loaded, and disposes.
    /// </summary>
    public override void Show(bool b)
    {
        if (this.gcom == null || this.transform == null)
        {
            if (UIPackage.GetByName("rewardget") == null)
            {
                UIPackage.AddPackage("ui/rewardget");
            }
            GComponent gComponent = UIPackage.CreateObject("rewardget", "StageEquipPanel").asCom;
            GRoot.inst.AddChild(gComponent);
            this.Init(gComponent);
            this.gcom.fairyBatching = true;
            this.gcom.MakeFullScreen();
            this.openAct = () => this.SetControllerState("c2", 1, "c2");
        }
        base.Show(b);
        if (!b)
        {
            UIControlG.GetInstance().closeUI(base.transform.gameObject);
            if (UIPackage.GetByName("rewardget") != null)
            {
                UIPackage.RemovePackage("ui/rewardget");
            }
            this.Dispose();
            return;
        }
        UIControlG.GetInstance().addUI(base.transform.gameObject);
        this.mono.StartCoroutine(this.FlyWord());
    }
}

/// <summary>
/// Equipment save with its step before and after an upgrade; built from step and step + UpCount, so
/// step 2 with UpCount 1 gives 2 and 3.
/// </summary>
public struct EquipStageUpInfo
{
    public EquipSave save;

    public int oldstage;

    public int nowstage;

    public EquipStageUpInfo(EquipSave i, int o, int n)
    {
        this.save = i;
        this.oldstage = o;
        this.nowstage = n;
    }
}
