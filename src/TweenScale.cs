using UnityEngine;

public class TweenScale : MonoBehaviour
{
	public float speed=1;
	public bool loop=false;
	public bool once=false;
	public float start;
	public float to;
	#region MonoBehaviour callbacks

	// Start is called on the frame when a script is enabled just before
	// any of the Update methods is called the first time.
	void Start()
	{

	}

	// Update is called every frame, if the MonoBehaviour is enabled.
	void Update()  
	{
		if (once)
		{
			if (transform.localScale.x < to)
			{
				// Each frame step is (to-start)*deltaTime*10*speed. For example, 1 to 1.2 at speed
				// 1 and 0.016s per frame adds 0.032.
				float rate = to - start;
				// Z is forced to 1.
				transform.localScale = new Vector3(transform.localScale.x + rate * Time.deltaTime * 10 * speed,
					transform.localScale.y + rate * Time.deltaTime * 10 * speed, 1);
			}
		}
		else
		{
			float rate = to - start;
			// Ping-pong that starts from the current scale, not from start. The overshoot past to
			// or start is not clamped.
			if (!top)
			{
				transform.localScale = new Vector3(transform.localScale.x+rate*Time.deltaTime*10*speed,transform.localScale.y + rate * Time.deltaTime * 10*speed,1);
				if (transform.localScale.x >= to)
				{
					top = true;
				}
			}
			else
			{
				transform.localScale = new Vector3(transform.localScale.x - rate * Time.deltaTime * 10*speed, transform.localScale.y - rate * Time.deltaTime * 10*speed, 1);
				if (transform.localScale.x <= start)
				{
					if (loop)
					{
						top = false;
					}
					else 
					{
						// Only this component is removed; the scale stays where the last step left
						// it.
						Destroy(this);
					}
				}
			}
		}
	}
	#endregion
	private bool top;
}
