/*
 * Sweeps the nine stand positions in a fixed order, hitting each one twice, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class WindWheel : CustomSkill
{
    private float checktime;

    void Start()
    {
        StartCoroutine(Crash());
    }

    void Update()
    {
    }

    IEnumerator Crash()
    {
        // Each value from 1 to 9 appears once, so every position is visited.
        int[] poslist = new int[] { 2, 3, 5, 6, 9, 8, 7, 4, 1 };
        for (int i = 0; i < 9; i++)
        {
            // Two hits 0.025 s apart, then a further 0.035 s pause before the next position, so
            // each position takes at least 0.085 s.
            for (int j = 0; j < 2; j++)
            {
                Attack(poslist[i]);
                checktime = Time.time;
                while (true)
                {
                    yield return new WaitForFixedUpdate();
                    if (Time.time - checktime >= 0.025f)
                    {
                        break;
                    }
                }
            }
            checktime = Time.time;
            while (true)
            {
                yield return new WaitForFixedUpdate();
                if (Time.time - checktime >= 0.035f)
                {
                    break;
                }
            }
        }
        Dispose();
    }
}
