/*
 * Builds and shows the hero dictionary. Refresh creates the panel on first use, sets two progress
 * bars, rebuilds one DicHeroBtn card per hero in ascending id order, and hands their TV buttons to
 * ControlUITVG as a table. Show registers the panel with UIControlG and plays the "openAct"
 * transition a few frames later. Returning to this panel from another one re-runs each card's
 * Refresh so ownership changes appear. Closing removes the ui/dic package and disposes both this
 * panel and DicDetailPanel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using UnityEngine;

public class DicPanel : GPanelBase
{
	private GProgressBar sliderHero;
	private GProgressBar sliderStory;

	/// <summary>
	/// Holds the cards in the same order as the list children, so card i has Index i + 1.
	/// </summary>
	private readonly List<DicHeroBtn> dicherobtnlist = new List<DicHeroBtn>();
	private static DicPanel _instance;
	private GList itemlistObj;
	private ControlUITVG control;
	private MonoComponent mono;

	public static DicPanel GetInstance()
	{
		if (_instance == null) _instance = new DicPanel();
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
		var backbtngo = c.GetChild("dicContent").asCom.GetChild("CloseBtn");
		backbtngo.onClick.Add(Close);
		control.backBtn = UIManager.GetInstance().AddTvBtnG(backbtngo);
		itemlistObj = gcom.GetChild("dicContent").asCom.GetChild("HeroList").asCom.GetChild("HeroList").asList;
		sliderHero = c.GetChild("dicContent").asCom.GetChild("sliderHero").asProgress;
		sliderStory = c.GetChild("dicContent").asCom.GetChild("sliderStory").asProgress;
		mono = transform.gameObject.AddComponent<MonoComponent>();
		// The MonoComponent's OnUpdate calls Update, whose body is empty.
		mono.OnUpdate = () => { Update(); };
		// Cards are refreshed with their stored heroes rather than the list being rebuilt.
		control.onPanelBack = () => { refreshlist(); };
	}

	private void Update()
	{
	}

	private void refreshlist()
	{
		if (dicherobtnlist.Count > 0)
			for (var i = 0; i < dicherobtnlist.Count; i++)
				dicherobtnlist[i].Refresh(dicherobtnlist[i].heroinfo);
	}

	public void Refresh()
	{
		CheckInit();
		sliderStory.value = GameManager.GetInstance().GetStoryPercent();
		// Owned heroes as a percentage of all heroes, computed in float: 12 saved out of 40 gives
		// 30.
		sliderHero.value = GameManager.GetInstance().savedata.herolist.Count * 1f / GameManager.GetInstance().localdata.herolist.Count *
		                   100f;
		// The visible titleShow text is each bar's own title text wrapped in a colour tag, read
		// after the value has been set.
		sliderStory.GetChild("titleShow").text =
			"[color=#FFFAAD,#E86300]" + sliderStory.GetChild("title").text + "[/color]";
		sliderHero.GetChild("titleShow").text =
			"[color=#FFFAAD,#E86300]" + sliderHero.GetChild("title").text + "[/color]";
		// Old cards are removed and disposed before new ones are created, so repeated Refresh
		// calls do not stack cards.
		itemlistObj.RemoveChildren();
		foreach (var dicherobtn in dicherobtnlist) dicherobtn.Dispose();
		dicherobtnlist.Clear();
		var tvbtnGs = new List<TVBtnG>();
		// Sorts a copy, so localdata's own hero list keeps its order.
		var herolist = new List<HeroInfo>(GameManager.GetInstance().localdata.herolist);
		herolist.Sort((a, b) =>
		{
			if (a.id > b.id)
				return 1;
			if (a.id < b.id)
				return -1;
			return 0;
		});
		for (var i = 0; i < herolist.Count; i++)
		{
			var itemobj = UIPackage.CreateObject("Lib", "heroCard");
			UIManager.GetInstance().AddBtnChooseFx(itemobj, "dicchoose01");
			var item = itemlistObj.AddChild(itemobj);
			var dicherobtn = new DicHeroBtn();
			dicherobtn.Index = i + 1;
			dicherobtn.Init(item.asCom);
			dicherobtn.Refresh(herolist[i]);
			dicherobtnlist.Add(dicherobtn);
			tvbtnGs.Add(dicherobtn.tvbtnG);
		}

		control.refreshButtonsTable(tvbtnGs, tvbtnGs.Count, 5);
		Show(true);
	}

	private IEnumerator OpenAnimation()
	{
		// Waits for the end of five frames before playing the transition.
		for (var i = 0; i < 5; i++) yield return new WaitForEndOfFrame();

		gcom.GetTransition("openAct").Play();
	}

	public void chooseItem(int pos, bool anim)
	{
		// pos is 1-based, matching DicHeroBtn.Index.
		itemlistObj.ScrollToView(pos - 1, anim, true);
	}

	private void CheckInit()
	{
		if (gcom == null || transform == null)
		{
			UIPackage.AddPackage("ui/dic");
			var c = UIPackage.CreateObject("dic", "DicPanel").asCom;
			GRoot.inst.AddChild(c);
			Init(c);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
			// The close action removes the ui/dic package, which DicDetailPanel also creates its
			// view from, so the detail panel is disposed together with this one.
			closeAct = () =>
			{
				UIControlG.GetInstance().closeUI(transform.gameObject);
				UIPackage.RemovePackage("ui/dic");
				DicDetailPanel.GetInstance().Dispose();
				Dispose();
			};
		}
	}

	public override void Show(bool b)
	{
		CheckInit();
		base.Show(b);
		if (b)
		{
			mono.StartCoroutine(OpenAnimation());
			UIControlG.GetInstance().addUI(transform.gameObject);
		}
	}
}
