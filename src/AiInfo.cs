/*
 * An AI opponent's id, name, rank and hero team, which can be shuffled in place or summed into a
 * fight power.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AiInfo
{
    public int id;
    public string name;
    public int rank;
    public List<HeroSave> teamlist = new List<HeroSave>();
    /// <summary>
    /// Swaps each slot with a random one from the whole list, since Range's integer upper bound is
    /// exclusive, so a hero may also swap with itself.
    /// </summary>
    public void Shuffle()
    {
        for( int i = 0 ; i < teamlist.Count ; i ++)
        {
            HeroSave temp = teamlist[i] ;
            int random = UnityEngine.Random.Range(0 , teamlist.Count);
            teamlist[i] = teamlist[random];
            teamlist[random] = temp ;

        }
    }
    /// <summary>
    /// Heroes with id 0 add nothing, and an empty team scores 0.
    /// </summary>
    public int GetFightPower()
    {
        int totalfightpower = 0 ;
        foreach (var heroSave in teamlist)
        {
            if (heroSave.id != 0)
            {
                totalfightpower += GameManager.GetInstance().GetHeroAttribute(heroSave).fightpower;
            }
        }

        return totalfightpower;

    }
}
