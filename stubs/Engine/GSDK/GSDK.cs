// Stand-in for the platform's sign-in and billing SDK, GSDKUnityLib (the SDK and its services are not on these
// machines). Sign-in (phone, WeChat, password restore) answers success with the account the settings give.
// Billing answers unpaid: a payment never succeeds and an order check never reports Success. Only a test may
// set a paid answer: the TestPayAnswer field is internal, visible to the test assembly Game.Tests alone
// (InternalsVisibleTo below); the game and the player cannot set it.
// Answers come on a later frame (EngineLoop.OnFrame), and a pending answer counts as busy.
// Settings (environment variables):
//   GSDK_ACCOUNT   account UID / WeChat account id the sign-in answers (default "player1")
//   GSDK_AGE       the age in the account's ExtraJson {"Age": n} (default 18)
//   GSDK_CHANNEL   GSDKChannelName (default "miTV", a store channel with the shop's standard layout)
//   GSDK_INTERNAL  "1" or "true": IsInternalNetworkPlatform() answers true (default false)
//   GSDK_VERSION   PackageVersionName (default "1.0.0")
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using GSDKUnityLib.Account;
using GSDKUnityLib.Account.Login;
using GSDKUnityLib.Account.RestorePass;
using GSDKUnityLib.Account.WXLogin;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;
using UnityEngine;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace GSDKUnityLib
{
    public class GSDK
    {
        static GSDK instance;
        public static GSDK Instance { get { return instance ?? (instance = new GSDK()); } }

        static readonly List<Action> pending = new List<Action>();
        static bool hooked;

        // Set by tests only: the answer billing gives (Success makes payments and order checks succeed).
        internal EPayResultStatus TestPayAnswer = EPayResultStatus.NotPaid;

        public string GSDKChannelName = Setting("GSDK_CHANNEL", "miTV");
        public string PackageVersionName = Setting("GSDK_VERSION", "1.0.0");
        bool inited;
        string wxLoginUUID;
        int orders;

        static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        static void Later(Action answer)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnFrame += Answer;
                EngineLoop.BusySources.Add(() => pending.Count > 0);
            }
            pending.Add(answer);
        }

        static void Answer()
        {
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action a in due)
            {
                try { a(); } catch (Exception e) { EngineLoop.Report(e); }
            }
        }

        static JSONNode Extra() { return JSONNode.Parse("{\"Age\":" + int.Parse(Setting("GSDK_AGE", "18")) + "}"); }

        public void Initialize(Action onInitialized)
        {
            inited = true;
            if (onInitialized != null) Later(onInitialized);
        }

        public bool IsInternalNetworkPlatform()
        {
            string v = Setting("GSDK_INTERNAL", "false");
            return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public void StartLoginAsnyc(Action<LoginResultInfo> callback)
        {
            var r = new LoginResultInfo { Status = ELoginResultStatus.Success, AccountInfo = new AccountInfo { UID = Setting("GSDK_ACCOUNT", "player1"), ExtraJson = Extra() } };
            Later(() => callback(r));
        }

        public void StartRestorePassAsync(Action<RestorePassResultInfo> callback)
        {
            var r = new RestorePassResultInfo { Status = ERestorePassResultStatus.Success };
            Later(() => callback(r));
        }

        // A new WeChat sign-in session (the QR code the next StartWXLoginWithGUI shows).
        public void ChangeWXLoginUUID() { wxLoginUUID = Guid.NewGuid().ToString("N"); }

        public void StartWXLoginWithGUI(Action<WXLoginResultInfo> callback)
        {
            if (wxLoginUUID == null) ChangeWXLoginUUID();
            var r = new WXLoginResultInfo { Status = EWXLoginResultStatus.Success, wxAccountInfo = new WXAccountInfo { AccountID = Setting("GSDK_ACCOUNT", "player1"), ExtraJson = Extra() } };
            Later(() => callback(r));
        }

        // Billing: unpaid, unless a test set a paid answer (then the payment gets a new order id).
        public void StartPayAsync(PayInfo info, Action<PayResultInfo> callback)
        {
            var r = new PayResultInfo { PayInfo = info, Status = inited ? TestPayAnswer : EPayResultStatus.NotPaid, Order = string.Empty };
            if (r.Status == EPayResultStatus.Success) r.Order = "order" + (++orders);
            Later(() => callback(r));
        }

        public void StartCheckOrderAsync(string order, Action<CheckOrderResultInfo> callback)
        {
            var r = new CheckOrderResultInfo { Order = order, Status = TestPayAnswer == EPayResultStatus.Success ? ECheckOrderResultStatus.Success : ECheckOrderResultStatus.NotPaid };
            Later(() => callback(r));
        }

        // This platform has no exit dialog of its own.
        public bool hasPlatformExitGame() { return false; }

        public void platformExitGame(Action<bool> callback) { Later(() => callback(true)); }

        // Tells the SDK the app is closing: sign-in and billing sessions end.
        public void OnAppExiting() { inited = false; wxLoginUUID = null; }
    }

    // The SDK's JSON value (account extras such as {"Age": 18}).
    public class JSONNode
    {
        readonly JsonElement element;
        JSONNode(JsonElement e) { element = e; }
        public static JSONNode Parse(string json) { return new JSONNode(JsonDocument.Parse(json).RootElement.Clone()); }

        public JSONNode this[string key]
        {
            get { return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement v) ? new JSONNode(v) : new JSONNode(default(JsonElement)); }
        }

        public string Value
        {
            get { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.ValueKind == JsonValueKind.Undefined ? string.Empty : element.GetRawText(); }
        }

        public int AsInt { get { int.TryParse(Value, out int v); return v; } }
        public override string ToString() { return Value; }
    }
}

namespace GSDKUnityLib.Account
{
    public class AccountInfo
    {
        public string UID;
        public JSONNode ExtraJson;
    }
}

namespace GSDKUnityLib.Account.Login
{
    public enum ELoginResultStatus { Success = 0, ELOGIN_RESULT_SUCC_GAME = 0 }

    public class LoginResultInfo
    {
        public ELoginResultStatus Status;
        public AccountInfo AccountInfo;
    }
}

namespace GSDKUnityLib.Account.WXLogin
{
    public enum EWXLoginResultStatus { Success = 0, SUCCESS = 0, EWX_SUCCESS = 0, CANCEL = 1 }

    public class WXAccountInfo
    {
        public string AccountID;
        public JSONNode ExtraJson;
    }

    public class WXLoginResultInfo
    {
        public EWXLoginResultStatus Status;
        public WXAccountInfo wxAccountInfo;
    }
}

namespace GSDKUnityLib.Account.RestorePass
{
    public enum ERestorePassResultStatus { Success }

    public class RestorePassResultInfo
    {
        public ERestorePassResultStatus Status;
    }
}

namespace GSDKUnityLib.Pay
{
    public enum EPayResultStatus { Success, NotPaid }

    public class PayInfo
    {
        public string PropID;
        public string PropName;
        public int Price;
    }

    public class PayResultInfo
    {
        public EPayResultStatus Status;
        public string Order;
        public PayInfo PayInfo;
    }
}

namespace GSDKUnityLib.Pay.CheckOrder
{
    public enum ECheckOrderResultStatus { Success, NotPaid }

    public class CheckOrderResultInfo
    {
        public ECheckOrderResultStatus Status;
        public string Order;
    }
}
