/*
 * Shows a full-screen loading panel that blocks key input while shown; hiding restores key input
 * and disposes the panel, so the next Show creates it again.
 */
using FairyGUI;
using UnityEngine;

public class HttpLoadingPanel : GPanelBase
{
    private static HttpLoadingPanel _instance;
    public static HttpLoadingPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new HttpLoadingPanel();
        }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
    }

    public override void Show(bool b)
    {
        // The panel is created from the Lib package, which is not added here and so must already
        // be loaded.
        if (gcom == null || transform == null)
        {
            GComponent gcom1 = UIPackage.CreateObject("Lib", "HttpLoadingPanel").asCom;
            GRoot.inst.AddChild(gcom1);
            Init(gcom1);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }

        base.Show(b);
        if (b)
        {
            UIControlG.CanResponseKeyControlUITV = false;
        }
        else
        {
            UIControlG.CanResponseKeyControlUITV = true;
            Dispose();
        }
    }
}
