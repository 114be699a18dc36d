/*
 * A level's data: name, description, scene, round ids, mission counts and possible rewards, where
 * each reward is paired with a chance and a maxCount through RewardChance.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardChance 
{
    public Reward reward;
    public int maxCount;
    public int chance;
}
public class LevelInfo
{
    public int id;
    public string name;
    public string des ;
    /// <summary>
    /// 通关关卡所在场景而不是战斗在哪个场景
    /// </summary>
    public int scene ;
    public List<int> roundlist = new List<int>();
    public List<RewardChance> rewardChanceList = new List<RewardChance>();
    public List<int> missioncountlist = new List<int>();
}
