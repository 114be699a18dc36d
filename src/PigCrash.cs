/*
 * Drives two groups of pig objects across the battlefield toward the opposing side, each group in
 * its own coroutine, and damages the front, middle and back columns in turn as the lead pig passes
 * them. Start gathers the groups from the child objects "1" and "2" and starts both runs. When a
 * run finishes its list is cleared, and CheckEnd destroys the skill only once both lists are
 * empty, so the last group to finish decides when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PigCrash : CustomSkill
{
    /// <summary>
    /// Children of "1". Element 0 is the one whose x position triggers arrival and the column hits.
    /// </summary>
    private List<Transform> pigteam01 = new List<Transform>();
    private List<Transform> pigteam02 = new List<Transform>();

    void Start()
    {
        Transform parent = transform.Find("1");
        foreach (Transform item in parent)
        {
            pigteam01.Add(item);
            // Layers by vertical distance from y = 3.2. A pig at y = 1.7 gets (int)(1.5 * 10) =
            // 15, so pigs further from that line draw on top.
            item.GetComponent<MeshRenderer>().sortingOrder = (int)(Mathf.Abs(item.position.y - 3.2f) * 10);
        }
        Transform parent2 = transform.Find("2");
        foreach (Transform item in parent2)
        {
            pigteam02.Add(item);
            item.GetComponent<MeshRenderer>().sortingOrder = (int)(Mathf.Abs(item.position.y - 3.2f) * 10);
        }
        if (type == RoleType.MONSTER)
        {
            // Mirrors the whole effect along x for monster casters, matching their leftward run.
            transform.localScale = new Vector3(-1, 1, 1);
        }
        // The second group moves at 8 units per second, against 6 for the first.
        StartCoroutine(Crash(pigteam01, 6));
        StartCoroutine(Crash(pigteam02, 8));
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
    }

    IEnumerator Crash(List<Transform> list, float speed)
    {
        // Hero pigs run right over the monster positions and finish past x = 10. Monster pigs run
        // left over the hero positions and finish past x = -10.
        int targetX = 10;
        Vector3 dir = Vector3.right;
        List<Vector3> standposlist = new List<Vector3>();
        switch (type)
        {
            case RoleType.HERO:
                standposlist = BattleManager.GetInstance().monsterposlist;
                dir = Vector3.right;
                targetX = 10;
                break;
            case RoleType.MONSTER:
                standposlist = BattleManager.GetInstance().heroposlist;
                dir = Vector3.left;
                targetX = -10;
                break;
        }
        // Next column to hit. It advances only after that column is hit, so each run hits each
        // column at most once, and NONE ends further hits.
        BattleColumn colum = BattleColumn.FRONT;
        while (true)
        {
            bool arrive = false;
            switch (type)
            {
                case RoleType.HERO:
                    arrive = list[0].position.x > targetX;
                    break;
                case RoleType.MONSTER:
                    arrive = list[0].position.x < targetX;
                    break;
            }
            if (arrive)
            {
                break;
            }
            // All members move by the same step, keeping their formation.
            for (int i = 0; i < list.Count; i++)
            {
                list[i].position += dir * Time.deltaTime * speed;
            }
            yield return new WaitForFixedUpdate();
            bool b = false;
            switch (colum)
            {
                case BattleColumn.FRONT:
                    {
                        if (dir.x < 0)
                        {
                            // Indices 0, 3 and 6 of the position list are the x thresholds for
                            // front, middle and back, so the list needs at least seven entries.
                            b = list[0].position.x < standposlist[0].x;
                        }
                        else
                        {
                            b = list[0].position.x > standposlist[0].x;
                        }
                        if (b)
                        {
                            Attack(BattleColumn.FRONT);
                            colum = BattleColumn.MIDDLE;
                        }
                        break;
                    }
                case BattleColumn.MIDDLE:
                    {
                        if (dir.x < 0)
                        {
                            b = list[0].position.x < standposlist[3].x;
                        }
                        else
                        {
                            b = list[0].position.x > standposlist[3].x;
                        }
                        if (b)
                        {
                            Attack(BattleColumn.MIDDLE);
                            colum = BattleColumn.BACK;
                        }
                        break;
                    }
                case BattleColumn.BACK:
                    {
                        if (dir.x < 0)
                        {
                            b = list[0].position.x < standposlist[6].x;
                        }
                        else
                        {
                            b = list[0].position.x > standposlist[6].x;
                        }
                        if (b)
                        {
                            Attack(BattleColumn.BACK);
                            colum = BattleColumn.NONE;
                        }
                        break;
                    }
            }
        }
        // Emptying the list marks this group as finished for CheckEnd.
        list.Clear();
        CheckEnd();
    }

    void CheckEnd()
    {
        if (pigteam01.Count == 0 && pigteam02.Count == 0)
        {
            Dispose();
        }
    }
}
