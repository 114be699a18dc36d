/*
 * Provides two sort orders for HeroSave lists, both keyed on the place IsOnBattle returns, with 0
 * treated as not on battle. HeroComparerTrain puts on-battle heroes first by ascending place, then
 * sorts the rest by higher quality, higher lv and lower id. HeroComparerTeam puts heroes that are
 * not on battle first, then orders the rest by place and quality.
 */
using System.Collections.Generic;
public class HeroComparerTrain: IComparer<HeroSave>
{
    public HeroComparerTrain() { }

    public int Compare(HeroSave a, HeroSave b)
    {
        int aplace = GameManager.GetInstance().savedata.IsOnBattle(a.id);
        int bplace = GameManager.GetInstance().savedata.IsOnBattle(b.id);
        HeroInfo aheroinfo = GameManager.GetInstance().localdata.GetHeroInfo(a.id);
        HeroInfo bheroinfo = GameManager.GetInstance().localdata.GetHeroInfo(b.id);
        // When a is off battle and b is on it, a sorts after b; the opposite mix falls through to
        // the final return -1, which puts a first.
        if (aplace == 0 && bplace != 0)
        {
            return 1;
        }
        if ((aplace == 0) == (bplace == 0))//一样
        {
            if (aplace != 0)
            {
                if (aplace > bplace)
                {
                    return 1;
                }
                else if (aplace == bplace)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            // Heroes not on battle sort by quality descending, then lv descending, then id
            // ascending. For example, equal quality with lv 10 against lv 12 returns 1, so the lv
            // 12 hero comes first.
            if (aheroinfo.quality < bheroinfo.quality)
            {
                return 1;
            }
            else if (aheroinfo.quality == bheroinfo.quality)
            {
                if (a.lv < b.lv)
                {
                    return 1;
                }
                else if (a.lv == b.lv)
                {
                    if (aheroinfo.id > bheroinfo.id)
                    {
                        return 1;
                    }
                    else if (aheroinfo.id == bheroinfo.id)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                return -1;
            }
            else
            {
                return -1;
            }
        }
        return -1;
    }
}
public class HeroComparerTeam : IComparer<HeroSave>
{
    public HeroComparerTeam() { }

    public int Compare(HeroSave a, HeroSave b)
    {
        // Reference check so a hero compared with itself returns 0; the rest of this comparer
        // returns 0 only for equal places with equal quality.
        if(a == b)
        {
            return 0;
        }
        int aplace = GameManager.GetInstance().savedata.IsOnBattle(a.id);
        int bplace = GameManager.GetInstance().savedata.IsOnBattle(b.id);
        HeroInfo aheroinfo = GameManager.GetInstance().localdata.GetHeroInfo(a.id);
        HeroInfo bheroinfo = GameManager.GetInstance().localdata.GetHeroInfo(b.id);
        // Unlike the train order, a hero on battle sorts after one that is not; the opposite mix
        // returns -1 at the end.
        if (aplace != 0 && bplace == 0)
        {
            return 1;
        }
        // Equal places are split by quality alone, and equal quality compares as 0; different
        // nonzero places are ordered by place, smaller first.
        if (aplace == bplace)//一样
        {
            if (aheroinfo.quality < bheroinfo.quality)
            {
                return 1;
            }
            else if (aheroinfo.quality == bheroinfo.quality)
            {
                return 0;
            }
            else
            {
                return -1;
            } 
        }
        else if (aplace != 0 && bplace != 0)
        {
            return aplace.CompareTo(bplace);
        }
        else
        {
            return -1;
        }
    }
}
