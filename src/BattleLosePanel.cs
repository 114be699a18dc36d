/*
 * Runs the defeat screen as a lazily created singleton whose UI is built on the first Show(true)
 * from the ui/battlelose package. Init wires four buttons into a navigation grid. Every exit
 * handler hides the panel, ends the battle and unloads the scene, then reopens the main menu from
 * the unload callback. Three of the handlers first set GameManager.backtype to choose the
 * main-menu destination, while the back button keeps the LEVELLOSE value that Show(true) stored.
 * Show(false) removes the package and disposes the panel, so the next Show(true) rebuilds it
 * whenever gcom or transform is null.
 */
using FairyGUI;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class BattleLosePanel : GPanelBase
{
	private static BattleLosePanel _instance;
	private MonoComponent mono;

	public static BattleLosePanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new BattleLosePanel();
		}
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		ControlUITVG con = c.displayObject.gameObject.AddComponent<ControlUITVG>();

		GObject backbtn = c.GetChild("BackBtn");
		backbtn.onClick.Add(BackBtn);

		GObject gotopubhero = c.GetChild("GotoPubHero");
		gotopubhero.onClick.Add(GotoPubHero);
		UIManager.GetInstance().AddBtnChooseFx(gotopubhero, "mainchoose");

		GObject gotopubequip = c.GetChild("GotoPubEquip");
		gotopubequip.onClick.Add(GotoPubEquip);
		UIManager.GetInstance().AddBtnChooseFx(gotopubequip, "mainchoose");

		GObject gototrain = c.GetChild("GotoTrain");
		gototrain.onClick.Add(GotoTrain);
		UIManager.GetInstance().AddBtnChooseFx(gototrain, "mainchoose");

		// The order of entries sets each button's grid slot. The three goto buttons fill indices 0
		// to 2, and the nulls at 3 and 5 leave backbtn at index 4 of six entries, which equals the
		// 3 × 2 counts passed to refreshButtonsTable.
		List<TVBtnG> list = new List<TVBtnG>();

		list.Add(UIManager.GetInstance().AddTvBtnG(gototrain));
		list.Add(UIManager.GetInstance().AddTvBtnG(gotopubhero));
		list.Add(UIManager.GetInstance().AddTvBtnG(gotopubequip));
		list.Add(null);
		list.Add(UIManager.GetInstance().AddTvBtnG(backbtn));
		list.Add(null);
		con.IrregularArray = true;
		con.isGetOldBut = false;
		con.refreshButtonsTable(list, list.Count, 3, 2, 1, 1);

		mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
	}

    private void GotoPubHero()
    {
		GameManager.GetInstance().backtype = BackMainType.Hero;
		Show(false);
        BattleManager.GetInstance().EndBattle();
        LoadingPanel.GetInstance().UnloadScene(() =>
        {
            MainMenu.GetInstance().Show(true);
        });
    }

	private void GotoPubEquip()
	{
		GameManager.GetInstance().backtype = BackMainType.Equip;
		Show(false);
		BattleManager.GetInstance().EndBattle();
		LoadingPanel.GetInstance().UnloadScene(() =>
		{
			MainMenu.GetInstance().Show(true);
		});
	}

	private void GotoTrain()
	{
		GameManager.GetInstance().backtype = BackMainType.TRAIN;
		Show(false);
		BattleManager.GetInstance().EndBattle();
		LoadingPanel.GetInstance().UnloadScene(() =>
		{
			MainMenu.GetInstance().Show(true);
		});
	}

	private void BackBtn()
	{
		Show(false);
		BattleManager.GetInstance().EndBattle();
		LoadingPanel.GetInstance().UnloadScene(() =>
		{
			MainMenu.GetInstance().Show(true);
		});
	}

	private void AgainBtn()
	{
		Show(false);
		BattleManager.GetInstance().EndBattle();
		BattleManager.GetInstance().StartBattle();
		AudioManager.GetInstance().StopBGM();
	}

	public override void Show(bool b)
	{
		if (gcom == null || transform == null)
		{
			UIPackage.AddPackage("ui/battlelose");
			GComponent ui = UIPackage.CreateObject("battlelose", "BattleLosePanel").asCom;
			GRoot.inst.AddChild(ui);

			Init(ui);
			gcom.fairyBatching = true;
			gcom.MakeFullScreen();
		}
		base.Show(b);
		if (b)
		{
			UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);
			Time.timeScale = 1;
			// This is stored on every open, so BackBtn, which writes no backtype of its own,
			// returns with LEVELLOSE while the three goto handlers overwrite it.
			GameManager.GetInstance().backtype = BackMainType.LEVELLOSE;
			if (GameManager.GetInstance().savedata.account.guide[0] > 4)
			{
				this.SetControllerState("c1", 1);
			}
			// This is checked after the guide[0] test, so state 2 wins when both conditions hold.
			if (GameManager.GetInstance().savedata.account.guide[2] > 0)
			{
				this.SetControllerState("c1", 2);
			}
		}
		else
		{
			UIPackage.RemovePackage("ui/battlelose");
			Dispose();
		}
	}
}
