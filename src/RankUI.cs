/*
 * Shows the account's rank badge: its icon and name, the stars, the text-state controllers c2 and
 * c3, and the position controllers c5 and c6. GoDown and GoUp each play an out transition chosen
 * by rank. Its completion callback then refreshes from the saved account with stars shown and
 * ShowText 3, and plays the matching in transition.
 */
using UnityEngine;
using FairyGUI;

public class RankUI : GPanelBase
{
	public RankUI()
	{
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
	}

	public void GoDown()
	{
		// Ranks 3, 6, 9, 12 and 15 are the last in a c5 group of three, and they and rank 16 get
		// the full "out" transition. Rank 5, for example, gets "smallOut".
		if (GameManager.GetInstance().savedata.account.rank % 3 == 0 || GameManager.GetInstance().savedata.account.rank == 16)
		{
			gcom.GetTransition("out").Play(GoDown2);
		}
		else
		{
			gcom.GetTransition("smallOut").Play(GoDown3);
		}
	}

	private void GoDown2()
	{
		Refresh(true, 3);
		gcom.GetTransition("in").Play();
	}

	private void GoDown3()
	{
		Refresh(true, 3);
		gcom.GetTransition("smallIn").Play();
	}

	public void GoUp()
	{
		// Ranks 1, 4, 7, 10, 13 and 16 are the first in a c5 group, and they and rank 17 get the
		// full "upOut". Rank 5, for example, gets "smallUpOut".
		if (GameManager.GetInstance().savedata.account.rank % 3 == 1 || GameManager.GetInstance().savedata.account.rank == 17)
		{
			gcom.GetTransition("upOut").Play(GoUp2);
		}
		else
		{
			gcom.GetTransition("smallUpOut").Play(GoUp3);
		}
	}

	public void GoUp2()
	{
		Refresh(true, 3);
		gcom.GetTransition("upIn").Play();
	}

	public void GoUp3()
	{
		Refresh(true, 3);
		gcom.GetTransition("smallUpIn").Play();
	}

	public void Refresh(bool showStar = false, int ShowText = 0)
	{
		Refresh(GameManager.GetInstance().savedata.account.rank, GameManager.GetInstance().savedata.account.rankstar, showStar, ShowText);
		// ShowText 3, which sets c3 to 2, is handled only in the overload. Here values 0 to 2 set
		// the same states again.
		switch (ShowText)
		{
		case 0:
			SetControllerState("c2", 0);
			SetControllerState("c3", 0);
			break;
		case 1:
			SetControllerState("c2", 1);
			break;
		case 2:
			SetControllerState("c3", 1);
			break;
		}
	}

	public void Refresh(int rank, int rankstar, bool showStar = false, int ShowText = 0)
	{
		RankInfo rankInfo = GameManager.GetInstance().localdata.GetRankInfo(rank);
		gcom.icon = "ui://Lib/" + rankInfo.icon;
		gcom.GetChild("icon2").icon = "ui://Lib/" + rankInfo.icon;
		gcom.text = "[color=#F0E0B6,#F0B63A]" + rankInfo.name + "[/color]";
		gcom.GetChild("title2").text = "[color=#F0E0B6,#F0B63A]" + rankInfo.name + "[/color]";
		if (showStar)
		{
			// Star states start at 1, and state 0 hides the stars, so rankstar 0 selects state 1.
			SetControllerState("c1", rankstar + 1);
		}
		else
		{
			SetControllerState("c1", 0);
		}
		switch (ShowText)
		{
		case 0:
			SetControllerState("c2", 0);
			SetControllerState("c3", 0);
			break;
		case 1:
			SetControllerState("c2", 1);
			break;
		case 2:
			SetControllerState("c3", 1);
			break;
		case 3:
			SetControllerState("c3", 2);
			break;
		}
		// For ranks 1 to 15, c5 equals (rank-1)/3 and c6 equals (rank-1)%3. For example, rank 8
		// gives 2 and 1. Rank 16 gives 5 and 3, rank 17 gives 6 and 3, and any other rank leaves
		// c5 and c6 as they were.
		switch (rank)
		{
		case 1:
			SetControllerState("c5", 0);
			SetControllerState("c6", 0);
			break;
		case 2:
			SetControllerState("c5", 0);
			SetControllerState("c6", 1);
			break;
		case 3:
			SetControllerState("c5", 0);
			SetControllerState("c6", 2);
			break;
		case 4:
			SetControllerState("c5", 1);
			SetControllerState("c6", 0);
			break;
		case 5:
			SetControllerState("c5", 1);
			SetControllerState("c6", 1);
			break;
		case 6:
			SetControllerState("c5", 1);
			SetControllerState("c6", 2);
			break;
		case 7:
			SetControllerState("c5", 2);
			SetControllerState("c6", 0);
			break;
		case 8:
			SetControllerState("c5", 2);
			SetControllerState("c6", 1);
			break;
		case 9:
			SetControllerState("c5", 2);
			SetControllerState("c6", 2);
			break;
		case 10:
			SetControllerState("c5", 3);
			SetControllerState("c6", 0);
			break;
		case 11:
			SetControllerState("c5", 3);
			SetControllerState("c6", 1);
			break;
		case 12:
			SetControllerState("c5", 3);
			SetControllerState("c6", 2);
			break;
		case 13:
			SetControllerState("c5", 4);
			SetControllerState("c6", 0);
			break;
		case 14:
			SetControllerState("c5", 4);
			SetControllerState("c6", 1);
			break;
		case 15:
			SetControllerState("c5", 4);
			SetControllerState("c6", 2);
			break;
		case 16:
			SetControllerState("c5", 5);
			SetControllerState("c6", 3);
			break;
		case 17:
			SetControllerState("c5", 6);
			SetControllerState("c6", 3);
			break;
		}
	}
}
