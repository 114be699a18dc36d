/*
 * Shows a description page built on first use from the "setting" package, which SettingPanel adds.
 * Show(true) registers it with UIControlG, and Show(false) unregisters and disposes it, so the
 * next Show(true) builds it again.
 */
using DG.Tweening;
using FairyGUI;
using UnityEngine;

public class SettingDesPanel : GPanelBase
{
	public static SettingDesPanel Instance;

	public static SettingDesPanel GetInstance()
	{
		if (Instance == null) Instance = new SettingDesPanel();
		return Instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		var check = transform.gameObject.AddComponent<ControlUITVG>();
		var backbtngo = gcom.GetChild("CloseBtn");
		check.backBtn = UIManager.GetInstance().AddTvBtnG(backbtngo);
		backbtngo.onClick.Add(Close);
	}

	public override void Show(bool b)
	{
		if (transform == null || gcom == null)
		{
			var w = UIPackage.CreateObject("setting", "SettingDesPanel").asCom;
			GRoot.inst.AddChild(w);
			w.fairyBatching = true;
			w.MakeFullScreen();
			Init(w);
		}

		base.Show(b);
		if (b)
		{
			UIControlG.GetInstance().addUI(transform.gameObject);
		}
		else
		{
			UIControlG.GetInstance().closeUI(transform.gameObject);
			Dispose();
		}
	}
}
