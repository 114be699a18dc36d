/*
 * Shows an account's characters as a fixed number of slots in a FairyGUI list and wires those
 * slots into the remote-style button table. Refresh opens the panel and picks controller state c2
 * from the stored login type. It then clears the list and creates maxcount slots, filling each one
 * from the character list or leaving it empty. Closing the panel disconnects from the server
 * before it closes.
 */
using CyvaTec.Games.Entity;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

public class CharacterListPanel : GPanelBase
{
    #region 单例化
    public CharacterListPanel() { }
    private static CharacterListPanel _instance;

    public static CharacterListPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new CharacterListPanel();
        }
        return _instance;
    }
    #endregion
    private ControlUITVG control;
    private GList listui;
    private List<CharacterIcon> characterlist = new List<CharacterIcon>();

    public override void Init(GComponent c)
    {
        base.Init(c);

        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject btnBack = c.GetChild("CloseBtn");

        btnBack.onClick.Add(() =>
        {
            NetManager.Disconnect();
            Close();
        });
        control.backBtn = UIManager.GetInstance().AddTvBtnG(btnBack);
        // The list component is the child named "n2".
        listui = c.GetChild("n2").asList;

    }
    public override void Dispose()
    {
        base.Dispose();

        characterlist.Clear();
    }

    public void chooseItem(CharacterIcon icon)
    {
        // Scrolls the list so the given icon's component is visible.
        listui.ScrollToView(listui.GetChildIndex(icon.gcom), true);
    }

    public void Refresh(string accountname, List<CharacterData> list, int maxcount)
    {
        // Show(true) runs first so gcom and listui exist before they are used below.
        Show(true);

        if (NetManager.logintype == LoginType.WX)
        {
            // WeChat logins get c2 state 0, and every other login type gets state 1.
            SetControllerState("c2", 0);
        }
        else
        {
            SetControllerState("c2", 1);
        }


        gcom.GetChild("accountname").asTextField.text = accountname;

        // Removes and disposes every existing slot, so repeated Refresh calls do not stack items.
        listui.RemoveChildren(0, -1, true);
        List<TVBtnG> buttonlist = new List<TVBtnG>();
        // Each of the maxcount slots is always created: with maxcount 4 and two characters, slots
        // 0 and 1 show data and slots 2 and 3 get Refresh(null). Characters beyond maxcount are
        // not shown.
        for (int i = 0; i < maxcount; i++)
        {
            GComponent icon = UIPackage.CreateObjectFromURL(listui.defaultItem).asCom;
            CharacterIcon ch = new CharacterIcon();
            ch.Init(icon);
            buttonlist.Add(ch.tvbtnG);
            if (i < list.Count)
            {
                ch.Refresh(list[i]);
            }
            else
            {
                ch.Refresh(null);
            }
            listui.AddChild(icon);
        }
        // Arranged as one row with one column per slot.
        control.refreshButtonsTable(buttonlist, buttonlist.Count, 1, buttonlist.Count, 0, 0);
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            GComponent g = UIPackage.CreateObject("start", "CharacterListPanel").asCom;
            GRoot.inst.AddChild(g);
            Init(g);
            gcom.fairyBatching = true;
			gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
			UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
			UIControlG.GetInstance().closeUI(transform.gameObject);
            // Hiding also disposes the panel, and the override clears characterlist.
            Dispose();
        }
    }
}
