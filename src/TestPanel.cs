using FairyGUI;
using UnityEngine;

/// <summary>
/// Test panel opened from the main menu's test button: built from the "test" package, which
/// it adds and removes itself, as LogPanel does.
/// </summary>
public class TestPanel : GPanelBase
{
	private static TestPanel _instance;

	public static TestPanel GetInstance()
	{
		if (_instance == null) _instance = new TestPanel();
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		var control = transform.gameObject.AddComponent<ControlUITVG>();
		var closebtn = gcom.GetChild("CloseBtn");
		control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);
		closebtn.onClick.Add(Close);
	}

	public override void Show(bool b)
	{
		if (transform == null || gcom == null)
		{
			UIPackage.AddPackage("ui/test");
			var c = UIPackage.CreateObject("test", "TestPanel").asCom;
			GRoot.inst.AddChild(c);
			c.fairyBatching = true;
			c.MakeFullScreen();
			Init(c);
		}

		base.Show(b);
		if (b)
		{
			UIControlG.GetInstance().addUI(transform.gameObject);
		}
		else
		{
			UIControlG.GetInstance().closeUI(transform.gameObject);
			UIPackage.RemovePackage("ui/test");
			Dispose();
		}
	}
}
