/*
 * Shows a popup for a fight power gain. It counts up to the new value, closes itself after 2.5
 * seconds and can push the guide forward. Show builds the component from the "ui/fightpower"
 * package whenever it does not exist. Show(false) removes the package and disposes the panel, so
 * the next Show builds it again. Refresh with a value of 0 or less only refreshes the account
 * display.
 */
using UnityEngine;
using System.Collections;
using FairyGUI;

public class PowerChangePanel : GPanelBase
{
	private MonoComponent mono;

	private static PowerChangePanel _instance;

	public PowerChangePanel()
	{
	}

	public static PowerChangePanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new PowerChangePanel();
		}
		return _instance;
	}

	public override void Init(GComponent c)
	{
		base.Init(c);
		mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
	}

	public void Refresh(int value)
	{
		if (value > 0)
		{
			// Show runs before ani starts, so the StopAllCoroutines call inside Show does not
			// cancel the new count-up.
			Show(true);
			mono.StartCoroutine(ani(value));
			gcom.GetTransition("num").Play();
		}
		if ((bool)UIManager.GetInstance())
		{
			UIManager.GetInstance().RefershAccount();
		}
	}

	private IEnumerator ani(int value)
	{
		int num = 0;
		for (int i = 0; i < 25; i++)
		{
			num += value / 25;
			gcom.text = num.ToString() + string.Empty;
			yield return new WaitForSeconds(0.02f);
		}
		gcom.text = value.ToString() + string.Empty;
	}

	private IEnumerator waitClose(float t)
	{
		yield return new WaitForSeconds(t);
		Show(false);
	}

	private IEnumerator GoOnGuide()
	{
		yield return new WaitForSeconds(1f);
		Guide03.GetInstance().GoOnGuide();
	}

	public override void Show(bool b)
	{
		if (gcom == null || transform == null)
		{
			UIPackage.AddPackage("ui/fightpower");
			GComponent gComponent = UIPackage.CreateObject("fightpower", "PowerChangePanel").asCom;
			GRoot.inst.AddChild(gComponent);
			Init(gComponent);
			gcom.fairyBatching = true;
			gcom.sortingOrder = 499;
		}
		base.Show(b);
		if (b)
		{
			// Each call to Show(true) clears the running coroutines and restarts the 2.5 second
			// close timer.
			mono.StopAllCoroutines();
			mono.StartCoroutine(waitClose(2.5f));
			if (!Guide03.GetInstance().guideOver)
			{
				mono.StartCoroutine(GoOnGuide());
			}
		}
		else
		{
			UIPackage.RemovePackage("ui/fightpower");
			Dispose();
		}
	}
}
