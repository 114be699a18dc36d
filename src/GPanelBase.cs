/*
 * Wraps a FairyGUI component as a panel. Init stores the component and its transform and sets an
 * optional "gametype" controller. Show plays the "open" or "close" transition while touch is
 * blocked, and openAct or closeAct runs once that transition ends. The controller helpers look up
 * the controller by name on every call. Dispose clears transform, and IsShow checks transform, so
 * IsShow reports false after disposal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

public class GPanelBase
{
    public GComponent gcom;
    public Transform transform;
    public List<Coroutine> corotinelist = new List<Coroutine>();
    public Action closeAct;
    public Action openAct;
    public virtual void Init(GComponent c)
    {
        gcom = c;

        transform=c.displayObject.gameObject.transform;

        // The controller is optional. When the component has one, index 2 is chosen if
        // GSDKpay.IsInternalNetwork is set; otherwise it is 1 or 0, following GameManager's
        // itempay flag.
        FairyGUI.Controller gametypecontroller = gcom.GetController("gametype");
        if (gametypecontroller != null)
        {
            if (GSDKpay.IsInternalNetwork)
            {
                gametypecontroller.SetSelectedIndex(2);
            }
            else
            {
                gametypecontroller.SetSelectedIndex(GameManager.GetInstance().itempay ? 1 : 0);
            }
        }
    }
    public void SetControllerState(string cName,int index, string sameName = null)// ShowRewardPanelManager repeats cName as a third argument
    {
        // GetController returns null for an unknown name, so this helper and the next three throw
        // NullReferenceException in that case.
        gcom.GetController(cName).selectedIndex=index;
    }
    public int GetControllerIndex(string cName)
    {
        return gcom.GetController(cName).selectedIndex;
    }
    public int GetControllerPageCount(string cName)
    {
        return gcom.GetController(cName).pageCount;
    }
    public string GetControllerNowName(string cName)
    {
        return gcom.GetController(cName).selectedPage;
    }
    public Controller GetController(string cName)
    {
        return gcom.GetController(cName);
    }
    public virtual void Show(bool b)
    {
        Transition open = gcom.GetTransition("open");
        Transition close = gcom.GetTransition("close");
        ControlUITVG control = transform.GetComponent<ControlUITVG>();

        if (b)
        {
            gcom.visible=b;
            // Without an open transition the panel only becomes visible; openAct is not called in
            // that case.
            if (open != null)
            {
                open.Stop();
                if (close != null)
                {
                    // Stop(true, false) jumps a running close transition to its end without
                    // running its completion callback, so a pending hide cannot undo this show.
                    close.Stop(true,false);
                }
                if (control)
                {
                    control.StopReceivingTouch = true;
                }
                // Touch stays off, on both the component and its ControlUITVG, until the open
                // transition completes.
                gcom.touchable = false;
                open.Play(()=> {
                    gcom.touchable = true;
                    if (control)
                    {
                        control.StopReceivingTouch = false;
                    }
                    if (openAct!=null) 
                    {
                        openAct();
                    }
                });
            }
        }
        else
        {
            if (close != null)
            {
                close.Stop();
                if (control)
                {
                    control.StopReceivingTouch = true;
                }
                gcom.touchable = false;
                close.Play(()=> {
                    gcom.visible=b;
                    if (closeAct!=null) 
                    {
                        closeAct();
                    }
                });
            }
            else
            {
                gcom.visible=b;
                if (closeAct!=null) 
                {
                    closeAct();
                }
            }
        }
    }
    public void Close(Action closeAct)
    {
        Show(false);
        // The handler is added with +=, so it joins any handlers already in closeAct and stays
        // attached for later closes.
        this.closeAct+=closeAct;
    }
    public virtual void Close()
    {
        Show(false);
    }
    public virtual void Dispose()
    {
        if(gcom!=null)
        gcom.Dispose();
        transform=null;
    }
    public bool IsShow()
    {
        bool b = true;
        if (transform != null&& gcom.visible==b)
        {
            return true;
        }
        else 
        {
            return false;
        }
    }
}
