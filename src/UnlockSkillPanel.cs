/*
 * Shows a single newly unlocked skill together with the hero's idle animation. Refresh builds the
 * panel through Show(true) and stores the optional close callback. It then draws the hero
 * skeleton, colors the hero name by quality and picks a star-based or level-based unlock sentence
 * from the open type. The confirm button runs the callback when one is set and closes the panel
 * otherwise; Close clears the callback, so a later Refresh without one falls back to plain
 * closing.
 */
using UnityEngine;
using System.Collections.Generic;
using FairyGUI;
using System;

public class UnlockSkillPanel : GPanelBase
{
    GObject iconSprite;
    GObject skillobj;
    GObject sureBtn;

    Action OnCloseAction;
    static UnlockSkillPanel _instance = null;
    public static UnlockSkillPanel GetInstance()
    {
        if (_instance == null)
            _instance = new UnlockSkillPanel();
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        ControlUITVG ct = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        sureBtn = c.GetChild("SureBtn");
        // With a callback, as TrainHeroPanel's skill chain passes, closing is left to that
        // callback.
        sureBtn.onClick.Add(onBackBtn);
        iconSprite = c.GetChild("Icon");
        skillobj = c.GetChild("skill");


        List<TVBtnG> tvbtns = new List<TVBtnG>();
        tvbtns.Add(UIManager.GetInstance().AddTvBtnG(sureBtn));
        ct.refreshButtonsTable(tvbtns, tvbtns.Count, tvbtns.Count, 1);
    }

    void onBackBtn()
    {
        if (OnCloseAction != null)
            OnCloseAction();
        else
            Close();
    }

    public override void Close()
    {
        OnCloseAction = null;
        base.Close();
    }
    public void Refresh(HeroSave herosave,int skillid,int opentype, Action _OnCloseAction = null)
    {
        Show(true);
        // Stored after Show(true), so it replaces any callback left from the previous skill in a
        // chain.
        OnCloseAction = _OnCloseAction;
        HeroInfo info = herosave.GetInfo();
        GameObject sprite = null;
        sprite = MonoBehaviour.Instantiate(Resources.Load("hylm/hero0" + info.id)) as GameObject;
        MonoBehaviour.Destroy(sprite.GetComponent<Hero>());
        SkeletonAnimation skeletonAnimation = sprite.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        skeletonAnimation.transform.localScale = new Vector3(100f, 100f, 100f);
        skeletonAnimation.state.SetAnimation(0, "idle", true);

        GoWrapper w = new GoWrapper(skeletonAnimation.gameObject);
        iconSprite.asGraph.SetNativeObject(w);

        GameObject.Destroy(sprite);
        SetControllerState("c1", (int)info.quality);
        // Indexed by quality minus one, so qualities 1 to 3 map to the three hex colors in order;
        // the same quality value also selects controller c1 above.
        List<string> quaColor = new List<string> { "#3DFE7C", "#C87EEE", "#FFE050" };
        SkillInfo skillInfo = GameManager.GetInstance().localdata.GetSkillInfo(skillid);
        // Open type 1 cites the skill's unlock star count; any other value, such as the 2 passed
        // by TrainHeroPanel, cites its unlock level.
        if (opentype == 1)
        {
            this.gcom.GetChild("title").text = "[color=" + quaColor[(int)info.quality - 1] + "]" + info.name + "[/color]已达到" + skillInfo.unlockstep + "星开启技能";
        }
        else
        {
            this.gcom.GetChild("title").text = "[color=" + quaColor[(int)info.quality - 1] + "]" + info.name + "[/color]已达到" + skillInfo.unlocklv + "级开启技能";
        }

        // The icon URL is the Lib package prefix followed by the skill's icon name.
        skillobj.icon = "ui://Lib/" + skillInfo.icon;
        skillobj.text = skillInfo.note;
        // The skill item's controllers, name and percentage are filled only when the hero's step
        // already reaches the skill's unlock step; otherwise they keep whatever state they already
        // had.
        if (herosave.step >= skillInfo.unlockstep)
        {
            skillobj.asCom.GetController("c1").SetSelectedIndex(0);
            skillobj.asCom.GetController("c3").SetSelectedIndex((int)info.quality);
            skillobj.asCom.GetChild("name").asTextField.text = skillInfo.name;
            // Sets the title's value variable to the attack percent and applies it, e.g. 30
            // becomes "30%".
            skillobj.asCom.GetChild("title").asTextField.SetVar("value", skillInfo.attackpercent + "%").FlushVars();
        }
    }

    public override void Show(bool b)
    {
        // Rebuilds the component when it was never built or was disposed by an earlier
        // Show(false), loading the heroget package first if it is absent.
        if (gcom == null || transform == null)
        {
            if (FairyGUI.UIPackage.GetByName("heroget") == null)
                UIPackage.AddPackage("ui/heroget");
            GComponent panel = FairyGUI.UIPackage.CreateObject("heroget", "UnlockSkillPanel").asCom;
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
            // Unregisters the panel, removes the heroget package when it is loaded, and disposes
            // the component, so the next Refresh rebuilds it.
            UIControlG.GetInstance().closeUI(transform.gameObject);
            FairyGUI.UIPackage package = FairyGUI.UIPackage.GetByName("heroget");
            if (package != null)
                UIPackage.RemovePackage("ui/heroget");
            Dispose();
        }
    }
}
