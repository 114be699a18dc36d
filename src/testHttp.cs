/*
 * Sends HTTP GET and form POST requests asynchronously and hands each response string to its
 * callback on Unity's fixed-update loop, with account lookup, account creation, notice and
 * server-config calls built on top. Network callbacks run on worker threads, store the body (or
 * the literal "Error") in a queue entry and enqueue it under a lock. Init attaches a MonoComponent
 * to the "Main Camera" object, whose FixedUpdate drains that queue on the main thread, so the
 * queue is only emptied once Init has run. Signed account calls send an MD5 token built from the
 * request parameters, a seconds timestamp and the key. toGetAccountID chains a lookup and, if
 * nothing is found, a create call, and stores the resulting ID in the save data.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Net;
using LitJson;
using System.Net.Sockets;
using GSDKUnityLib;

public class testHttp
{
    /// <summary>
    /// Created lazily by GetInstance. The public constructor still allows separate instances, each
    /// with its own queue and component.
    /// </summary>
    private static testHttp _instance;
    /// <summary>
    /// Null until Init runs. Its fixed-update hook is what delivers queued responses.
    /// </summary>
    private MonoComponent mono;
    /// <summary>
    /// Completed requests waiting for delivery. Worker threads add to it and the main thread
    /// removes from it, so each Enqueue and Dequeue is wrapped in a lock.
    /// </summary>
    private Queue<HttpGetStringQueueInfo> httpgetstringqueue = new Queue<HttpGetStringQueueInfo>();
    /// <summary>
    /// Endpoint paths are appended with no leading slash, so this value must end in "/".
    /// </summary>
    private string baseurl = "http://gateway.example/";
    public testHttp()
    {

    }
    /// <summary>
    /// Appended last to the MD5 input in getsave and CreateNewCharacter.
    /// </summary>
    private string key = "YOUR_SIGN_KEY";

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // The guard makes repeated Init calls add only one component.
        if (mono == null)
        {
            // GameObject.Find returns null when no active object has this name, and AddComponent
            // would then throw.
            mono = GameObject.Find("Main Camera").AddComponent<MonoComponent>();
            mono.OnFixedUpdate = this.FixedUpdate;
        }
    }

    public static testHttp GetInstance()
    {
        if (_instance == null)
        {
            _instance = new testHttp();
        }
        return _instance;
    }

    public void Get(string url, Action<string> action)
    {
        // Nothing is sent until BeginGetResponse. The request travels in the state object so the
        // callback can call EndGetResponse on it.
        WebRequest request = WebRequest.Create(url);
        //设置超时时间
        request.Timeout = 5000;
        request.Method = "GET";
        // The callback runs on a worker thread, so action is not called there; it is queued for
        // FixedUpdate instead.
        request.BeginGetResponse(GetResponseCallback, new HttpGetStringQueueInfo(request, action));
    }


    public bool Post(string url, string param, Action<string> action)
    {
        // ContentLength must be the UTF-8 byte count, not the character count. For example, "a=é"
        // is 3 characters but 4 bytes.
        byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(param);
        WebRequest request = WebRequest.Create(url);
        request.ContentType = "application/x-www-form-urlencoded";
        request.ContentLength = requestBytes.Length;
        request.Timeout = 5000;
        request.Method = "POST";
        // The body is written synchronously on the caller's thread. A failure here still reaches
        // action as "Error" through the queue, and the method returns false.
        try
        {
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(requestBytes, 0, requestBytes.Length);
                requestStream.Close();
            }
        }
        catch (Exception e)
        {
            HttpGetStringQueueInfo _info = new HttpGetStringQueueInfo();
            _info.html = "Error";
            _info.action = action;
            lock (httpgetstringqueue)
            {
                httpgetstringqueue.Enqueue(_info);
            }
            Debug.Log("PostToHttp try fail:" + e);
            return false;
        }
        // The response is read asynchronously, the same way as in Get.
        request.BeginGetResponse(GetResponseCallback, new HttpGetStringQueueInfo(request, action));
        return true;
    }

    /// <summary>
    /// Runs on the main thread and drains every queued entry in one step, so callbacks may touch
    /// Unity objects.
    /// </summary>
    private void FixedUpdate()
    {
        // Count is read without the lock. Only this method dequeues, so a positive count cannot
        // drop to zero before the Dequeue.
        while (httpgetstringqueue.Count > 0)
        {
            HttpGetStringQueueInfo _queueinfo;
            lock (httpgetstringqueue)
            {
                _queueinfo = httpgetstringqueue.Dequeue();
            }
            // The loading panel is hidden when the entry just taken was the last one, before its
            // callback runs.
            if (httpgetstringqueue.Count == 0 && HttpLoadingPanel.GetInstance().transform != null)
            {
                HttpLoadingPanel.GetInstance().Show(false);
            }
            // The callback runs outside the lock. A request it starts can therefore enqueue its
            // own result without blocking.
            _queueinfo.action(_queueinfo.html);
        }

    }

    /// <summary>
    /// Runs on a worker thread when the response arrives, so it only stores the body and enqueues
    /// it.
    /// </summary>
    private void GetResponseCallback(IAsyncResult asyncResult)
    {
        HttpGetStringQueueInfo _queueinfo = (HttpGetStringQueueInfo)asyncResult.AsyncState;
        try
        {
            WebRequest request = _queueinfo.request;
            // EndGetResponse throws for an HTTP error status as well as for network failures, so
            // both cases take the "Error" path.
            WebResponse response = request.EndGetResponse(asyncResult);
            Stream responseStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(responseStream, Encoding.UTF8);
            string result = reader.ReadToEnd();
            responseStream.Close();
            _queueinfo.html = result;
            lock (httpgetstringqueue)
            {
                httpgetstringqueue.Enqueue(_queueinfo);
            }
        }
        catch (Exception e)
        {
            // "Error" is the failure marker that every caller compares against.
            _queueinfo.html = "Error";
            lock (httpgetstringqueue)
            {
                httpgetstringqueue.Enqueue(_queueinfo);
            }
            Debug.LogError("GetResponseCallback " + e.Message);
        }
    }

    /// <summary>
    /// 获取系统当前时间的10位时间戳
    /// </summary>
    /// <param name="time"> 系统时间DateTime</param>
    /// <returns>返回获取系统当前时间的10位时间戳</returns>
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        // ToLocalTime treats the unspecified-kind epoch as UTC. The result is the epoch in local
        // time, so subtracting it from a local time gives Unix seconds. In UTC+8 the start is
        // 08:00, and local 08:00:10 on that day yields 10.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }

    /// <summary>
    //将Unix时间戳转换为DateTime类型时间
    /// </summary>
    /// <param name="LongTime"></param>
    /// <returns></returns>

    public static System.DateTime ConvertUnixToDateTime(long LongTime)
    {
        // There are 10,000,000 ticks per second.
        long lTime = LongTime * 10000000;
        // The base is fixed at 08:00, so the result is UTC+8 wall time whatever the device's zone.
        // For example, 0 gives 1970-01-01 08:00 and 86400 gives 1970-01-02 08:00.
        System.DateTime d = new System.DateTime(1970, 1, 1, 8, 0, 0);
        long t = d.Ticks;
        long a = t + lTime;
        System.DateTime NewTime = new System.DateTime(a);
        return NewTime;
    }


    //<summary>
    //MD5加密
    //</summary>
    //<param name="input"></param>
    //<returns></returns>
    public static string GetMD5HashFromFile(string input)
    {
        // Hashes the UTF-8 bytes of the string itself, not a file. The result is always 32
        // lowercase hex characters.
        MD5 md5 = MD5.Create();
        byte[] bytValue, bytHash;
        bytValue = Encoding.UTF8.GetBytes(input);
        bytHash = md5.ComputeHash(bytValue);
        StringBuilder sTemp = new StringBuilder();
        for (int i = 0; i < bytHash.Length; i++)
        {
            sTemp.Append(bytHash[i].ToString("X2"));
        }

        return sTemp.ToString().ToLower();
    }

    /// <summary>
    /// 获得存储在服务器的账号id
    /// </summary>
    public void toGetAccountID(Action<string> getback)
    {

        // Any stored ID other than null, empty or "0" is returned at once, with no network call.
        if (GameManager.GetInstance().savedata.account.AccountID != null && GameManager.GetInstance().savedata.account.AccountID != string.Empty && GameManager.GetInstance().savedata.account.AccountID != "0")
        {
            getback(GameManager.GetInstance().savedata.account.AccountID);
            return;
        }
        // Returns "0", the same value the check above treats as missing, so a later call tries
        // again.
        if (Application.platform != RuntimePlatform.Android || GSDKpay.IsInternalNetwork)
        {
            getback("0");
            return;
        }

        // A fresh GUID becomes the account name only when no cdk_uid is stored. It is saved
        // immediately so later attempts reuse the same name.
        string tempcdkUID = Guid.NewGuid().ToString() + string.Empty;

        if (GameManager.GetInstance().savedata.account.cdk_uid != null && GameManager.GetInstance().savedata.account.cdk_uid != string.Empty && GameManager.GetInstance().savedata.account.cdk_uid != "0")
        {
            tempcdkUID = GameManager.GetInstance().savedata.account.cdk_uid;
        }
        else
        {
            GameManager.GetInstance().savedata.SetCdkUid(tempcdkUID);
        }
        // Catches only synchronous exceptions. The lambdas run later in FixedUpdate, outside this
        // try.
        try
        {

            // An AccountID of "-1" means the lookup found nothing, which leads to a create call.
            // getback is called only when an ID was obtained; failed statuses leave it uncalled.
            testHttp.GetInstance().getsave(tempcdkUID, (JsonData doc) =>
            {
                if (((int)doc["staut"] == 1))
                {
                    if (((string)doc["AccountID"] == "-1"))
                    {
                        testHttp.GetInstance().CreateNewCharacter(tempcdkUID, (JsonData doc1) =>
                        {
                            if ((int)doc1["staut"] == 1)
                            {
                                string accountid = (string)doc1["AccountID"];
                                if (accountid != "-1")
                                {
                                    GameManager.GetInstance().savedata.SetAccountID(accountid);
                                    getback(GameManager.GetInstance().savedata.account.AccountID);
                                }
                            }

                        });

                    }
                    else
                    {
                        string AccountID = (string)doc["AccountID"];
                        GameManager.GetInstance().savedata.SetAccountID(AccountID);
                        getback(GameManager.GetInstance().savedata.account.AccountID);
                    }
                }
            });

        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// On the internal network it returns without ever calling backAction.
    /// </summary>
    public void getsave(string accountName, Action<JsonData> backAction)
    {
        if (GSDKpay.IsInternalNetwork)
        {
            return;
        }
        // This default of status -1 and AccountID "-1" is what every failure path passes back.
        // Success paths overwrite its fields.
        JsonData returndate = new JsonData();
        returndate["staut"] = -1;
        returndate["AccountID"] = "-1";


        try
        {

            // Init makes sure the queue is drained so the callback below is delivered.
            GetInstance().Init();
            int timestamp = ConvertDateTimeInt(TimeUtil.GetNowTime());
            string tempkey = key;
            string tempaccountdata = JsonMapper.ToJson(new Dictionary<string, string>() { { "AccountName", accountName } });
            // For the name "abc", the hash input is "account{"AccountName":"abc"}" followed by the
            // timestamp and the key.
            string preToken = "account" + tempaccountdata + timestamp + tempkey;
            string token = GetMD5HashFromFile(preToken);

            string url = baseurl + "api/getdata1?TableName=account" + "&Where=" + tempaccountdata + "&time=" + timestamp + "&token=" + token;
            Debug.Log(" getsave url:" + url);
            GetInstance().Get(url, (string doc) =>
            {
                Debug.Log(" getsave doc:" + doc);
                if (doc.Equals("Error"))
                {
                    backAction(returndate);
                    return;
                }
                JsonData jsondate = JsonMapper.ToObject(doc);
                // The server's "status" is exposed to callers under the key "staut".
                int staut = (int)jsondate["status"];
                if (staut == 1)//"status":1
                {
                    returndate["staut"] = 1;
                    JsonData databody = jsondate["data"];
                    // Only the first matching row's AccountID is used.
                    if (databody.Count > 0)
                    {
                        string accountid = databody[0]["AccountID"].ToString();
                        returndate["AccountID"] = accountid;
                        Debug.Log("该账户已存在:" + accountid);
                        backAction(returndate);

                    }
                    else
                    {
                        Debug.Log("没有账号");
                        backAction(returndate);
                    }
                }
                else
                {
                    Debug.Log("获取帐号失败");
                    backAction(returndate);
                }

            });

        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            backAction(returndate);
        }


    }


    public void GetNotice(System.Action<JsonData> backAction)
    {
        // backAction is called only when the body is not "Error" and status is true. Otherwise
        // nothing is called.
        string url = baseurl + "api/getannouncechannel?channel=" + GSDK.Instance.GSDKChannelName;
        GetInstance().Get(url, (string doc) =>
        {
            if (!doc.Equals("Error"))
            {
                JsonData jsondate = JsonMapper.ToObject(doc);
                // This endpoint's status is read as a bool, while the account endpoints read an
                // int.
                bool staut = (bool)jsondate["status"];
                if (staut)
                {
                    backAction(jsondate);
                }
            }

        });
    }



    public void GetServerConfig(System.Action<string> backAction)
    {
        // The raw body, including "Error", is passed on unparsed.
        string url = baseurl + "api/getgameinfo?version=1.0.0&platform=" + GSDK.Instance.GSDKChannelName;
        GetInstance().Get(url, (string doc) =>
        {
            backAction(doc);

        });
    }
    /// <summary>
    /// 创建新账户
    /// </summary>
    /// <param name="accoutName"></param>
    public void CreateNewCharacter(string accoutName, Action<JsonData> backAction)
    {
        // As in getsave, backAction is not called on the internal network.
        if (GSDKpay.IsInternalNetwork)
        {
            return;
        }
        JsonData returndate = new JsonData();
        returndate["staut"] = -1;
        returndate["AccountID"] = "-1";



        try
        {
            string timestamp = ConvertDateTimeInt(TimeUtil.GetNowTime()).ToString();
            string tempkey = key;
            // The token is MD5 of name, timestamp and key, with no table prefix, unlike getsave.
            string token = GetMD5HashFromFile(accoutName + timestamp + tempkey);
            string url = baseurl + "account/createrole?AccountName=" + accoutName + "&time=" + timestamp + "&token=" + token;

            Debug.Log("提交创建新角色" + url);
            Get(url, (string doc) =>
            {
                Debug.Log("CreateNewCharacter doc:" + doc);
                if (doc.Equals("Error"))
                {
                    backAction(returndate);
                    return;
                }
                JsonData jsondate = JsonMapper.ToObject(doc);
                int staut = (int)jsondate["status"];
                // The server status is copied for every outcome, so callers can tell -2 (account
                // exists) from other failures.
                returndate["staut"] = staut;
                if (staut == 1)//"status":1
                {
                    // Here the ID sits under data.accountID with a lowercase first letter, unlike
                    // the AccountID field in getsave.
                    string tempaccountID = jsondate["data"]["accountID"].ToString();
                    returndate["AccountID"] = tempaccountID;
                    backAction(returndate);
                }
                else if (staut == -2)
                {
                    Debug.Log("账户已存在");
                    backAction(returndate);
                }
                else
                {

                    backAction(returndate);
                }

            });

        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            backAction(returndate);
        }

    }


}
