using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

/// <summary>
/// Story talk before a battle: the lines of the current level for one step, shown one at a time.
/// OK shows the next line; after the last one the panel closes and runs the action.
/// </summary>
public class DialogPanel : GPanelBase
{
	private static DialogPanel _instance;

	private List<DialogInfo> talklist = new List<DialogInfo>();

	private int talkindex;

	private Action overAction;

	public static DialogPanel GetInstance()
	{
		if (_instance == null) _instance = new DialogPanel();
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		var control = transform.gameObject.AddComponent<ControlUITVG>();
		var continuebtn = gcom.GetChild("ContinueBtn");
		List<TVBtnG> btns = new List<TVBtnG>();
		btns.Add(UIManager.GetInstance().AddTvBtnG(continuebtn));
		control.refreshButtonsTable(btns, 1, 1, 1, 0, 0);
		continuebtn.onClick.Add(NextTalk);
	}

	/// <summary>
	/// Returns false when the current level has no line for this step; the action is then left
	/// to the caller. Otherwise the action runs after the last line.
	/// </summary>
	public bool CheckTalk(DialogStep step, Action action)
	{
		talklist.Clear();
		List<DialogInfo> all = GameManager.GetInstance().localdata.GetDialogInfo(BattleManager.GetInstance().currentlevel.id);
		for (int i = 0; i < all.Count; i++)
		{
			if (all[i].step == step)
			{
				talklist.Add(all[i]);
			}
		}

		if (talklist.Count == 0)
		{
			return false;
		}

		overAction = action;
		talkindex = 0;
		Show(true);
		RefreshTalk();
		return true;
	}

	void RefreshTalk()
	{
		DialogInfo info = talklist[talkindex];
		string name;
		if (info.roletype == RoleType.HERO)
		{
			name = GameManager.GetInstance().localdata.GetHeroInfo(info.roleid).name;
			SetControllerState("c1", 0);
		}
		else
		{
			name = GameManager.GetInstance().localdata.GetMonsterInfo(info.roleid).name;
			SetControllerState("c1", 1);
		}
		gcom.GetChild("name").text = name;
		gcom.GetChild("dialog").text = info.dialog;
	}

	void NextTalk()
	{
		talkindex++;
		if (talkindex < talklist.Count)
		{
			RefreshTalk();
			return;
		}

		Show(false);
		if (overAction != null)
		{
			Action act = overAction;
			overAction = null;
			act();
		}
	}

	public override void Show(bool b)
	{
		if (transform == null || gcom == null)
		{
			var c = UIPackage.CreateObject("battle", "DialogPanel").asCom;
			GRoot.inst.AddChild(c);
			c.fairyBatching = true;
			c.MakeFullScreen();
			Init(c);
		}

		base.Show(b);
		if (b)
		{
			UIControlG.GetInstance().addUI(transform.gameObject);
		}
		else
		{
			UIControlG.GetInstance().closeUI(transform.gameObject);
			Dispose();
		}
	}
}
