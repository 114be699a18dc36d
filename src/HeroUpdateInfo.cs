/*
 * A record for one id, pairing a float time with an integer quick price.
 */
using UnityEngine;

public class HeroUpdateInfo
{
    public int id;
    public float time ;
    public int quickprice ;
}
