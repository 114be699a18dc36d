using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
[Collection("engine")]
public class B2Probe
{
    readonly ITestOutputHelper o;
    public B2Probe(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void MakeSave() { Make("/tmp/b2-save0", new[]{1,4,6,8}, 60, 0, 0); Make("/tmp/b2-save1", new[]{1}, 1, 3, 1); }
    void Make(string dir, int[] ids, int lv, int cleared, int g4)
    {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GSDK_INTERNAL", "1");
        EngineLoop.Reset();
        foreach (Type t in typeof(GPanelBase).Assembly.GetTypes())
        {
            FieldInfo f = t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            if (f != null && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.ContainsGenericParameters) f.SetValue(null, null);
        }
        EngineLoop.ProjectRoot = "/work/main";
        EngineLoop.PersistentDataPath = dir;
        Player.Start(false);
        EngineLoop.RunUntilIdle();
        GameManager gm = GameManager.GetInstance();
        for (int i = 0; i < gm.savedata.account.guide.Count; i++) gm.savedata.account.guide[i] = 9;
        EngineLoop.PressKey(KeyCode.Return);
        EngineLoop.RunUntilIdle();
        var s = gm.savedata;
        for (int i = 0; i < 9; i++) s.account.teamlist[i] = 0;
                for (int i = 0; i < ids.Length; i++) { s.GetHeroByID(ids[i], 1); s.UpToLvHeroSave(ids[i], lv); s.account.teamlist[i] = ids[i]; }
        s.account.guide[4] = g4; for (int l = 1; l <= cleared; l++) s.UpdateLevelSave(l, 1);
        s.SetGuide(9, 9, 9, 9);
        PlayerPrefs.Save();
        o.WriteLine(string.Join("\n", EngineLoop.Errors));
    }
}
public class B2Probe2
{
    readonly ITestOutputHelper o;
    public B2Probe2(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Replay()
    {
        string dir = Path.Combine(Path.GetTempPath(), "b2-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.Copy(Environment.GetEnvironmentVariable("B2SAVE") + "/playerprefs.txt", dir + "/playerprefs.txt");
        Environment.SetEnvironmentVariable("GSDK_INTERNAL", "1");
        EngineLoop.Reset();
        foreach (Type t in typeof(GPanelBase).Assembly.GetTypes())
        {
            FieldInfo f = t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            if (f != null && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.ContainsGenericParameters) f.SetValue(null, null);
        }
        EngineLoop.ProjectRoot = "/work/main";
        EngineLoop.PersistentDataPath = dir;
        Player.Start(false);
        EngineLoop.RunUntilIdle();
        foreach (string line in File.ReadAllText(Environment.GetEnvironmentVariable("B2KEYS")).Replace("\\n", "\n").Split('\n'))
        {
            string[] w = line.Trim().Split(' ');
            if (w[0] == "") continue;
            if (w[0] == "wait") EngineLoop.RunFor(float.Parse(w[1]));
            else { EngineLoop.PressKey(Enum.Parse<KeyCode>(w[0])); EngineLoop.RunUntilIdle(); }
        }
        for (int t = 0; t < 20; t++)
        {
            EngineLoop.RunFor(5);
            BattleManager bm = BattleManager.GetInstance();
            string st = $"t={t*5} prog={bm.battleprogress} over={bm.battleover} round={bm.round} sr={bm.smallround} cur={bm.currentrole?.name}";
            foreach (Role r in System.Linq.Enumerable.Concat(System.Linq.Enumerable.Cast<Role>(bm.herolist), bm.monsterlist))
                st += $"\n {r.name} si={r.standindex} hp={r.attribute?.hp} arrived={r.ismovetoTarget} over={r.actionOver} anim={(r.skeleton == null ? "" : r.skeleton.AnimationName)} pos={(r ? r.transform.position.ToString() : "destroyed")}";
            o.WriteLine(st);
            if (EngineLoop.Errors.Count > 0) { o.WriteLine(string.Join("\n", EngineLoop.Errors)); EngineLoop.Errors.Clear(); }
        }
    }
}
