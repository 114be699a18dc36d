/*
 * Base component for timed skill effects. Subclasses set the stats and targetlist, call an Attack
 * overload to damage living targets, and then call Dispose to destroy the effect object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result of Role.LoseHp. Only realdmg is read here, and it is added to the attacker's dps total.
/// </summary>
public class losehpReturn
{
    public bool dead;
    public int realdmg;
}

public class CustomSkill : MonoBehaviour
{
    public Role attacker;
    public RoleType type;
    public int att;
    public int crital;
    public int critaldmgper;
    public int finaldmgper;
    public bool ispoison;
    public string hitfix;
    public List<Role> targetlist = new List<Role>();

    public void Dispose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Hits only living targets whose positionC equals the given column.
    /// </summary>
    public void Attack(BattleColumn colum)
    {
        for (int i = 0; i < targetlist.Count; i++)
        {
            if (targetlist[i].positionC == colum && targetlist[i].attribute.hp > 0)
            {
                // Crit roll: Random.Range(0, 100) returns 0 to 99, so crital 25 gives 25 chances
                // in 100 of a critical hit.
                losehpReturn ret = targetlist[i].LoseHp(att, UnityEngine.Random.Range(0, 100) < crital, critaldmgper, finaldmgper, hitfix, ispoison, false, true);
                attacker.attribute.dps += ret.realdmg;
            }
        }
    }

    /// <summary>
    /// Matches targets by standindex instead of by column.
    /// </summary>
    public void Attack(int pos)
    {
        for (int i = 0; i < targetlist.Count; i++)
        {
            if (targetlist[i].standindex == pos && targetlist[i].attribute.hp > 0)
            {
                losehpReturn ret = targetlist[i].LoseHp(att, UnityEngine.Random.Range(0, 100) < crital, critaldmgper, finaldmgper, hitfix, ispoison, false, true);
                attacker.attribute.dps += ret.realdmg;
            }
        }
    }

    public void Attack()
    {
        for (int i = 0; i < targetlist.Count; i++)
        {
            if (targetlist[i].attribute.hp > 0 && targetlist[i].attribute.hp > 0)
            {
                losehpReturn ret = targetlist[i].LoseHp(att, UnityEngine.Random.Range(0, 100) < crital, critaldmgper, finaldmgper, hitfix, ispoison, false, true);
                attacker.attribute.dps += ret.realdmg;
            }
        }
    }
}
