/*
 * Binds one EquipItem list cell to either a saved equipment or a saved equipment piece. Init wires
 * the cell's remote-control button and child labels, and one of the two Refresh overloads fills it
 * and records in itemtype which kind it shows. Clicks reach the onclick callback and remote focus
 * reaches onchoose, both set by the owning list.
 */
using System;
using UnityEngine;
using FairyGUI;
using DG.Tweening;
using Spine.Unity;
using Spine;
using LitJson;

public class EquipItem:GPanelBase
{
	public int Index;
	public TVBtnG tvbtnG;
	public EquipSave equipsave;
	public EquipPieceSave piecesave;
	public ItemType itemtype;
	public Action onchoose;
	public Action onclick;

	public GObject title;
	public GObject des;
	public GObject counttext;
	public GObject ownertext;

	public enum ItemType{
		equip,
		piece
	}

	public EquipItem ()
	{
	}

	public override void Init (GComponent c)
	{
		base.Init (c);
		tvbtnG = UIManager.GetInstance ().AddTvBtnG (gcom);
		gcom.onClick.Add (onClick);
		tvbtnG.tvonchoose = new Action (onChoose);
		title = c.GetChild ("title");
		des = c.GetChild ("des");
		ownertext = c.GetChild ("owner");
		counttext = c.GetChild ("count");
	}
	/// <summary>
	/// Controller c2 is 0 for equipment, and c3 maps quality S, A, B to 0, 1, 2, with 3 for an
	/// empty slot; any other quality leaves c3 as it was. With simple set, c1 is 0, or 3 with the
	/// step shown beside a star image when star is also set; otherwise c1 is 1 and owner, step,
	/// name and stat bonus are filled.
	/// </summary>
	public void Refresh(EquipSave _equipsave,bool simple = false,bool star = false){
		equipsave = _equipsave;
		itemtype = ItemType.equip;
		SetControllerState ("c2",0);
		var info = (equipsave==null?null:equipsave.GetInfo());
		if(info == null){
			SetControllerState("c3",3);
		}else{
			switch (info.quality) {
			case Quality.B:
				SetControllerState ("c3", 2);
				break;
			case Quality.A:
				SetControllerState ("c3", 1);
				break;
			case Quality.S:
				SetControllerState ("c3", 0);
				break;
			}
			
		}
		if (simple) {
			SetControllerState ("c1", 0);
			if (equipsave != null) {
				if (star) {
					SetControllerState ("c1", 3);
					gcom.GetChild ("myStar").text = "<img src='ui://Lib/UI_SL_xx2' width='20' height='20' />"+equipsave.step;
				}
			}
		
		} else {
			SetControllerState ("c1", 1);
				if (equipsave != null) {
						// A host above zero names the owning hero; zero or less clears the label.
						if (equipsave.host > 0) {
								ownertext.text = GameManager.GetInstance ().localdata.GetHeroInfo (equipsave.host).name;
						} else {
								ownertext.text = string.Empty;
						}
						// Steps up to 5 pick a frame of the step controller c1 directly, e.g. step
						// 3 selects index 3; from 6 up, c3 switches to the numeric label.
						if (equipsave.step > 5) {
								gcom.GetChild ("step").asCom.GetController ("c3").selectedIndex = 1;
								gcom.GetChild ("step").asCom.GetChild ("stepNum").text = equipsave.step + string.Empty;
						} else {
								gcom.GetChild ("step").asCom.GetController ("c3").selectedIndex = 0;
								gcom.GetChild ("step").asCom.GetController ("c1").selectedIndex = equipsave.step;
						}
				title.text = info.name;
				var addition = equipsave.GetAddition ();
				switch (addition.type) {
				case AdditionType.Att:
					des.text = "攻击+" + addition.value;
					break;
				case AdditionType.Def: 
				des.text = "防御+" + addition.value;
					break;
				case AdditionType.Life: 
					des.text = "生命+" + addition.value;
					break;
				case AdditionType.Speed: 
					des.text = "速度+" + addition.value;
					break;
				default:	break;
				}
			}
		}
				// The icon comes from the Lib package using the info's icon name; an empty save
				// clears it.
				if (equipsave != null) {
						gcom.icon = "ui://Lib/" + info.icon;
				} else {
						gcom.icon = string.Empty;
				}
	}

	public void Refresh(EquipPieceSave _piecesave){
		piecesave = _piecesave;
		itemtype = ItemType.piece;
		SetControllerState ("c1",1);
		SetControllerState ("c2",1);
		// The count label reads owned over needed, e.g. 3 pieces of 10 shows 3/10.
		var info = piecesave.GetInfo();
		title.text = info.name+"碎片";
		counttext.text = piecesave.count+"/"+info.needpiece;
		gcom.icon = "ui://Lib/"+info.icon;
		switch (info.quality) {
		case Quality.B:
			SetControllerState ("c3", 2);
			break;
		case Quality.A:
			SetControllerState ("c3", 1);
			break;
		case Quality.S:
			SetControllerState ("c3", 0);
			break;
		}
	}

	private void onChoose(){
		if (onchoose != null) {
			onchoose ();
		}
	}

	public virtual void onClick(){
			if (onclick != null) {
					onclick ();
			}
	}

}
