/*
 * Shows one hero's dictionary page. Refresh builds the panel through Show on first use and plays
 * the hero's skill sound. It then places a looping idle Spine skeleton into the icon graph, fills
 * the name, title, attack type, damage type and three story texts, and sets controllers from the
 * saved step and the hero quality. Show(true) registers the panel with UIControlG and makes the
 * icon and light visible; Show(false) hides them 0.1 seconds later through a coroutine on the
 * MonoComponent added in Init. The close action set in Show only unregisters the panel, and
 * disposing happens in CloseDic or in DicPanel's close action.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using Spine.Unity;
using UnityEngine;

public class DicDetailPanel : GPanelBase
{
    private MonoComponent mono;
    private HeroInfo heroinfo;

    private GGraph iconGraph;
    private GTextField nameText;
    private GTextField titletext;

    private GTextField attackType;
    private GTextField damageType;

    private GTextField story1;
    private GTextField story2;
    private GTextField story3;
    private ControlUITVG control;

    private AudioSource source;
    private static DicDetailPanel _instance;

    /// <summary>
    /// Lazily created single instance; its FairyGUI component is only built on the first Show, not
    /// here.
    /// </summary>
    public static DicDetailPanel GetInstance()
    {
        if (_instance == null) _instance = new DicDetailPanel();
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        var backbtngo = c.GetChild("CloseBtn");
        backbtngo.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(backbtngo);

        // Every content child sits under the "scaler" component; the close button is the only
        // direct child of the panel used.
        iconGraph = gcom.GetChild("scaler").asCom.GetChild("Icon").asGraph;
        nameText = gcom.GetChild("scaler").asCom.GetChild("HeroName").asTextField;
        titletext = gcom.GetChild("scaler").asCom.GetChild("HeroTitle").asTextField;
        attackType = gcom.GetChild("scaler").asCom.GetChild("AttackType").asTextField;
        damageType = gcom.GetChild("scaler").asCom.GetChild("DamageType").asTextField;
        story1 = gcom.GetChild("scaler").asCom.GetChild("Story1").asTextField;
        story2 = gcom.GetChild("scaler").asCom.GetChild("Story2").asTextField;
        story3 = gcom.GetChild("scaler").asCom.GetChild("Story3").asTextField;
        // The audio source and the MonoComponent are added to the panel's own game object each
        // time Init runs on a newly built component.
        source = transform.gameObject.AddComponent<AudioSource>();

        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
    }

    public void Refresh(HeroInfo _heroinfo)
    {
        // Show runs first because it calls Init on first use; before that, source, iconGraph and
        // the text fields are still null.
        Show(true);
        heroinfo = _heroinfo;
        // A skill sound of "0" means no clip is loaded or played.
        if (heroinfo.skillsound != "0")
        {
            source.clip = AudioManager.GetInstance().GetSound("hero/" + heroinfo.skillsound);
            source.Play();
        }

        // The prefab path is "hylm/hero0" followed by the id as a number, so id 5 loads
        // "hylm/hero05" and id 12 loads "hylm/hero012".
        var heroobj = Object.Instantiate(Resources.Load("hylm/hero0" + heroinfo.id)) as GameObject;
        var heroanimation = heroobj.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        // The skeleton is scaled by 100 and set to loop "idle" on track 0 before it is wrapped for
        // the UI graph; the root instance is then destroyed.
        heroanimation.transform.localScale = new Vector3(100, 100, 100);
        heroanimation.state.SetAnimation(0, "idle", true);

        var goWrapper = new GoWrapper(heroanimation.gameObject);
        iconGraph.SetNativeObject(goWrapper);
        Object.Destroy(heroobj);

        var dicinfo = GameManager.GetInstance().localdata.GetDicInfoByHeroID(heroinfo.id);
        nameText.text = heroinfo.name;
        titletext.text = heroinfo.titletext;
        attackType.text = dicinfo.attackType;
        damageType.text = dicinfo.damageType;

        story1.text = dicinfo.story1;
        story2.text = dicinfo.story2;
        story3.text = dicinfo.story3;

        // The step component gets the raw step, while c1 groups it: step 1 gives state 0, steps 2
        // to 4 give state 1, and 0 or anything above 4 gives state 2.
        var step = GameManager.GetInstance().savedata.GetHeroSave(heroinfo.id).step;
        gcom.GetChild("scaler").asCom.GetChild("step").asCom.GetController("c1").selectedIndex = step;
        if (step == 1)
        {
            SetControllerState("c1", 0);
        }
        else if (step >= 2 && step <= 4)
        {
            SetControllerState("c1", 1);
        }
        else
        {
            SetControllerState("c1", 2);
        }

        // Quality S selects c2 state 0, A state 1 and B state 2; any other quality leaves c2 as it
        // was.
        switch (heroinfo.quality)
        {
            case Quality.B:
                SetControllerState("c2", 2);
                break;
            case Quality.A:
                SetControllerState("c2", 1);
                break;
            case Quality.S:
                SetControllerState("c2", 0);
                break;
        }
    }

    /// <summary>
    /// Started from Show(false); the icon and light are hidden 0.1 seconds after the panel hide
    /// begins, and Show(true) turns them back on.
    /// </summary>
    private IEnumerator HideHero()
    {
        yield return new WaitForSeconds(0.1f);
        gcom.GetChild("scaler").asCom.GetChild("Icon").visible = false;
        gcom.GetChild("scaler").asCom.GetChild("light").visible = false;
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/dic");
            var c = UIPackage.CreateObject("dic", "DicDetailPanel").asCom;
            GRoot.inst.AddChild(c);
            Init(c);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            closeAct = () => { UIControlG.GetInstance().closeUI(transform.gameObject); };
        }

        base.Show(b);
        if (b)
        {
            gcom.GetChild("scaler").asCom.GetChild("Icon").visible = true;
            gcom.GetChild("scaler").asCom.GetChild("light").visible = true;
            AudioManager.GetInstance().PlaySound("intro_paper");
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            mono.StartCoroutine(HideHero());
        }
    }

    public void CloseDic()
    {
        Dispose();
    }
}
