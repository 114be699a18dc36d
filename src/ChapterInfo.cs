/*
 * A chapter's id, name and head value, its level ids alongside the matching level objects, and a
 * nested list of rewards.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterInfo
{
    public int id;
    public string name;
    public int head;
    public List<int> LevelIds = new List<int>();
    public List<LevelInfo> LevelList = new List<LevelInfo>();
    public List<List<Reward>> rewardlist = new List<List<Reward>>();
}
