/*
 * Plain text fields: an attack type, a damage type and three story strings.
 */
using UnityEngine;

public class DicInfo
{
    public string attackType;
    public string damageType;
    public string story1;
    public string story2;
    public string story3;
}
