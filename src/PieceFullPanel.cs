/*
 * Queues equipment rewards and shows them one at a time in a single shared, lazily built
 * full-screen panel. Callers fill the queue with AddItem, then CheckShowFirst dequeues the first
 * entry and hands it to PieceFullAniPanel, while CheckShow dequeues each later entry into this
 * panel. Closing pulls the next entry through CheckShow, so the panel only really closes once the
 * queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

public class PieceFullPanel : GPanelBase
{
	Queue<EquipInfo> rewardQue = new Queue<EquipInfo>();
	/// <summary>
	/// Set by CheckShowFirst; when non-null, the close button runs it instead of Close. It is
	/// cleared only when Close finds the queue empty.
	/// </summary>
	private System.Action OnCloseAction = null;
	RewardItem rewardItem;
	MonoComponent mono;
	private static PieceFullPanel _instance = null;

	public static PieceFullPanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new PieceFullPanel();
		}
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		var ctrl = c.displayObject.gameObject.AddComponent<ControlUITVG>();
		var closeBtn = c.GetChild("CloseBtn");
		closeBtn.onClick.Add(onbackBtn);
		ctrl.backBtn = UIManager.GetInstance().AddTvBtnG(closeBtn);
		rewardItem = new RewardItem();
		rewardItem.Init(c.GetChild("Item").asCom);
		List<TVBtnG> btnGroup = new List<TVBtnG>();
		btnGroup.Add(ctrl.backBtn);
		ctrl.refreshButtonsTable(btnGroup, btnGroup.Count, 1, 1);
		mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
	}

	public void onbackBtn()
	{
		if (OnCloseAction != null)
		{
			OnCloseAction();
		}
		else
		{
			Close();
		}
	}

	public override void Close()
	{
		// Any remaining entry is shown instead of closing, so two queued entries take three
		// closes: two show them and the third reaches base.Close.
		if (CheckShow())
		{
		}
		else
		{
			OnCloseAction = null;
			base.Close();
		}
	}

	public void ClearRewardQue()
	{
		rewardQue.Clear();
	}

	public void AddItem(EquipInfo equip)
	{
		rewardQue.Enqueue(equip);
	}

	public bool CheckShowFirst(System.Action _OnCloseAction = null)
	{
		OnCloseAction = _OnCloseAction;
		if (rewardQue.Count > 0)
		{
			EquipInfo equip = rewardQue.Dequeue();
			PieceFullAniPanel.GetInstance().Refresh(equip);
			return true;
		}
		return false;
	}
	
	public bool CheckShow()
	{
		if (rewardQue.Count > 0)
		{
			Show(true);
			EquipInfo equip =rewardQue.Dequeue();
			refresh(equip);
			return true;
		}

		return false;
	}

	public void refresh(EquipInfo equipInfo)
	{
		Show(true);
		gcom.GetChild("title").text = equipInfo.name;
		rewardItem.Refresh(new Reward(RewardType.Equip, equipInfo.id, 1));
		// Only qualities S, A and B set c1, to 1, 2 and 3; any other quality leaves c1 in its last
		// state.
		switch (equipInfo.quality)
		{
			case Quality.S:
				SetControllerState("c1", 1);
				break;
			case Quality.A:
				SetControllerState("c1", 2);
				break;
			case Quality.B:
				SetControllerState("c1", 3);
				break;
		}

		if (GameManager.GetInstance().savedata.GetEquipSave(equipInfo.id).step==1)
		{
			gcom.GetController("c4").selectedIndex=1;
			var ad=GameManager.GetInstance().GetEquipAddition(equipInfo, 1);
			gcom.GetChild("equipText").text= ad.info.des+": "+ad.value;
		}
	}

	IEnumerator FlyWord()
	{
		yield return new WaitForSeconds(1.0f);
		SetControllerState("c3", 1);
		gcom.GetTransition("openAct").Play(ShowButton);
	}

	void ShowButton()
	{
		SetControllerState("c2", 1);
	}
	
	public override void Show(bool b)
	{
		// The panel is built from the rewardget package on first use and again after hiding,
		// because hiding disposes it.
		if (gcom == null || transform == null)
		{
			GComponent panel = UIPackage.CreateObject("rewardget", "PieceFullPanel").asCom;
			GRoot.inst.AddChild(panel);
			Init(panel);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
		}
		base.Show(b);
		if (b)
		{
			// FlyWord waits one second, sets c3, then plays openAct and sets c2 to 1 when that
			// transition ends.
			mono.StartCoroutine(FlyWord());
			UIControlG.GetInstance().addUI(transform.gameObject);
		}
		else
		{
			UIControlG.GetInstance().closeUI(transform.gameObject);
			if (UIPackage.GetByName("rewardget") != null)
			{
				UIPackage.RemovePackage("ui/rewardget");
			}
			Dispose();
		}
	}
}
