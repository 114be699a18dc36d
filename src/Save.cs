/*
 * Defines the game's save records, reward display helpers, a client for a cloud archive HTTP
 * service, and the combat attribute model. Most save classes turn their fields into a LitJson
 * string through GetJson and look up static game data through GameManager's localdata by id.
 * ServerSaveData is a lazily created singleton. Each of its requests builds a form body from a
 * dictionary and signs it with a token made from the account, the key field and a seconds
 * timestamp. Parsed responses fill GameArchiving or Configuration, and a non-zero status is turned
 * into notice text. Attribute is set up by one of its Init overloads, then ResetSkillPer, before
 * the GetFinal methods give meaningful values.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Pairs a chapter id with an integer box reward state, written to JSON under the keys "ID" and
/// "Stat".
/// </summary>
public class ChapterRewardStat
{
	public int id = 0;
	public int BoxRewardStat = 0;
	//得到LitJson字符串
	public string GetJson()
	{
		JsonData jd = new JsonData();
		jd ["ID"] = id;
		jd ["Stat"] = BoxRewardStat;
		return jd.ToJson ();
	}
}
/// <summary>
/// One reward entry whose type decides how id is read: Coin, Diamond and Power use only count,
/// while EquipPiece and Equip read id as an equip id and Hero reads it as a hero id in localdata.
/// </summary>
public class Reward
{
	public RewardType type  = RewardType.Coin;
	public int id = 0;
	public int count = 0;
	public Reward()
	{
	}
	public Reward(RewardType rt,int itemid,int itemcount)
	{
		type = rt;
		id = itemid;
		count = itemcount;
	}

	/// <summary>
	/// Builds display text with [color] markup; for example a Coin reward with count 50 gives the
	/// coloured coin label followed by a white "x50". Equip returns only the item name with no
	/// count, and any type outside the six cases gives the fallback text.
	/// </summary>
	public string GetDescribe()
	{
		switch (type) {
			case RewardType.Coin:
				return "[color=#FFE050]金币[/color][color=#ffffff]x"+count+"[/color]";
			case RewardType.Diamond:
				return "[color=#E583F5]钻石[/color][color=#ffffff]x"+count+"[/color]";
			case RewardType.EquipPiece:
				// Pieces reuse the equip table, so id here is the id of the equip the pieces
				// belong to.
				return GameManager.GetInstance().localdata.GetEquipInfo(id).name+"碎片[color=#ffffff]x"+count+"[/color]";
			case RewardType.Equip:
				return GameManager.GetInstance().localdata.GetEquipInfo(id).name;
			case RewardType.Hero:
				return GameManager.GetInstance().localdata.GetHeroInfo(id).name+"[color=#ffffff]x"+count+"[/color]";
			case RewardType.Power:
				return "[color=#E583F5]体力[/color][color=#ffffff]x"+count+"[/color]";
			default:
				return "空";
		}
	}

	/// <summary>
	/// Currency types map to fixed icon paths; item and hero types prefix the icon name from
	/// localdata with the same library path; unlisted types return an empty string.
	/// </summary>
	public string GetIconUrl()
	{
		switch (type) {
			case RewardType.Coin:
				return "ui://Lib/UI_ZJM_jb";
			case RewardType.Diamond:
				return "ui://Lib/UI_ZJM_zs";
			case RewardType.EquipPiece:
				return "ui://Lib/"+GameManager.GetInstance().localdata.GetEquipInfo(id).icon;
			case RewardType.Equip:
				return "ui://Lib/"+GameManager.GetInstance().localdata.GetEquipInfo(id).icon;
			case RewardType.Hero:
				return "ui://Lib/"+GameManager.GetInstance().localdata.GetHeroInfo(id).icon;
			case RewardType.Power:
				return "ui://Lib/UI_ZJM_tl";
			default:
				return string.Empty;
		}
	}
}
/// <summary>
/// Player account state; saveaccount, saveid and oldsaveid are read by ServerSaveData to address
/// the cloud archive, while uid, autoSaveTime and the three save fields are not written by GetJson.
/// </summary>
public class Account
{
	public int coin = 0;
	public int diamond = 0;
	public int accountlv = 0;
	public int power = 0;
	public DateTime autoSaveTime;
	public DateTime powerRecoverTime;
	public DateTime powerRecoverBeginTime;

    public int rank = 0; //最高记录：当天总排名
    public int rankstar = 0;
    public int isAIBattling = 0;

	public string logindate;
	public string nickname;
	public string uid;
	public List<int> guide = new List<int>();
	public List<int> teamlist = new List<int>();
	public int freemopupcount = 0;
	public string action;
	public string cdk_uid;

	public string AccountID;

	public int teamRedPoint = 0;
    public int highestRank = 0; //历史最高记录

	/// <summary>
	/// Sent as the "key" of cloud requests; while oldsaveid is above zero, UpdateSaveData
	/// reconciles the two ids before any real update.
	/// </summary>
	public int saveid;
	public string saveaccount;
	public int oldsaveid;


	public Account ()
	{
	}
	//得到LitJson字符串
	public string GetJson()
	{
		JsonData jd = new JsonData ();
		jd ["Coin"] = coin;
		jd ["Diamond"] = diamond;
		jd ["accountlv"] = accountlv;
        // rank and rankstar share one field as "rank,rankstar", e.g. 12 and 3 become "12,3", so a
        // reader must split on the comma.
        jd["Rank"] = rank+","+rankstar;
		jd ["Power"] = power;
		jd ["LoginDate"] = logindate;
		jd ["NickName"] = nickname;
		// Joins the guide ids with commas, e.g. [1,4,7] gives "1,4,7"; the trailing comma is
		// removed only when something was appended, so an empty list stays an empty string.
		string guideStr = string.Empty;
		for(int i=0;i<guide.Count;i++)
		{
			guideStr = guideStr+guide[i]+",";
		}
		if (guideStr.Length > 0)
			guideStr = guideStr.Remove (guideStr.Length - 1);
		jd ["Guide"] = guideStr;

		string teamstr = string.Empty;
		for(int i=0;i<teamlist.Count;i++)
		{
			teamstr = teamstr+teamlist[i]+",";
		}
		if (teamstr.Length > 0)
			teamstr = teamstr.Remove (teamstr.Length - 1);
		jd ["Team"] = teamstr;

		jd ["AccountID"] = AccountID;
		jd ["Action"] = action;
		// DateTime.ToString uses the current culture's format, so whatever parses these values
		// must expect that same format.
		jd ["PowerRecoverTime"] = powerRecoverTime.ToString ();
		jd ["PowerRecoverBeginTime"] = powerRecoverBeginTime.ToString ();
		jd ["FreeMopUpCount"] = freemopupcount;
        jd["IsAIBattling"] = isAIBattling;
        jd["cdk_uid"] = cdk_uid;
        jd["HighestRank"] = highestRank;
		jd ["teamRedPoint"] = teamRedPoint;
		return jd.ToJson ();
	}
}

/// <summary>
/// Hero save record; the copy constructor copies the five data fields but not the cached heroinfo,
/// and GetJson writes only id, lv and step, leaving skinbag and skin out.
/// </summary>
public class HeroSave
{
	public int id;
	public int lv;
	public int step;
	public string skinbag;
	public int skin;

	HeroInfo heroinfo;

	public HeroSave(){}
	public HeroSave(HeroSave _herosave){
		this.id = _herosave.id;
		this.lv = _herosave.lv;
		this.step = _herosave.step;
		this.skinbag = _herosave.skinbag;
		this.skin = _herosave.skin;
	}

	/// <summary>
	/// Looks up hero info once and caches it; if id changes afterwards, the cached info from the
	/// first lookup is still returned.
	/// </summary>
	public HeroInfo GetInfo()
	{
		if (heroinfo == null) {
			heroinfo = GameManager.GetInstance ().localdata.GetHeroInfo (id);
		}
		return heroinfo;
	}
	//得到LitJson字符串
	public string GetJson()
	{
		JsonData jd = new JsonData ();
		jd ["ID"] = id;
		jd ["lv"] = lv;
		jd ["step"] = step;
		return jd.ToJson ();
	}
}
public class EquipAddition
{
	public AdditionType type;
	public int value;
	public EquipAdditionInfo info;
}
/// <summary>
/// Equip save record; host and hostpos are copied and serialised along with id, lv and step.
/// </summary>
public class EquipSave
{
	public int id;
	public int lv;
	public int step;

	public int host;
	public int hostpos;

	EquipInfo equipInfo;

	public EquipSave(){}
	public EquipSave(EquipSave _equipsave){
		this.id = _equipsave.id;
		this.lv = _equipsave.lv;
		this.step = _equipsave.step;

		this.host = _equipsave.host;
		this.hostpos = _equipsave.hostpos;
	}

	/// <summary>
	/// Cached the same way as HeroSave.GetInfo, so a later change of id is not reflected.
	/// </summary>
	public EquipInfo GetInfo()
	{
		if (equipInfo == null) {
			equipInfo = GameManager.GetInstance ().localdata.GetEquipInfo (id);
		}
		return equipInfo;
	}
	/// <summary>
	/// Not cached: the addition is recomputed from the cached info and the current step on every
	/// call, so step changes take effect at once.
	/// </summary>
	public EquipAddition GetAddition()
	{
		return GameManager.GetInstance ().GetEquipAddition (GetInfo (), step);
	}
	//得到LitJson字符串
	public string GetJson()
	{
		JsonData jd = new JsonData ();
		jd ["ID"] = id;
		jd ["lv"] = lv;
		jd ["step"] = step;
		jd ["host"] = host;
		jd ["hostpos"] = hostpos;
		return jd.ToJson ();
	}
}

/// <summary>
/// Count of pieces for one equip id; unlike EquipSave, GetInfo looks the info up on every call.
/// </summary>
public class EquipPieceSave
{
	public int id = 0;
	public int count = 0;

	public EquipPieceSave ()
	{
	}

	public EquipInfo GetInfo()
	{
		return GameManager.GetInstance ().localdata.GetEquipInfo (id);
	}
	//得到LitJson字符串
	public string GetJson()
	{
		JsonData jd = new JsonData ();
		jd ["ID"] = id;
		jd ["count"] = count;
		return jd.ToJson ();
	}
}

/// <summary>
/// Nests chapter saves, which in turn nest level saves; none of these three classes has its own
/// GetJson.
/// </summary>
public class MapSceneSave
{
	public int id;
	public List<ChapterSave> chaptersavelist = new List<ChapterSave>();

	public MapSceneSave ()
	{
	}
	public MapSceneInfo GetInfo()
	{
		return GameManager.GetInstance ().localdata.GetMapSceneInfo (id);
	}
}
public class ChapterSave
{
	public int id;
	/// <summary>
	/// Stays null until a reward state is assigned, so readers must allow for a chapter without
	/// one.
	/// </summary>
	public ChapterRewardStat crewardstat = null;
	public List<LevelSave> levelsavelist = new List<LevelSave>();

	public ChapterSave ()
	{
	}
	public ChapterInfo GetInfo()
	{		
		return GameManager.GetInstance ().localdata.GetChapterInfo (id);
	}
}
public class LevelSave
{
	public int id;
	public int star;
	public int challengeTimes;


	public LevelSave ()
	{
	}
	public LevelInfo GetInfo()
	{
		return GameManager.GetInstance ().localdata.GetLevelInfo (id);
	}

	//得到LitJson字符串
	public string GetJson()
	{
		JsonData jd = new JsonData ();
		jd ["ID"] = id;
		jd ["star"] = star;
		jd ["challengeTimes"] = challengeTimes;
		return jd.ToJson ();
	}
}

/// <summary>
/// Training record; a null traintime is written as the string "0", so the JSON always carries a
/// TrainTime value.
/// </summary>
public class TrainSave
{
	public int id;
	public int heroid;
	public string traintime;
	public int targetlv;
	public int monsterid;

	public TrainSave()
	{
	}

	//得到LitJson字符串
	public string GetJson()
	{
		JsonData jd = new JsonData ();
		jd ["ID"] = id;
		jd ["HeroID"] = heroid;
		if (traintime == null) {
			jd ["TrainTime"] = "0";
		} else {
			jd ["TrainTime"] = traintime;
		}
		jd ["TargetLv"] = targetlv;
		jd ["monsterid"] = monsterid;
		return jd.ToJson ();
	}
}

/// <summary>
/// A struct, so assigning it copies all fields; hasSendMessage is kept in memory only and is not
/// written by GetJson.
/// </summary>
public struct paystrInfo
{
	public string orderid;
	public string propid;
	public int count;
	public bool hasSendMessage;
    public string GetJson()
    {
        JsonData jd = new JsonData();
        jd["OrderIDStr"] = orderid;
        jd["PropID"] = propid;
        jd["Count"] = count;
        return jd.ToJson();
    }
}

/// <summary>
/// Client for the cloud archive service. Every request method posts through testHttp and passes the
/// raw result text to resultAct; the literal "Error" marks a failed request and skips JSON parsing.
/// </summary>
public class ServerSaveData
{
	public GameArchiving gamearchiving = new GameArchiving();
	private float timeRecord;

	#region SINGLE TON PATTERN
	/// <summary>
	/// GetInstance creates this on first call and returns the same object afterwards; the public
	/// constructor still allows separate instances.
	/// </summary>
	private static ServerSaveData _instance;
	
	public ServerSaveData(){}
	public static ServerSaveData GetInstance(){
		
		if (_instance == null) {
			_instance = new ServerSaveData ();
		}
		return _instance;
	}
	#endregion

	/// <summary>
	/// Request URLs are this base plus an action name such as add, list, data, mark, refresh,
	/// delete, update or changeaccount; configUrl is used only by GetConfiguration.
	/// </summary>
	string baseUrl = "http://cloudsave.example/archiving/";
	string configUrl = "http://cloudsave.example/app/";
	/// <summary>
	/// Mixed into every token but never sent as a parameter itself.
	/// </summary>
	string key = "YOUR_CLOUDSAVE_KEY";
	string gameid = "YOUR_GAME_ID";

	public Configuration conf = new Configuration();
		 
	/// <summary>
	/// Creates a new cloud archive from the full current save; resultAct receives the raw result
	/// before the status check, and a non-zero status also shows the matching notice.
	/// </summary>
	public void AddSaveData(Action<string> resultAct)
	{
		string url = baseUrl + "add";
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic["gameid"] = gameid; 
		dic["account"] = GameManager.GetInstance ().savedata.account.saveaccount;
		dic["device"] = GameManager.deviceID;
		dic["name"] = GameManager.GetInstance ().savedata.account.nickname;
		dic["data"] = GameManager.GetInstance().savedata.GetAllSaveData();
		long time = ConvertToTimestamp ();
		dic["timestamp"] =  time.ToString();
		// The timestamp is sent alongside the token so the same account + key + time string can be
		// rebuilt and checked on the other side.
		dic["token"] = GetMyToken(dic["account"]+ key + time);

		string param = dicTostr (dic);
		HttpLoadingPanel.GetInstance().Show(true);
		testHttp.GetInstance().Post(url, param, (string result)=>{
			resultAct(result);
			if(!result.Equals("Error"))
			{
				JsonData res = JsonMapper.ToObject(result);
				if(!((int)res["status"]==0))
				{
					Debug.LogError("错误"+(int)res["status"]);
					NoticePanel.GetInstance().Refresh(GetNoticeByStatus((int)res["status"]));//公告界面：消息设置 (云存档冲突)
				}
			}
		});
	}
	/// <summary>
	/// Lists archives for the given account rather than the saved one, and sends no device id.
	/// </summary>
	public void LoadList(string account,Action<string> resultAct)
	{
		string url = baseUrl + "list";
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic["gameid"] = gameid; 
		dic["account"] = account; 
		long time = ConvertToTimestamp ();
		dic["timestamp"] =  time.ToString();
		dic["token"] = GetMyToken(dic["account"]+ key + time);
		
		string param = dicTostr (dic);
		HttpLoadingPanel.GetInstance().Show(true);
		testHttp.GetInstance().Post(url, param, (string result)=>{
			resultAct(result);
			if(!result.Equals("Error"))
			{
				JsonData res = JsonMapper.ToObject(result);
				if(!((int)res["status"]==0))
				{
					Debug.LogError("错误"+(int)res["status"]);
					NoticePanel.GetInstance().Refresh(GetNoticeByStatus((int)res["status"]));//公告界面：消息设置 (云存档冲突)
				}
				
			}
			
		});
	}

	#region loading
	/// <summary>
	/// Fetches one archive, addressed by the given GameArchiving's Account and ID instead of the
	/// current account fields.
	/// </summary>
	public void LoadSaveData(GameArchiving ga,Action<string> resultAct)
	{
		string url = baseUrl + "data";
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic["gameid"] = gameid;           // GAMEID
		dic["account"] = ga.Account;         //SAVEACCOUNT 云存档 & GameData:reset/checkout
		dic["device"] = GameManager.deviceID;        // DEVICEID
		dic["key"] = ga.ID.ToString();
		long time = ConvertToTimestamp ();
		dic["timestamp"] =  time.ToString();
		dic["token"] = GetMyToken(dic["account"]+ key + time);

		string param = dicTostr (dic);
		HttpLoadingPanel.GetInstance().Show(true);
		testHttp.GetInstance().Post(url, param, (string result)=>{
			resultAct(result);
			if(!result.Equals("Error"))
			{
				JsonData res = JsonMapper.ToObject(result);
				if(!((int)res["status"]==0))
				{
					Debug.LogError("错误"+(int)res["status"]);
					NoticePanel.GetInstance().Refresh(GetNoticeByStatus((int)res["status"]));//公告界面：消息设置 (云存档冲突)
				}
			}
		});
	}
	#endregion

	#region mark
	/// <summary>
	/// Sends a mark request for the archive identified by the current saveaccount and saveid.
	/// </summary>
	public void Mark(Action<string> resultAct)
	{
		string url = baseUrl + "mark";
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic ["gameid"] = gameid;
		dic ["account"] = GameManager.GetInstance ().savedata.account.saveaccount;
		dic ["device"] = GameManager.deviceID;
		dic ["key"] = GameManager.GetInstance ().savedata.account.saveid.ToString ();
		long time = ConvertToTimestamp ();
		dic ["timestamp"] = time.ToString ();
		dic ["token"] = GetMyToken (dic ["account"] + key + time);
		
		string param = dicTostr (dic);
		HttpLoadingPanel.GetInstance().Show(true);
		testHttp.GetInstance ().Post (url, param, (string result) => {
			resultAct (result);
			if (!result.Equals ("Error")) {
				JsonData res = JsonMapper.ToObject (result);
				if (!((int)res ["status"] == 0)) {
					Debug.LogError ("错误" + (int)res ["status"]);
					NoticePanel.GetInstance().Refresh(GetNoticeByStatus((int)res["status"]));//公告界面：消息设置 (云存档冲突)
				}
				
			}
		});
	}
	#endregion

	#region refresh
	/// <summary>
	/// On status 0, copies the returned archive metadata into gamearchiving; resultAct has already
	/// run by then, so it sees the old metadata.
	/// </summary>
	public void RefreshSaveData(Action<string> resultAct)
	{
		string url = baseUrl + "refresh";
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic["gameid"] = gameid; 
		dic["account"] = GameManager.GetInstance().savedata.account.saveaccount; 
		dic["device"] = GameManager.deviceID; 
		
		dic["key"] = GameManager.GetInstance().savedata.account.saveid.ToString(); 
		long time = ConvertToTimestamp ();
		dic["timestamp"] =  time.ToString();
		dic["token"] = GetMyToken(dic["account"]+ key + time);

		string param = dicTostr (dic);
		HttpLoadingPanel.GetInstance().Show(true);
		testHttp.GetInstance().Post(url, param, (string result)=>{
			resultAct(result);
			if(!result.Equals("Error"))
			{
				JsonData res = JsonMapper.ToObject(result);
				if((int)res["status"]==0)
				{
					gamearchiving.ToGameArchiving(res["data"]);
				}
				else
				{
					Debug.LogError("错误"+(int)res["status"]);
					NoticePanel.GetInstance().Refresh(GetNoticeByStatus((int)res["status"]));//公告界面：消息设置 (云存档冲突)
				}
				
			}
		});
	}
	#endregion

	#region delete
	/// <summary>
	/// Deletes the archive with the given id under the given account; a failure status is only
	/// logged, with no notice shown.
	/// </summary>
	public void RemoveSaveData(Action<string> resultAct,long saveid,string account)
	{
		string url = baseUrl + "delete";
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic["gameid"] = gameid; 
		dic["account"] = account; 
		dic["key"] = saveid.ToString(); 
		long time = ConvertToTimestamp ();
		dic["timestamp"] =  time.ToString();
		dic["token"] = GetMyToken(dic["account"]+ key + time);
		
		string param = dicTostr (dic);
		HttpLoadingPanel.GetInstance().Show(true);
		testHttp.GetInstance().Post(url, param, (string result)=>{
			Debug.Log("删除存档结果"+result);
			resultAct(result);
			if(!result.Equals("Error"))
			{
				JsonData res = JsonMapper.ToObject(result);
				if(!((int)res["status"]==0))
				{
					Debug.LogError("错误"+(int)res["status"]);
				}
				
			}
		});
	}
	#endregion

	#region update
	/// <summary>
	/// Reconciles ids before updating. If oldsaveid &gt; 0 and equals saveid, it adds a new
	/// archive, stores the new id and calls itself again; if they differ, it deletes the old
	/// archive, sets oldsaveid to 0 and calls itself again. Only with oldsaveid &lt;= 0 does it
	/// post the update. For example, with saveid 5 and oldsaveid 5, add returns id 9; if oldsaveid
	/// is still 5 on the next pass, archive 5 is deleted and the third pass updates key 9.
	/// </summary>
	public void UpdateSaveData(Action<string> resultAct)
	{
		if (GameManager.GetInstance().savedata.account.oldsaveid > 0) {
				if (GameManager.GetInstance().savedata.account.saveid == GameManager.GetInstance().savedata.account.oldsaveid) {
					AddSaveData((string result)=>{
						if(!result.Equals("Error"))
						{
							JsonData res = JsonMapper.ToObject(result);
							if((int)res["status"]==0)
							{
								Debug.Log("新建存档结果"+res["data"].ToJson());
							gamearchiving.ToGameArchiving(res["data"]);
							GameManager.GetInstance().savedata.SetSaveID ((int)GetInstance().gamearchiving.ID);
							UpdateSaveData(resultAct);
							}else{
								NoticePanel.GetInstance().Refresh("更新失败\n" + GetInstance().GetNoticeByStatus((int)res["status"]));
							}
						}else {
							GameManager.GetInstance ().NoticeNoInternet ();
						}
					});
				} else {
					// Any result other than "Error" clears oldsaveid, even one carrying a non-zero
					// status.
					RemoveSaveData ((string result) => {
						if(!result.Equals("Error"))
						{
							GameManager.GetInstance ().savedata.SetOldSaveID (0);
							UpdateSaveData (resultAct);
						}else {
							GameManager.GetInstance ().NoticeNoInternet ();
						}
					}, GameManager.GetInstance ().savedata.account.oldsaveid, GameManager.GetInstance ().savedata.account.saveaccount);
				}
			
		}
		else {
			// Unlike the other requests, this branch shows no loading panel and calls resultAct
			// only after the response has been parsed.
			GameManager.GetInstance ().savedata.RefreshAutoSaveTime ();
			string url = baseUrl + "update";
			Dictionary<string,string> dic = new Dictionary<string, string> ();
			dic["gameid"] = gameid;              // GAMEID
			dic["account"] = GameManager.GetInstance().savedata.account.saveaccount;            // SAVEACCOUNT 云存档 & GameData:reset/checkout
			dic["device"] = GameManager.deviceID;           // DEVICEID
			dic["key"] = GameManager.GetInstance().savedata.account.saveid.ToString();
			long time = ConvertToTimestamp ();
			dic["timestamp"] = time.ToString();
			dic["token"] = GetMyToken(dic["account"]+ key + time);
			dic["data"] = GameManager.GetInstance().savedata.GetAllSaveData();         
			string param = dicTostr(dic);
			testHttp.GetInstance().Post(url, param, (string result)=>{
				if(!result.Equals("Error"))
				{
					JsonData res = JsonMapper.ToObject(result);
					if((int)res["status"]==0)
					{
						// Notes the realtime clock at the last successful update before refreshing
						// the archive metadata.
						timeRecord = Time.realtimeSinceStartup;
						gamearchiving.ToGameArchiving(res["data"]);
					}
				}
				//回传
				resultAct(result);
			});
		}
	}
	#endregion

	#region change account
	/// <summary>
	/// Moves the current archive to newaccount; the token is still computed from the old account,
	/// which is the one sent as "account".
	/// </summary>
	public void ChangeAccount(Action<string> resultAct,string newaccount)
	{
		string url = baseUrl + "changeaccount";
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic["gameid"] = gameid;              // GAMEID
		dic["account"] = GameManager.GetInstance().savedata.account.saveaccount;           // SAVEACCOUNT 云存档 & GameData:reset/checkout
		dic["device"] = GameManager.deviceID;           // DEVICEID
		dic["key"] = GameManager.GetInstance().savedata.account.saveid.ToString();
		long time = ConvertToTimestamp ();
		dic["timestamp"] = time.ToString();
		dic["token"] = GetMyToken(dic["account"]+ key + time);
		dic["newaccount"] = newaccount;        
		string param = dicTostr(dic);
		HttpLoadingPanel.GetInstance().Show(true);
		testHttp.GetInstance().Post(url, param, (string result)=>{
			resultAct(result);
			if(!result.Equals("Error"))
			{
				JsonData res = JsonMapper.ToObject(result);
				if((int)res["status"]==0)
				{
					Debug.Log("切换账号结果"+res.ToJson());
				}
				else
				{
					Debug.LogError("错误"+(int)res["status"]);
				}
				
			}
		});
	}
	#endregion

	#region Configuration
	/// <summary>
	/// Reads the service limits into conf. Each value is parsed from its ToString form, so numbers
	/// and numeric strings are both accepted, and resultAct runs after conf is filled.
	/// </summary>
	public void GetConfiguration(string account, Action<string> resultAct)
	{
		string url = configUrl + "config";
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic["gameid"] = gameid; 
		dic["account"] = account; 
		long time = ConvertToTimestamp ();
		dic["timestamp"] =  time.ToString();
		dic["token"] = GetMyToken(dic["account"]+ key + time);
		
		string param = dicTostr (dic);
		HttpLoadingPanel.GetInstance().Show(true);
		testHttp.GetInstance().Post(url, param, (string result)=>{
			if(!result.Equals("Error"))
			{
				JsonData res = JsonMapper.ToObject(result);
				if((int)res["status"]==0)
				{
					conf.TokenTimeoutSeconds = int.Parse(res["data"]["TokenTimeoutSeconds"].ToString());
					conf.MaxArchivingLength = int.Parse(res["data"]["MaxArchivingLength"].ToString());
					conf.SameDeviceAccessTimesThreshold = int.Parse(res["data"]["SameDeviceAccessTimesThreshold"].ToString());
					conf.DifferentDeviceAccessTimesThreshold = int.Parse(res["data"]["DifferentDeviceAccessTimesThreshold"].ToString());
					conf.MaxGetRankCount = int.Parse(res["data"]["MaxGetRankCount"].ToString());
                } else {
					Debug.LogError ("错误" + (int)res ["status"]);
				}
				
			}
			resultAct(result);
		});
	}
	#endregion

	#region others
	/// <summary>
	/// Casts the status code to GameDataCloudRequestStatus and returns matching notice text; a code
	/// without a case gets the generic text with the number appended.
	/// </summary>
	public string GetNoticeByStatus(int status)
	{
		GameDataCloudRequestStatus v=(GameDataCloudRequestStatus)status;
		switch (v) {
		case GameDataCloudRequestStatus.AccessTimesLimit:
			return "找回次数已达上限";
		case GameDataCloudRequestStatus.DeviceError:
			return "存档已在其他设备绑定，此设备无法继续存档";
		case GameDataCloudRequestStatus.EmptyParam:
			return "参数不可为空";
		case GameDataCloudRequestStatus.InternalError:
			return "服务器异常";
		case GameDataCloudRequestStatus.InvalidAction:
			return "无效的行为";
		case GameDataCloudRequestStatus.InvalidToken:
			return "无效的token";
		case GameDataCloudRequestStatus.TokenExpired:
			return "token已过期";
		default:
			return "未知错误"+status;
		}
	}
		
	/// <summary>
	/// Builds a form body "k1=v1&amp;k2=v2"; only values are URL-encoded, so a value "a b" becomes
	/// "a+b". It needs at least one entry, because the last character is always removed to drop the
	/// trailing "&amp;".
	/// </summary>
	static string dicTostr(Dictionary<string,string> dic)
	{
		string para = string.Empty;
		foreach(KeyValuePair<string, string> d in dic)
		{
			para = para+d.Key+"="+WebUtility.UrlEncode(d.Value)+"&";
		}
		para=para.Remove(para.Length - 1);
		return para;
	}

	/// <summary>
	/// Sorts the characters of the input by code value before hashing, so the token depends only on
	/// which characters appear and how often; e.g. "ba1" is hashed as "1ab".
	/// </summary>
	static string GetMyToken(string str)
	{
		char[] charArray = str.ToCharArray();
		Array.Sort(charArray);
		string newStr = new string (charArray);
		byte[] dataToHash = System.Text.Encoding.UTF8.GetBytes(newStr);

		return Md5(dataToHash,0,dataToHash.Length);
	}

	/// <summary>
	/// Hashes the selected bytes with MD5 and writes each of the 16 hash bytes as two lowercase hex
	/// digits, giving 32 characters.
	/// </summary>
	static string Md5(byte[] data,int offset,int count)
	{
		byte[] hrest;
		using(MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
		{
			hrest = md5.ComputeHash(data, offset, count);
		}
		StringBuilder sb = new StringBuilder (32);
		foreach(var item in hrest)
		{
			sb.Append (item.ToString ("x2"));
		}
		return sb.ToString();
	}

	static long ConvertToTimestamp()
	{
		// Subtracts a fixed tick offset from the current UTC ticks and divides by 10,000,000 ticks
		// per second, giving whole seconds in the same scale that GameArchiving reads back from
		// 1970 UTC.
		return (TimeUtil.GetNowTime().ToUniversalTime().Ticks - 621355968000000000) / 10000000; 
	}
	#endregion
}

/// <summary>
/// Metadata of one cloud archive, overwritten field by field from a response's "data" object by
/// ToGameArchiving.
/// </summary>
public class GameArchiving
{
	public long ID;
	public long GameID;
	public string Account;
	public string Name;
	public string Device;
	public DateTime CreationTime;
	public DateTime LastWriteTime;
	public DateTime LastAccessTime;
	public int SameDeviceAccessTimes;
	public int DifferentDeviceAccessTimes;

	/// <summary>
	/// Reads the value as seconds after 1970-01-01 UTC and returns it in local time.
	/// </summary>
	DateTime ConvertFromTimestamp(long timestamp)
	{
		DateTime dt = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return dt.AddSeconds (timestamp).ToLocalTime();
	}

	/// <summary>
	/// Numeric fields go through ToString and Parse, so they are read the same whether the JSON
	/// holds numbers or numeric strings; every listed key is required.
	/// </summary>
	public void ToGameArchiving(JsonData json)
	{
		ID = long.Parse (json ["id"].ToString ());
		GameID = long.Parse (json ["gameid"].ToString ());
		Account = (string)json ["account"];
		Name = (string)json ["name"];
		Device = (string)json ["device"];
		CreationTime = ConvertFromTimestamp(long.Parse (json["creation_time"].ToString()));
		LastWriteTime = ConvertFromTimestamp(long.Parse (json["last_write_time"].ToString()));
		LastAccessTime = ConvertFromTimestamp(long.Parse ( json["last_access_time"].ToString()));
		SameDeviceAccessTimes = int.Parse (json ["same_device_access_times"].ToString ());
		DifferentDeviceAccessTimes = int.Parse (json ["diff_device_access_times"].ToString ());
	}
}

/// <summary>
/// Service limits; the internal setters let only code in this assembly, such as GetConfiguration,
/// change them.
/// </summary>
public class Configuration
{
	public int TokenTimeoutSeconds { get; internal set;}
	public int MaxArchivingLength { get; internal set;}
	public int SameDeviceAccessTimesThreshold { get; internal set;}
	public int DifferentDeviceAccessTimesThreshold { get; internal set;}
	public int MaxGetRankCount { get; internal set; }
}

#region attribute
/// <summary>
/// Combat stats for a hero or monster: base values come from an Init overload, ResetSkillPer turns
/// the learned passive skills into percentages, and the GetFinal methods apply those percentages.
/// </summary>
[Serializable]
public class Attribute
{
	public int hp;
	public int maxhp;
	public int sp;
	public int lv;
	public int step;
	public int att;
    public int def;
    public bool boss;
    public int fightpower;

    public List<SkillInfo> skilllist = new List<SkillInfo>();

    public int poisonPer;

    //SELFATTUp,SELFDEFUp,SELFSPEEDUp
    public int attPer;
    public int defPer;
    public int speedPer;
    public int critalPer = 0;
    public int critalDmgPer = 0;
    public int reduceDmgPer = 0;	//减少受到的伤害
    public int skillUpPer = 0;
	public int freeskillPer = 0;
	public int relivePer = 0;
	public int relivecount = 0;
    public int finalDmgPer = 0; //最终伤害提高百分比
    public int attAdd = 0;
    public int defAdd = 0;
    public bool startSp = false;

	//最终被动
	public int againPer = 0;

	//DPS
	public int dps;

    public Attribute()
    {
    }
    public float speed = 1;
    public float addspspeed = 1;
	/// <summary>
	/// Takes base stats from GetHeroAttribute by hero id, starts at full hp and zero sp; skills are
	/// added to skilllist without clearing it, so calling Init twice would add them twice.
	/// </summary>
	public void Init(HeroInfo info){
		Attribute a = GameManager.GetInstance().GetHeroAttribute(info.id);
		hp = maxhp = a.maxhp;
		att = a.att;
		def = a.def;
		speed = a.speed;

		step = a.step;
		lv = a.lv;
		sp = 0;
		LoadSkill(info.id,step,lv);
	}

	public void Init(HeroSave save){
		Attribute a = GameManager.GetInstance().GetHeroAttribute(save);
		hp = maxhp = a.maxhp;
		att = a.att;
		def = a.def;
		speed = a.speed;
		step = save.step;
		lv = save.lv;
		sp = 0;
		LoadSkill(save.id,step,lv);
	}

	/// <summary>
	/// Keeps a skill only when both step and lv reach its unlock values and it is not ATTACK. SPUp
	/// sets addspspeed to 1 + attackpercent/100, e.g. 20 gives 1.2; a second SPUp replaces that
	/// value rather than adding to it.
	/// </summary>
	void LoadSkill(int id,int step,int lv)
	{
		HeroInfo info = GameManager.GetInstance().localdata.GetHeroInfo(id);
		for(int i=0;i<info.skilllist.Count;i++)
		{
			SkillInfo si = GameManager.GetInstance().localdata.GetSkillInfo(info.skilllist[i]);
			if (step >= si.unlockstep && lv >= si.unlocklv && si.skilltype!=SkillType.ATTACK) {
				skilllist.Add(si);

				switch (si.skilltype) {
				case SkillType.SPUp:
					addspspeed = 1f * (1f + (si.attackpercent/100f));
					break;
				case SkillType.StartSP:
					startSp = true; 
					break;
				}


			}
		}
	}

	/// <summary>
	/// Monsters keep every non-ATTACK skill with no unlock check, and SPUp and StartSP are not
	/// applied here as they are for heroes.
	/// </summary>
	public void Init(MonsterInfo info,int l,int st){
		lv = l;
		step = st;
		Attribute a = GameManager.GetInstance().GetMonsterAttribute(info,lv,st);
		hp = maxhp = a.maxhp;
		att = a.att;
		def = a.def;
		speed = a.speed;
		sp = 0;

		for(int i=0;i<info.skilllist.Count;i++)
		{
			SkillInfo si = GameManager.GetInstance().localdata.GetSkillInfo(info.skilllist[i]);
			if (si.skilltype!=SkillType.ATTACK) {
				skilllist.Add(si);
			}
		}
	}

    /// <summary>
    /// Zeros the skill percentages, sums attackpercent per skill type, then adds the team-wide
    /// bonuses; two CritalUp skills of 10 and 5 give critalPer 15. No skill case adds to
    /// skillUpPer, so it ends equal to allskillup, and attAdd, defAdd and relivecount are not reset
    /// here.
    /// </summary>
    public void ResetSkillPer(int allattup,int alldefup,int allspeedup,int allskillup)
    {
        poisonPer = 0;
        attPer = defPer = speedPer = 0;
        critalPer = 0;
        critalDmgPer = 0;
        reduceDmgPer = 0;
        skillUpPer = 0;
		freeskillPer = 0;
		relivePer =  0;
		againPer = 0;
        finalDmgPer = 0;
        for (int i = 0; i < skilllist.Count; i++)
        {
            switch (skilllist[i].skilltype)
            {
                case SkillType.CritalUp:
                    critalPer += skilllist[i].attackpercent;
                    break;
                case SkillType.CritalDmgUp:
                    critalDmgPer += skilllist[i].attackpercent;
                    break;
                case SkillType.ReduceDmgUp:
                    reduceDmgPer += skilllist[i].attackpercent;
                    break;
				case SkillType.FreeSkillUp:
					freeskillPer += skilllist[i].attackpercent;
					break;
				case SkillType.ReliveUp:
					relivePer += skilllist[i].attackpercent;
					break;
                case SkillType.PoisonUp:
                    poisonPer += skilllist[i].attackpercent;
                    break;
			case SkillType.AGAIN:
				againPer += skilllist[i].attackpercent;
				break;
			case SkillType.FINALDmgUp:
                    finalDmgPer += skilllist[i].attackpercent;
                        break;
                    case SkillType.SELFATTUp:
                        attPer += skilllist[i].attackpercent;
                        break;
                    case SkillType.SELFDEFUp:
                        defPer += skilllist[i].attackpercent;
                        break;
                    case SkillType.SELFSPEEDUp:
                        speedPer += skilllist[i].attackpercent;
                        break;
            }
        }
        attPer += allattup;
        defPer += alldefup;
        speedPer += allspeedup;
        skillUpPer += allskillup;
    }

    public float GetHpPercent()
    {
        // The cast makes this a float division, so a maxhp of zero gives infinity or NaN instead
        // of throwing.
        return (float)hp / maxhp;
    }
    public float GetFinalAtt()
    {
        // The percentage applies only to base att, not to attAdd; att 100, attAdd 20 and attPer 15
        // give 100 + 20 + 15 = 135.
        return (att +attAdd + (att * attPer / 100f));
    }
    public float GetFinalDef()
    {
        return (def +defAdd + (def * defPer / 100f));
    }
    public float GetFinalSpeed()
    {

        // Base speed scaled by speedPer; speed 1.5 with speedPer 20 gives 1.8.
        return (speed + (speed * speedPer / 100f));
    }
}
#endregion
