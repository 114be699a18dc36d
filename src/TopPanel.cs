/*
 * Shows a leaderboard panel that places the player among rival entries from local data. Show(true)
 * builds the panel the first time: it adds the "ui/top" package, Init wires the close button and a
 * 3D background, and InitData wraps every row of the two grids in a topinfoUI. Refresh then fills
 * both grids from the player's nickname and rank value. Show(false) unregisters the panel, removes
 * the package and disposes it, so the next Show(true) rebuilds everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using LitJson;
using Spine.Unity;
using DG.Tweening;
public class TopPanel : GPanelBase
{
	private static TopPanel _instance;
	List<topinfoUI> toplist = new List<topinfoUI>();
	List<topinfoUI> toplist02 = new List<topinfoUI>();
	List<AiInfo> ranklist = new List<AiInfo>();
	public static TopPanel GetInstance ()
	{
		if (_instance == null) {
			_instance = new TopPanel ();
		}
		return _instance;
	}

	public void InitData ()
	{
		// The rival list is loaded from localdata.ais only once and reused on later rebuilds. The
		// row wrappers are cleared because each rebuild after Dispose creates new grid children.
		if (ranklist.Count == 0) {
			ranklist = GameManager.GetInstance ().localdata.ais;
		}
		toplist.Clear ();
		toplist02.Clear ();
		var grid = gcom.GetChild ("TopRank").asCom.GetChild ("grid").asList;
		if (grid != null) {
			foreach (var v in grid.GetChildren()) {
				topinfoUI obj = new topinfoUI ();
				obj.Init (v.asCom);
				toplist.Add (obj);
			}
		}
		// The MyRank grid shows a window of places around the player, filled in the second half of
		// Refresh.
		var grid2 = gcom.GetChild ("MyRank").asCom.GetChild ("grid").asList;
		if (grid2 != null) {
			foreach (var v in grid2.GetChildren()) {
				topinfoUI obj = new topinfoUI ();
				obj.Init (v as GComponent);
				toplist02.Add (obj);
			}
		}
	}

	public override void Init (FairyGUI.GComponent c)
	{	
		base.Init(c);
		ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
		GObject tuichu = c.GetChild("CloseBtn");
		tuichu.onClick.Add (Close);
		control.backBtn = UIManager.GetInstance().AddTvBtnG (tuichu);
		
		GameObject bg = (GameObject)GameObject.Instantiate (Resources.Load ("hylm/scene/pvp"));
		GoWrapper wrapper = new GoWrapper (bg);
		gcom.GetChild ("back").asGraph.SetNativeObject (wrapper);
	}
		
	public override void Show (bool b)
	{
		if (gcom == null || transform == null) {
			UIPackage.AddPackage ("ui/top");
			GComponent p = UIPackage.CreateObject ("top", "TopPanel").asCom;
			GRoot.inst.AddChild (p);
			Init (p);
			InitData ();
			gcom.fairyBatching = true;
			gcom.MakeFullScreen ();
		}
		base.Show (b);
		if (b) {
			Refresh (GameManager.GetInstance ().savedata.account.nickname, GameManager.GetInstance ().savedata.account.rank);
			UIControlG.GetInstance ().addUI (transform.gameObject);
		} else {
			UIControlG.GetInstance ().closeUI (transform.gameObject);
			UIPackage.RemovePackage ("ui/top");
			Dispose ();
		}
	}

	/// <summary>
	/// The player's place is the index of the first rival whose rank value is below myRank, plus
	/// one. Example: rival ranks 9, 7, 5 with myRank 6 gives rank 3. If no rival is lower, the
	/// player goes last at ranklist.Count + 1.
	/// </summary>
	public void Refresh (string myname, int myRank)
	{
		int rank = ranklist.Count + 1;
		for (int i = 0; i < ranklist.Count; i++) {
			if (myRank > ranklist [i].rank) {
				rank = i + 1;
				break;
			}
		}
        Debug.Log("自己排名" + rank);
		int num = 0;
		// The player's row takes the computed place, and rivals fill the other rows in order
		// through num, so rivals below the player move down one row. With rank 3: rows 1 and 2
		// show rivals 0 and 1, row 3 shows the player, and row 4 shows rival 2.
		for (int i = 0; i < toplist.Count; i++) {
			if (i + 1 == rank) {
				toplist [i].Refresh (i + 1, myname, myRank, true);
			} else {
				toplist [i].Refresh (i + 1, ranklist [num].name, ranklist [num].rank, false);
				num++;
			}
		}
		if (toplist02.Count > 0) {
			List<AiInfo> list = new List<AiInfo> ();
			// Walks backward from the rival just above the player and collects up to 9 of them.
			// Their id is the list index plus one. The list is reversed afterward so the ids run
			// upward. With rank 3: indexes 1 and 0 give ids 2 and 1, reversed to 1 and 2.
			for (int i = rank - 1 - 1; i >= 0; i--) {
				AiInfo info = new AiInfo ();
				info.id = i + 1;
				info.name = ranklist [i].name;
				info.rank = ranklist [i].rank;
				list.Add (info);
				if (list.Count >= 9) {
					break;
				}
			}
			list.Reverse ();

			AiInfo info1 = new AiInfo ();
			info1.id = rank;
			info1.name = myname;
			info1.rank = myRank;
			list.Add (info1);

			// Rivals after the player get id i + 2 because the player occupies one place. With
			// rank 3 this adds ids 4 to 10, after which the list holds 10 entries.
			for (int i = rank - 1; i < ranklist.Count; i++) {
				AiInfo info = new AiInfo ();
				info.id = i + 2;
				info.name = ranklist [i].name;
				info.rank = ranklist [i].rank;
				list.Add (info);
				if (list.Count >= 10) {
					break;
				}
			}

			// Each MyRank row takes the entry at the same index. Only the entry whose id equals
			// the player's place is flagged as self.
			for (int i = 0; i < toplist02.Count; i++) {
				toplist02 [i].Refresh (list [i].id, list [i].name, list [i].rank, list [i].id == rank);
			}
		}
	}
}

public class topinfoUI : GPanelBase
{
	public topinfoUI ()
	{
	}

	/// <summary>
	/// The rank value is treated as 1-based in localdata.ranks, so rank 1 shows ranks[0].name.
	/// Places 1 to 3 select c1 state 1 to 3, the player's own row selects state 4, and any other
	/// row leaves c1 unchanged.
	/// </summary>
	public void Refresh (int id, string name, int rank, bool self, bool isLittle = false)
	{
		gcom.GetChild ("rank").asTextField.text = id + string.Empty;
		gcom.GetChild ("playerName").asTextField.text = name + string.Empty;
		gcom.GetChild ("level").asTextField.text = GameManager.GetInstance ().localdata.ranks [rank - 1].name;
		if (id >= 1 && id <= 3) {
			SetControllerState ("c1", id);
		} else if (self) {
			SetControllerState ("c1", 4);
		}
	}
}
