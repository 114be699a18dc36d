/*
 * Runs the equipment screen: a row of four page tabs plus a button that opens PubPanel, and below
 * it a scrolling list of EquipItem cells rebuilt for the chosen page. Two ControlUITVG tables are
 * linked for remote navigation, control for the tabs and listcontrol for the list. Down from the
 * tabs leads into the list while it is non-empty, and back from the list returns to the tabs.
 * Focusing a tab calls SelectPag, which rebuilds the list through updataList; clicking a tab goes
 * through pagonclick, and Close steps back from the list to the tabs before it closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using DG.Tweening;
using Spine.Unity;
using Spine;
using System.Linq;

public class EquipPanel:GPanelBase
{
			/// <summary>
			/// Current page: 1 to 3 are cast to EquipType, 4 is pieces, and 0 is the value before
			/// any page is chosen.
			/// </summary>
			private int PagIndex;
			private List<EquipItem> equipItemList = new List<EquipItem>();

			private ControlUITVG control;
			private ControlUITVG listcontrol;
			private static EquipPanel _instance;

			public GObject armsBtn;
			public GObject armorBtn;
			public GObject ornamentsBtn;
			public GObject pieceBtn;
			public GObject PubBtn;
			public GList itemlistObj;

			public EquipPanel ()
			{
			}

			public static EquipPanel GetInstance ()
			{
						if (_instance == null) {
								_instance	= new EquipPanel ();
						}
						return _instance;
			}

			public override void Init (GComponent c)
			{

			
		
						base.Init (c);


						control = c.displayObject.gameObject.AddComponent<ControlUITVG> ();

						var closebtn = c.GetChild ("CloseBtn");
						closebtn.onClick.Add (Close);
						control.backBtn = UIManager.GetInstance ().AddTvBtnG (closebtn);

						PagIndex = 0;
						armsBtn = c.GetChild ("scaler").asCom.GetChild ("armsBtn");
						armorBtn = c.GetChild ("scaler").asCom.GetChild ("armorBtn");
						ornamentsBtn = c.GetChild ("scaler").asCom.GetChild ("ornamentsBtn");
						pieceBtn = c.GetChild ("scaler").asCom.GetChild ("pieceBtn");
						PubBtn = c.GetChild ("scaler").asCom.GetChild ("PubBtn");

			UIManager.GetInstance().AddBtnChooseFx(PubBtn,"mainchoose");

						itemlistObj = c.GetChild ("scaler").asCom.GetChild ("itemList").asList;

						// The list gets its own navigation table; fromUI and upControl point back
						// to the tab table, and the tab table's downControl points here, which
						// updataList clears while the page is empty.
						listcontrol = itemlistObj.displayObject.gameObject.AddComponent<ControlUITVG> ();
						listcontrol.fromUI = control;
						listcontrol.upControl = control;

						control.downControl = listcontrol;
						listcontrol.backAction = listback;

						var arms = UIManager.GetInstance ().AddTvBtnG (armsBtn);
						var armor = UIManager.GetInstance ().AddTvBtnG (armorBtn);
						var ornaments = UIManager.GetInstance ().AddTvBtnG (ornamentsBtn);
						var piece = UIManager.GetInstance ().AddTvBtnG (pieceBtn);
						var PubBtntv = UIManager.GetInstance ().AddTvBtnG (PubBtn);
						armsBtn.onClick.Add (() => {
								pagonclick (1);
						});
						armorBtn.onClick.Add (() => {
								pagonclick (2);
						});
						ornamentsBtn.onClick.Add (() => {
								pagonclick (3);
						});
						pieceBtn.onClick.Add (() => {
								pagonclick (4);
						});
			PubBtn.onClick.Add (() => {
				PubPanel.GetInstance ().Show (true);
				PubPanel.GetInstance ().control.ChangeChooseBtn (4);
			});
			// Each time Pub gets focus it stores the current page number in AppointUpBtn.
			PubBtntv.AppointLeftBtn = 0;
						PubBtntv.tvonchoose = () => {
							PubBtntv.AppointUpBtn = PagIndex;
						};

						arms.tvonchoose = () => {
								SelectPag (1);
						};
						armor.tvonchoose = () => {
								SelectPag (2);
						};
						ornaments.tvonchoose = () => {
								SelectPag (3);
						};
						piece.tvonchoose = () => {
								SelectPag (4);
						};
						var tvBtnGs = new List<TVBtnG> ();
						tvBtnGs.Add (arms);
						tvBtnGs.Add (armor);
						tvBtnGs.Add (ornaments);
						tvBtnGs.Add (piece);
			// The tab table holds the four tabs followed by PubBtntv four times, eight entries in
			// all.
			tvBtnGs.Add (PubBtntv);
						tvBtnGs.Add (PubBtntv);
						tvBtnGs.Add (PubBtntv);
						tvBtnGs.Add (PubBtntv);

						control.refreshButtonsTable (tvBtnGs, tvBtnGs.Count, 4, 0, 0, 0);


						control.IrregularArray = false;
						listcontrol.IrregularArray = true;
						// When the panel comes back to the tab table with Pub focused, the list is
						// rebuilt and focus moves into it if it has any buttons.
						control.onPanelBack = () => {
								if (control.nowBtn != null && control.nowBtn == PubBtntv) {
										updataList ();
										if (listcontrol.buttons.Count > 0) {
												toListUi ();
										}
								}
						};
						// Returning from NoticePanel, which piece clicks open, leaves the list as
						// it is; any other return rebuilds it with selectold so the previous cell
						// stays selected.
						listcontrol.onPanelBack = () => {
								if(listcontrol.WhereToMeControlUITVG != null && listcontrol.WhereToMeControlUITVG.gameObject != null && listcontrol.WhereToMeControlUITVG.gameObject.name == "NoticePanel"){
									return ;
								}
								updataList (true);
						};

			}

			/// <summary>
			/// A click first leaves the list if it has focus, then moves the tab focus to the tab
			/// whose btnIndex is pag, skipping this when it is already there.
			/// </summary>
			public void pagonclick(int pag){
				if (UIControlG.NowShowControlUITV != null && UIControlG.NowShowControlUITV == listcontrol) {
					listback ();
				}
				if (control.nowBtn == null||control.nowBtn.btnIndex != pag) {
					control.ChangeChooseBtn (pag);
				}
			}

			private void toListUi(){
				if (UIControlG.NowShowControlUITV != null && UIControlG.NowShowControlUITV == control) {
				if(control.nowBtn != null){
					control.nowBtn.Choose(false);
				}
					UIControlG.GetInstance ().changeUIInPanel (listcontrol.gameObject);
				}
			}
			/// <summary>
			/// Back from the list returns to the tabs instead of closing; nothing happens while no
			/// table is shown.
			/// </summary>
			public override void Close(){
				if (UIControlG.NowShowControlUITV != null) {
					if(UIControlG.NowShowControlUITV == listcontrol){
						listback();
					}else{
						base.Close ();
					}
				}
			}
			private void listback(){
				if (listcontrol.nowBtn != null) {
					listcontrol.nowBtn.Choose(false);
				}
				UIControlG.GetInstance ().changeUIInPanel (control.gameObject);
			}

			/// <summary>
			/// The selected tab gets state 0 of its button controller and the rest get 1; e.g. pag
			/// 2 sets armor to 0 and arms, ornaments and piece to 1.
			/// </summary>
			private void btnstat(int pag){
				GComponent[] tabs = new GComponent[]{armsBtn.asCom,armorBtn.asCom,ornamentsBtn.asCom,pieceBtn.asCom};
				for (int i = 0; i < tabs.Length; i++) {
						if(i+1==pag){
							tabs [i].GetController ("button").selectedIndex = 0;
						}else{
							tabs [i].GetController ("button").selectedIndex = 1;
						}
				}
			}
			
			/// <summary>
			/// Refocusing the page already shown does not rebuild the list.
			/// </summary>
			private void SelectPag(int pag){
				if(pag != PagIndex){
					PagIndex = pag;
					btnstat(PagIndex);
					updataList();
				}
			}



			private void updataList(bool selectold=false){
			// Old cells are removed and disposed before new ones are made, so equipItemList only
			// holds the current page.
			itemlistObj.RemoveChildren ();
			foreach (var item in equipItemList) {
			item.Dispose();
			}
			equipItemList.Clear();
			var btns = new List<TVBtnG>();
			if (PagIndex != 4) {
			var savelist = GameManager.GetInstance().savedata.GetEquipSaveListByType((EquipType)PagIndex);
			//order

				savelist.Sort(new EquipComparer(new List<string>(){"qua","host","step"}));

			for (int i = 0; i < savelist.Count; i++) {
			var obj = UIPackage.CreateObject("Lib","EquipItem");
			var itemobj = itemlistObj.AddChild(obj);
			var item = new EquipItem();
			// Index is 1-based; chooseItem subtracts 1 to scroll to the cell.
			item.Index = i+1;
			item.Init(itemobj.asCom);

						item.Refresh(savelist[i]);

			item.onclick = ()=>{
							//千万注意一定要先移动再show他
						if(UIControlG.NowShowControlUITV != null && UIControlG.NowShowControlUITV == control){
							UIControlG.GetInstance().changeUIInPanel(listcontrol.gameObject);
						}
						if(control.nowBtn == null||listcontrol.nowBtn != item.tvbtnG){
						listcontrol.ChangeChooseBtn(item.tvbtnG);
					}

				EquipDetailPanel.GetInstance().Refresh(item.equipsave);
			};
			// Remote focus scrolls the list so the focused cell is visible.
			item.onchoose = ()=>{
				chooseItem(item.Index,true);
			};
			equipItemList.Add(item);

			btns.Add(item.tvbtnG);

			}
			// An empty equipment page sets c1 to its page number, 1 to 3.
			if(savelist.Count == 0){
				switch(PagIndex){
				case 1:
					SetControllerState("c1",1);
				break;
				case 2:
					SetControllerState("c1",2);
				break;
				case 3:
					SetControllerState("c1",3);
				break;
				}

			}else{
				SetControllerState("c1",0);
			}
			}else{
				// Only pieces with a count above zero are listed.
				var list = new List<EquipPieceSave>();
				for( int i = 0 ; i < GameManager.GetInstance().savedata.equippiecesaves.Count ; i++){
					if(GameManager.GetInstance().savedata.equippiecesaves[i].count > 0){
						list.Add(GameManager.GetInstance().savedata.equippiecesaves[i]);
					}
				}
				if(list.Count == 0){
					SetControllerState("c1",4);
				}else{
					SetControllerState("c1",0);
				}
				// Higher quality comes first, then larger count; e.g. two pieces of equal quality
				// with counts 5 and 2 sort as 5, then 2.
				list.Sort((a,b)=>{
						var ai = a.GetInfo();
						var bi = b.GetInfo();
						//级别第一排序
						if((int)ai.quality > (int)bi.quality){
							return -1;
						}
						if((int)ai.quality < (int)bi.quality){
							return 1;
						}
						//数量
						if(a.count>b.count){
							return -1;
						}
						if(a.count<b.count){
						return 1;
						}
						return 0;
				});
				for( int i = 0 ; i < list.Count ; i++){
				var obj = UIPackage.CreateObject("Lib","EquipItem");
				var itemobj = itemlistObj.AddChild(obj);
				var item = new EquipItem();
				item.Index = i+1;
				item.Init(itemobj.asCom);

				item.Refresh(list[i]);

				item.onclick = ()=>{
					//千万注意一定要先移动再show他
					if(UIControlG.NowShowControlUITV != null && UIControlG.NowShowControlUITV == control){
						UIControlG.GetInstance().changeUIInPanel(listcontrol.gameObject);
					}
				if(control.nowBtn == null||listcontrol.nowBtn != item.tvbtnG){
				listcontrol.ChangeChooseBtn(item.tvbtnG);
				}
				// Piece cells open no detail panel; they show a notice with a callback that opens
				// PubPanel and moves its focus to button 4.
				NoticePanel.GetInstance().Refresh("集齐碎片获得完整装备",false,()=>{
					PubPanel.GetInstance().Show(true);
					PubPanel.GetInstance().control.ChangeChooseBtn (4);
				},false,false);
				};
				item.onchoose = ()=>{
					chooseItem(item.Index,true);
				};
				equipItemList.Add(item);

				btns.Add(item.tvbtnG);

				}
			}
			int keeperrindex = 0;
			int keepeindeyy = 0;
			// With selectold, the grid position of the focused cell is kept so the rebuilt table
			// can select the same spot; otherwise it starts at 0,0.
			if(selectold){
			if(listcontrol.nowBtn != null){
			keeperrindex = listcontrol.nowBtn.IndexX;
			keepeindeyy = listcontrol.nowBtn.IndexY;
			}
			}
			listcontrol.refreshButtonsTable(btns,btns.Count,2,0,keeperrindex,keepeindeyy);

			// With no cells, down from the tabs leads nowhere and c1 shows the empty state for the
			// page; for pieces this is 4.
			if (btns.Count == 0) {
			control.downControl = null;
			SetControllerState("c1",PagIndex);
					}else{
					SetControllerState("c1",0);
			control.downControl = listcontrol;
					}

		// c2 is 0 for more than 8 cells and 1 for 8 or fewer.
		if(btns.Count>8){
			SetControllerState("c2",0);
		}else{
			SetControllerState("c2",1);
		}
	

		}


	/// <summary>
	/// Scrolls to the cell at 1-based pos, e.g. pos 3 shows child index 2.
	/// </summary>
	public void chooseItem(int pos,bool anim){
			itemlistObj.ScrollToView(pos-1,anim,true);
	}



	/// <summary>
	/// The view is built only when missing, and the equip package is added only if not yet loaded.
	/// DisposeAct is set as closeAct; it deregisters the view from UIControlG, unloads the package
	/// and disposes it, after which the next Show rebuilds everything.
	/// </summary>
	public override void Show(bool b){

				if (gcom == null||transform == null) {
			if(UIPackage.GetByName("equip") == null){
						UIPackage.AddPackage ("ui/equip");
			}
						var panel = UIPackage.CreateObject ("equip", "EquipPanel").asCom;
						GRoot.inst.AddChild (panel);
						Init (panel);
						gcom.fairyBatching = true;
						gcom.MakeFullScreen ();
			closeAct = DisposeAct;
				}
				base.Show(b);
				if (b) {
				UIControlG.GetInstance().addUI(transform.gameObject);

				} else {

				}
		}

	private void DisposeAct(){
		UIControlG.GetInstance().closeUI(transform.gameObject);
				if (UIPackage.GetByName ("equip") != null) {
							UIPackage.RemovePackage ("ui/equip");
				}
				Dispose();
	}

}
