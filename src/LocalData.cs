/*
 * Loads game configuration from a SQLite database in the streaming assets folder into in-memory
 * lists of heroes, monsters, equipment, levels, chapters, map scenes, monster teams, skills,
 * ranks, training steps and AI teams, and answers lookups against them. Init must run first: it
 * sets the database path and fills the lists, and the later reads of tips, dictionary entries and
 * dialog reopen the same file through the shared SQLiteDB field and close it again. Levels are
 * parsed before chapters, and chapters before map scenes, because each later table resolves its
 * comma-separated id lists through lookups on the earlier lists. The reward methods turn stored
 * min-max ranges and equipment-piece placeholders into random concrete rewards, and the training
 * methods sum per-level rows of the HeroUpdate table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Holds every parsed table as a public list; lookups are linear scans by id, so when two rows
/// share an id the first one in table order is returned.
/// </summary>
public class LocalData
{
    public List<HeroInfo> herolist = new List<HeroInfo>();

    public List<MonsterInfo> monsterlist = new List<MonsterInfo>();

    public List<EquipInfo> equiplist = new List<EquipInfo>();
    
    /// <summary>
    /// Rows with ids 1 to 1000 go here and all others go to speciallevels; GetLevelInfo uses the
    /// same split to choose which list to search.
    /// </summary>
    public List<LevelInfo> levels = new List<LevelInfo>();

    public List<LevelInfo> speciallevels = new List<LevelInfo>();

    public List<ChapterInfo> chapters = new List<ChapterInfo>();

    public List<MapSceneInfo> mapscenes = new List<MapSceneInfo>();

    public List<SkillInfo> skilllist = new List<SkillInfo>();

    public List<TrainInfo> trains = new List<TrainInfo>();

    /// <summary>
    /// The training methods index this list by level minus one, so row order from the HeroUpdate
    /// query has to follow level order.
    /// </summary>
    public List<HeroUpdateInfo> heroupdateinfos = new List<HeroUpdateInfo>();

    public List<RankInfo> ranks = new List<RankInfo>();

    public List<AiInfo> ais = new List<AiInfo>();

    public List<MonsterTeamInfo> monsterteamlist = new List<MonsterTeamInfo>();

    /// <summary>
    /// Set by Init and reused by GetTips, GetDicInfoByHeroID and GetDialogInfo, which all reload
    /// the file from this path; it stays empty until Init runs.
    /// </summary>
    string localDataPath = string.Empty;

    /// <summary>
    /// One connection object shared by every method; each method opens it on a fresh in-memory copy
    /// of the file and closes it before returning.
    /// </summary>
    SQLiteDB db = new SQLiteDB();
    /// <summary>
    /// Does nothing; the lists stay empty until Init is called with the database file name.
    /// </summary>
    public LocalData()
    {

    }


    /// <summary>
    /// Reads the whole database file named by filename into memory and parses the tables in a fixed
    /// order. If the download yields no bytes it only logs an error, and every list stays empty.
    /// </summary>
    public void Init(string filename)
    {
        localDataPath = Path.Combine(Application.streamingAssetsPath, filename);
        // The empty loop below blocks the calling thread until the WWW request finishes, so all
        // data is loaded by the time Init returns.
        WWW www = new WWW(localDataPath);
        while (!www.isDone)
        {
        }
        if (www.bytes.Length > 0)
        {
            // Copies the downloaded bytes into a memory stream so SQLite reads the database from
            // memory rather than from the streaming assets path.
            MemoryStream memStream = new MemoryStream();
            memStream.Write(www.bytes, 0, www.bytes.Length);
            db.OpenStream("stream2", memStream);
            // Table order is Hero, Monster, Equip, Level, Chapter, MapScene, MonsterTeam, Skill,
            // Rank, HeroUpdate, AI; only Level before Chapter before MapScene is required by the
            // lookups.
            SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM Hero");
            while (qr.Step())
            {
                HeroInfo obj = new HeroInfo();
                obj.id = qr.GetInteger("ID");
                obj.quality = (Quality)qr.GetInteger("Quality");
                obj.titletext = qr.GetString("Title");
                obj.name = qr.GetString("Name");
                obj.hp = qr.GetInteger("Hp");
                obj.att = qr.GetInteger("Att");
                obj.def = qr.GetInteger("Def");
                // Speed is read as a double, while LvSpeed and StepSpeed below are read as
                // integers and widened into float fields.
                obj.speed = (float)qr.GetDouble("Speed");
                obj.lvhp = qr.GetInteger("LvHp");
                obj.lvatt = qr.GetInteger("LvAtt");
                obj.lvdef = qr.GetInteger("LvDef");
                obj.lvspeed = qr.GetInteger("LvSpeed");

                obj.stephp = qr.GetInteger("StepHp");
                obj.stepatt = qr.GetInteger("StepAtt");
                obj.stepdef = qr.GetInteger("StepDef");
                obj.stepspeed = qr.GetInteger("StepSpeed");

                obj.icon = qr.GetString("Icon");
                obj.normalattack = qr.GetInteger("NormalAttack");
                obj.note = qr.GetString("Note");

                // Skill holds comma-separated skill ids, and entries of zero or less are dropped,
                // so "101,0,205" gives [101, 205]. Each entry has to parse as an integer, or
                // int.Parse throws and Init stops.
                string skillstr = qr.GetString("Skill");

                string[] tmp = skillstr.Split(',');
                foreach (string str in tmp)
                {
                    if (int.Parse(str) > 0)
                    {
                        obj.skilllist.Add(int.Parse(str));
                    }
                }

                obj.note = qr.GetString("Note");
                obj.battletalk = qr.GetString("BattleTalk");
                obj.skillsound = qr.GetString("SkillSound");

                herolist.Add(obj);
            }
            // Each query is released before the next one is created on the same connection.
            qr.Release();

            qr = new SQLiteQuery(db, "SELECT * FROM Monster");
            while (qr.Step())
            {
                MonsterInfo obj = new MonsterInfo();
                obj.id = qr.GetInteger("ID");
                obj.name = qr.GetString("Name");
                obj.hp = qr.GetInteger("Hp");
                obj.att = qr.GetInteger("Att");
                obj.def = qr.GetInteger("Def");
                obj.speed = (float)qr.GetDouble("Speed");
                obj.lvhp = qr.GetInteger("LvHp");
                obj.lvatt = qr.GetInteger("LvAtt");
                obj.lvdef = qr.GetInteger("LvDef");
                obj.lvspeed = qr.GetInteger("LvSpeed");

                obj.stephp = qr.GetInteger("StepHp");
                obj.stepatt = qr.GetInteger("StepAtt");
                obj.stepdef = qr.GetInteger("StepDef");
                obj.stepspeed = qr.GetInteger("StepSpeed");

                obj.icon = qr.GetString("Icon");
                // Only the stored value 1 marks a boss; any other number reads as false.
                obj.boss = qr.GetInteger("Boss")==1;
                obj.sizeoffset = (float)qr.GetDouble("SizeOffset");
                obj.movespeed = (float)qr.GetDouble("MoveSpeed");
                obj.normalattack = qr.GetInteger("NormalAttack");

                string skillstr2 = qr.GetString("Skill");

                string[] tmp2 = skillstr2.Split(',');

                foreach (string str in tmp2)
                {
                    if (int.Parse(str) > 0)
                    {
                        obj.skilllist.Add(int.Parse(str));
                    }
                }

                monsterlist.Add(obj);
                // These fields are set after the object is added, which still reaches the listed
                // entry because MonsterInfo is a class and the list holds the same instance.
                obj.attackanim = qr.GetString("AttackAnim");
                obj.skillanim = qr.GetString("SkillAnim");
                obj.note = qr.GetString("Note");
                obj.deadsound = qr.GetString("DeadSound");
            }
            qr.Release();

            qr = new SQLiteQuery(db, "SELECT * FROM Equip");
            while (qr.Step())
            {
                EquipInfo obj = new EquipInfo();
                obj.id = qr.GetInteger("ID");
                obj.name = qr.GetString("Name");
                obj.quality = (Quality)qr.GetInteger("Quality");
                obj.equiptype = (EquipType)qr.GetInteger("EquipType");
                obj.needpiece = qr.GetInteger("NeedPiece");
                obj.att = qr.GetInteger("Att");
                obj.def = qr.GetInteger("Def");
                obj.life = qr.GetInteger("Life");
                obj.speed = qr.GetInteger("Speed");

                obj.stepatt = qr.GetInteger("StepAtt");
                obj.stepdef = qr.GetInteger("StepDef");
                obj.steplife = qr.GetInteger("StepLife");
                obj.stepspeed = qr.GetInteger("StepSpeed");

                obj.icon = qr.GetString("Icon");

                obj.note = qr.GetString("Note");

                equiplist.Add(obj);
            }
            qr.Release();

            // Ordered by ID so the gap check below can compare each id with the previous row's id.
            qr = new SQLiteQuery(db, "SELECT * FROM Level Order By ID");
            int tmpidcheck = -1;
            while (qr.Step())
            {
                LevelInfo obj = new LevelInfo();
                obj.id = qr.GetInteger("ID");
                // For ids 1 to 200, each id should be one more than the previous row's; on a gap
                // it logs the id just before the current one, so a jump from 5 to 7 logs 6.
                if (obj.id > 0 && obj.id <= 200 && obj.id != (tmpidcheck + 1))
                {
                    Debug.LogError("老李 关卡又少id啦啦啦~~~ " + (obj.id - 1));
                }
                tmpidcheck = obj.id;
                obj.name = qr.GetString("Name");
                obj.des = qr.GetString("Des");
                obj.roundlist.Add(qr.GetInteger("Round1"));
                obj.roundlist.Add(qr.GetInteger("Round2"));
                obj.roundlist.Add(qr.GetInteger("Round3"));
                obj.scene = qr.GetInteger("Scene");

                // rewardCoin is either "0" for no coin reward or "min-max". "100-150" gives a coin
                // reward with count 100 and maxCount 150. If max is below min, as in "200-150",
                // maxCount is raised to 200 so the later random range is never inverted.
                string coins = qr.GetString("rewardCoin");
                if (coins != "0")
                {
                    string[] tmp = coins.Split('-');
                    Reward reward = new Reward();
                    reward.type = RewardType.Coin;
                    reward.count = int.Parse(tmp[0]);
                    RewardChance rewardchance = new RewardChance();
                    rewardchance.reward = reward;
                    rewardchance.maxCount = int.Parse(tmp[1]);
                    // Every reward read here gets a chance of 100, so the roll in GetLevelReward
                    // always passes for level rewards.
                    rewardchance.chance = 100;
                    if (rewardchance.maxCount < rewardchance.reward.count)
                    {
                        rewardchance.maxCount = rewardchance.reward.count;
                    }
                    obj.rewardChanceList.Add(rewardchance);
                }

                // Reads columns reward2 and reward3, each "0" or "type,id,min-max"; "3,12,2-5"
                // gives reward type 3, id 12, count 2 and maxCount 5, with the same max-below-min
                // correction as the coin reward.
                for (int i = 0; i < 2; i++)
                {
                    string param = qr.GetString("reward" + (i + 2));
                    if (param != "0")
                    {
                        string[] tmp = param.Split(',');
                        Reward reward = new Reward();
                        reward.type = (RewardType)int.Parse(tmp[0]);
                        reward.id = int.Parse(tmp[1]);
                        string[] tmp2 = tmp[2].Split('-');
                        reward.count = int.Parse(tmp2[0]);
                        RewardChance rewardchance = new RewardChance();
                        rewardchance.reward = reward;
                        rewardchance.maxCount = int.Parse(tmp2[1]);
                        rewardchance.chance = 100;
                        if (rewardchance.maxCount < rewardchance.reward.count)
                        {
                            rewardchance.maxCount = rewardchance.reward.count;
                        }
                        obj.rewardChanceList.Add(rewardchance);
                    }
                }

                // Two mission counts are stored in column order, mission1count then mission2count.
                obj.missioncountlist.Add(qr.GetInteger("mission1count"));
                obj.missioncountlist.Add(qr.GetInteger("mission2count"));

                // This id split has to match the one in GetLevelInfo, or chapters could not find
                // their levels.
                if (obj.id >= 1 && obj.id <= 1000)
                {
                    levels.Add(obj);
                }
                else
                {
                    speciallevels.Add(obj);
                }
            }
            qr.Release();

            qr = new SQLiteQuery(db, "SELECT * FROM Chapter");
            while (qr.Step())
            {
                ChapterInfo obj = new ChapterInfo();
                obj.id = qr.GetInteger("ID");
                obj.name = qr.GetString("Name");
                obj.head = qr.GetInteger("HeadId");

                // Level is a comma-separated list of level ids, each resolved through
                // GetLevelInfo, which is why the Level table is parsed first. An id with no
                // matching level adds null to LevelList, while LevelIds still records the number.
                string[] idliststr = qr.GetString("Level").Split(',');

                for (int i = 0; i < idliststr.Length; i++)
                {
                    LevelInfo info = GetLevelInfo(int.Parse(idliststr[i]));
                    obj.LevelList.Add(info);
                    obj.LevelIds.Add(int.Parse(idliststr[i]));
                }

                // Reads three box reward columns, BoxReward1 to BoxReward3, each a
                // semicolon-separated list of "type,id,count" entries; "1,0,500;4,7,2" yields two
                // rewards. rewardlist ends up with one inner list per box, in column order.
                for (int i = 0; i < 3; i++)
                {
                    string[] tmp = qr.GetString("BoxReward" + (i + 1)).Split(';');
                    List<Reward> rewardlist = new List<Reward>();
                    for (int j = 0; j < tmp.Length; j++)
                    {
                        var reward = tmp[j].Split(',');
                        Reward getgo = new Reward();
                        getgo.type = (RewardType)int.Parse(reward[0]);
                        getgo.id = int.Parse(reward[1]);
                        getgo.count = int.Parse(reward[2]);
                        rewardlist.Add(getgo);
                    }
                    obj.rewardlist.Add(rewardlist);
                }

                chapters.Add(obj);
            }
            qr.Release();

            qr = new SQLiteQuery(db, "SELECT * FROM MapScene");
            while (qr.Step())
            {
                MapSceneInfo obj = new MapSceneInfo();
                obj.id = qr.GetInteger("ID");
                obj.name = qr.GetString("Name");

                // Follows the same pattern as chapters: Chapter ids resolve through
                // GetChapterInfo, so chapters have to be loaded already, and an unknown id puts
                // null into ChapterList.
                string[] chapteridliststr = qr.GetString("Chapter").Split(',');

                for (int i = 0; i < chapteridliststr.Length; i++)
                {
                    ChapterInfo info = GetChapterInfo(int.Parse(chapteridliststr[i]));
                    obj.ChapterList.Add(info);
                    obj.ChapterIds.Add(int.Parse(chapteridliststr[i]));
                }

                mapscenes.Add(obj);
            }
            qr.Release();

            qr = new SQLiteQuery(db, "SELECT * FROM MonsterTeam");
            while (qr.Step())
            {
                MonsterTeamInfo obj = new MonsterTeamInfo();
                obj.id = qr.GetInteger("ID");

                // MonsterID creates one MonsterIdLv per entry. MonsterLv and MonsterStep then fill
                // lv and step by position, so those columns may not list more entries than
                // MonsterID or the index throws; with fewer entries the remaining slots stay at
                // zero.
                string idstr = qr.GetString("MonsterID");
                string[] tmp = idstr.Split(',');
                for (int i = 0; i < tmp.Length; i++)
                {
                    MonsterIdLv idlv = new MonsterIdLv();
                    idlv.id = int.Parse(tmp[i]);
                    obj.monsterIdLvList.Add(idlv);
                }

                string lvstr = qr.GetString("MonsterLv");
                tmp = lvstr.Split(',');
                for (int i = 0; i < tmp.Length; i++)
                {
                    obj.monsterIdLvList[i].lv = int.Parse(tmp[i]);
                }

                string stepstr = qr.GetString("MonsterStep");
                tmp = stepstr.Split(',');
                for (int i = 0; i < tmp.Length; i++)
                {
                    obj.monsterIdLvList[i].step = int.Parse(tmp[i]);
                }


                monsterteamlist.Add(obj);
            }
            qr.Release();


            qr = new SQLiteQuery(db, "SELECT * FROM Skill");
            while (qr.Step())
            {
                SkillInfo obj = new SkillInfo();
                obj.id = qr.GetInteger("ID");
                obj.name = qr.GetString("Name");
                obj.skilltype = (SkillType)qr.GetInteger("SkillType");
                obj.attacktype = (AttackType)qr.GetInteger("AttackType");
                obj.targettype = (TargetType)qr.GetInteger("TargetType");
                obj.fxpostype = (FxPosType)qr.GetInteger("FxPosType");
                obj.standpostype = (StandPosType)qr.GetInteger("StandPosType");
                obj.targetcount = qr.GetInteger("TargetCount");
                obj.attackpercent = qr.GetInteger("AttackPercent");
                obj.crital = qr.GetInteger("Crital");
                obj.note = qr.GetString("Note");
                obj.hitfx = qr.GetString("HitFx");
                obj.attfx = qr.GetString("AttFx");
                obj.icon = qr.GetString("Icon");
                obj.unlockstep = qr.GetInteger("UnlockStep");
                obj.unlocklv = qr.GetInteger("UnlockLv");
                obj.sound = qr.GetString("Sound");
                // The column name SoundOnece is read exactly as spelled in the table.
                obj.soundonce = qr.GetString("SoundOnece");


                skilllist.Add(obj);
            }
            qr.Release();

            qr = new SQLiteQuery(db, "SELECT * FROM Rank");
            while (qr.Step())
            {
                RankInfo obj = new RankInfo();
                obj.id = qr.GetInteger("ID");
                obj.name = qr.GetString("Name");
                obj.icon = qr.GetString("Pic");

                // Rank rewards use columns reward1 to reward3, with the same "type,id,min-max"
                // format and max correction as level rewards; "0" leaves that slot empty.
                for (int i = 0; i < 3; i++)
                {
                    string param = qr.GetString("reward" + (i + 1));
                    if (param != "0")
                    {
                        string[] tmp = param.Split(',');
                        Reward reward = new Reward();
                        reward.type = (RewardType)int.Parse(tmp[0]);
                        reward.id = int.Parse(tmp[1]);
                        string[] tmp2 = tmp[2].Split('-');
                        reward.count = int.Parse(tmp2[0]);
                        RewardChance rewardchance = new RewardChance();
                        rewardchance.reward = reward;
                        rewardchance.maxCount = int.Parse(tmp2[1]);
                        rewardchance.chance = 100;
                        if (rewardchance.maxCount < rewardchance.reward.count)
                        {
                            rewardchance.maxCount = rewardchance.reward.count;
                        }
                        obj.rewardChanceList.Add(rewardchance);
                    }
                }

                ranks.Add(obj);
            }
            qr.Release();

            //训练房
            qr = new SQLiteQuery(db, "SELECT * FROM HeroUpdate");
            while (qr.Step())
            {
                HeroUpdateInfo info = new HeroUpdateInfo();

                info.id = qr.GetInteger("ID");
                // Time is read as a double and narrowed to float; GetHeroUpdateTime and
                // GetHeroLvByTime sum these values.
                info.time = (float)qr.GetDouble("Time");
                info.quickprice = qr.GetInteger("QuickPrice");

                heroupdateinfos.Add(info);
            }
            qr.Release();

            //AI
            qr = new SQLiteQuery(db, "SELECT * FROM AI");
            while (qr.Step())
            {
                AiInfo obj = new AiInfo();
                obj.id = qr.GetInteger("ID");
                obj.name = qr.GetString("Name");
                obj.rank = qr.GetInteger("Rank");
                List<int> idlist = new List<int>();
                List<int> lvlist = new List<int>();
                List<int> steplist = new List<int>();

                // Team, Lv and Step are parallel comma-separated lists, where position i in each
                // describes one hero of the AI lineup.
                string herostr = qr.GetString("Team");

                string[] tmp = herostr.Split(',');
                foreach (string str in tmp)
                {
                    idlist.Add(int.Parse(str));
                }
                string lvstr = qr.GetString("Lv");

                tmp = lvstr.Split(',');
                foreach (string str in tmp)
                {
                    lvlist.Add(int.Parse(str));
                }

                string stepstr = qr.GetString("Step");

                tmp = stepstr.Split(',');
                foreach (string str in tmp)
                {
                    steplist.Add(int.Parse(str));
                }

                // A lineup with fewer than 9 entries in any list only logs an error and is still
                // loaded.
                if(idlist.Count < 9 || lvlist.Count < 9 || steplist.Count < 9)
                {
                    Debug.LogError("AI阵容数据少了");
                }

                // Loops over the Team count and indexes Lv and Step at the same positions, so
                // those lists need at least as many entries as Team or the index throws.
                for (int i = 0; i < idlist.Count; i++)
                {
           
                        HeroSave info = new HeroSave();
                        info.id = idlist[i];
                        info.lv = lvlist[i];
                        info.step = steplist[i];
                        obj.teamlist.Add(info);
                    
                }

                ais.Add(obj);
            }
            qr.Release();

            // Because the connection is closed here, every later read through db has to open the
            // stream again, as GetTips and the other readers do.
            db.Close();
        }
        else
        {
            Debug.LogError("没有找到data");
        }
    }


    /// <summary>
    /// Linear search by id; returns null when no skill matches.
    /// </summary>
    public SkillInfo GetSkillInfo(int id)
    {
        for (int i = 0; i < skilllist.Count; i++)
        {
            if (skilllist[i].id == id)
            {
                return skilllist[i];
            }
        }
        return null;
    }


    /// <summary>
    /// 得到下一关 返回 “关卡，章节，地图”
    /// </summary>
    /// <param name="recordid"></param>
    /// <returns></returns>
    public int[] GetNextLevel(int recordid)
    {
        // Finds recordid in the scene, chapter and level nesting and returns {level, chapter,
        // scene} for the level after it. All three stay 0 when recordid is in no chapter, so {0,
        // 0, 0} means not found. The lists are read through GameManager.GetInstance().localdata,
        // not through this instance.
        int sceneid = 0;
        int chapterid = 0;
        int levelid = 0;
        for (int a = 0; a < GameManager.GetInstance().localdata.mapscenes.Count; a++)
        {
            for (int b = 0; b < GameManager.GetInstance().localdata.mapscenes[a].ChapterList.Count; b++)
            {
                for (int c = 0; c < GameManager.GetInstance().localdata.mapscenes[a].ChapterList[b].LevelList.Count; c++)
                {
                    // On a match the current scene and chapter ids are kept, then the next level
                    // is chosen in this order: the following level in the same chapter, else the
                    // first level of the next chapter, else the first level of the first chapter
                    // in the next scene.
                    if (GameManager.GetInstance().localdata.mapscenes[a].ChapterList[b].LevelList[c].id == recordid)
                    {
                        sceneid = GameManager.GetInstance().localdata.mapscenes[a].id;
                        chapterid = GameManager.GetInstance().localdata.mapscenes[a].ChapterList[b].id;
                        levelid = recordid;

                        if (c + 1 == GameManager.GetInstance().localdata.mapscenes[a].ChapterList[b].LevelList.Count)//如果点了章节的最后一关
                        {
                            if (b + 1 == GameManager.GetInstance().localdata.mapscenes[a].ChapterList.Count)
                            {
                                // When the match is the last level of the last chapter in the last
                                // scene, there is no next level, and the result is the matched
                                // level with its own chapter and scene.
                                if (a + 1 == GameManager.GetInstance().localdata.mapscenes.Count)
                                {
                                    //没有下一关了……..
                                }
                                else
                                {
                                    sceneid = GameManager.GetInstance().localdata.mapscenes[a + 1].id;
                                    // Index 0 is taken without a check, so the next scene needs at
                                    // least one chapter and that chapter at least one level; the
                                    // same holds for the next chapter below.
                                    chapterid = GameManager.GetInstance().localdata.mapscenes[a + 1].ChapterList[0].id;
                                    levelid = GameManager.GetInstance().localdata.mapscenes[a + 1].ChapterList[0].LevelList[0].id;
                                }
                            }
                            else
                            {
                                chapterid = GameManager.GetInstance().localdata.mapscenes[a].ChapterList[b + 1].id;
                                levelid = GameManager.GetInstance().localdata.mapscenes[a].ChapterList[b + 1].LevelList[0].id;
                            }
                        }
                        else
                        {
                            levelid = GameManager.GetInstance().localdata.mapscenes[a].ChapterList[b].LevelList[c + 1].id;
                        }
                        // The break only leaves the level loop; the chapter and scene loops keep
                        // running over the remaining entries, and a later match of the same id
                        // would overwrite these values.
                        break;
                    }
                }
            }
        }
        // Example: scene 1 holds chapter A with levels 1, 2, 3 and chapter B with levels 4, 5.
        // recordid 2 returns {3, A, 1}, and recordid 3 returns {4, B, 1}.
        int[] tmp = { levelid, chapterid, sceneid };
        return tmp;
    }


    /// <summary>
    /// Picks the list by the same 1 to 1000 split used in Init, then scans it linearly; returns
    /// null when the id is absent.
    /// </summary>
    public LevelInfo GetLevelInfo(int id)
    {
        if (id >= 1 && id <= 1000)
        {
            for (int i = 0; i < levels.Count; i++)
            {
                if (levels[i].id == id)
                {
                    return levels[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < speciallevels.Count; i++)
            {
                if (speciallevels[i].id == id)
                {
                    return speciallevels[i];
                }
            }
        }
        return null;
    }

    public ChapterInfo GetChapterInfo(int id)
    {
        for (int i = 0; i < chapters.Count; i++)
        {
            if (chapters[i].id == id)
            {
                return chapters[i];
            }
        }
        return null;
    }

    public MapSceneInfo GetMapSceneInfo(int id)
    {
        for (int i = 0; i < mapscenes.Count; i++)
        {
            if (mapscenes[i].id == id)
            {
                return mapscenes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Rolls each stored reward for level id. A roll of 1 to 100 has to be at most the entry's
    /// chance, and the count is drawn from count to maxCount inclusive, so count 2 and maxCount 5
    /// gives 2, 3, 4 or 5. The id has to name a loaded level, because info is used without a null
    /// check.
    /// </summary>
    public List<Reward> GetLevelReward(int id)
    {
        List<Reward> rewardlist = new List<Reward>();

        LevelInfo info = GetLevelInfo(id);

        for (int i = 0; i < info.rewardChanceList.Count; i++)
        {
            // Integer Random.Range excludes its upper bound, so this yields 1 to 100, and an entry
            // with chance 100 always passes.
            int chance = UnityEngine.Random.Range(1, 101);
            if (chance <= info.rewardChanceList[i].chance)
            {
                // Adding one to maxCount makes the upper end reachable under the exclusive integer
                // bound.
                int count = UnityEngine.Random.Range(info.rewardChanceList[i].reward.count, info.rewardChanceList[i].maxCount + 1);

                Reward reward = new Reward();
                reward.type = info.rewardChanceList[i].reward.type;
                reward.id = info.rewardChanceList[i].reward.id;
                reward.count = count;

                // For the three equipment-piece placeholder types, reward.id holds a Quality
                // value. The reward becomes an EquipPiece for a random equipment of the matching
                // type and quality, and the placeholder is dropped when no equipment matches.
                if (reward.type == RewardType.ArmsEquipPiece || reward.type == RewardType.ArmorEquipPiece || reward.type == RewardType.OrnamentsEquipPiece)
                {
                    EquipType equipType = EquipType.Arms;
                    switch (reward.type)
                    {
                        case RewardType.ArmsEquipPiece:
                            equipType = EquipType.Arms;
                            break;
                        case RewardType.ArmorEquipPiece:
                            equipType = EquipType.Armor;
                            break;
                        case RewardType.OrnamentsEquipPiece:
                            equipType = EquipType.Ornaments;
                            break;
                    }

                    // Reads equipment through GameManager's localdata instance rather than through
                    // this one.
                    List<EquipInfo> equiplist = GameManager.GetInstance().localdata.GetEquipInfoListByTypeAndQuality(equipType, (Quality)reward.id);
                    if (equiplist.Count > 0)
                    {
                        // Draws 1 to Count and subtracts one, so each index of equiplist is
                        // equally likely; with three matches getid is 1, 2 or 3 and picks index 0,
                        // 1 or 2.
                        int getid = UnityEngine.Random.Range(1, equiplist.Count + 1);
                        EquipInfo equipInfo = equiplist[getid - 1];
                        reward.type = RewardType.EquipPiece;
                        reward.id = equipInfo.id;
                    }
                    else
                    {
                        reward.type = RewardType.NULL;
                        // continue skips the add below, so an unmatched placeholder adds nothing
                        // to the returned list.
                        continue;
                    }
                }
                if (reward.type != RewardType.NULL)
                {
                    rewardlist.Add(reward);
                }
            }
        }

        return rewardlist;
    }

    /// <summary>
    /// Uses the same rolling and equipment-piece substitution as GetLevelReward, applied to the
    /// rank one above the account's highestRank in the save data. That rank has to exist in ranks,
    /// because info is used without a null check.
    /// </summary>
    public List<Reward> GetRankReward()
    {
        List<Reward> rewardlist = new List<Reward>();

        RankInfo info = GetRankInfo(GameManager.GetInstance().savedata.account.highestRank + 1);

        for (int i = 0; i < info.rewardChanceList.Count; i++)
        {
            int chance = UnityEngine.Random.Range(1, 101);
            if (chance <= info.rewardChanceList[i].chance)
            {
                int count = UnityEngine.Random.Range(info.rewardChanceList[i].reward.count, info.rewardChanceList[i].maxCount + 1);

                Reward reward = new Reward();
                reward.type = info.rewardChanceList[i].reward.type;
                reward.id = info.rewardChanceList[i].reward.id;
                reward.count = count;

                if (reward.type == RewardType.ArmsEquipPiece || reward.type == RewardType.ArmorEquipPiece || reward.type == RewardType.OrnamentsEquipPiece)
                {
                    EquipType equipType = EquipType.Arms;
                    switch (reward.type)
                    {
                        case RewardType.ArmsEquipPiece:
                            equipType = EquipType.Arms;
                            break;
                        case RewardType.ArmorEquipPiece:
                            equipType = EquipType.Armor;
                            break;
                        case RewardType.OrnamentsEquipPiece:
                            equipType = EquipType.Ornaments;
                            break;
                    }

                    List<EquipInfo> equiplist = GameManager.GetInstance().localdata.GetEquipInfoListByTypeAndQuality(equipType, (Quality)reward.id);
                    if (equiplist.Count > 0)
                    {
                        int getid = UnityEngine.Random.Range(1, equiplist.Count + 1);
                        EquipInfo equipInfo = equiplist[getid - 1];
                        reward.type = RewardType.EquipPiece;
                        reward.id = equipInfo.id;
                    }
                    else
                    {
                        reward.type = RewardType.NULL;
                        continue;
                    }
                }
                if (reward.type != RewardType.NULL)
                {
                    rewardlist.Add(reward);
                }
            }
        }

        return rewardlist;
    }

    /// <summary>
    /// Linear search by id; returns null when no team matches.
    /// </summary>
    public MonsterTeamInfo GetMonsterTeam(int id)
    {
        for (int i = 0; i < monsterteamlist.Count; i++)
        {
            if (monsterteamlist[i].id == id)
            {
                return monsterteamlist[i];
            }
        }
        return null;
    }


    #region 单位数据
    public HeroInfo GetHeroInfo(int id)
    {
        for (int i = 0; i < herolist.Count; i++)
        {
            if (herolist[i].id == id)
            {
                return herolist[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a new list on each call; it is empty when no hero has that quality.
    /// </summary>
    public List<HeroInfo> GetHeroInfoByQuality(Quality qua)
    {
        List<HeroInfo> list = new List<HeroInfo>();
        for (int i = 0; i < herolist.Count; i++)
        {
            if (herolist[i].quality == qua)
            {
                list.Add(herolist[i]);
            }
        }
        return list;
    }

    public MonsterInfo GetMonsterInfo(int id)
    {
        for (int i = 0; i < monsterlist.Count; i++)
        {
            if (monsterlist[i].id == id)
            {
                return monsterlist[i];
            }
        }
        return null;
    }
    #endregion

    #region 装备数据
    /// <summary>
    /// foreach scan by id; returns null when no equipment matches.
    /// </summary>
    public EquipInfo GetEquipInfo(int id)
    {
        foreach (EquipInfo info in equiplist)
        {
            if (info.id == id)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Used by the reward methods to turn equipment-piece placeholders into concrete pieces;
    /// returns a new list, which may be empty.
    /// </summary>
    public List<EquipInfo> GetEquipInfoListByTypeAndQuality(EquipType type, Quality qua)
    {
        List<EquipInfo> list = new List<EquipInfo>();
        foreach (EquipInfo info in equiplist)
        {
            if (info.equiptype == type && info.quality == qua)
            {
                list.Add(info);
            }
        }
        return list;
    }

    public List<EquipInfo> GetEquipInfoListByType(EquipType type)
    {
        List<EquipInfo> list = new List<EquipInfo>();
        foreach (EquipInfo info in equiplist)
        {
            if (info.equiptype == type)
            {
                list.Add(info);
            }
        }
        return list;
    }

    public List<EquipInfo> GetEquipInfoByQuality(Quality qua)
    {
        List<EquipInfo> list = new List<EquipInfo>();
        for (int i = 0; i < equiplist.Count; i++)
        {
            if (equiplist[i].quality == qua)
            {
                list.Add(equiplist[i]);
            }
        }
        return list;
    }
    #endregion
    /// <summary>
    /// Linear search; GetRankReward passes highestRank plus one here.
    /// </summary>
    public RankInfo GetRankInfo(int id)
    {
        for (int i = 0; i < ranks.Count; i++)
        {
            if (ranks[i].id == id) return ranks[i];
        }
        return null;
    }




    /// <summary>
    /// Returns a random tip text without repeating one until all have been shown. It refills
    /// LoadingPanel's loadingTipIndex with every Tips ID only when that list is empty, then removes
    /// the chosen ID. It reloads the file from localDataPath, so Init has to have run, and it
    /// returns null if the file yields no bytes.
    /// </summary>
    public string GetTips()
    {
        string ret = null;
        WWW www = new WWW(localDataPath);
        while (!www.isDone)
        {
        }
        if (www.bytes.Length > 0)
        {
            MemoryStream memStream = new MemoryStream();
            memStream.Write(www.bytes, 0, www.bytes.Length);
            db.OpenStream("stream2", memStream);
            SQLiteQuery qr = null;
            if (LoadingPanel.GetInstance().loadingTipIndex.Count == 0)
            {
                qr = new SQLiteQuery(db, "SELECT * FROM Tips");
                while (qr.Step())
                {
                    LoadingPanel.GetInstance().loadingTipIndex.Add(qr.GetInteger("ID"));
                }
            }
            // Range(0, Count) covers every valid index because the integer upper bound is
            // exclusive; the Tips table needs at least one row, or indexing the empty list throws.
            int index = UnityEngine.Random.Range(0, LoadingPanel.GetInstance().loadingTipIndex.Count);
            // The ? placeholder is bound to the chosen ID so that only that row is stepped.
            qr = new SQLiteQuery(db, "SELECT * FROM Tips WHERE ID = ?");
            qr.Bind(LoadingPanel.GetInstance().loadingTipIndex[index]);
            LoadingPanel.GetInstance().loadingTipIndex.RemoveAt(index);
            qr.Step();
            ret = qr.GetString("tip");
            qr.Release();
            db.Close();
        }
        return ret;
    }



    /// <summary>
    /// Reads the Dictionary row whose ID equals heroID into a new DicInfo, using only the first
    /// Step. If the file yields no bytes, the returned DicInfo keeps its default values.
    /// </summary>
    public DicInfo GetDicInfoByHeroID(int heroID)
    {
        DicInfo dicInfo = new DicInfo();
        WWW www = new WWW(localDataPath);
        while (!www.isDone)
        {
        }
        if (www.bytes.Length > 0)
        {
            MemoryStream memStream = new MemoryStream();
            memStream.Write(www.bytes, 0, www.bytes.Length);
            db.OpenStream("stream2", memStream);

            SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM Dictionary WHERE ID=?");
            qr.Bind(heroID);
            qr.Step();
            dicInfo.attackType = qr.GetString("AttackType");
            dicInfo.damageType = qr.GetString("DamageType");
            dicInfo.story1 = qr.GetString("Story1");
            dicInfo.story2 = qr.GetString("Story2");
            dicInfo.story3 = qr.GetString("Story3");
            qr.Release();
            db.Close();
        }

        return dicInfo;
    }

    /// <summary>
    /// 得到对话
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public List<DialogInfo> GetDialogInfo(int id)
    {
        // Collects every Dialog row whose LevelID equals id, in query order; the list is empty
        // when nothing matches or the file yields no bytes.
        List<DialogInfo> dialoginfolist = new List<DialogInfo>();
        WWW www = new WWW(localDataPath);
        while (!www.isDone)
        {
        }
        if (www.bytes.Length > 0)
        {
            MemoryStream memStream = new MemoryStream();
            memStream.Write(www.bytes, 0, www.bytes.Length);
            db.OpenStream("stream2", memStream);

            SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM Dialog WHERE LevelID=?");
            qr.Bind(id);
            while (qr.Step())
            {
                DialogInfo info = new DialogInfo();
                info.roletype = (RoleType)qr.GetInteger("RoleType");
                info.roleid = qr.GetInteger("RoleID");
                info.dialog = qr.GetString("Dialog");
                info.step = (DialogStep)qr.GetInteger("Step");
                dialoginfolist.Add(info);
            }
            qr.Release();
            db.Close();
        }

        return dialoginfolist;
    }



    /// <summary>
    /// 训练相关
    /// </summary>
    /// <param name="lv"></param>
    /// <param name="targetlv"></param>
    /// <returns></returns>
    public float GetHeroUpdateTime(int lv, int targetlv)
    {
        // Sums Time over rows lv-1 through targetlv-2, which are the steps from lv up to targetlv;
        // lv 3 and targetlv 5 add rows 2 and 3. Returns 0 when targetlv is not above lv, and
        // targetlv-1 may not exceed the row count.
        float totaltime = 0;
        for (int i = lv - 1; i < targetlv - 1; i++)
        {
            totaltime += heroupdateinfos[i].time;
        }

        return totaltime;
    }

    public int GetHeroLvByTime(int lv, int targetlv, float min)
    {
        // Spends min on successive steps from lv toward targetlv, adding a level for each step it
        // can afford. It checks every step instead of stopping at the first one it cannot afford:
        // with min 10 and times 4, 8, 3 it pays 4, skips 8 with 6 left, then pays 3, returning lv
        // plus 2.
        int newlv = lv;
        float getmin = min;
        for (int i = lv - 1; i < targetlv - 1; i++)
        {
            if (getmin >= heroupdateinfos[i].time)
            {
                getmin -= heroupdateinfos[i].time;
                newlv += 1;
            }
        }

        return newlv;
    }

    /// <summary>
    /// Uses the same row range as GetHeroUpdateTime but sums QuickPrice; nowlv 1 and targetlv 4 add
    /// rows 0, 1 and 2.
    /// </summary>
    public int GetTrainPrice(int nowlv, int targetlv)
    {
        int price = 0;
        for (int i = nowlv - 1; i < targetlv - 1; i++)
        {
            price += heroupdateinfos[i].quickprice;
        }

        return price;
    }

}

/// <summary>
/// Holds one Hero row, filled field by field in Init, with each base stat stored next to its lv and
/// step values and the speed values kept as floats.
/// </summary>
public class HeroInfo
{
    public int id;

    public string titletext;

    public Quality quality;


    public string name;

    public int hp;

    public int lvhp;

    public int stephp;

    public int att;

    public int lvatt;

    public int stepatt;

    public int def;

    public int lvdef;

    public int stepdef;

    public float speed;

    public float lvspeed;

    public float stepspeed;


    public string note;

    public string icon;

    public int normalattack;

    public string battletalk;

    public string skillsound;


    /// <summary>
    /// Positive skill ids from the Skill column, in column order.
    /// </summary>
    public List<int> skilllist = new List<int>();

}


/// <summary>
/// Holds one Skill row; the enum fields are cast straight from stored integers, so a number with no
/// named member still loads.
/// </summary>
public class SkillInfo
{

    public int id;
    public string name;
    public SkillType skilltype;
    public AttackType attacktype;
    public TargetType targettype;
    public FxPosType fxpostype;
    public StandPosType standpostype;
    public int targetcount;

    public int attackpercent;
    public int crital;

    public string note;

    public string hitfx;

    public string attfx;

    public string icon;


    public int unlockstep;

    public int unlocklv;
    /// <summary>
    /// Defaults to "0", but Init overwrites both sound fields from the table.
    /// </summary>
    public string sound= "0";

    public string soundonce = "0";


}

/// <summary>
/// Holds one monster slot of a MonsterTeam row, filled in three passes: id first, then lv and step
/// by position.
/// </summary>
public class MonsterIdLv
{
    public int id;
    public int lv;
    public int step;
}

/// <summary>
/// Holds one Monster row; unlike HeroInfo it adds boss, size offset, move speed, animation names
/// and a death sound.
/// </summary>
public class MonsterInfo
{

    public int id;

    public string name;

    public int hp;

    public int lvhp;

    public int stephp;


    public int att;

    public int lvatt;

    public int stepatt;


    public int def;

    public int lvdef;

    public int stepdef;


    public float speed;

    public float lvspeed;

    public float stepspeed;


    public string icon;

    public bool boss;

    public float sizeoffset;

    public float movespeed;

    public int normalattack;

    public string attackanim;

    public string skillanim;

    public string note;

    public string deadsound;

    public List<int> skilllist = new List<int>();

}



/// <summary>
/// Holds the single stat bonus an equipment grants, as built by EquipInfo.GetAdditionInfo.
/// </summary>
public class EquipAdditionInfo
{

    public AdditionType addtype;

    public int addvalue;

    public int stepvalue;

    public string des;

}

/// <summary>
/// Holds one Equip row; unlike heroes, all four stats and their step values are integers.
/// </summary>
public class EquipInfo
{

    public int id;

    public string name;

    public Quality quality;

    public EquipType equiptype;

    public int needpiece;

    public int att;

    public int def;

    public int life;

    public int speed;

    public int stepatt;

    public int stepdef;

    public int steplife;

    public int stepspeed;

    public string icon;

    public string note;

    /// <summary>
    /// Cache for GetAdditionInfo; null until the first call.
    /// </summary>
    private EquipAdditionInfo equipaddition;

    /// <summary>
    /// Builds the bonus on the first call and returns the same cached object afterwards, so later
    /// changes to the stat fields are not reflected. Only the first positive stat in the order att,
    /// def, life, speed is used, so att 5 with def 3 reports att alone. When no stat is positive
    /// the object keeps its default values.
    /// </summary>
    public EquipAdditionInfo GetAdditionInfo()
    {
        if (equipaddition == null)
        {
            equipaddition = new EquipAdditionInfo();

            if (att > 0)
            {
                equipaddition.addtype = AdditionType.Att;
                equipaddition.addvalue = att;
                equipaddition.stepvalue = stepatt;
                // des holds the Chinese display label for the chosen stat.
                equipaddition.des = "攻击";
            }
            else if (def > 0)
            {
                equipaddition.addtype = AdditionType.Def;
                equipaddition.addvalue = def;
                equipaddition.stepvalue = stepdef;
                equipaddition.des = "防御";
            }
            else if (life > 0)
            {
                equipaddition.addtype = AdditionType.Life;
                equipaddition.addvalue = life;
                equipaddition.stepvalue = steplife;
                equipaddition.des = "生命";
            }
            else if (speed > 0)
            {
                equipaddition.addtype = AdditionType.Speed;
                equipaddition.addvalue = speed;
                equipaddition.stepvalue = stepspeed;
                equipaddition.des = "速度";
            }

        }
        return equipaddition;


    }
}
