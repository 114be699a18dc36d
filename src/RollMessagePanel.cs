/*
 * Shows a single scrolling text banner, created on demand as a singleton. Show builds the FairyGUI
 * component on first use and calls Init to find the text field. RollMessage fills and positions
 * the text, plays the "startroll" transition, then tweens the text left. When the text reaches x
 * 0, the transition is played in reverse, and the panel hides and returns to READY.
 */
using FairyGUI;
using DG.Tweening;

public class RollMessagePanel : GPanelBase
{
    static RollMessagePanel _instance;
    /// <summary>
    /// READY while idle and ROLLING from RollMessage until the reverse transition completes.
    /// </summary>
    public RollMessageStatus status = RollMessageStatus.READY;
    private GTextField textfield;

    public RollMessagePanel() : base()
    {
        
    }

    public static RollMessagePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new RollMessagePanel();        
        }
        return _instance;
    }

    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        textfield = gcom.GetChild("n4").asCom.GetChild("title").asTextField;
        
    }

    public override void Dispose()
    {
        base.Dispose();
        // Clearing the static reference makes the next GetInstance build a new panel.
        _instance = null;
    }

    public void RollMessage(string s)
    {       
        Show(true);
        status = RollMessageStatus.ROLLING;
        textfield.text = s;
        // The pivot sits at the right edge and acts as anchor, so x is where the text's right edge
        // sits. It starts at the field's width and the tween moves it to 0.
        textfield.SetPivot(1,0,true);
        textfield.SetPosition(textfield.width, 6,0);
        // For example, 40 characters give 10 seconds, while 8 characters give 2, which is raised
        // to the 5-second minimum.
        float duration = 0.25f * s.Length;
        if (duration<5)
        {
            duration = 5;
        }

        gcom.GetTransition("startroll").Play(delegate()
        {
            DG.Tweening.Tweener tw = textfield.TweenMoveX(0, duration);
        });
        // Clear removes this listener, so the reverse transition fires once per message.
        textfield.onPositionChanged.Add(delegate () {
            if (textfield.position.x<=0)
            {
                textfield.onPositionChanged.Clear();
                gcom.GetTransition("startroll").PlayReverse(delegate ()
                {
                    Show(false);
                    status = RollMessageStatus.READY;
                });
            }
                
        });
    }

    public override void Show(bool b)
    {
        if (gcom == null || this.transform == null)
        {
            FairyGUI.GComponent obj = FairyGUI.UIPackage.CreateObject("Lib", "Rollmessage").asCom;
            FairyGUI.GRoot.inst.AddChild(obj);
            obj.sortingOrder = 501;
            obj.position = new UnityEngine.Vector3(177, 96, 0);
            Init(obj);
        }
        base.Show(b);
    }
}
