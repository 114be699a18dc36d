using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using FairyGUI;

public class WaitDispose : MonoBehaviour {
    public WaitDispose()
	{
	}
	/// <summary>
	/// 一阵儿后执行销毁(主要是用于销毁带动画的FGUI物体等) 
	/// </summary>
	/// <param name="obj">销毁的物体</param>
	/// <param name="t">时间</param>
	public void StartDispose(GObject obj,float t)
	{
		// The coroutine runs on this component. If its game object is disabled or destroyed first,
		// obj is never disposed.
		StartCoroutine(waitDispose(obj, t));

	}

	/// <summary>
	/// 等待销毁
	/// </summary>
	/// <returns>The dispose.</returns>
	/// <param name="obj">Object.</param>
	/// <param name="time">Time.</param>
	private IEnumerator waitDispose(GObject obj, float time)
	{
		// The delay uses scaled game time.
		yield return new WaitForSeconds(time);
		obj.Dispose();
	}
}
