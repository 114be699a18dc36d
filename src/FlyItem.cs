/*
 * Holds a speed value; its Start and Update do nothing.
 */
using UnityEngine;

public class FlyItem : MonoBehaviour
{
    public float speed;

    void Start()
    {
    }

    void Update()
    {
    }
}
