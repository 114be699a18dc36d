/*
 * A monster team: an id plus a list of MonsterIdLv entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterTeamInfo
{
    public int id;
    public List<MonsterIdLv> monsterIdLvList = new List<MonsterIdLv>();
}
