/*
 * Shows the speed-control tutorial and, when it is closed, opens the speed panel, marks the
 * tutorial as seen and starts battle movement. Show builds the component on first use and installs
 * OpenAction and CloseAction as the open and close callbacks. The Continue button calls Close.
 */
using System;
using System.Collections.Generic;
using FairyGUI;

public class UnlockSpeedPanel : GPanelBase
{
	private static UnlockSpeedPanel _instance;

	public static UnlockSpeedPanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new UnlockSpeedPanel();
		}

		return _instance;
	}

	public override void Init( GComponent c )
	{
		base.Init(c);

		ControlUITVG tvg = c.displayObject.gameObject.AddComponent<ControlUITVG>();
		GObject ContinueBtn = c.GetChild("ContinueBtn");
		ContinueBtn.onClick.Add(StartClose);
		List<TVBtnG> list_btn = new List<TVBtnG>();
		list_btn.Add(UIManager.GetInstance().AddTvBtnG(ContinueBtn));
		tvg.refreshButtonsTable(list_btn, list_btn.Count, list_btn.Count, 1, 0, 0);
	}

	private void StartClose()
	{
		Close();
	}

	private void CloseAction() 
	{
		BattlePanel.GetInstance().OpenSpeedPanel();
		GameManager.GetInstance().savedata.SetSpeedGuideOver();		//记录已经看过调速的教学
		UIControlG.GetInstance().closeUI(this.transform.gameObject);
		this.Dispose();
		// If CheckTalk returns false, no dialog ran, so movement starts right away. Otherwise the
		// callback starts movement after the dialog ends.
		if (DialogPanel.GetInstance().CheckTalk(DialogStep.BEFOREBATTLE1, () =>
		{
			BattleManager.GetInstance().StartMove();
		}) == false)
		{
			BattleManager.GetInstance().StartMove();
		}
	}

	private void OpenAction()
	{
		SetControllerState("c1", 1);
	}

	#region show
	public override void Show ( bool b )
	{
		if ( gcom == null || transform == null )
		{
			GComponent com = UIPackage.CreateObject("battle", "UnlockSpeedPanel").asCom;
			GRoot.inst.AddChild( com );
			Init(com);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
			openAct = OpenAction;
			closeAct = CloseAction;
		}

		base.Show(b);

		// Show(false) does only what the base does; closing and disposal happen in CloseAction.
		if (b == true)
		{
			UIControlG.GetInstance().addUI(this.transform.gameObject);
		}
	}
	#endregion
}
