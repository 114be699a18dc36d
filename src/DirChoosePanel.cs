/*
 * Shows a full-screen four-direction chooser for one hero. Refresh stores up to four callbacks,
 * builds the UI through Show(true) and fills the hero icon. Each direction, whether picked by
 * click or by the ControlUITVG direction actions, hides the panel and then runs its callback.
 * Show(false) removes the dirchoose package and disposes the view, so every later Show(true) loads
 * and builds it again, while the singleton keeps the stored callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class DirChoosePanel : GPanelBase
{
			private Action upAct;
			private Action downAct;
			private Action leftAct;
			private Action rightAct;

			private static DirChoosePanel _instance;

			private ChooseHeroBtn herobtn = new ChooseHeroBtn ();

			public DirChoosePanel ()
			{
			}

			public static DirChoosePanel GetInstance ()
			{
						if (_instance == null) {
								_instance	= new DirChoosePanel ();
						}
						return _instance;
			}

			public override void Init (GComponent c)
			{
						base.Init (c);

						ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG> ();

						var closebtn = c.GetChild ("CloseBtn");
						closebtn.onClick.Add (Close);
						control.backBtn = UIManager.GetInstance ().AddTvBtnG (closebtn);

						herobtn.Init (c.GetChild ("icon").asCom);

						control.upAction = UpBtn;
			control.downAction = DownBtn;
			control.leftAction = LeftBtn;
			control.rightAction = RightBtn;
				// Each direction child gets its own c1 index, 0 for Up through 3 for Right.
				var up = c.GetChild("Up").asCom;
				up.GetController("c1").SetSelectedIndex(0);
				up.onClick.Add(UpBtn);
				var down = c.GetChild("Down").asCom;
				c.GetChild("Down").asCom.GetController("c1").SetSelectedIndex(1);
				down.onClick.Add(DownBtn);
				var left = c.GetChild("Left").asCom;
				c.GetChild("Left").asCom.GetController("c1").SetSelectedIndex(2);
				left.onClick.Add(LeftBtn);
				var right = c.GetChild("Right").asCom;
				c.GetChild("Right").asCom.GetController("c1").SetSelectedIndex(3);
				right.onClick.Add(RightBtn);

			// The navigation table is built from an empty list; remote input reaches this panel
			// through the four direction actions and the back button set above.
			var list = new List<TVBtnG>();
			control.refreshButtonsTable(list,list.Count,0,0,0,0);

			}

			/// <summary>
			/// A direction with no callback does nothing; otherwise the panel is hidden and
			/// disposed first, so the callback runs with this panel already gone.
			/// </summary>
			private void UpBtn(){
				if (upAct != null) {
				Show(false);
					upAct();
				}
			}

			private void DownBtn(){
				if (downAct != null) {
				Show(false);
					downAct();
				}
			}

			private void LeftBtn(){
				if (leftAct != null) {
				Show(false);
					leftAct();
				}
			}

			private void RightBtn(){
				if (rightAct != null) {
				Show(false);
					rightAct();
				}
			}

			public void Refresh(Action up,Action down,Action left,Action right,int heroid){
						upAct = up;
						rightAct = right;
						leftAct = left;
						downAct = down;



						// Show comes before the controller change because on first use it creates
						// gcom; c1 switches to state 1 when either horizontal callback exists.
						Show (true);
			if(left != null || right != null){
					SetControllerState("c1",1);
			}
			herobtn.Refresh(GameManager.GetInstance().savedata.GetHeroSave(heroid),ChooseHeroType.DIRCHOOSE);
			}

			public override void Show (bool b)
			{
						if (gcom==null||transform==null) {
								UIPackage.AddPackage ("ui/dirchoose");
								var c = UIPackage.CreateObject ("dirchoose", "DirChoosePanel").asCom;
								GRoot.inst.AddChild (c);
								Init (c);
								gcom.fairyBatching = true;
								gcom.MakeFullScreen ();
						}
						base.Show (b);
						if (b) {
						UIControlG.GetInstance().addUI(transform.gameObject);
						} else {
						UIControlG.GetInstance().closeUI(transform.gameObject);
								UIPackage.RemovePackage ("ui/dirchoose");
								Dispose ();
						}
			}

			public void DisposeByOtherPanel(){
			UIPackage.RemovePackage ("ui/dirchoose");
			Dispose ();
			}
			

		
}
