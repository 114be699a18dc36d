/*
 * Displays a hero's level-up result, then walks the player through any skills the new level
 * unlocked. Refresh builds the panel via Show(true) and fills in the old-level and new-level stats
 * at the hero's current step. It also reports the fight power difference to PowerChangePanel and
 * records in skillopenlist each skill whose open state turned from false to true. The confirm
 * button calls Close, which copies that list, closes this panel and hands the copy to
 * showOpenSkill, which presents the skills one at a time through UnlockSkillPanel. Show builds and
 * tears down the component the same way StageHeroPanel does, but has no guide counter; the Guide04
 * hook is added in Refresh instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using DG.Tweening;
using System;

public class TrainHeroPanel : GPanelBase
{
    GObject titleText;
    GObject nameText;
    GObject lifeText;
    GObject attText;
    GObject defText;
    GObject moveText;
    GObject LvText;
    GObject lifeTextNow;
    GObject attTextNow;
    GObject defTextNow;
    GObject moveTextNow;
    GObject LvNowText;
    GObject quaSprite;
    GObject iconSprite;
    GObject sureBtn;
    HeroSave herosave;
    MonoComponent mono;

    static TrainHeroPanel _instance = null;
    public static TrainHeroPanel GetInstance()
    {
        if (_instance == null)
            _instance = new TrainHeroPanel();
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG ct = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        titleText = c.GetChild("Title");
        LvText = c.GetChild("oldNum");
        lifeText = c.GetChild("Life");
        attText = c.GetChild("Att");
        defText = c.GetChild("Def");
        moveText = c.GetChild("Move");
        quaSprite = c.GetChild("Qua");
        iconSprite = c.GetChild("Icon");
        iconSprite.visible = true;
        LvNowText = c.GetChild("newNum");
        lifeTextNow = c.GetChild("LifeNow");
        attTextNow = c.GetChild("AttNow");
        defTextNow = c.GetChild("DefNow");
        moveTextNow = c.GetChild("MoveNow");
        sureBtn = c.GetChild("SureBtn");
        // Confirm closes directly; the skill unlock chain starts from Close rather than from a
        // stored callback.
        sureBtn.onClick.Add(Close);

        List<TVBtnG> tvbtns = new List<TVBtnG>();
        tvbtns.Add(UIManager.GetInstance().AddTvBtnG(sureBtn));
        ct.refreshButtonsTable(tvbtns, tvbtns.Count, tvbtns.Count, 1);
        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }

    /// <summary>
    /// Filled by Refresh with ids taken from info.skilllist and read by Close.
    /// </summary>
    List<int> skillopenlist = new List<int>();
    public override void Close()
    {
        // The copy lets showOpenSkill consume its own list without emptying this field, and a
        // later Refresh that clears the field leaves a running chain untouched.
        List<int> tmpskillopenlist = new List<int>(skillopenlist);
        base.Close();
        // Skills are shown only after this panel has closed; when no skill was unlocked, closing
        // ends here.
        if (tmpskillopenlist.Count > 0)
        {
            showOpenSkill(tmpskillopenlist);
        }
    }
    void GoOnGuide()
    {
        Guide04.GetInstance().GoOnGuide();
        // Removes itself after running, so the Guide04 step fires once per hookup.
        openAct -= GoOnGuide;
    }
    public void Refresh(HeroSave _herosave, int _oldLv)
    {
        Show(true);
        // Hooks the guide step onto openAct only while Guide04 has a transform and is unfinished;
        // Show runs first, so a rebuild's reset of openAct happens before this addition.
        if (Guide04.GetInstance().transform != null && Guide04.GetInstance().guideOver == false)
        {
            openAct += GoOnGuide;
        }
        herosave = _herosave;
        HeroInfo info = herosave.GetInfo();
        SetControllerState("c4", (int)info.quality);

        // Current stats come from the save itself; the old ones below come from the id, the old
        // level and the current step, so only the level differs between the columns.
        Attribute nowAttr = GameManager.GetInstance().GetHeroAttribute(_herosave);

        // The step controller shows the hero's current step, which a level-up leaves unchanged.
        gcom.GetChild("step").asCom.GetController("c1").selectedIndex = herosave.step;
        LvNowText.text = (herosave.lv) + "级";
        lifeTextNow.text = nowAttr.maxhp.ToString();
        attTextNow.text = nowAttr.att.ToString();
        defTextNow.text = nowAttr.def.ToString();
        moveTextNow.text = nowAttr.speed.ToString();
        List<float> fs = new List<float>();
        fs.Add(lifeTextNow.asTextField.width);
        fs.Add(attTextNow.asTextField.width);
        fs.Add(defTextNow.asTextField.width);
        fs.Add(moveTextNow.asTextField.width);
        // After sorting, index 3 holds the widest of the four fields, and every field is widened
        // to it so the column stays aligned.
        fs.Sort();
        lifeTextNow.asTextField.width = fs[3];
        attTextNow.asTextField.width = fs[3];
        defTextNow.asTextField.width = fs[3];
        moveTextNow.asTextField.width = fs[3];
        GameObject g = null;
        // Falls back to the hero01 prefab when none exists for this id; e.g. id 12 loads
        // hylm/hero012 if that prefab is present.
        if (Resources.Load("hylm/hero0" + info.id) == null)
        {
            g = MonoBehaviour.Instantiate(Resources.Load("hylm/hero01")) as GameObject;
        }
        else
        {
            g = MonoBehaviour.Instantiate(Resources.Load("hylm/hero0" + info.id)) as GameObject;
        }

        // Only the skeleton child is kept for display: the Hero component is removed, the skeleton
        // is scaled and looped on idle, it is wrapped into the Icon graph, and the instantiated
        // root is destroyed.
        MonoBehaviour.Destroy(g.GetComponent<Hero>());
        SkeletonAnimation skeletonAnimation = g.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        skeletonAnimation.transform.localScale = new Vector3(100f, 100f, 100f);
        skeletonAnimation.state.SetAnimation(0, "idle", true);

        GoWrapper w = new GoWrapper(skeletonAnimation.gameObject);
        iconSprite.asGraph.SetNativeObject(w);

        GameObject.Destroy(g);
        Attribute oldAttr = GameManager.GetInstance().GetHeroAttribute(_herosave.id, _oldLv, _herosave.step);
        LvText.text = _oldLv + "级";
        lifeText.text = "生命：" + oldAttr.maxhp.ToString();
        attText.text = "攻击：" + oldAttr.att.ToString();
        defText.text = "防御：" + oldAttr.def.ToString();
        moveText.text = "速度：" + oldAttr.speed.ToString();

        int fightpower = oldAttr.fightpower;
        // Passes the gain in fight power, e.g. 1500 now minus 1320 before gives 180.
        PowerChangePanel.GetInstance().Refresh(nowAttr.fightpower - fightpower);

        List<bool> prerstat = GameManager.GetInstance().GetHeroSkillOpenStat(herosave.id, _oldLv, herosave.step);
        List<bool> nowstat = GameManager.GetInstance().GetHeroSkillOpenStat(herosave.id, herosave.lv, herosave.step);
        skillopenlist.Clear();
        // Index i of both state lists pairs with info.skilllist[i]; with before [true, false,
        // false] and now [true, true, false], only skilllist[1] is added. Skills already open or
        // still closed are skipped.
        for (int i = 0; i < prerstat.Count; i++)
        {
            if (prerstat[i] == false && nowstat[i] == true)
            {
                skillopenlist.Add(info.skilllist[i]);
            }
        }

    }

    /// <summary>
    /// Shows the first id with open type 2. Its callback removes that id, closes the unlock panel
    /// and recurses, so the list [5, 8] shows 5, then 8, and the chain stops once the list is
    /// empty.
    /// </summary>
    void showOpenSkill(List<int> _skillopenlist)
    {
        if (_skillopenlist.Count > 0)
        {
            UnlockSkillPanel.GetInstance().Refresh(herosave, _skillopenlist[0], 2, () =>
            {
                _skillopenlist.RemoveAt(0);
                UnlockSkillPanel.GetInstance().Close();
                showOpenSkill(_skillopenlist);
            });
        }
    }

    IEnumerator FlyWord()
    {
        yield return new WaitForSeconds(1);
        SetControllerState("c2", 1);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            if (FairyGUI.UIPackage.GetByName("heroget") == null)
                UIPackage.AddPackage("ui/heroget");
            GComponent panel = FairyGUI.UIPackage.CreateObject("heroget", "TrainHeroPanel").asCom;
            GRoot.inst.AddChild(panel);

            Init(panel);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            openAct = () =>
            {
                SetControllerState("c1", 1);
            };
        }
        base.Show(b);

        if (b)
        {
            // Runs on the MonoComponent from Init and switches controller c2 after one second.
            mono.StartCoroutine(FlyWord());
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            // Unregisters the panel, removes the heroget package shared with the other panels when
            // it is loaded, and disposes the component, so the next Show(true) rebuilds it.
            UIControlG.GetInstance().closeUI(transform.gameObject);
            FairyGUI.UIPackage package = FairyGUI.UIPackage.GetByName("heroget");
            if (package != null)
                UIPackage.RemovePackage("ui/heroget");
            Dispose();
        }
    }
}
