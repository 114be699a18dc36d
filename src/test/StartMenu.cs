/*
 * Builds the start screen full screen on its first Show. Button n1 opens the hero panel through
 * UIManager, and n3 is registered with it in a ControlUITVG button table. Init links the Update
 * method through a MonoComponent, and Update grays out n1 when A is pressed.
 */
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;
using CyvaTec.Games.Entity;
using System.Collections.Generic;

namespace test
{
    public class StartMenu : GPanelBase {

        private static StartMenu _instance;

        public static StartMenu GetInstance() {

            if (_instance == null) {
                _instance = new StartMenu();
            }

            return _instance;
        }

        public override void Init(GComponent c) {
            base.Init(c);

            var mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
            mono.OnUpdate = this.Update;


            var uictr = c.displayObject.gameObject.AddComponent<ControlUITVG>();

            var btn1 = c.GetChild("n1");
            btn1.onClick.Add(this.Test);

            var btn2 = c.GetChild("n3");

            var tv1 = UIManager.GetInstance().AddTvBtnG(btn1);
            var tv2 = UIManager.GetInstance().AddTvBtnG(btn2);

            // The list holds n3's button before n1's, and refreshButtonsTable receives them in
            // this order together with the count 2.
            var list = new List<TVBtnG>();
            list.Add(tv2);
            list.Add(tv1);

            uictr.refreshButtonsTable(list, 2, 1, 2, 0, 1);
        }


        void Update() {
            if (Input.GetKeyDown(KeyCode.A)) {
                var com = this.gcom.GetChild("n1");
                com.grayed = true;
            }
        }

        void Test() {
            UIManager.GetInstance().OpenHeroPanel();
        }

        public override void Show(bool b) {
            // Creation and Init happen only while gcom is still unset, so repeated calls reuse the
            // same component.
            if (this.gcom == null) {
                var c = UIPackage.CreateObject("main", "start").asCom;
                // The object returned by AddChild is the one stretched to full screen.
                var g = GRoot.inst.AddChild(c);
                g.MakeFullScreen();
                this.Init(c);

            }

            base.Show(b);
        }
    }
}
