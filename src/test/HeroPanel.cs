/*
 * Builds a hero screen with eleven equipment entries in list n4 and a text input n7, and registers
 * them as TVBtnG buttons in a ControlUITVG table. Show creates the component and runs Init only on
 * first use. After that, each Show(true) scrolls the list to the top and adds the panel to
 * UIControlG, and each Show(false) removes it. Update polls keys A, B and C to change progress bar
 * n1. Item clicks and input focus-out are logged.
 */
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;
using CyvaTec.Games.Entity;
using System.Collections.Generic;
using LitJson;

namespace test
{
	public class HeroPanel : GPanelBase {

        GList list;
        List<EquipUI> equiplist = new List<EquipUI>();

        private static HeroPanel _instance;

        public static HeroPanel GetInstance() {
            if (_instance == null) {
                _instance = new HeroPanel();
            }
            
            return _instance;
        }

        public override void Init(GComponent c) {
            base.Init(c);

            // Update runs through this component's OnUpdate callback.
            var mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
            mono.OnUpdate = this.Update;


            var go = c.displayObject.gameObject;
            var uictr = go.AddComponent<ControlUITVG>();

            var btn2 = c.GetChild("n3");

            // Button n3 closes the panel and is also set as the table's backBtn.
            var tv2 = UIManager.GetInstance().AddTvBtnG(btn2);
            btn2.onClick.Add(this.Close);

            uictr.backBtn = tv2;

            //== list部分 ==
            int total = 11;
            // The order of this list is the order the button table receives: first the eleven
            // equipment buttons, then eleven copies of the input button.
            var tvlist = new List<TVBtnG>();
            this.list = gcom.GetChild("n4").asList;

            for (int i = 0; i < total; i++) {
                var EquipUIgo = UIPackage.CreateObject("Lib", "equip");
                var equip = UIManager.GetInstance().AddTvBtnG(EquipUIgo);

                tvlist.Add(equip);
                this.list.AddChild(EquipUIgo);

                var ui = new EquipUI();
                ui.Init(EquipUIgo.asCom);
                // Entries are refreshed with 1-based numbers, so the first entry gets 1 and the
                // last gets 11.
                ui.Refresh(i + 1);

                this.equiplist.Add(ui);
            }

            list.scrollItemToViewOnClick = true;
            list.onClickItem.Set(OnClickItem);

            var btn3 = this.gcom.GetChild("n7");
            btn3.onClick.Add(this.InputBtn);

            var tv3 = UIManager.GetInstance().AddTvBtnG(btn3);
            tv3.btntype = TVBtnG.btnType.INPUT;

            // Adds the same input button eleven times, which makes tvlist reach the total*2 = 22
            // entries passed to refreshButtonsTable below.
            for (int i = 0; i < total; i++) {
                tvlist.Add(tv3);
            }

            var tii = btn3.asTextInput;
            tii.onFocusOut.Add(this.OnFocusOut);


            uictr.isGetOldBut = false;
            uictr.refreshButtonsTable(tvlist, total * 2, total, 2, 0, 0);
        }

        void Update() {
            if (Input.GetKeyDown(KeyCode.A)) {
                var com = this.gcom.GetChild("n1").asProgress;
                com.GetChild("title").grayed = true;
            }
            if (Input.GetKey(KeyCode.B)) {
                var com = this.gcom.GetChild("n1").asProgress;
                // GetKey is true on every frame the key is held, so holding B adds 0.1 to the
                // value each frame. The other keys use GetKeyDown and act once per press.
                com.value += 0.1f;
            }
            if (Input.GetKeyDown(KeyCode.C)) {
                var com = this.gcom.GetChild("n1").asProgress;
                Controller c = com.GetController("c1");
                c.selectedIndex = 1;
            }
        }

        private void InputBtn() {
            // Clicking n7 gives the input focus, and OnFocusOut later logs whatever text was
            // typed.
            var input =this.gcom.GetChild("n7").asTextInput;
            input.RequestFocus();
        }
        void OnFocusOut() {
            var input = this.gcom.GetChild("n7");
            Debug.Log("输入文字为：" + input.text);
        }

        void OnClickItem(EventContext context) {
            Debug.Log((GButton)context.data);
        }

        public void ChooseEquip(int pos, bool anim) {
            // pos is 1-based like the numbers passed to Refresh, so ChooseEquip(3, true) scrolls
            // to list index 2 with animation.
            list.ScrollToView(pos-1, anim, true);
        }

        public void ClickEquip() {
  
        }

        //显示的时候刷新一次
        void Refresh() {
            list.ScrollToView(0);
        }

        public override void Show(bool b) {
            // gcom is set by Init, so the component is created only on the first call.
            if (this.gcom == null) {
                var c = UIPackage.CreateObject("main", "hero").asCom;
                GRoot.inst.AddChild(c);
                this.Init(c);   
            }

            // Refresh and the UIControlG registration run before base.Show.
            if (b) {
                Refresh();
                UIControlG.GetInstance().addUI(this.transform.gameObject);
            } else {
                UIControlG.GetInstance().closeUI(this.transform.gameObject);
            }

            base.Show(b);
        }
    }
}
