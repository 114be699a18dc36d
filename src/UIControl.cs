using UnityEngine;

/// <summary>
/// The UIControlG counterpart for the Unity-UI remote controls (ControlUITV, TVBtn) and for
/// MoveToWorldPos. It shares UIControlG's input gate (CanResponseKeyControlUITV), DPAD_CENTER and
/// WorldToUIPoint, and keeps its own focused ControlUITV.
/// </summary>
public class UIControl : UIControlG
{
    public static new ControlUITV NowShowControlUITV;
    Transform targetTransform;

    private static UIControl _instance;
    public static new UIControl GetInstance()
    {
        if (_instance == null)
        {
            _instance = new UIControl();
        }
        return _instance;
    }

    public Vector3 WorldToUIPoint(Transform worldGo)
    {
        return WorldToUIPoint(worldGo.position);
    }

    /// <summary>
    /// The button whose transform has the shared highlight; null when a button shows its own.
    /// </summary>
    public void ChooseBtn(Transform t)
    {
        targetTransform = t;
    }

    /// <summary>
    /// Hands focus to the ControlUITV on obj, as UIControlG.changeUIInPanel does for ControlUITVG.
    /// </summary>
    public void changeUI(GameObject obj)
    {
        ControlUITV wctrl = obj.GetComponent<ControlUITV>();
        if (wctrl && NowShowControlUITV != wctrl)
        {
            if (NowShowControlUITV && NowShowControlUITV.nowBtn != null)
            {
                NowShowControlUITV.nowBtn.Choose(false);
            }
            wctrl.setOnOpenClickTime(0.2f);
            wctrl.WhereToMeControlUITV = NowShowControlUITV;
            NowShowControlUITV = wctrl;
            wctrl.refresh();
        }
    }
}
