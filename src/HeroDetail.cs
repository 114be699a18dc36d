/*
 * Shows one hero's detail card: name, level, quality, step, combat stats, skill slots and, where
 * the layout has one, an animated model. Init caches the child widgets, and it looks up the
 * optional ones only when they exist, which is why Refresh null-checks them. Refresh(heroid) uses
 * the saved level. Refresh(heroid, lv) shows the stats for any given level. Skill unlock state is
 * still checked against the saved level and step, not against lv.
 */
using UnityEngine;
using System.Collections.Generic;
using FairyGUI;

public class HeroDetail : GPanelBase
{
	private GTextField nameText;

	private GGraph iconGraph;

	private GGraph fxGraph;

	private GTextField attText;

	private GTextField defText;

	private GTextField hpText;

	private GTextField speedText;

	private GTextField lvText;

	private GComponent stepCom;

	private GTextField fightpowerText;

	private GLoader quaSprite;

	private GLoader headicon;

	private GLoader headQua;

	/// <summary>
	/// One entry per skill slot found in the layout, so it can hold fewer than three.
	/// </summary>
	private List<GComponent> skilllist = new List<GComponent>();

	public HeroDetail()
	{
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		skilllist.Clear();
		nameText = gcom.GetChild("Name").asTextField;
		if (gcom.GetChild("icon") != null)
		{
			iconGraph = gcom.GetChild("icon").asGraph;
		}
		if (gcom.GetChild("fx") != null)
		{
			fxGraph = gcom.GetChild("fx").asGraph;
		}
		if (gcom.GetChild("headicon") != null)
		{
			headicon = gcom.GetChild("headicon").asLoader;
			headQua = gcom.GetChild("headQua").asLoader;
		}
		if (gcom.GetChild("step") != null)
		{
			stepCom = gcom.GetChild("step").asCom;
		}
		hpText = gcom.GetChild("Life").asTextField;
		attText = gcom.GetChild("Att").asTextField;
		defText = gcom.GetChild("Def").asTextField;
		speedText = gcom.GetChild("Move").asTextField;
		lvText = gcom.GetChild("lv").asTextField;
		fightpowerText = gcom.GetChild("fightpower").asTextField;
		// The slots are named "skill1" to "skill3". Missing slots are skipped, and later Refresh
		// drops any hero skills beyond the number of slots found.
		for (int i = 0; i < 3; i++)
		{
			if (c.GetChild("skill" + (i + 1)) != null)
			{
				skilllist.Add(c.GetChild("skill" + (i + 1)).asCom);
			}
		}
	}

	public void Refresh(int heroid)
	{
		Refresh(heroid, GameManager.GetInstance().savedata.GetHeroSave(heroid).lv);
	}

	public void Refresh(int heroid, int lv)
	{
		if (iconGraph != null)
		{
			// The prefab path is built by appending the id to "hylm/hero0", so id 12 loads
			// "hylm/hero012". Only the "skeleton" child is placed in the GoWrapper, and the
			// instantiated root is destroyed afterwards.
			GameObject gameObject = Object.Instantiate(Resources.Load("hylm/hero0" + heroid.ToString())) as GameObject;
			SkeletonAnimation component = gameObject.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
			component.transform.localScale = new Vector3(100f, 100f, 100f);
			component.state.SetAnimation(0, "idle", true);
			GoWrapper goWrapper = new GoWrapper(component.gameObject);
			iconGraph.SetNativeObject(goWrapper);
			Object.Destroy(gameObject);
		}
		HeroInfo heroInfo = GameManager.GetInstance().localdata.GetHeroInfo(heroid);
		HeroSave heroSave = GameManager.GetInstance().savedata.GetHeroSave(heroid);
		if (headicon != null)
		{
			headicon.url = "ui://Lib/" + heroInfo.icon;
			headQua.url = GameManager.GetInstance().GetQualityKUrl(heroInfo.quality);
		}
		if (stepCom != null)
		{
			stepCom.GetController("c1").SetSelectedIndex(heroSave.step);
		}
		nameText.text = heroInfo.name;
		if (GetController("c2") != null)
		{
			SetControllerState("c2", (int)heroInfo.quality);
		}
		// The level label and the stats below use the lv passed in, which may differ from the
		// saved level.
		lvText.text = "等级" + lv;
		Attribute heroAttribute = GameManager.GetInstance().GetHeroAttribute(heroSave.id, lv, heroSave.step);
		hpText.text = "生命:" + heroAttribute.maxhp + string.Empty;
		attText.text = "攻击:" + heroAttribute.att + string.Empty;
		defText.text = "防御:" + heroAttribute.def + string.Empty;
		speedText.text = "速度:" + heroAttribute.speed + string.Empty;
		fightpowerText.text = "战斗力:" + heroAttribute.fightpower + string.Empty;
		for (int i = 0; i < heroInfo.skilllist.Count; i++)
		{
			if (i >= skilllist.Count)
			{
				continue;
			}
			SkillInfo skillInfo = GameManager.GetInstance().localdata.GetSkillInfo(heroInfo.skilllist[i]);
			skilllist[i].icon = "ui://Lib/" + skillInfo.icon;
			skilllist[i].text = skillInfo.note;
			// There are three outcomes. When level and step both meet the requirement, the slot
			// shows as unlocked, with the quality colour and the attack percent. When only the
			// level is met, it shows the name plus one star image per required step. When the
			// level is not met, it shows the required level.
			if (heroSave.lv >= skillInfo.unlocklv)
			{
				if (heroSave.step >= skillInfo.unlockstep)
				{
					skilllist[i].GetController("c1").SetSelectedIndex(0);
					skilllist[i].GetController("c3").SetSelectedIndex((int)heroInfo.quality);
					skilllist[i].GetChild("name").asTextField.text = skillInfo.name;
					skilllist[i].GetChild("title").asTextField.SetVar("value", skillInfo.attackpercent.ToString() + "%").FlushVars();
					continue;
				}
				skilllist[i].GetController("c1").SetSelectedIndex(1);
				skilllist[i].GetController("c3").SetSelectedIndex(0);
				string text = skillInfo.name + "   [color=#F75659]( ";
				// With unlockstep 2, this adds two star images before the closing text.
				for (int j = 0; j < skillInfo.unlockstep; j++)
				{
					text += "<img src='ui://Lib/UI_SL_xx2' width='22' height='22'/>";
				}
				text += " 开启技能 )[/color]";
				skilllist[i].GetChild("name").asTextField.text = text;
			}
			else
			{
				skilllist[i].GetController("c1").SetSelectedIndex(1);
				skilllist[i].GetController("c3").SetSelectedIndex(0);
				skilllist[i].GetChild("name").asTextField.text = skillInfo.name + "   [color=#F75659]( 等级" + skillInfo.unlocklv + " 开启技能 )[/color] ";
			}
		}
		// Selects a layout by skill count: three skills give index 2 and one skill gives 0.
		if (gcom.GetController("c1") != null)
		{
			SetControllerState("c1", heroInfo.skilllist.Count - 1);
		}
	}
}
