/*
 * Fills one hero button from a saved hero and passes the button's choose and click events to
 * ChooseHeroPanel. Refresh has to run first, because OnChoose and OnClick do nothing until
 * herosave is set and has an id above 0.
 */
using UnityEngine;
using FairyGUI;

public class ChooseHeroBtn : GPanelBase
{
	public HeroSave herosave;

	public ChooseHeroBtn()
	{
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		TVBtnG tVBtnG = c.displayObject.gameObject.GetComponent<TVBtnG>();
		// Both callbacks are hooked up only when the display object has a TVBtnG, so a button
		// without one does not react to clicks.
		if ((bool)tVBtnG)
		{
			tVBtnG.tvonchoose = OnChoose;
			c.onClick.Add(OnClick);
		}
	}

	public void Refresh(HeroSave save, ChooseHeroType type)
	{
		Show(true);
		herosave = save;
		HeroInfo heroInfo = GameManager.GetInstance().localdata.GetHeroInfo(save.id);
		gcom.icon = "ui://Lib/" + heroInfo.icon;
		gcom.text = heroInfo.name;
		gcom.GetChild("lv").text = "Lv" + save.lv;
		SetControllerState("c2", (int)heroInfo.quality);
		// A result of 0 counts as not placed: the dark overlay stays hidden and the pos label is
		// empty. A result such as 2 shows the overlay in TEAM mode and puts "2" plus a suffix in
		// pos.
		int num = GameManager.GetInstance().savedata.IsOnBattle(save.id);
		if (type == ChooseHeroType.TEAM)
		{
			SetControllerState("c1", 1);
			if (num == 0)
			{
				gcom.GetChild("hei").visible = false;
			}
			else
			{
				gcom.GetChild("hei").visible = true;
			}
		}
		else if (type == ChooseHeroType.TRAIN)
		{
			SetControllerState("c1", 0);
		}
		if (num == 0)
		{
			gcom.GetChild("pos").asTextField.text = string.Empty;
		}
		else
		{
			gcom.GetChild("pos").asTextField.text = num.ToString() + "号位";
		}
	}

	public void OnChoose()
	{
		if (herosave != null && herosave.id > 0)
		{
			ChooseHeroPanel.GetInstance().ChooseHero(transform.GetComponent<TVBtnG>().btnIndex, true, herosave.id);
		}
	}

	private void OnClick()
	{
		if (herosave != null && herosave.id > 0)
		{
			ChooseHeroPanel.GetInstance().ClickHero(herosave);
		}
	}
}
