/*
 * Shows details of one saved equipment item. Refresh opens the panel and fills in its name, step
 * badge, bonus line, note, quality frame, icon and wearer. Show builds the FairyGUI view from the
 * "equip" package when it has none yet, runs Init to wire the close button, and registers the view
 * with UIControlG. Hiding unregisters the view and disposes it. GetInstance hands out one shared
 * panel.
 */
using UnityEngine.UI;
using UnityEngine;
using FairyGUI;
public class EquipDetailPanel : GPanelBase
{
    public EquipDetailPanel()
    { 
    }
    public static EquipDetailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new EquipDetailPanel();
        }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        // The close button is registered with UIManager and becomes the back button of the
        // remote-control component added to the panel's GameObject.
        ControlUITVG con = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject btn = c.GetChild("CloseBtn");
        btn.onClick.Add(Close);
        con.backBtn = UIManager.GetInstance().AddTvBtnG(btn);
    }
    public void Refresh(EquipSave equipsave)
    {
        Show(true);
        EquipInfo info = equipsave.GetInfo();
        gcom.text = info.name;
        // Steps above 5 switch c3 to the numeric label. Steps 0 to 5 pick the c1 page directly, so
        // step 3 selects page 3.
        if(equipsave.step > 5){
            gcom.GetChild("step").asCom.GetController("c3").selectedIndex = 1;
            gcom.GetChild("step").asCom.GetChild("stepNum").text = equipsave.step + "";
        }else{
            gcom.GetChild("step").asCom.GetController("c3").selectedIndex = 0;
            gcom.GetChild("step").asCom.GetController("c1").selectedIndex = equipsave.step;
        }
        EquipAddition add = equipsave.GetAddition();     //装备附加buff
        // An addition type other than these four leaves "des" showing the previous item's text.
        if(add.type == AdditionType.Att){
            gcom.GetChild("des").asTextField.text = "攻击+"+add.value;
        }else if(add.type == AdditionType.Def){
            gcom.GetChild("des").asTextField.text = "防御+"+add.value;
        }else if(add.type == AdditionType.Life){
            gcom.GetChild("des").asTextField.text = "生命+"+add.value;
        }else if(add.type == AdditionType.Speed){
            gcom.GetChild("des").asTextField.text = "速度+"+add.value;
        }
        gcom.GetChild("note").asTextField.text = info.note + "";
        SetControllerState("c1", ((int)(info.quality)));
        // A quality other than B, A or S leaves the item frame's c1 page unchanged.
        switch(info.quality){
            case Quality.B:
                gcom.GetChild("item").asCom.GetController("c1").selectedIndex = 3;
                break;
            case Quality.A:
                gcom.GetChild("item").asCom.GetController("c1").selectedIndex = 2;
                break;
            case Quality.S:
                gcom.GetChild("item").asCom.GetController("c1").selectedIndex = 1;
                break;
        }
        gcom.GetChild("item").icon = "ui://Lib/"+info.icon;
        // A host of 0 means no hero wears the item; any other value is looked up as a hero id.
        if(equipsave.host != 0){
            gcom.GetChild("whoEquip").asTextField.text = GameManager.GetInstance().localdata.GetHeroInfo(equipsave.host).name + "正在装备";
        }else{
            gcom.GetChild("whoEquip").asTextField.text = "未装备";
        }
    }
    public override void Show(bool b)
    {
        // The view is rebuilt when either reference is null, as on the first call.
        if (gcom == null || transform == null)
        {
            GComponent com = UIPackage.CreateObject("equip", "EquipDetailPanel").asCom;
            GRoot.inst.AddChild(com);
            Init(com);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if(b){
            UIControlG.GetInstance().addUI(transform.gameObject);
        }else{
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
        }
    }
    private static EquipDetailPanel _instance;
}
