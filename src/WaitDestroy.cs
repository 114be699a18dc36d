using System.Collections;
using UnityEngine;

/// <summary>
/// Destroys its game object waittime seconds (scaled game time) after it starts.
/// </summary>
public class WaitDestroy : MonoBehaviour
{
    public float waittime;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(waittime);
        Destroy(gameObject);
    }
}
