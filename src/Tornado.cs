/*
 * Hits every living target four times, 0.5 seconds apart, then destroys itself, lasting about two
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class Tornado : CustomSkill
{
    private float checktime;

    void Start()
    {
        StartCoroutine(tornado());
    }

    void Update()
    {

    }

    IEnumerator tornado()
    {
        for (int i = 0; i < 4; i++)
        {
            Attack();
            checktime = Time.time;
            while (true)
            {
                // Time.time is checked once per physics step, so each gap is at least 0.5 s,
                // rounded up to a fixed update.
                yield return new WaitForFixedUpdate();
                if (Time.time - checktime >= 0.5f)
                {
                    break;
                }
            }
        }
        Dispose();
    }
}
