/*
 * Activates each object in showlist once the accumulated time reaches its matching delay in
 * waittimelist.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaitShow : MonoBehaviour
{
    private float timecounting = 0;
    public List<GameObject> showlist = new List<GameObject>();
    public List<float> waittimelist = new List<float>();

    void Start()
    {

    }

    void Update()
    {
        timecounting += Time.deltaTime;
        for (int i = 0; i < waittimelist.Count; i++)
        {
            // The lists are parallel by index, so showlist needs at least as many entries as
            // waittimelist.
            if (timecounting >= waittimelist[i])
            {
                showlist[i].SetActive(true);
            }
        }
    }
}
