using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

/// <summary>
/// Pause during a story battle (BattlePanel's close button): time stops while it is open. Continue
/// (or Back) resumes at the speed the battle had; Quit gives the fight up, which ends it as lost.
/// </summary>
public class PausePanel : GPanelBase
{
	private static PausePanel _instance;

	private float oldTimeScale = 1;

	public static PausePanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new PausePanel();
		}
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

		GObject continuebtn = c.GetChild("ContinueBtn");
		continuebtn.onClick.Add(Continue);
		GObject quitbtn = c.GetChild("QuitBtn");
		quitbtn.onClick.Add(Quit);

		List<TVBtnG> btns = new List<TVBtnG>();
		TVBtnG continuetv = UIManager.GetInstance().AddTvBtnG(continuebtn);
		btns.Add(continuetv);
		btns.Add(UIManager.GetInstance().AddTvBtnG(quitbtn));
		control.backBtn = continuetv;
		control.refreshButtonsTable(btns, btns.Count, btns.Count, 1, 0, 0);
	}

	private void Continue()
	{
		Show(false);
	}

	private void Quit()
	{
		Show(false);
		BattleManager.GetInstance().GiveUpFight();
	}

	public override void Show(bool b)
	{
		// A battle that is already decided is not paused.
		if (b && (BattleManager.GetInstance().battleover || IsShow()))
		{
			return;
		}
		if (gcom == null || transform == null)
		{
			GComponent c = UIPackage.CreateObject("battle", "PausePanel").asCom;
			GRoot.inst.AddChild(c);
			Init(c);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
		}

		base.Show(b);
		if (b)
		{
			oldTimeScale = Time.timeScale;
			Time.timeScale = 0;
			UIControlG.GetInstance().addUI(transform.gameObject);
		}
		else
		{
			Time.timeScale = oldTimeScale;
			UIControlG.GetInstance().closeUI(transform.gameObject);
			Dispose();
		}
	}
}
