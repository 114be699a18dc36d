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
    public void Probe()
    {
        string dir = Path.Combine(Path.GetTempPath(), "b2-" + Guid.NewGuid().ToString("N"));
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
        o.WriteLine("errors: " + string.Join("\n", EngineLoop.Errors));
        var s = gm.savedata;
        for (int i = 0; i < 9; i++) s.account.teamlist[i] = 0;
        int[] ids = { 1, 4, 6, 8 };
        for (int i = 0; i < ids.Length; i++) { s.GetHeroByID(ids[i], 1); s.UpToLvHeroSave(ids[i], 60); s.account.teamlist[i] = ids[i]; }
        BattleManager bm = BattleManager.GetInstance();
        bm.StartBattle(gm.localdata.GetLevelInfo(2));
        for (int t = 0; t < 120; t++)
        {
            EngineLoop.RunFor(1);
            string st = $"t={t} prog={bm.battleprogress} over={bm.battleover} round={bm.round} sr={bm.smallround} cur={(bm.currentrole==null?"-":bm.currentrole.name)} heroes={bm.herolist.Count} mons={bm.monsterlist.Count}";
            foreach (Role r in bm.herolist) st += $" H{r.standindex}:{r.attribute?.hp}/{r.ismovetoTarget}/{r.actionOver}";
            foreach (Role r in bm.monsterlist) st += $" M{r.standindex}:{r.attribute?.hp}/{r.ismovetoTarget}/{r.actionOver}";
            o.WriteLine(st);
            if (EngineLoop.Errors.Count > 0) { o.WriteLine(string.Join("\n", EngineLoop.Errors)); EngineLoop.Errors.Clear(); }
        }
        o.WriteLine(FairyGUI.GRoot.inst.Print());
    }
}
