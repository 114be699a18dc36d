using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

/// <summary>
/// Arena opponent search (ArenaPanel's battle button): shows the search for a moment, then picks
/// an AI team of the player's rank (the nearest rank when none has it exactly), shuffles its
/// formation and hands it to AIReadyPanel. Back cancels the search.
/// </summary>
public class ChooseEnemyPanel : GPanelBase
{
	private static ChooseEnemyPanel _instance;

	private MonoComponent mono;

	public const float SearchTime = 2f;

	public static ChooseEnemyPanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new ChooseEnemyPanel();
		}
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
		GObject closebtn = c.GetChild("CloseBtn");
		closebtn.onClick.Add(Close);
		control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);
		mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
	}

	/// <summary>
	/// An AI team of the given rank, or of the nearest rank; null when there is no AI team.
	/// </summary>
	public static AiInfo PickEnemy(int rank)
	{
		List<AiInfo> ais = GameManager.GetInstance().localdata.ais;
		List<AiInfo> list = new List<AiInfo>();
		int best = int.MaxValue;
		for (int i = 0; i < ais.Count; i++)
		{
			int d = Mathf.Abs(ais[i].rank - rank);
			if (d < best)
			{
				best = d;
				list.Clear();
			}
			if (d == best)
			{
				list.Add(ais[i]);
			}
		}
		if (list.Count == 0)
		{
			return null;
		}
		AiInfo ai = list[Random.Range(0, list.Count)];
		ai.Shuffle();
		return ai;
	}

	IEnumerator Search()
	{
		yield return new WaitForSeconds(SearchTime);
		AiInfo ai = PickEnemy(GameManager.GetInstance().savedata.account.rank);
		Show(false);
		if (ai != null)
		{
			AIReadyPanel.GetInstance().Refresh(ai);
		}
	}

	public override void Show(bool b)
	{
		if (gcom == null || transform == null)
		{
			GComponent c = UIPackage.CreateObject("arena", "ChooseEnemyPanel").asCom;
			GRoot.inst.AddChild(c);
			Init(c);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
		}

		base.Show(b);
		if (b)
		{
			UIControlG.GetInstance().addUI(transform.gameObject);
			mono.StartCoroutine(Search());
		}
		else
		{
			UIControlG.GetInstance().closeUI(transform.gameObject);
			Dispose();
		}
	}
}
