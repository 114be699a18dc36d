/*
 * Shows a newly obtained hero. Refresh opens the panel, sets the name and quality state, places a
 * looping idle Spine skeleton over a wrapped background scene, and plays the hero's skill sound.
 * The single SureBtn runs the caller's close callback when one was given and closes the panel
 * otherwise. Show(false) removes the heroget package and disposes the view, so the next Show(true)
 * rebuilds it and resets openAct.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class NewHeroPanel : GPanelBase
{

			private static NewHeroPanel _instance;

			private HeroSave herosave;

			private Action OnCloseAction;

			private GObject titleText;
			private GObject iconSprite;
		private GObject sureBtn;


			public NewHeroPanel ()
			{
			}

			public static NewHeroPanel GetInstance ()
			{
						if (_instance == null) {
								_instance	= new NewHeroPanel ();
						}
						return _instance;
			}

			public override void Init (GComponent c)
			{
						base.Init (c);

						ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG> ();

						titleText = c.GetChild ("title");

						iconSprite = c.GetChild ("Icon");
						iconSprite.visible = true;

						sureBtn = c.GetChild("SureBtn");
						sureBtn.onClick.Add(onBackBtn);

			var list = new List<TVBtnG>();
			list.Add(UIManager.GetInstance().AddTvBtnG(sureBtn));
			control.refreshButtonsTable(list,list.Count,list.Count,1,0,0);
			}

		/// <summary>
		/// When a callback is set only it runs; Close is not called here.
		/// </summary>
		public void onBackBtn(){
				if (OnCloseAction != null) {
						OnCloseAction ();
				} else {
						Close ();
				}
		}
		public override void Close ()
		{
			// Clearing the callback stops it from carrying over to a later Refresh that passes
			// none.
			OnCloseAction = null;
			base.Close ();
		}

			public void Refresh (HeroSave _herosave,Action _OnCloseAction = null)
			{
						// Show runs first because it builds the view and assigns openAct; adding
						// GoOnGuide after that keeps it from being overwritten.
						Show (true);
						OnCloseAction = _OnCloseAction;
						if(Guide03.GetInstance().transform != null && !Guide03.GetInstance().guideOver){
								openAct += GoOnGuide;
						}

						herosave = _herosave;
						HeroInfo heroInfo = herosave.GetInfo ();

			Attribute attribute = GameManager.GetInstance().GetHeroAttribute(_herosave);

						titleText.text = heroInfo.name;

						// Quality maps B, A, S to c1 states 0, 1, 2.
						switch (heroInfo.quality) {
						case Quality.B:
							SetControllerState ("c1", 0);
								break;
						case Quality.A:
							SetControllerState ("c1", 1);
								break;
						case Quality.S:
							SetControllerState ("c1", 2);
								break;
						}

						GameObject o_showObj = null;
						// The prefab name is hero0 followed by the id, e.g. id 7 loads hylm/hero07
						// and id 12 loads hylm/hero012; a missing prefab falls back to
						// hylm/hero01.
						if (Resources.Load ("hylm/hero0" + heroInfo.id.ToString ()) == null) {
							
								o_showObj = UnityEngine.Object.Instantiate (Resources.Load ("hylm/hero01")) as GameObject;
						} else {
								o_showObj = UnityEngine.Object.Instantiate (Resources.Load ("hylm/hero0" + heroInfo.id.ToString ())) as GameObject;
						}

						UnityEngine.Object.Destroy (o_showObj.GetComponent<Hero> ());

						// Only the skeleton child is shown, scaled by 100 and looping idle on
						// track 0.
						SkeletonAnimation sa = o_showObj.transform.Find ("skeleton").GetComponent<SkeletonAnimation> ();
						sa.transform.localScale = new Vector3 (100, 100, 100);
						sa.state.SetAnimation (0, "idle", true);

						GoWrapper wrapper = new GoWrapper (sa.gameObject);
						iconSprite.asGraph.SetNativeObject (wrapper);
						GameObject.Destroy (o_showObj);

			GameObject o_Back = UnityEngine.Object.Instantiate(Resources.Load ("hylm/scene/pvp")) as GameObject;
			wrapper = new GoWrapper (o_Back);
			gcom.GetChild ("back").asGraph.SetNativeObject (wrapper);

			// A skill sound of "0" means no sound is played.
			if(heroInfo.skillsound!= "0"){
				AudioManager.GetInstance().PlaySound("hero/"+heroInfo.skillsound);
			}
			}
			/// <summary>
			/// Runs once: it continues the guide and then unsubscribes itself from openAct.
			/// </summary>
			void GoOnGuide ()
			{
			Guide03.GetInstance().GoOnGuide();

				openAct -= GoOnGuide;
			}

			public override void Show (bool b)
			{
						if (gcom==null||transform==null) {
						if(UIPackage.GetByName("heroget") == null){
								UIPackage.AddPackage ("ui/heroget");
						}	
								var c = UIPackage.CreateObject ("heroget", "NewHeroPanel").asCom;
								GRoot.inst.AddChild (c);
								Init (c);
								gcom.fairyBatching = true;
								gcom.MakeFullScreen ();
			openAct = () => {
				SetControllerState("c2",1);
			};
						}
						base.Show (b);
						if (b) {
						UIControlG.GetInstance().addUI(transform.gameObject);

						} else {
						UIControlG.GetInstance().closeUI(transform.gameObject);
						if(UIPackage.GetByName("heroget") != null){
								UIPackage.RemovePackage ("ui/heroget");
						}	
								Dispose ();
						}
			}


}
