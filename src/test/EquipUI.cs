/*
 * Panel for one equipment entry. Refresh stores the id and labels child n7, choosing the entry
 * through TVBtnG reports that id to HeroPanel with true, and a click only logs a message.
 */
using UnityEngine;
using FairyGUI;

namespace test
{
    public class EquipUI : GPanelBase
    {
        int equipid = 0;
        public EquipUI()
        {

        }
        public override void Init(GComponent c)
        {
            base.Init(c);

            // Init expects a TVBtnG already on the GameObject and does not add one.
            TVBtnG tvbtn = c.displayObject.gameObject.GetComponent<TVBtnG>();
            tvbtn.tvonchoose = OnChoose;
            c.onClick.Add(OnClick);

        }

        public void Refresh(int id)
        {
            equipid = id;
            gcom.GetChild("n7").text = "装备" + id;
        }

        void OnChoose()
        {
            HeroPanel.GetInstance().ChooseEquip(equipid, true);
        }

        private void OnClick()
        {
            Debug.Log("点击装备");
        }

    }
}
