using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's save. It is kept as the eight documents of NetManager.namelist (Account is
/// Account.GetJson, the others are JSON arrays of the records' GetJson), plus a "Local" document
/// with what never leaves the device (uid, cloud save account and ids, auto save time). Locally each
/// document is the PlayerPrefs string "savedata_<name>" (so GameManager's newGame wipe of PlayerPrefs
/// leaves Init nothing to load); online, each change also queues the upload of the document it
/// changed. Maps have no document: the map/chapter/level tree is rebuilt
/// from localdata and the level and chapter documents.
/// </summary>
public class SaveData
{
    public const int MaxHeroStep = 5;
    public const int TeamSize = 9;
    public const int GuideSize = 5;
    public const int FreeMopUpPerDay = 3;
    const string LocalName = "Local";

    // The device folder the Android bridge reports (Application.persistentDataPath by default).
    public string persistendatapath;

    public Account account = new Account();
    public List<HeroSave> herolist = new List<HeroSave>();
    public List<EquipSave> equipsaves = new List<EquipSave>();
    public List<EquipPieceSave> equippiecesaves = new List<EquipPieceSave>();
    public List<MapSceneSave> mapscenesaves = new List<MapSceneSave>();
    public List<ChapterSave> chaptersaves = new List<ChapterSave>();
    public List<LevelSave> levelsaves = new List<LevelSave>();
    public List<TrainSave> trainsaves = new List<TrainSave>();
    public List<paystrInfo> paystrList = new List<paystrInfo>();

    // False until Init: a save read with GetSaveFromNet is never written anywhere.
    bool live;

    public SaveData()
    {
    }

    static LocalData Data
    {
        get { return GameManager.GetInstance().localdata; }
    }

    #region 存档读写
    public void Init(bool newGame)
    {
        if (string.IsNullOrEmpty(persistendatapath))
        {
            persistendatapath = Application.persistentDataPath;
        }
        live = true;

        Dictionary<string, string> rows = newGame ? new Dictionary<string, string>() : ReadRows();
        if (rows.ContainsKey("Account") && Restore(ToDocument(rows), true))
        {
            if (rows.ContainsKey(LocalName))
            {
                ReadLocal(JsonMapper.ToObject(rows[LocalName]));
            }
            return;
        }
        NewSave();
        ResetSavedataDB();
    }

    /// <summary>
    /// Rewrites every local document from the save in memory.
    /// </summary>
    public void ResetSavedataDB()
    {
        if (!live)
        {
            return;
        }
        List<string> names = new List<string>(NetManager.namelist);
        names.Add(LocalName);
        WriteRows(names);
    }

    public string GetAllSaveData()
    {
        return BuildDocument().ToJson();
    }

    JsonData BuildDocument()
    {
        JsonData doc = new JsonData();
        foreach (string name in NetManager.namelist)
        {
            if (name == "Account")
            {
                doc[name] = new JsonData(GetJsonByName(name));
            }
            else
            {
                doc[name] = JsonMapper.ToObject(GetJsonByName(name));
            }
        }
        return doc;
    }

    static JsonData ToDocument(Dictionary<string, string> rows)
    {
        JsonData doc = new JsonData();
        foreach (string name in NetManager.namelist)
        {
            if (!rows.ContainsKey(name))
            {
                continue;
            }
            doc[name] = name == "Account" ? new JsonData(rows[name]) : JsonMapper.ToObject(rows[name]);
        }
        return doc;
    }

    /// <summary>
    /// Replaces the save with a document made by GetAllSaveData (or NetManager.GetAllSaveData).
    /// False, and nothing changed, when the document can't be read. Local-only fields are kept.
    /// </summary>
    public bool RestoreSave(JsonData json)
    {
        if (!Restore(json, false))
        {
            return false;
        }
        ResetSavedataDB();
        if (IsOnline())
        {
            foreach (string name in NetManager.namelist)
            {
                NetManager.autoUploadData(name);
            }
        }
        return true;
    }

    /// <summary>
    /// A separate save read from a cloud document; the live save is left alone.
    /// </summary>
    public SaveData GetSaveFromNet(JsonData json)
    {
        SaveData data = new SaveData();
        if (!data.Restore(json, true))
        {
            data.NewSave();
        }
        return data;
    }

    bool Restore(JsonData doc, bool withLocal)
    {
        SaveData s = new SaveData();
        try
        {
            if (doc == null || !doc.IsObject || !doc.Keys.Contains("Account"))
            {
                return false;
            }
            JsonData acc = doc["Account"];
            if (acc != null && acc.IsString)
            {
                acc = JsonMapper.ToObject((string)acc);
            }
            if (acc == null || !acc.IsObject || !acc.Keys.Contains("Coin"))
            {
                return false;
            }
            s.ReadAccount(acc);
            s.BuildTree();
            foreach (JsonData jd in Items(doc, "Hero"))
            {
                HeroSave h = new HeroSave();
                h.id = Int(jd, "ID");
                h.lv = Math.Max(1, Int(jd, "lv"));
                h.step = Mathf.Clamp(Int(jd, "step"), 1, MaxHeroStep);
                s.herolist.Add(h);
            }
            foreach (JsonData jd in Items(doc, "Equip"))
            {
                EquipSave e = new EquipSave();
                e.id = Int(jd, "ID");
                e.lv = Int(jd, "lv");
                e.step = Int(jd, "step");
                e.host = Int(jd, "host");
                e.hostpos = Int(jd, "hostpos");
                s.equipsaves.Add(e);
            }
            foreach (JsonData jd in Items(doc, "EquipPiece"))
            {
                EquipPieceSave p = new EquipPieceSave();
                p.id = Int(jd, "ID");
                p.count = Int(jd, "count");
                s.equippiecesaves.Add(p);
            }
            foreach (JsonData jd in Items(doc, "Level"))
            {
                LevelSave l = s.GetLevelSave(Int(jd, "ID"));
                if (l != null)
                {
                    l.star = Int(jd, "star");
                    l.challengeTimes = Int(jd, "challengeTimes");
                }
            }
            foreach (JsonData jd in Items(doc, "Chapter"))
            {
                ChapterSave c = s.GetChapterSave(Int(jd, "ID"));
                if (c != null)
                {
                    c.crewardstat.BoxRewardStat = Int(jd, "Stat");
                }
            }
            foreach (JsonData jd in Items(doc, "Train"))
            {
                TrainSave t = new TrainSave();
                t.id = Int(jd, "ID");
                t.heroid = Int(jd, "HeroID");
                t.traintime = Str(jd, "TrainTime");
                if (t.traintime == "0")
                {
                    t.traintime = null;
                }
                t.targetlv = Int(jd, "TargetLv");
                t.monsterid = Int(jd, "monsterid");
                s.trainsaves.Add(t);
            }
            foreach (JsonData jd in Items(doc, "PayStrList"))
            {
                paystrInfo p = new paystrInfo();
                p.orderid = Str(jd, "OrderIDStr");
                p.propid = Str(jd, "PropID");
                p.count = Int(jd, "Count");
                s.paystrList.Add(p);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("存档解析失败" + e.Message);
            return false;
        }

        Account old = account;
        account = s.account;
        if (!withLocal)
        {
            account.uid = old.uid;
            account.saveaccount = old.saveaccount;
            account.saveid = old.saveid;
            account.oldsaveid = old.oldsaveid;
            account.autoSaveTime = old.autoSaveTime;
        }
        herolist = s.herolist;
        equipsaves = s.equipsaves;
        equippiecesaves = s.equippiecesaves;
        mapscenesaves = s.mapscenesaves;
        chaptersaves = s.chaptersaves;
        levelsaves = s.levelsaves;
        trainsaves = s.trainsaves;
        paystrList = s.paystrList;
        return true;
    }

    void ReadAccount(JsonData jd)
    {
        Account a = NewAccount();
        a.coin = Int(jd, "Coin");
        a.diamond = Int(jd, "Diamond");
        a.accountlv = Int(jd, "accountlv");
        a.power = Int(jd, "Power");
        string rank = Str(jd, "Rank");
        if (!string.IsNullOrEmpty(rank))
        {
            string[] r = rank.Split(',');
            a.rank = Math.Max(1, int.Parse(r[0]));
            a.rankstar = r.Length > 1 ? int.Parse(r[1]) : 0;
        }
        a.logindate = Str(jd, "LoginDate");
        a.nickname = Str(jd, "NickName") ?? string.Empty;
        ReadInts(Str(jd, "Guide"), a.guide);
        ReadInts(Str(jd, "Team"), a.teamlist);
        a.AccountID = Str(jd, "AccountID") ?? string.Empty;
        a.cdk_uid = Str(jd, "cdk_uid") ?? string.Empty;
        JsonData action = JsonMapper.ToObject(Str(jd, "Action") ?? "{}");
        foreach (string key in new string[] { "pay", "clicksendbtn", "clicksendherobtn" })
        {
            if (!action.Keys.Contains(key))
            {
                action[key] = 0;
            }
        }
        a.action = action.ToJson();
        a.powerRecoverTime = Date(Str(jd, "PowerRecoverTime"));
        a.powerRecoverBeginTime = Date(Str(jd, "PowerRecoverBeginTime"));
        a.freemopupcount = Int(jd, "FreeMopUpCount");
        a.isAIBattling = Int(jd, "IsAIBattling");
        a.highestRank = Int(jd, "HighestRank");
        a.teamRedPoint = Int(jd, "teamRedPoint");
        account = a;
    }

    // Fills the slots already in list (guide or team zeros) from a comma list, keeping extra entries.
    static void ReadInts(string str, List<int> list)
    {
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        string[] parts = str.Split(',');
        for (int i = 0; i < parts.Length; i++)
        {
            int v = int.Parse(parts[i]);
            if (i < list.Count)
            {
                list[i] = v;
            }
            else
            {
                list.Add(v);
            }
        }
    }

    void ReadLocal(JsonData jd)
    {
        account.uid = Str(jd, "uid") ?? "0";
        account.saveaccount = Str(jd, "saveaccount") ?? "0";
        account.saveid = Int(jd, "saveid");
        account.oldsaveid = Int(jd, "oldsaveid");
        account.autoSaveTime = Date(Str(jd, "autoSaveTime"));
    }

    string GetLocalJson()
    {
        JsonData jd = new JsonData();
        jd["uid"] = account.uid;
        jd["saveaccount"] = account.saveaccount;
        jd["saveid"] = account.saveid;
        jd["oldsaveid"] = account.oldsaveid;
        jd["autoSaveTime"] = account.autoSaveTime.ToString();
        return jd.ToJson();
    }

    static List<JsonData> Items(JsonData doc, string name)
    {
        List<JsonData> list = new List<JsonData>();
        if (!doc.Keys.Contains(name) || doc[name] == null)
        {
            return list;
        }
        JsonData arr = doc[name];
        if (arr.IsString)
        {
            arr = JsonMapper.ToObject((string)arr);
        }
        if (!arr.IsArray)
        {
            throw new FormatException(name + " is not an array");
        }
        for (int i = 0; i < arr.Count; i++)
        {
            list.Add(arr[i]);
        }
        return list;
    }

    static int Int(JsonData jd, string key)
    {
        if (!jd.Keys.Contains(key) || jd[key] == null)
        {
            return 0;
        }
        return int.Parse(jd[key].ToString());
    }

    static string Str(JsonData jd, string key)
    {
        if (!jd.Keys.Contains(key) || jd[key] == null)
        {
            return null;
        }
        return jd[key].ToString();
    }

    static DateTime Date(string str)
    {
        DateTime t;
        if (str != null && DateTime.TryParse(str, out t))
        {
            return t;
        }
        return DateTime.MinValue;
    }

    /// <summary>
    /// The JSON text of one document: Account's GetJson, "Local", or an array of the records'
    /// GetJson.
    /// </summary>
    public string GetJsonByName(string name)
    {
        List<string> items = new List<string>();
        switch (name)
        {
            case "Account":
                return account.GetJson();
            case LocalName:
                return GetLocalJson();
            case "Chapter":
                foreach (ChapterSave c in chaptersaves) items.Add(c.crewardstat.GetJson());
                break;
            case "Equip":
                foreach (EquipSave e in equipsaves) items.Add(e.GetJson());
                break;
            case "EquipPiece":
                foreach (EquipPieceSave p in equippiecesaves) items.Add(p.GetJson());
                break;
            case "Hero":
                foreach (HeroSave h in herolist) items.Add(h.GetJson());
                break;
            case "Level":
                foreach (LevelSave l in levelsaves) items.Add(l.GetJson());
                break;
            case "PayStrList":
                foreach (paystrInfo p in paystrList) items.Add(p.GetJson());
                break;
            case "Train":
                foreach (TrainSave t in trainsaves) items.Add(t.GetJson());
                break;
        }
        return "[" + string.Join(",", items) + "]";
    }

    static string Key(string name)
    {
        return "savedata_" + name;
    }

    static Dictionary<string, string> ReadRows()
    {
        Dictionary<string, string> rows = new Dictionary<string, string>();
        foreach (string name in NetManager.namelist)
        {
            if (PlayerPrefs.HasKey(Key(name)))
            {
                rows[name] = PlayerPrefs.GetString(Key(name));
            }
        }
        if (PlayerPrefs.HasKey(Key(LocalName)))
        {
            rows[LocalName] = PlayerPrefs.GetString(Key(LocalName));
        }
        return rows;
    }

    void WriteRows(List<string> names)
    {
        foreach (string name in names)
        {
            PlayerPrefs.SetString(Key(name), GetJsonByName(name));
        }
        PlayerPrefs.Save();
    }

    static bool IsOnline()
    {
        GameManager gm = GameManager.GetInstance();
        return gm != null && gm.gamenettype == GameNetType.INTERNET && NetManager.IsLogin();
    }

    /// <summary>
    /// Writes the changed documents locally and, when logged in online, queues their upload.
    /// </summary>
    void Save(params string[] names)
    {
        if (!live)
        {
            return;
        }
        WriteRows(new List<string>(names));
        if (IsOnline())
        {
            foreach (string name in names)
            {
                if (name != LocalName)
                {
                    NetManager.autoUploadData(name);
                }
            }
        }
    }
    #endregion

    #region 新存档
    static Account NewAccount()
    {
        Account a = new Account();
        a.rank = 1;
        a.highestRank = 1;
        a.nickname = string.Empty;
        a.uid = "0";
        a.saveaccount = "0";
        a.cdk_uid = string.Empty;
        a.AccountID = string.Empty;
        a.action = "{\"pay\":0,\"clicksendbtn\":0,\"clicksendherobtn\":0}";
        a.powerRecoverTime = DateTime.MinValue;
        a.powerRecoverBeginTime = DateTime.MinValue;
        for (int i = 0; i < GuideSize; i++)
        {
            a.guide.Add(0);
        }
        for (int i = 0; i < TeamSize; i++)
        {
            a.teamlist.Add(0);
        }
        return a;
    }

    /// <summary>
    /// A brand-new game: full stamina, rank 1, the starting hero (hero 1) in the front team slot 2
    /// (Guide03 puts the summoned hero into the empty centre slot 5),
    /// and a save object for every map, chapter and level in the data.
    /// </summary>
    void NewSave()
    {
        account = NewAccount();
        account.power = GameManager.GetInstance().MaxPower;
        account.autoSaveTime = TimeUtil.GetNowTime();
        herolist = new List<HeroSave>();
        equipsaves = new List<EquipSave>();
        equippiecesaves = new List<EquipPieceSave>();
        trainsaves = new List<TrainSave>();
        paystrList = new List<paystrInfo>();
        BuildTree();

        int first = Data.GetHeroInfo(1) != null || Data.herolist.Count == 0 ? 1 : Data.herolist[0].id;
        HeroSave hero = new HeroSave();
        hero.id = first;
        hero.lv = 1;
        hero.step = 1;
        herolist.Add(hero);
        account.teamlist[1] = first;
    }

    // Map -> chapter -> level saves in data order; chaptersaves and levelsaves hold the same objects.
    void BuildTree()
    {
        mapscenesaves = new List<MapSceneSave>();
        chaptersaves = new List<ChapterSave>();
        levelsaves = new List<LevelSave>();
        foreach (MapSceneInfo map in Data.mapscenes)
        {
            MapSceneSave ms = new MapSceneSave();
            ms.id = map.id;
            for (int i = 0; i < map.ChapterList.Count; i++)
            {
                ChapterInfo ci = map.ChapterList[i];
                ms.chaptersavelist.Add(NewChapterSave(ci != null ? ci.id : map.ChapterIds[i], ci));
            }
            mapscenesaves.Add(ms);
        }
        foreach (ChapterInfo ci in Data.chapters)
        {
            if (GetChapterSave(ci.id) == null)
            {
                NewChapterSave(ci.id, ci);
            }
        }
        foreach (LevelInfo li in Data.levels)
        {
            if (GetLevelSave(li.id) == null)
            {
                NewLevelSave(li.id);
            }
        }
    }

    ChapterSave NewChapterSave(int id, ChapterInfo info)
    {
        ChapterSave cs = new ChapterSave();
        cs.id = id;
        cs.crewardstat = new ChapterRewardStat();
        cs.crewardstat.id = id;
        if (info != null)
        {
            for (int i = 0; i < info.LevelList.Count; i++)
            {
                LevelInfo li = info.LevelList[i];
                cs.levelsavelist.Add(NewLevelSave(li != null ? li.id : info.LevelIds[i]));
            }
        }
        chaptersaves.Add(cs);
        return cs;
    }

    LevelSave NewLevelSave(int id)
    {
        LevelSave ls = new LevelSave();
        ls.id = id;
        levelsaves.Add(ls);
        return ls;
    }
    #endregion

    #region 帐号
    /// <summary>
    /// Once a day: clears the level challenge counts and refills the free sweeps.
    /// </summary>
    public void Login()
    {
        string today = TimeUtil.GetNowTime().ToString("yyyy-MM-dd");
        if (account.logindate == today)
        {
            return;
        }
        account.logindate = today;
        account.freemopupcount = FreeMopUpPerDay;
        foreach (LevelSave l in levelsaves)
        {
            l.challengeTimes = 0;
        }
        Save("Account", "Level");
    }

    public void AddCoin(int n)
    {
        account.coin = Math.Max(0, account.coin + n);
        Save("Account");
    }

    public void AddDiamond(int n)
    {
        account.diamond = Math.Max(0, account.diamond + n);
        Save("Account");
    }

    public void UsePower(int n)
    {
        account.power = Math.Max(0, account.power - n);
        Save("Account");
    }

    /// <summary>
    /// Bought or gifted stamina may go past MaxPower. At or above it recovery stops, so the next
    /// drop below starts a new recovery period.
    /// </summary>
    public void BuyPower(int n)
    {
        account.power += n;
        if (account.power >= GameManager.GetInstance().MaxPower)
        {
            account.powerRecoverBeginTime = DateTime.MinValue;
        }
        Save("Account");
    }

    /// <summary>
    /// Recovered stamina stops at MaxPower; reaching it ends the recovery period.
    /// </summary>
    public void RecoverPower(int count, DateTime newRecoverTime)
    {
        int max = GameManager.GetInstance().MaxPower;
        account.powerRecoverTime = newRecoverTime;
        if (account.power < max)
        {
            account.power = Math.Min(max, account.power + count);
        }
        if (account.power >= max)
        {
            account.powerRecoverBeginTime = DateTime.MinValue;
        }
        Save("Account");
    }

    public void RefreshPowerRecoverBegin()
    {
        account.powerRecoverBeginTime = TimeUtil.GetNowTime();
        Save("Account");
    }

    public void SetNickName(string name)
    {
        account.nickname = name;
        Save("Account");
    }

    public void SetUID(string uid)
    {
        account.uid = uid;
        Save(LocalName);
    }

    public void SetCdkUid(string uid)
    {
        account.cdk_uid = uid;
        Save("Account");
    }

    public void SetAccountID(string id)
    {
        account.AccountID = id;
        Save("Account");
    }

    public void SetSaveAccount(string saveaccount)
    {
        account.saveaccount = saveaccount;
        Save(LocalName);
    }

    public void SetSaveID(int id)
    {
        account.saveid = id;
        Save(LocalName);
    }

    public void SetOldSaveID(int id)
    {
        account.oldsaveid = id;
        Save(LocalName);
    }

    public void RefreshAutoSaveTime()
    {
        account.autoSaveTime = TimeUtil.GetNowTime();
        Save(LocalName);
    }

    public void SetFreeMopUpCount(int n)
    {
        account.freemopupcount = Math.Max(0, n);
        Save("Account");
    }

    /// <summary>
    /// Local gift codes: this build knows no valid code, so every code gives type 0 (none).
    /// </summary>
    public int UseLocalCode(string code)
    {
        return 0;
    }

    public void SetGuide(int g0, int g1, int g2, int g3)
    {
        account.guide[0] = g0;
        account.guide[1] = g1;
        account.guide[2] = g2;
        account.guide[3] = g3;
        Save("Account");
    }

    public void SetSpeedGuideOver()
    {
        account.guide[4] = 1;
        Save("Account");
    }

    /// <summary>
    /// The equip tutorial has started: its pending flag (guide[2] == 1) becomes done (2).
    /// </summary>
    public void DeleteGuideEquip()
    {
        account.guide[2] = 2;
        Save("Account");
    }
    #endregion

    #region 行为计数
    /// <summary>
    /// A counter of account.action as text; "0" when never counted.
    /// </summary>
    public string GetAction(string key)
    {
        JsonData json = JsonMapper.ToObject(account.action);
        if (json.Keys.Contains(key) && json[key] != null)
        {
            return json[key].ToString();
        }
        return "0";
    }

    void AddAction(string key, int n)
    {
        JsonData json = JsonMapper.ToObject(account.action);
        json[key] = int.Parse(GetAction(key)) + n;
        account.action = json.ToJson();
        Save("Account");
    }

    public void AddPayCount(int n)
    {
        AddAction("pay", n);
    }

    public void AddLoadCount(int n)
    {
        AddAction("Load", n);
    }

    public void AddClickSendBtnCount()
    {
        AddAction("clicksendbtn", 1);
    }

    public void AddClickSendHeroBtnCount()
    {
        AddAction("clicksendherobtn", 1);
    }

    public void AddBuySendCount()
    {
        AddAction("buysend", 1);
    }

    public void AddBuySendHeroCount()
    {
        AddAction("buysendhero", 1);
    }
    #endregion

    #region 订单
    /// <summary>
    /// Records an order to be checked again later (ShopPanel's 补单).
    /// </summary>
    public void AddPayStr(string orderid, string propid)
    {
        paystrInfo info = new paystrInfo();
        info.orderid = orderid;
        info.propid = propid;
        paystrList.Add(info);
        Save("PayStrList");
    }

    public void UpdatePayStatus(string orderid, bool sending)
    {
        for (int i = 0; i < paystrList.Count; i++)
        {
            if (paystrList[i].orderid == orderid)
            {
                paystrInfo info = paystrList[i];
                info.hasSendMessage = sending;
                paystrList[i] = info;
            }
        }
    }

    /// <summary>
    /// Adds n failed checks to the order.
    /// </summary>
    public void UpdatePayStr(string orderid, int n)
    {
        for (int i = 0; i < paystrList.Count; i++)
        {
            if (paystrList[i].orderid == orderid)
            {
                paystrInfo info = paystrList[i];
                info.count += n;
                paystrList[i] = info;
            }
        }
        Save("PayStrList");
    }

    public void DeletePayStr(string orderid)
    {
        paystrList.RemoveAll(p => p.orderid == orderid);
        Save("PayStrList");
    }
    #endregion

    #region 排位
    int MaxRank
    {
        get { return Data.ranks.Count > 0 ? Data.ranks.Count : 17; }
    }

    /// <summary>
    /// A win adds a star; a win at 3 stars goes up a rank with 0 stars. The top rank keeps 3.
    /// </summary>
    public void AddRankStar()
    {
        if (account.rank >= MaxRank)
        {
            account.rankstar = Math.Min(3, account.rankstar + 1);
        }
        else if (account.rankstar >= 3)
        {
            account.rank++;
            account.rankstar = 0;
        }
        else
        {
            account.rankstar++;
        }
        Save("Account");
    }

    /// <summary>
    /// A loss takes a star; a loss at 0 stars goes down a rank with 3 stars. Rank 1 at 0 stays.
    /// </summary>
    public void MinusRankStar()
    {
        if (account.rankstar > 0)
        {
            account.rankstar--;
        }
        else if (account.rank > 1)
        {
            account.rank--;
            account.rankstar = 3;
        }
        Save("Account");
    }

    /// <summary>
    /// One rank's reward box was taken: the highest rank rewarded moves up by one, up to rank.
    /// </summary>
    public void SetHighestRank()
    {
        if (account.highestRank < account.rank)
        {
            account.highestRank++;
        }
        Save("Account");
    }

    /// <summary>
    /// Marks whether an arena fight is running; minusStar counts it as a loss.
    /// </summary>
    public void IsAIBattling(bool battling, bool minusStar)
    {
        account.isAIBattling = battling ? 1 : 0;
        if (minusStar)
        {
            MinusRankStar();
        }
        Save("Account");
    }
    #endregion

    #region 队伍
    /// <summary>
    /// The 1-based team slot of the hero, 0 when not on the team.
    /// </summary>
    public int IsOnBattle(int heroid)
    {
        int index = account.teamlist.IndexOf(heroid);
        return heroid > 0 && index >= 0 ? index + 1 : 0;
    }

    /// <summary>
    /// Puts a hero id, or 0 for none, into the 1-based team slot.
    /// </summary>
    public void SetTeamHero(int pos, int heroid)
    {
        account.teamlist[pos - 1] = heroid;
        Save("Account");
    }

    public int GetTeamCount()
    {
        int count = 0;
        foreach (int id in account.teamlist)
        {
            if (id > 0)
            {
                count++;
            }
        }
        return count;
    }
    #endregion

    #region 战娘
    public HeroSave GetHeroSave(int id)
    {
        return herolist.Find(h => h.id == id);
    }

    /// <summary>
    /// count copies of a hero: a new hero comes at step count, an owned one goes up count steps,
    /// both capped at step 5.
    /// </summary>
    public void GetHeroByID(int id, int count)
    {
        HeroSave hero = GetHeroSave(id);
        if (hero == null)
        {
            hero = new HeroSave();
            hero.id = id;
            hero.lv = 1;
            hero.step = Mathf.Clamp(count, 1, MaxHeroStep);
            herolist.Add(hero);
            // A new hero can join the team: the team button gets its red point.
            account.teamRedPoint = 1;
            Save("Hero", "Account");
            return;
        }
        hero.step = Math.Min(MaxHeroStep, hero.step + count);
        Save("Hero");
    }

    /// <summary>
    /// Removes the hero, with its team slot, equipment and training.
    /// </summary>
    public void DeleteHeroByID(int id)
    {
        if (GetHeroSave(id) == null)
        {
            return;
        }
        herolist.RemoveAll(h => h.id == id);
        for (int i = 0; i < account.teamlist.Count; i++)
        {
            if (account.teamlist[i] == id)
            {
                account.teamlist[i] = 0;
            }
        }
        foreach (EquipSave e in equipsaves)
        {
            if (e.host == id)
            {
                e.host = 0;
                e.hostpos = 0;
            }
        }
        foreach (TrainSave t in trainsaves)
        {
            if (t.heroid == id)
            {
                SetTrainOverNoSave(t);
            }
        }
        Save("Hero", "Account", "Equip", "Train");
    }

    /// <summary>
    /// Sets the hero's level (at most HeroMaxLevel) and returns its save.
    /// </summary>
    public HeroSave UpToLvHeroSave(int id, int lv)
    {
        HeroSave hero = GetHeroSave(id);
        if (hero == null)
        {
            return null;
        }
        hero.lv = Mathf.Clamp(lv, 1, GameManager.GetInstance().HeroMaxLevel);
        Save("Hero");
        return hero;
    }

    /// <summary>
    /// A random hero of the quality still below step 5, as a one-copy reward; null when none is
    /// left. It only picks: ToGetReward grants it.
    /// </summary>
    public Reward PubHeroByQuality(Quality qua)
    {
        List<HeroInfo> list = Data.GetHeroInfoByQuality(qua);
        list.RemoveAll(info =>
        {
            HeroSave hero = GetHeroSave(info.id);
            return hero != null && hero.step >= MaxHeroStep;
        });
        if (list.Count == 0)
        {
            return null;
        }
        return new Reward(RewardType.Hero, list[UnityEngine.Random.Range(0, list.Count)].id, 1);
    }
    #endregion

    #region 装备
    public EquipSave GetEquipSave(int id)
    {
        return equipsaves.Find(e => e.id == id);
    }

    /// <summary>
    /// count copies of an equipment: a new one comes at step count, an owned one goes up count steps.
    /// </summary>
    public void AddEquipById(int id, int count)
    {
        AddEquipNoSave(id, count);
        Save("Equip");
    }

    void AddEquipNoSave(int id, int count)
    {
        EquipSave equip = GetEquipSave(id);
        if (equip == null)
        {
            equip = new EquipSave();
            equip.id = id;
            equip.lv = 1;
            equip.step = count;
            equipsaves.Add(equip);
        }
        else
        {
            equip.step += count;
        }
    }

    public EquipPieceSave AddEquipPiece(int id, int count)
    {
        EquipPieceSave piece = equippiecesaves.Find(p => p.id == id);
        if (piece == null)
        {
            piece = new EquipPieceSave();
            piece.id = id;
            equippiecesaves.Add(piece);
        }
        piece.count += count;
        Save("EquipPiece");
        return piece;
    }

    /// <summary>
    /// Turns pieces into the equipment while at least needpiece are held: the first makes it, each
    /// further one is a step up. Returns the number of compositions.
    /// </summary>
    public int EquipPieceCompose(int id)
    {
        EquipPieceSave piece = equippiecesaves.Find(p => p.id == id);
        EquipInfo info = Data.GetEquipInfo(id);
        if (piece == null || info == null || info.needpiece <= 0)
        {
            return 0;
        }
        int n = 0;
        while (piece.count >= info.needpiece)
        {
            piece.count -= info.needpiece;
            AddEquipNoSave(id, 1);
            n++;
        }
        if (n > 0)
        {
            Save("Equip", "EquipPiece");
        }
        return n;
    }

    public List<EquipSave> GetEquipSaveListByType(EquipType type)
    {
        return equipsaves.FindAll(e => e.GetInfo().equiptype == type);
    }

    /// <summary>
    /// Hero slots 1-3 take the equipment type of the same number (as EquipPanel's pages), slot 4 a
    /// second ornament.
    /// </summary>
    public List<EquipSave> GetEquipSaveListByPos(int pos)
    {
        EquipType type = pos >= 1 && pos <= 3 ? (EquipType)pos : EquipType.Ornaments;
        return GetEquipSaveListByType(type);
    }

    /// <summary>
    /// The hero's four slots, null where nothing is worn.
    /// </summary>
    public List<EquipSave> GetEquipSaveListByHero(int heroid)
    {
        List<EquipSave> list = new List<EquipSave> { null, null, null, null };
        foreach (EquipSave e in equipsaves)
        {
            if (heroid > 0 && e.host == heroid && e.hostpos >= 1 && e.hostpos <= list.Count)
            {
                list[e.hostpos - 1] = e;
            }
        }
        return list;
    }

    public void WearEquipToHeroPos(int heroid, int pos, int equipid)
    {
        EquipSave equip = GetEquipSave(equipid);
        if (equip == null)
        {
            return;
        }
        UnWearNoSave(heroid, pos);
        equip.host = heroid;
        equip.hostpos = pos;
        Save("Equip");
    }

    public void UnWearEquipHeroPos(int heroid, int pos)
    {
        UnWearNoSave(heroid, pos);
        Save("Equip");
    }

    void UnWearNoSave(int heroid, int pos)
    {
        foreach (EquipSave e in equipsaves)
        {
            if (e.host == heroid && e.hostpos == pos)
            {
                e.host = 0;
                e.hostpos = 0;
            }
        }
    }

    public Reward PubEquipByQuality(Quality qua)
    {
        return PubEquip(Data.GetEquipInfoByQuality(qua));
    }

    public Reward PubEquipByTypeAndQuality(EquipType type, Quality qua)
    {
        return PubEquip(Data.GetEquipInfoListByTypeAndQuality(type, qua));
    }

    static Reward PubEquip(List<EquipInfo> list)
    {
        if (list.Count == 0)
        {
            return null;
        }
        return new Reward(RewardType.Equip, list[UnityEngine.Random.Range(0, list.Count)].id, 1);
    }
    #endregion

    #region 关卡
    /// <summary>
    /// The newest open level: the first level, in map/chapter/level order, without a star; the
    /// last level once all have one.
    /// </summary>
    public int NewLevelID
    {
        get
        {
            int[] f = Frontier();
            return f[0];
        }
    }

    public int NewChapterID
    {
        get { return Frontier()[1]; }
    }

    public int NewMapSceneID
    {
        get { return Frontier()[2]; }
    }

    int[] Frontier()
    {
        int[] last = { 1, 1, 1 };
        foreach (MapSceneSave ms in mapscenesaves)
        {
            foreach (ChapterSave cs in ms.chaptersavelist)
            {
                foreach (LevelSave ls in cs.levelsavelist)
                {
                    last = new int[] { ls.id, cs.id, ms.id };
                    if (ls.star <= 0)
                    {
                        return last;
                    }
                }
            }
        }
        return last;
    }

    public MapSceneSave GetMapSceneSave(int id)
    {
        return mapscenesaves.Find(m => m.id == id);
    }

    ChapterSave GetChapterSave(int id)
    {
        return chaptersaves.Find(c => c.id == id);
    }

    LevelSave GetLevelSave(int id)
    {
        return levelsaves.Find(l => l.id == id);
    }

    /// <summary>
    /// A won level keeps its best star count (1-3); the frontier moves past it.
    /// </summary>
    public void UpdateLevelSave(int levelid, int star)
    {
        LevelSave ls = GetLevelSave(levelid);
        if (ls == null)
        {
            return;
        }
        ls.star = Mathf.Clamp(Math.Max(ls.star, star), 0, 3);
        Save("Level");
    }

    public void AddLevelChallengeTimes(int levelid, int n)
    {
        LevelSave ls = GetLevelSave(levelid);
        if (ls == null)
        {
            return;
        }
        ls.challengeTimes += n;
        Save("Level");
    }

    /// <summary>
    /// A sweep of times runs: the challenges are counted now and each run's rolled rewards returned
    /// (the caller grants them).
    /// </summary>
    public List<List<Reward>> mopUpLevel(int levelid, int times)
    {
        List<List<Reward>> all = new List<List<Reward>>();
        for (int i = 0; i < times; i++)
        {
            all.Add(Data.GetLevelReward(levelid));
        }
        AddLevelChallengeTimes(levelid, times);
        return all;
    }

    int BoxCount(ChapterSave cs)
    {
        ChapterInfo info = cs.GetInfo();
        int count = info != null ? info.rewardlist.Count : 0;
        return Math.Min(count, ChapterRewadBox.needStar.Length);
    }

    /// <summary>
    /// True when a box past the claimed ones has enough of the chapter's stars.
    /// </summary>
    public bool HaveChapterBoxReward(int chapterid)
    {
        ChapterSave cs = GetChapterSave(chapterid);
        if (cs == null)
        {
            return false;
        }
        int stars = 0;
        foreach (LevelSave ls in cs.levelsavelist)
        {
            stars += ls.star;
        }
        for (int i = cs.crewardstat.BoxRewardStat; i < BoxCount(cs); i++)
        {
            if (stars >= ChapterRewadBox.needStar[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Box boxIndex (1-based) was claimed; boxes up to it count as open.
    /// </summary>
    public void SetChapterBoxStat(int chapterid, int boxIndex)
    {
        ChapterSave cs = GetChapterSave(chapterid);
        if (cs == null)
        {
            return;
        }
        cs.crewardstat.BoxRewardStat = Math.Max(cs.crewardstat.BoxRewardStat, boxIndex);
        Save("Chapter");
    }
    #endregion

    #region 训练
    /// <summary>
    /// The training slot pos (1-3), null while locked.
    /// </summary>
    public TrainSave GetTrainSave(int pos)
    {
        return trainsaves.Find(t => t.id == pos);
    }

    public void AddTrainSave(int pos)
    {
        if (GetTrainSave(pos) != null)
        {
            return;
        }
        TrainSave t = new TrainSave();
        t.id = pos;
        trainsaves.Add(t);
        trainsaves.Sort((a, b) => a.id.CompareTo(b.id));
        Save("Train");
    }

    public void DeleteTrainSave(int pos)
    {
        trainsaves.RemoveAll(t => t.id == pos);
        Save("Train");
    }

    /// <summary>
    /// Training starts now; it is over GetHeroUpdateTime(lv, targetlv) minutes later.
    /// </summary>
    public void SetTrainHero(int pos, int heroid, int targetlv, int monsterid)
    {
        TrainSave t = GetTrainSave(pos);
        if (t == null)
        {
            return;
        }
        t.heroid = heroid;
        t.targetlv = targetlv;
        t.monsterid = monsterid;
        t.traintime = TimeUtil.GetNowTime().ToString();
        Save("Train");
    }

    public void SetTrainOver(int trainId)
    {
        TrainSave t = GetTrainSave(trainId);
        if (t == null)
        {
            return;
        }
        SetTrainOverNoSave(t);
        Save("Train");
    }

    static void SetTrainOverNoSave(TrainSave t)
    {
        t.heroid = 0;
        t.targetlv = 0;
        t.monsterid = 0;
        t.traintime = null;
    }

    public bool IsOnTrain(int heroid)
    {
        return heroid > 0 && trainsaves.Exists(t => t.heroid == heroid);
    }

    public bool IsTrainOver(int heroid)
    {
        TrainSave t = trainsaves.Find(x => heroid > 0 && x.heroid == heroid);
        HeroSave hero = GetHeroSave(heroid);
        if (t == null || hero == null || t.traintime == null)
        {
            return false;
        }
        float minutes = Data.GetHeroUpdateTime(hero.lv, t.targetlv);
        return DateTime.Parse(t.traintime).AddMinutes(minutes) <= TimeUtil.GetNowTime();
    }

    /// <summary>
    /// Heroes free to train (not training, below HeroMaxLevel); onBattle counts team heroes only.
    /// </summary>
    public int GetCanTrainHeroNum(bool onBattle)
    {
        int count = 0;
        foreach (HeroSave h in herolist)
        {
            if (!IsOnTrain(h.id) && h.lv < GameManager.GetInstance().HeroMaxLevel && (!onBattle || IsOnBattle(h.id) > 0))
            {
                count++;
            }
        }
        return count;
    }
    #endregion
}
