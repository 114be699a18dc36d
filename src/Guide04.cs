/*
 * Runs a step-by-step tutorial overlay whose pages are the pages of controller c1, with child i of
 * the root holding page i. Show(true) builds the overlay if needed, resets guideIndex to 0 and
 * hooks c1's change event. Each Continue click, once the Typer has finished, moves c1 to
 * guideIndex, which fires OnChanged. OnChanged runs the step queued by the previous page, sets up
 * the current page by its name prefix and leaves guideIndex one past it. When guideIndex reaches
 * the page count, Show(false) closes the last page, advances the saved guide counter and disposes
 * the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using DG.Tweening;

public class Guide04 : GPanelBase
{
	private Typer typer;
	/// <summary>
	/// Index of the next page to show; after OnChanged it is one past the current page, so
	/// controls[guideIndex-1] is the page on screen.
	/// </summary>
	private int guideIndex;
	/// <summary>
	/// Step queued by the current page and run when the next page opens, such as clicking the real
	/// button the page points at.
	/// </summary>
	private Action action;
	private float timeScale;
	private MonoComponent mono;
	public bool guideOver =true;
	/// <summary>
	/// One TV-navigation component per c1 page, indexed the same way as the pages.
	/// </summary>
	private List<ControlUITVG> controls=new List<ControlUITVG>();
	private static Guide04 _instance;
	public static Guide04 GetInstance()
	{
		if (_instance == null)
		{
			_instance = new Guide04();
		}
		return _instance;
	}
	public override void Init(GComponent c)
	{
		base.Init(c);
		controls.Clear();
		// Each page gets its own ControlUITVG, and that page's ContinueBtn is its only entry.
		for(int i=0;i<GetControllerPageCount("c1");i++)
		{
			controls.Add(c.displayObject.gameObject.AddComponent<ControlUITVG>());
			GObject button = c.GetChildAt(i).asCom.GetChild("ContinueBtn");
			c.GetChildAt(i).asCom.MakeFullScreen();
			button.onClick.Add(ContinueButton);
			List<TVBtnG> tvmuenbtns = new List<TVBtnG>();
			tvmuenbtns.Add(UIManager.GetInstance().AddTvBtnG(button));
			controls[i].refreshButtonsTable(tvmuenbtns, 1, 1, 1, 0, 0);
		}
		typer = gcom.displayObject.gameObject.AddComponent<Typer>();
		mono = gcom.displayObject.gameObject.AddComponent<MonoComponent>(); 
		// Update runs each frame through the MonoComponent attached to the panel's game object.
		mono.OnUpdate = Update;
	}
	void Update()
	{
		if(ControlUITVG.GetKeyDownForChannel(KeyCode.Escape)||ControlUITVG.GetKeyDownForChannel(KeyCode.JoystickButton1))
		{
			// Escape or joystick button 1 quits through the main menu only while no notice panel
			// is showing.
			if(NoticePanel.GetInstance().gcom==null||!NoticePanel.GetInstance().gcom.visible)
			{
				MainMenu.GetInstance().Quit(false);
			}
		}
	}
	void ContinueButton()
	{
		// Clicks are ignored until the typing effect has finished.
		if(typer.finish)
		{	
			// Example: with 5 pages, clicks at guideIndex 1 to 4 show pages 1 to 4, and the click
			// at 5 closes the guide.
			if(guideIndex>=controls.Count)
			{
				Show(false);
				GuideOver();
				return;
			}

			if(guideIndex>=1)
			{
				// Releases navigation for the page being left before switching.
				UIControlG.GetInstance().closeUI(controls[guideIndex-1].gameObject);
			}
			// Changing c1 fires OnChanged, which sets up the new page.
			SetControllerState("c1",guideIndex);

		}
	}
	void OnChanged()
	{
		// Runs the previous page's queued step before the new page is set up.
		if(action!=null)
		{
			action();
			action=null;
		}
		// QuickTrain and ChooseHero hide the overlay. Setup then stops without advancing
		// guideIndex until GoOnGuide shows the overlay and calls this method again.
		if(!gcom.visible)
		{
			return;
		}
		if(controls[guideIndex]!=UIControlG.NowShowControlUITV)
		{
			UIControlG.GetInstance().addUI(controls[guideIndex].gameObject);
		}


		// Dialogue pages type their title and show the speaker's model. The other pages place
		// ContinueBtn over a button in another panel and queue the matching click.
		if(GetControllerNowName("c1").StartsWith("说"))
		{
			action=null;
			typer.SetComponent(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField,gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom,true);
			typer.StartType(gcom.GetChildAt(guideIndex).asCom.GetChild("title").asTextField.text, null);
			// The prefab path is built from the page's leaderID text.
			GameObject model=GameObject.Instantiate(Resources.Load("hylm/"+gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text)) as GameObject;
			SkeletonAnimation skeleton= model.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
			skeleton.transform.localScale=new Vector3(120,120,120);
			if(!gcom.GetChildAt(guideIndex).asCom.GetChild("leaderID").asTextField.text.Equals("leader"))
			{
				skeleton.state.SetAnimation(0,"idle",true);
				gcom.GetChildAt(guideIndex).asCom.GetController("c2").selectedIndex = 1;
			}
			// A timeScale of 0 freezes the skeleton in its current pose.
			skeleton.timeScale=0;
			GoWrapper wrapper=new GoWrapper(skeleton.gameObject);
			gcom.GetChildAt(guideIndex).asCom.GetChild("leader").asGraph.SetNativeObject(wrapper);
			// GoWrapper moves the skeleton under the graph, so destroying the loaded instance
			// leaves the wrapped skeleton in place.
			GameObject.Destroy(model);


		}
		else if (GetControllerNowName("c1").StartsWith("引导进入训练场"))
		{
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position= MainMenu.GetInstance().trainbtn.LocalToRoot(Vector2.zero,GRoot.inst);
			action=GotoTrain;
		}
		else if (GetControllerNowName("c1").StartsWith("引导免费解锁"))
		{
			
			action=FreeTrain;
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position= TrainPanel.GetInstance().posList[0].islock.LocalToRoot(Vector2.zero,GRoot.inst);

		}
		else if (GetControllerNowName("c1").StartsWith("进入训练场"))
		{
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position= TrainPanel.GetInstance().posList[0].isunlock.LocalToRoot(Vector2.zero,GRoot.inst);
			action=GoTrain;
		}

		else if (GetControllerNowName("c1").StartsWith("选择战斗娘"))
		{

			GameManager.GetInstance().savedata.UpToLvHeroSave(ChooseHeroPanel.GetInstance().btnlist[0].herosave.id,1);
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position= ChooseHeroPanel.GetInstance().btnlist[0].gcom.LocalToRoot(Vector2.zero,GRoot.inst);

			action=ChooseHero;
		}
		else if (GetControllerNowName("c1").StartsWith("引导快速完成"))
		{

			action=QuickTrain;
			gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.position= TrainDetailPanel.GetInstance().quickbtn.LocalToRoot(Vector2.zero,GRoot.inst);
		}
		// Leaves guideIndex one past the page just set up.
		guideIndex++;
	}
	void QuickTrain()
	{
		
		// The guide stays paused until GoOnGuide is called.
		gcom.visible=false;
		TrainDetailPanel.GetInstance().QuickBtnAction(true);
	}
	void ChooseHero()
	{
		ChooseHeroPanel.GetInstance().ClickHero(ChooseHeroPanel.GetInstance().btnlist[0].herosave);
		gcom.visible=false;
	}
	void GoTrain()
	{
		TrainPanel.GetInstance().posList[0].OnClick();
		gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetController("tvchoose").selectedIndex=1;
		gcom.GetChildAt(guideIndex).asCom.GetChild("ContinueBtn").asCom.GetChild("pos").text = ChooseHeroPanel.GetInstance().btnlist[0].gcom.GetChild("pos").text;
	}
	void GotoTrain()
	{
		TrainPanel.GetInstance().Show(true);
		TrainPanel.GetInstance().posList[0].Lock();
	}
	void FreeTrain()
	{
		TrainPanel.GetInstance().posList[0].Unlock();
	}
	void GuideOver()
	{

	}
	/// <summary>
	/// The queued action was already cleared, so OnChanged only sets up the current page.
	/// </summary>
	public void GoOnGuide()
	{
		gcom.visible=true;
		OnChanged();
	}
	public override void Show(bool b)
	{
		// The first Show builds the overlay on demand and loads the packages it uses.
		if(gcom==null||transform==null)
		{
			UIPackage.AddPackage("ui/guide");
			UIPackage.AddPackage("ui/choosehero");
			UIPackage.AddPackage("ui/train");
			GComponent c=UIPackage.CreateObject("guide", "guide04").asCom;
			GRoot.inst.AddChild(c);
			c.sortingOrder=450;
			Init(c);
			gcom.fairyBatching=true;

		
		}
		
		base.Show(b);
		if(b==true)
		{
			guideOver = false;
			MainMenu.GetInstance().HideHero(true);
			// OnChanged reads c1's current page, so guideIndex is 1 before the first Continue
			// click.
			guideIndex=0;
			OnChanged();
			UIControlG.GetInstance().addUI(controls[0].gameObject);
			// Later page changes reach OnChanged through this handler.
			GetController("c1").onChanged.Add(OnChanged);
		}
		else
		{
			MainMenu.GetInstance().HideHero(false);
			guideOver = true;
			// guideIndex-1 is the last page shown.
			UIControlG.GetInstance().closeUI(controls[guideIndex-1].gameObject);
			UIPackage.RemovePackage("ui/guide");
			// Advances the first saved guide counter and saves all four values.
			GameManager.GetInstance().savedata.account.guide[0]++;
			GameManager.GetInstance().savedata.SetGuide(GameManager.GetInstance().savedata.account.guide[0],GameManager.GetInstance().savedata.account.guide[1],GameManager.GetInstance().savedata.account.guide[2],GameManager.GetInstance().savedata.account.guide[3]);
			Dispose();
		}
	}
}
