/// <summary>
/// Shows a full-screen loading overlay during network waits, and if it stays up for five seconds it
/// reports a timeout to NetManager and hides itself. A single shared instance is handed out, and
/// its FairyGUI component is built the first time Show finds none.
/// </summary>
public class TcpLoadingPanel : GPanelBase
{
    private bool CanResponseKeyControlUITVRecord = true;
    private float timecounting = 0;

    public TcpLoadingPanel()
    {
    }

    private static TcpLoadingPanel _instance;

    public static TcpLoadingPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TcpLoadingPanel();
        }

        return _instance;
    }

    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        MonoComponent t = this.transform.gameObject.AddComponent<MonoComponent>();
        // Update runs through the MonoComponent's OnUpdate hook on the panel's GameObject.
        t.OnUpdate = Update;

        timecounting = 0f;
    }

    private void Update()
    {
        timecounting += UnityEngine.Time.deltaTime;
        // timecounting is zeroed only in Init, so the five seconds count from when the component
        // was built.
        if (timecounting >= 5f)
        {
            NetManager.TimeOut();
            this.Show(false);
        }
    }

    public override void Show(bool b)
    {
        if (gcom == null || this.transform == null)
        {
            FairyGUI.GComponent _gcom = FairyGUI.UIPackage.CreateObject("Lib", "HttpLoadingPanel").asCom;
            FairyGUI.GRoot.inst.AddChild(_gcom);
            Init(_gcom);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            gcom.sortingOrder = 1000;
        }

        base.Show(b);
        if (!b)
        {
            Dispose();
        }
    }
}
