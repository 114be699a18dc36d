/*
 * Builds and runs the panel for swapping the equipment in one slot of one hero. `open` records the
 * hero's attributes, shows the panel and calls `Refresh`. `Refresh` fills the list with one item
 * per saved equipment for that slot, sorted by `EquipComparer`. Clicking an item equips it, or
 * unequips it if it is already worn there, then hides the panel and has `HeroPanel` refresh and
 * show the attribute change. Items read the singleton's `heroid` and `pos` to mark the worn piece,
 * so `Refresh` sets them before building items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using FairyGUI;
using System;
using System.Linq;

public class ChangeEquipPanel: GPanelBase {
	public List<ChangeEquipPanelItem> equipitemlist=new List<ChangeEquipPanelItem>();
	private ControlUITVG control;
	private GList itemlistObj;

	public int heroid;
	public int pos;

	/// <summary>
	/// Captured in `open` and compared against `afterAttribute` once a swap is done.
	/// </summary>
	private Attribute beforAttribute;
	private Attribute afterAttribute;//需要在刷新面板的地方处理，如果是穿戴装备的时候

	private static ChangeEquipPanel _instance;
	/// <summary>
	/// Lazily creates the single instance; `ChangeEquipPanelItem` reads `heroid` and `pos` from it.
	/// </summary>
	public static ChangeEquipPanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new ChangeEquipPanel();
		}
		return _instance;
	}
		
	public override void Init (GComponent c)
	{
		base.Init (c);

		control=c.displayObject.gameObject.AddComponent<ControlUITVG> ();


		GObject BackBtn = c.GetChild ("CloseBtn");
		BackBtn.onClick.Add (Close);
		control.backBtn = UIManager.GetInstance().AddTvBtnG(BackBtn);

		itemlistObj=c.GetChild ("itemList").asList;
	}

	public void open(int _heroid,int _pos)
	{
		// Read before any change so `changeClick` can show the difference. Only `open` sets it, so
		// calling `Refresh` alone leaves it stale.
		beforAttribute=GameManager.GetInstance().GetHeroAttribute (GameManager.GetInstance().savedata.GetHeroSave (_heroid));

		Show (true);

		Refresh (_heroid,_pos);
	}
	public void Refresh(int _heroid,int _pos)
	{
		heroid = _heroid;
		pos = _pos;

		// Old list children and item wrappers are removed and disposed first, so repeated
		// refreshes don't stack items.
		itemlistObj.RemoveChildren ();

		foreach (ChangeEquipPanelItem item in equipitemlist) {
			item.Dispose ();
		}

		equipitemlist.Clear ();

		List<EquipSave> equiplistsave= GameManager.GetInstance ().savedata.GetEquipSaveListByPos(pos);

		List<string> comparelist = new List<string> ();
		comparelist.Add ("own");
		comparelist.Add ("host");
		comparelist.Add ("qua");
		comparelist.Add ("step");

		// The order is: the piece worn in this slot, then unworn pieces before worn ones, then
		// higher quality, then higher step. For example, two unworn pieces of quality 3 and 5 put
		// the quality 5 piece first.
		equiplistsave.Sort(new EquipComparer(comparelist,heroid,pos)); 

		List<TVBtnG> btnList = new List<TVBtnG> ();

		for (int i = 0; i < equiplistsave.Count; i++) {

			GObject res = UIPackage.CreateObject ("Lib", "EquipItem");
			GObject g = itemlistObj.AddChild (res);	
			ChangeEquipPanelItem equipitem = new ChangeEquipPanelItem ();
			// `chooseItem` subtracts 1 from this to get the list child index.
			equipitem.Index=i+1;//index从1开始

			equipitem.Init (g.asCom);
			equipitem.RefreshChangeEquip (equiplistsave[i],false);
			// The lambda captures this iteration's `equipitem`, so each click passes its own save.
			equipitem.onclick = () =>{changeClick(equipitem.equipsave);};

			equipitem.onchoose = () =>{chooseItem(equipitem.Index,true);};


			btnList.Add (equipitem.tvbtnG);
			equipitemlist.Add (equipitem);
		}

		control.refreshButtonsTable (btnList,btnList.Count,2);

		// For example, 9 items select state 0, while 8 items select state 1.
		if (equiplistsave.Count > 8) {
			SetControllerState ("c1",0);//滚动
		} else {
			
			SetControllerState ("c1",1);//居中
		}

	}

	public void chooseItem(int pos,bool anim)
	{
		itemlistObj.ScrollToView (pos-1, anim, true);
	}
	//item.choose的index从1开始
	public void changeClick(EquipSave selectequip)
	{
		if (selectequip != null) {
			// Only the piece worn in this exact hero and slot is unequipped. Any other piece,
			// including one worn elsewhere, is equipped here.
			if (selectequip.host == heroid && selectequip.hostpos == pos) {
				GameManager.GetInstance().savedata.UnWearEquipHeroPos (heroid, pos);
			} else {
				GameManager.GetInstance().savedata.WearEquipToHeroPos (heroid, pos, selectequip.id);
			}

			Show (false);

			HeroPanel.GetInstance ().heropaneldetail.Refresh (GameManager.GetInstance().savedata.GetHeroSave(heroid) );
			HeroPanel.GetInstance ().RefreshRedPoint ();

			// Read after the save change, so the hero panel shows before and after values.
			afterAttribute=GameManager.GetInstance().GetHeroAttribute (GameManager.GetInstance().savedata.GetHeroSave (heroid));

			HeroPanel.GetInstance ().ShowAttributeChange (beforAttribute, afterAttribute);
		}
	}


	public override void Show(bool b)
	{
		///////////////////////加载,加入FairyGUi包
		if(gcom==null||transform==null)
		{
			UIPackage.AddPackage ("ui/hero");
			GComponent login = UIPackage.CreateObject ("hero", "ChangeEquipPanel").asCom;
			GRoot.inst.AddChild (login);

			////////////////////。加载设定尺寸
			this.Init (login);
			gcom.fairyBatching = true;


			///////可以在这设置界面宽度
			gcom.MakeFullScreen();

		}

		base.Show (b);
		if (b) {

			UIControlG.GetInstance ().addUI  (this.transform.gameObject);
		} else {
			UIControlG.GetInstance ().closeUI  (this.transform.gameObject);
			// Hiding also calls `Dispose` rather than only hiding the panel.
			this.Dispose ();
		}
	}

}


public class ChangeEquipPanelItem:EquipItem{

	public override void Init (GComponent c)
	{
		base.Init (c);
	}

	//设置就绪及关闭时候的状态，
	public void RefreshChangeEquip(EquipSave _equipsave, bool simple = false)
	{
		
			//普通更新是一样的
			Refresh(_equipsave,simple) ;
		{
			//显示就绪状态
			SetControllerState ("c1", 1);	//就绪状态点击有效果
			// A host above 0 marks a worn piece. It counts as current only for the panel's present
			// hero and slot.
			if (_equipsave.host > 0 && ChangeEquipPanel.GetInstance ().heroid == _equipsave.host && ChangeEquipPanel.GetInstance ().pos == _equipsave.hostpos)
			{
				ownertext.text = "当前";

				SetControllerState ("c1", 2);//已穿上
			}
		}


	}


	//点击效果，不一样,只展示，点击时全部刷新。
	override public void onClick()
	{
 		
		if (onclick != null)
		{
			// A piece already worn (state 2) plays no sound, but `onclick` still runs, which
			// unequips it.
			if(GetControllerIndex("c1")!=2)
			{
				AudioManager.GetInstance().PlaySound("ui_equip");//播放音效	
			}
			onclick(); 
		}
	}

}










public class EquipComparer : IComparer<EquipSave>
{

	private List<string> mlist;
	private int mheroid;
	private int mpos;
	public EquipComparer(  List<string> list,int heroid=0,int pos=0)
	{
		mlist = list;
		mheroid = heroid;
		mpos = pos;

	}


	public int Compare(EquipSave a, EquipSave b)
	{

		//如果在方法中想实现多级排序，可以这样
		for (int i = 0; i < mlist.Count; i++)//0表示先排第1级，然后1排第2集，后面排第3级
		{
			// This level is skipped unless both `heroid` and `pos` are positive.
			if (mlist[i] == "own"&& mheroid>0&&mpos>0)
			{

				int res = CompareOwn(  a, b);

				if (res != 0)
				{
					return res;
				}
			}else if (mlist[i] == "host")
			{

				int res = CompareHost(  a, b);

				if (res != 0)
				{
					return res;
				}
			}
			else if (mlist[i] == "qua")
			{

				int res = CompareQua(  a, b);

				if (res != 0)
				{
					return res;
				}
			}
			else if (mlist[i] == "step")
			{

				int res = CompareStep(  a, b);

				if (res != 0)
				{
					return res;
				}
			}


		}
		// All levels tied.
		return 0;
	}


	private int  CompareOwn(  EquipSave a, EquipSave b)
	{
		// The same id compares equal at every level.
		if(a.id==b.id)return 0;
		{
			// When both are worn by this hero, this returns -1 if a sits in slot `mpos` and 1
			// otherwise.
			if (a.host == mheroid && b.host == mheroid) {
				if (a.hostpos == mpos) {
					return -1;
				} else {
					return 1;
				}
			} 
			else if (a.host == mheroid && a.hostpos == mpos && b.host != mheroid) {
				return -1;
			} else if (a.host != mheroid && b.host == mheroid && b.hostpos == mpos) {
				return 1;
			}


		}
		return 0;
	}

	private int CompareHost(  EquipSave a, EquipSave b)
	{
		if(a.id==b.id)return 0;
		{
			// Unworn pieces (host 0) sort before worn ones.
			if (a.host > 0 && b.host == 0) {
				return 1;
			} else if (a.host == 0  && b.host > 0) {
				return -1;
			} 




		}
		return 0;
	}


	private int CompareQua(  EquipSave a, EquipSave b)
	{
		if(a.id==b.id)return 0;
		{


			EquipInfo eqinfoa=a.GetInfo();
			EquipInfo eqinfob=b.GetInfo();

			// Higher quality sorts first.
			if (eqinfoa.quality > eqinfob.quality) {
				return -1;
			} else if (eqinfoa.quality < eqinfob.quality) {
				return 1;
			} 




		}
		return 0;
	}
	private int CompareStep(  EquipSave a, EquipSave b)
	{
		if(a.id==b.id)return 0;
		{
			// Higher step sorts first.
			if (a.step > b.step) {
				return -1;
			} else if (a.step < b.step) {
				return 1;
			} 

		}
		return 0;
	}
}
