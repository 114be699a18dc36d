/*
 * Collects messages from two static event hooks into queues and shows them in two FairyGUI lists,
 * taking at most one item per queue on each frame. Plain text messages are appended with a
 * timestamp. Entity data is keyed by Id, so a repeated Id rewrites its existing row instead of
 * adding a new one. Show builds and initializes the panel on first use, and hiding it unloads the
 * package and disposes the panel.
 */
using System.Collections;
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;
using CyvaTec.Games.Entity;
using System.Collections.Generic;

public class LogPanel : GPanelBase {

    GList loglist;
    GList loglist2;

    private static LogPanel _instance;
    static EventCallback0 md;

    /// <summary>
    /// These queues let the event handlers return at once, and Update turns the queued items into
    /// UI rows later.
    /// </summary>
    private Queue<string> msgQue = new Queue<string>();
    private Queue<GameEntityData> msgQue2 = new Queue<GameEntityData>();

    /// <summary>
    /// Maps each entity Id to its row in loglist2. Dispose clears the map.
    /// </summary>
    Dictionary<long, GComponent> attributeDic = new Dictionary<long, GComponent>();

    public static LogPanel GetInstance() {
        if (_instance == null) {
            _instance = new LogPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c) {
        base.Init(c);

        var btn = c.GetChild("CloseBtn");
        btn.onClick.Add(this.Close);

        loglist = c.GetChild("list").asList;
        loglist2 = c.GetChild("list2").asList;

        c.GetChild("clear").onClick.Add(delegate {
            loglist.RemoveChildren(0, loglist.GetChildren().Length - 1, true);
        });

        gcom.GetChild("logout").onClick.Add(delegate {
            NetManager.Disconnect();
        });


        // Assigning null first drops any handler left by an earlier Init, so only this panel's
        // queue receives messages.
        DebuggerTest.eventhandler = null;
        DebuggerTest.eventhandler+= delegate(string msg) {
            this.msgQue.Enqueue(msg);
        };


        ClientCommand.eventhandler = null;
        ClientCommand.eventhandler += delegate (GameEntityData data) {
            this.msgQue2.Enqueue(data);
        };


        // Update is reached through this component's OnUpdate callback. Nothing else here calls
        // it, so without this line the queues would fill but nothing would appear.
        var mono = this.transform.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate = this.Update;

    }

    void AddLog2(string str) {
      
    }

    public override void Dispose() {
        base.Dispose();
        DebuggerTest.eventhandler = null;
        attributeDic.Clear();
    }

    void Update() {
        // Only one item is taken per call, so a burst of five messages needs five calls before all
        // of them are shown.
        if (msgQue.Count > 0) {
            var item = msgQue.Dequeue();
            var go = UIPackage.CreateObject("test", "log");
            var cs = go.asCom;
            cs.text = "[color=#F75659]---[/color]" + item + "\n[color=#666666]" + TimeUtil.GetNowTime().ToString("hh:mm:ss(fff)") + "[/color]";
            loglist.AddChild(go);
            // Scrolls to the last row so the newest entry stays visible.
            loglist.ScrollToView(loglist.GetChildren().Length - 1);
        }
        if (msgQue2.Count > 0) {
            var item = msgQue2.Dequeue();
            // Two items with Id 7: the first one creates a row and caches it, and the second only
            // resets that row's text to "Name:Content".
            if (attributeDic.ContainsKey(item.Id)) {
                attributeDic[item.Id].text = string.Format("{0}:{1}", item.Name, item.Content);
            } else {
                var go = UIPackage.CreateObject("test", "log");
                var cs = go.asCom;
                cs.text = string.Format("{0}:{1}", item.Name, item.Content);
                loglist2.AddChild(go);
                loglist2.ScrollToView(loglist2.GetChildren().Length - 1);
                attributeDic.Add(item.Id, cs);
            }

        }
    }

    public override void Show(bool b) {
        // Builds the panel only when no component or transform exists yet.
        if (gcom == null || transform == null) {
            UIPackage.AddPackage("ui/test");
            var c = UIPackage.CreateObject("test", "LogPanel").asCom;
            GRoot.inst.AddChild(c);
            this.Init(c);

            gcom.fairyBatching = true;
            gcom.sortingOrder = 4900;
        }

        base.Show(b);

        if (b) {

        } else {
            // Hiding unloads the ui/test package and disposes the panel, which also clears the
            // DebuggerTest handler and the Id cache.
            UIPackage.RemovePackage("ui/test");
            this.Dispose();
        }
    }
}
