/*
 * Relays Unity's frame, GUI, gizmo, 2D trigger and visibility callbacks to assignable Action
 * fields, calling the base implementation first each time. This lets plain classes receive those
 * callbacks through an attached instance. It also adds delayed-call overloads of StartCoroutine
 * that run a callback after a wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MonoComponent : BaseMono 
{
	/// <summary>
	/// Each hook is a single assignable delegate; a null one is skipped.
	/// </summary>
	public Action OnFixedUpdate;
	public Action OnUpdate;
	public Action OnLateUpdate;
	public Action OnGUIAct;
	public Action OnGizmos;
	public Action<Collider2D> TriigerEnter2D;
	public Action BecameInvisble;

    public override void FixedUpdate() 
	{
        base.FixedUpdate();
		if (OnFixedUpdate != null) 
		{
			OnFixedUpdate();
		}
	}
	public override void Update() 
	{
		base.Update();
		if (OnUpdate != null) 
		{
			OnUpdate();
		}
	}
	public override void LateUpdate() 
	{
        base.LateUpdate();
		if (OnLateUpdate != null) 
		{
			OnLateUpdate();
		}
	}
	public override void OnGUI() 
	{
		base.OnGUI();
		if (OnGUIAct != null) 
		{
			OnGUIAct();
		}
	}
	public override void OnTriggerEnter2D(Collider2D c) 
	{
		base.OnTriggerEnter2D(c);
		if (TriigerEnter2D != null) 
		{
			TriigerEnter2D(c);
		}
	}
	public override void OnBecameInvisible() 
	{
		base.OnBecameInvisible();
		if (BecameInvisble != null) 
		{
			BecameInvisble();
		}
	}
	public override void OnDrawGizmos() 
	{
        base.OnDrawGizmos();
		if (OnGizmos != null) 
		{
			OnGizmos();
		}
	}
	//额外编写的协程
	public void StartCoroutine(float time,Action<System.Object> method)
	{
        StartCoroutine(WaitForSecondsCoroutineParam(time,method,null));
	}
	public void StartCoroutine(float time, Action<System.Object> method,object param)
	{
		StartCoroutine(WaitForSecondsCoroutineParam(time, method, param));
	}
	private IEnumerator WaitForSecondsCoroutineParam(float time, Action<System.Object> method,object param)
	{

        // A zero delay still defers the call to the end of the current frame rather than running
        // it at once. For example, StartCoroutine(0.5f, m) calls m(null) about half a second
        // later.
        if (time == 0)
        {
            yield return new WaitForEndOfFrame();
        }
        else 
        {
            yield return new WaitForSeconds(time);
        }
		method(param);

	}
}
