/*
 * Records a hero save with its stage before and after a stage-up.
 */
using UnityEngine;

public struct HeroStageUpInfo
{

    public HeroSave save;
    public int oldstage;
    public int nowstage;

    public HeroStageUpInfo(HeroSave i, int o, int n)
    {
        save = i;
        oldstage = o;
        nowstage = n;
    }
}
