using UnityEngine;

public class MoveToWorldPos : MonoBehaviour
{
	public bool desself = false;
	/// <summary>
	/// 要跟随的位置
	/// </summary>
	public Transform taget;
	public Vector3 targetpos;
	/// <summary>
	/// 具体显示的偏移量
	/// </summary>
	public Vector3 offset;
	#region MonoBehaviour callbacks

	// Start is called on the frame when a script is enabled just before
	// any of the Update methods is called the first time.
	void Start()
	{

	}

	void Update()
	{
		// With desself set, losing the target destroys this object; otherwise it keeps the last
		// position.
		if (taget == null && desself)
		{
			Destroy(gameObject);
		}
		else if (taget)
		{
			transform.position = UIControl.GetInstance().WorldToUIPoint(taget);
		}
		else 
		{
			transform.position = UIControl.GetInstance().WorldToUIPoint(targetpos);
			// offset is applied only when following a fixed position, not a transform.
			transform.localPosition += offset;
		}
	}
	#endregion
}
