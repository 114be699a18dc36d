/*
 * A rank's id, name and icon string, plus its list of RewardChance entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankInfo
{
    public int id;
    public string name;
    public string icon;
    public List<RewardChance> rewardChanceList = new List<RewardChance>(); 
}
