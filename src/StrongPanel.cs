/*
 * A singleton FairyGUI panel that previews a hero's level-up from its saved level to a target
 * level and charges currency for it. Refresh shows the panel, fills in the current and target
 * stats, computes a capped price and displays the hero's Spine idle animation. Ok spends the
 * price, applies the level-up through the save data and passes the result to TrainHeroPanel. Show
 * builds the component when it is missing, and hiding calls Dispose.
 */
using FairyGUI;
using Spine.Unity;
using UnityEngine;

public class StrongPanel : GPanelBase
{
	private GObject lifeText;

	private GObject attText;

	private GObject defText;

	private GObject moveText;

	private GObject LvText;

	private GObject lifeTextNow;

	private GObject attTextNow;

	private GObject defTextNow;

	private GObject moveTextNow;

	private GObject LvNowText;

	/// <summary>
	/// Set by Refresh and read by Ok, so Refresh must run before the confirm button can charge the
	/// right amount.
	/// </summary>
	private int price;

	private HeroSave herosave;

	private int toLevel;

	private static StrongPanel _instance;

	public static StrongPanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new StrongPanel();
		}
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		lifeText = c.GetChild("Life");
		attText = c.GetChild("Att");
		defText = c.GetChild("Def");
		moveText = c.GetChild("Move");
		LvText = c.GetChild("oldNum");
		LvNowText = c.GetChild("newNum");
		lifeTextNow = c.GetChild("LifeNow");
		attTextNow = c.GetChild("AttNow");
		defTextNow = c.GetChild("DefNow");
		moveTextNow = c.GetChild("MoveNow");
		ControlUITVG controlUITVG = c.displayObject.gameObject.AddComponent<ControlUITVG>();
		GObject child = gcom.GetChild("button");
		child.onClick.Add(Ok);
		GObject child2 = gcom.GetChild("CloseBtn");
		child2.onClick.Add(CloseAct);
		controlUITVG.backBtn = UIManager.GetInstance().AddTvBtnG(child2);
		// The confirm button is the only entry in a one-row navigation table, and the close button
		// serves as back.
		System.Collections.Generic.List<TVBtnG> list = new System.Collections.Generic.List<TVBtnG>();
		list.Add(UIManager.GetInstance().AddTvBtnG(child));
		controlUITVG.refreshButtonsTable(list, list.Count, 1, 0, 0, 0);
	}

	private void CloseAct()
	{
		Close();
	}

	private void Ok()
	{
		if (GameManager.GetInstance().IsMoneyEnough(2, price, true))
		{
			// The level is captured before the upgrade so TrainHeroPanel receives the previous
			// level alongside the upgraded save.
			int lv = herosave.lv;
			HeroSave heroSave = GameManager.GetInstance().savedata.UpToLvHeroSave(herosave.id, toLevel);
			Show(false);
			TrainHeroPanel.GetInstance().Refresh(heroSave, lv);
		}
	}

	public void Refresh(HeroInfo heroInfo, int toLevel)
	{
		// Show runs first because it creates and initializes the component, and so these child
		// fields, when they are missing.
		Show(true);
		SetControllerState("c1", (int)heroInfo.quality);
		gcom.GetChild("talk").asCom.GetChild("title2").text = "我要变强！";
		this.toLevel = toLevel;
		herosave = GameManager.GetInstance().savedata.GetHeroSave(heroInfo.id);
		Attribute heroAttribute = GameManager.GetInstance().GetHeroAttribute(herosave);
		Attribute heroAttribute2 = GameManager.GetInstance().GetHeroAttribute(herosave.id, toLevel, herosave.step, null);
		LvNowText.text = toLevel + "级";
		lifeTextNow.text = heroAttribute2.maxhp.ToString();
		attTextNow.text = heroAttribute2.att.ToString();
		defTextNow.text = heroAttribute2.def.ToString();
		moveTextNow.text = heroAttribute2.speed.ToString();
		// Gives all four target-stat fields the width of the widest one; after an ascending sort,
		// list[3] is the maximum, so widths 40, 55, 32 and 48 all become 55.
		System.Collections.Generic.List<float> list = new System.Collections.Generic.List<float>();
		list.Add(lifeTextNow.asTextField.width);
		list.Add(attTextNow.asTextField.width);
		list.Add(defTextNow.asTextField.width);
		list.Add(moveTextNow.asTextField.width);
		list.Sort();
		lifeTextNow.asTextField.width = list[3];
		attTextNow.asTextField.width = list[3];
		defTextNow.asTextField.width = list[3];
		moveTextNow.asTextField.width = list[3];
		LvText.text = herosave.lv + "级";
		lifeText.text = "生命：" + heroAttribute.maxhp.ToString();
		attText.text = "攻击：" + heroAttribute.att.ToString();
		defText.text = "防御：" + heroAttribute.def.ToString();
		moveText.text = "速度：" + heroAttribute.speed.ToString();
		// The training price is raised by 20% and truncated: 150 becomes 180, while 250 becomes
		// 300 and is then capped at 240.
		price = (int)(GameManager.GetInstance().localdata.GetTrainPrice(herosave.lv, toLevel) * 1.2f);
		if (price > 240)
		{
			price = 240;
		}
		gcom.GetChild("price").text = price + "";
		// The prefab is instantiated only to take its skeleton child, which is wrapped for the
		// graph before the instantiated root is destroyed.
		GameObject hero = Object.Instantiate(Resources.Load("hylm/hero0" + heroInfo.id)) as GameObject;
		SkeletonAnimation skeleton = hero.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
		skeleton.transform.localScale = new Vector3(120f, 120f, 120f);
		skeleton.state.SetAnimation(0, "idle", loop: true);
		GoWrapper wrapper = new GoWrapper(skeleton.gameObject);
		gcom.GetChild("icon").asGraph.SetNativeObject(wrapper);
		Object.Destroy(hero);
	}

	public override void Show(bool b)
	{
		if (gcom == null || transform == null)
		{
			GComponent asCom = UIPackage.CreateObject("Lib", "StrongPanel").asCom;
			GRoot.inst.AddChild(asCom);
			Init(asCom);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
		}
		base.Show(b);
		if (b)
		{
			UIControlG.GetInstance().addUI(transform.gameObject);
			return;
		}
		// Hiding unregisters the panel and then disposes it.
		UIControlG.GetInstance().closeUI(transform.gameObject);
		Dispose();
	}
}
