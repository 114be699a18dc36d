/*
 * Destroys this camera's whole GameObject on Awake whenever GameManager.GetInstance() returns an
 * instance.
 */
using UnityEngine;

public class EditorCamera : MonoBehaviour
{
	private void Awake()
	{
		if(GameManager.GetInstance() != null)
		{
			DestroyImmediate(gameObject);
		}
	}
	private void Start()
	{

	}
}
