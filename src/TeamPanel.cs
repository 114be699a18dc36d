using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

/// <summary>
/// Team editor: nine slots, pos1 to pos9, each holding a hero id of account.teamlist or none.
/// OnClick(pos) opens ChooseHeroPanel for that slot, and its choice comes back through ClickHero.
/// </summary>
public class TeamPanel : GPanelBase
{
	private static TeamPanel _instance;

	/// <summary>
	/// btnlist[i] is slot i + 1.
	/// </summary>
	public List<GPanelBase> btnlist = new List<GPanelBase>();

	public ControlUITVG control;

	private int choosepos;

	public static TeamPanel GetInstance()
	{
		if (_instance == null) _instance = new TeamPanel();
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		control = transform.gameObject.AddComponent<ControlUITVG>();
		GObject closebtn = gcom.GetChild("CloseBtn");
		closebtn.onClick.Add(Close);
		control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);

		btnlist.Clear();
		List<TVBtnG> btns = new List<TVBtnG>();
		for (int i = 1; i <= 9; i++)
		{
			GObject btn = gcom.GetChild("pos" + i);
			btns.Add(UIManager.GetInstance().AddTvBtnG(btn));
			int pos = i;
			btn.onClick.Add(() => OnClick(pos));
			GPanelBase slot = new GPanelBase();
			slot.Init(btn.asCom);
			btnlist.Add(slot);
		}
		// Three rows of three, as the slots stand on the field.
		control.refreshButtonsTable(btns, btns.Count, 3, 3, 0, 0);
	}

	public void RefreshAll()
	{
		List<int> teamlist = GameManager.GetInstance().savedata.account.teamlist;
		for (int i = 0; i < btnlist.Count; i++)
		{
			GComponent slot = btnlist[i].gcom;
			if (teamlist[i] > 0)
			{
				HeroInfo info = GameManager.GetInstance().localdata.GetHeroInfo(teamlist[i]);
				HeroSave save = GameManager.GetInstance().savedata.GetHeroSave(teamlist[i]);
				slot.GetController("c1").selectedIndex = 1;
				slot.icon = "ui://Lib/" + info.icon;
				slot.text = info.name + " Lv" + save.lv;
			}
			else
			{
				slot.GetController("c1").selectedIndex = 0;
				slot.icon = null;
				slot.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Opens the hero choice for slot pos (1-based).
	/// </summary>
	public void OnClick(int pos)
	{
		choosepos = pos;
		ChooseHeroPanel.GetInstance().RefreshByTeam(pos, GameManager.GetInstance().savedata.account.teamlist[pos - 1]);
	}

	/// <summary>
	/// Puts the hero into the chosen slot. A hero already on the team swaps places with the one in
	/// that slot; otherwise the one in that slot leaves the team.
	/// </summary>
	public void ClickHero(int heroId)
	{
		SaveData savedata = GameManager.GetInstance().savedata;
		int oldpower = GameManager.GetInstance().GetFightPower();
		int oldpos = savedata.IsOnBattle(heroId);
		int current = savedata.account.teamlist[choosepos - 1];
		if (oldpos > 0)
		{
			savedata.SetTeamHero(oldpos, current);
		}
		savedata.SetTeamHero(choosepos, heroId);
		RefreshAll();
		// The power change shows as the other team changes do; during Guide03 it also moves the guide on.
		PowerChangePanel.GetInstance().Refresh(GameManager.GetInstance().GetFightPower() - oldpower);
	}

	public override void Show(bool b)
	{
		if (transform == null || gcom == null)
		{
			UIPackage.AddPackage("ui/team");
			GComponent c = UIPackage.CreateObject("team", "TeamPanel").asCom;
			GRoot.inst.AddChild(c);
			c.fairyBatching = true;
			c.MakeFullScreen();
			Init(c);
		}

		base.Show(b);
		if (b)
		{
			RefreshAll();
			UIControlG.GetInstance().addUI(transform.gameObject);
		}
		else
		{
			UIControlG.GetInstance().closeUI(transform.gameObject);
			UIPackage.RemovePackage("ui/team");
			// The main menu shows the team: it takes the changes, as after PubPanel.
			MainMenu.GetInstance().RefreshHero();
			Dispose();
		}
	}
}
