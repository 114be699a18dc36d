/*
 * Displays a hero's star promotion. Refresh builds the panel through Show(true) when needed, then
 * fills in the old-star stats, the new-star stats and a looping idle skeleton of the hero. Init
 * runs only while Show rebuilds the component; it caches the child objects and wires the confirm
 * button to onBackBtn, which runs the caller's close callback when one was given and closes
 * otherwise. Show(true) registers the panel with UIControlG and starts the one-second FlyWord
 * coroutine. While the stage guide is unfinished, it also advances the saved guide counter and,
 * when GuideStage has a transform, chains GoOnGuide onto openAct. Show(false) unregisters the
 * panel, removes the heroget package and disposes the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using DG.Tweening;
using System;

public class StageHeroPanel : GPanelBase
{
    GObject oldNum;
    GObject newNum;
    GObject lifeText;
    GObject attText;
    GObject defText;
    GObject moveText;
    GObject lifeTextNow;
    GObject attTextNow;
    GObject defTextNow;
    GObject moveTextNow;
    GObject quaSprite;
    GObject iconSprite;
    GObject sureBtn;
    HeroSave herosave;
    MonoComponent mono;
    HeroStageUpInfo heroStageUpInfo;
    /// <summary>
    /// Set by each Refresh and cleared by Close, so a Refresh without a callback makes the confirm
    /// button simply close the panel.
    /// </summary>
    Action OnCloseAction;

    static StageHeroPanel _instance = null;
    /// <summary>
    /// Lazily creates the single panel object; the FairyGUI component behind it is built later by
    /// Show, not here.
    /// </summary>
    public static StageHeroPanel GetInstance()
    {
        if (_instance == null)
            _instance = new StageHeroPanel();
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        // ControlUITVG receives the one-button table built below; the MonoComponent added at the
        // end hosts the FlyWord coroutine.
        ControlUITVG ct = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        oldNum = c.GetChild("oldNum");
        newNum = c.GetChild("newNum");
        lifeText = c.GetChild("Life");
        attText = c.GetChild("Att");
        defText = c.GetChild("Def");
        moveText = c.GetChild("Move");
        quaSprite = c.GetChild("Qua");
        iconSprite = c.GetChild("Icon");
        iconSprite.visible = true;
        lifeTextNow = c.GetChild("LifeNow");
        attTextNow = c.GetChild("AttNow");
        defTextNow = c.GetChild("DefNow");
        moveTextNow = c.GetChild("MoveNow");
        sureBtn = c.GetChild("SureBtn");
        sureBtn.onClick.Add(onBackBtn);

        List<TVBtnG> tvbtns = new List<TVBtnG>();
        tvbtns.Add(UIManager.GetInstance().AddTvBtnG(sureBtn));
        ct.refreshButtonsTable(tvbtns, tvbtns.Count, tvbtns.Count, 1);
        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }
    void onBackBtn()
    {
        // With a callback set, the button leaves closing to the caller instead of calling Close.
        if(OnCloseAction!=null)
            OnCloseAction();
        else
            Close();
    }
    public override void Close()
    {
        OnCloseAction = null;
        base.Close();
    }
    public void Refresh(HeroStageUpInfo stageUpInfo, Action _OnCloseAction = null)
    {
        Debug.Log("StageHeroPanel ~~" + stageUpInfo.oldstage + " => " + stageUpInfo.nowstage);
        // Show(true) has to come first because it creates gcom and the cached children when they
        // do not exist yet.
        Show(true);
        OnCloseAction = _OnCloseAction;
        heroStageUpInfo = stageUpInfo;
        herosave = heroStageUpInfo.save;
        HeroInfo info = herosave.GetInfo();
        SetControllerState("c4", (int)info.quality);

        // Stats at the hero's current level for the new star count; preAttr below uses the same
        // level with the old star count, so only the stage differs between the two columns.
        Attribute upAttr = GameManager.GetInstance().GetHeroAttribute(herosave.id, herosave.lv, stageUpInfo.nowstage);

        oldNum.text = stageUpInfo.oldstage + "星";
        newNum.text = stageUpInfo.nowstage + "星";
        // The controller index is the new star count minus two, e.g. a promotion to 3 stars
        // selects index 1.
        SetControllerState("c3", stageUpInfo.nowstage - 2);
        gcom.GetChild("step").asCom.GetController("c1").selectedIndex = stageUpInfo.oldstage;
        lifeTextNow.text = upAttr.maxhp.ToString();
        attTextNow.text = upAttr.att.ToString();
        defTextNow.text = upAttr.def.ToString();
        moveTextNow.text = upAttr.speed.ToString();
        List<float> fs = new List<float>();
        fs.Add(lifeTextNow.asTextField.width);
        fs.Add(attTextNow.asTextField.width);
        fs.Add(defTextNow.asTextField.width);
        fs.Add(moveTextNow.asTextField.width);
        // Sorting ascending puts the widest of the four fields at index 3, so all four get that
        // width and line up; widths 40, 52, 36, 48 all become 52.
        fs.Sort();
        lifeTextNow.asTextField.width = fs[3];
        attTextNow.asTextField.width = fs[3];
        defTextNow.asTextField.width = fs[3];
        moveTextNow.asTextField.width = fs[3];
        GameObject sprite = null;
        // The prefab path appends the hero id to "hero0", e.g. id 7 loads hylm/hero07.
        sprite = MonoBehaviour.Instantiate(Resources.Load("hylm/hero0" + info.id)) as GameObject;
        // Only the skeleton child is displayed: the Hero component is removed, the skeleton is
        // scaled up, set looping on idle and wrapped into the Icon graph, and the instantiated
        // root is then destroyed.
        MonoBehaviour.Destroy(sprite.GetComponent<Hero>());
        SkeletonAnimation skeletonAnimation = sprite.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        skeletonAnimation.transform.localScale = new Vector3(100f, 100f, 100f);
        skeletonAnimation.state.SetAnimation(0, "idle", true);

        GoWrapper w = new GoWrapper(skeletonAnimation.gameObject);
        iconSprite.asGraph.SetNativeObject(w);

        GameObject.Destroy(sprite);
        Attribute preAttr = GameManager.GetInstance().GetHeroAttribute(herosave.id, herosave.lv, stageUpInfo.oldstage);
        lifeText.text = "生命：" + preAttr.maxhp.ToString();
        attText.text = "攻击：" + preAttr.att.ToString();
        defText.text = "防御：" + preAttr.def.ToString();
        moveText.text = "速度：" + preAttr.speed.ToString();
    }

    void GoOnGuide()
    {
        GuideStage.GetInstance().GoOnGuide();
        // Removes itself after running, so a later invocation of openAct does not advance the
        // guide again.
        openAct -= GoOnGuide;
    }
    IEnumerator FlyWord()
    {
        // Runs on the MonoComponent from Init and switches controller c2 one second after the
        // panel is shown.
        yield return new WaitForSeconds(1);
        SetControllerState("c2", 1);
    }

    public override void Show(bool b)
    {
        // Rebuilds the component when it was never built or was disposed by an earlier
        // Show(false), loading the heroget package first if it is absent.
        if (gcom == null || transform == null)
        {
            if (FairyGUI.UIPackage.GetByName("heroget") == null)
                UIPackage.AddPackage("ui/heroget");
            GComponent panel = FairyGUI.UIPackage.CreateObject("heroget", "StageHeroPanel").asCom;
            GRoot.inst.AddChild(panel);

            Init(panel);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            // Assigned with = so each rebuild starts from just this delegate; GoOnGuide may be
            // added on top of it later.
            openAct = () =>
            {
                SetControllerState("c1", 1);
            };
        }
        base.Show(b);

        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
            mono.StartCoroutine(FlyWord());
            if (GuideStage.GetInstance().guideOver == false)
            {
                if (GuideStage.GetInstance().transform != null && GuideStage.GetInstance().guideOver == false)
                {
                    openAct += GoOnGuide;
                }
                // Every Show(true) while the guide is unfinished increments the fourth guide
                // counter, then saves all four counter values.
                GameManager.GetInstance().savedata.account.guide[3]++;
                GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0], GameManager.GetInstance().savedata.account.guide[1], GameManager.GetInstance().savedata.account.guide[2], GameManager.GetInstance().savedata.account.guide[3]);
            }
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            // The heroget package is also loaded by TrainHeroPanel and UnlockSkillPanel; it is
            // removed here whenever it is present.
            FairyGUI.UIPackage package = FairyGUI.UIPackage.GetByName("heroget");
            if (package != null)
                UIPackage.RemovePackage("ui/heroget");
            Dispose();
        }
    }
}
