using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using FairyGUI;
using UnityEngine;
using Xunit;

// The UI views (Assets/Resources/ui/*.txt): every panel class opens its own view through GetInstance().Show(true)
// after the game has started, and nothing the code looks up (child, controller, transition, component) is missing.
[Collection("engine")]
public class ViewTests
{
    static string Root([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    // The game started offline on a temp save folder with the tutorial done: the main menu is up.
    static void StartGame()
    {
        string dir = Path.Combine(Path.GetTempPath(), "view-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GSDK_INTERNAL", "1");
        EngineLoop.Reset();
        EngineLoop.ProjectRoot = Root();
        EngineLoop.PersistentDataPath = dir;
        UIPackage.Missing.Clear();
        Player.Start(false);
        EngineLoop.RunUntilIdle();
        GameManager gm = GameManager.GetInstance();
        for (int i = 0; i < gm.savedata.account.guide.Count; i++)
            gm.savedata.account.guide[i] = 9;
        EngineLoop.PressKey(KeyCode.Return);
        EngineLoop.RunUntilIdle();
        Assert.True(MainMenu.GetInstance().gcom != null, string.Join("\n", EngineLoop.Errors));
    }

    // Opened without the data its job gives it first, a panel may fail on that data (not the view's business);
    // a view that lacks something fails in the FairyGUI stand-in (a controller page out of range, a missing
    // component) or leaves a trace in UIPackage.Missing.
    static bool FromView(Exception e)
    {
        e = e.GetBaseException();
        return e.Message.Contains("FairyGUI") || (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Contains("FairyGUI.") == true;
    }

    static string Where(Exception e)
    {
        e = e.GetBaseException();
        string at = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Contains(" in ")) ?? "";
        return e.Message + " " + at.Trim();
    }

    [Fact]
    public void EveryPanelOpensOnItsView()
    {
        StartGame();
        var failures = new List<string>();
        IEnumerable<Type> panels = typeof(GPanelBase).Assembly.GetTypes()
            .Where(t => typeof(GPanelBase).IsAssignableFrom(t) && t.Namespace == null && t.GetMethod("GetInstance", BindingFlags.Public | BindingFlags.Static) != null);
        foreach (Type t in panels)
        {
            // A panel opens after another one added its package (and closing panels remove theirs): all are there.
            foreach (string f in Directory.GetFiles(Path.Combine(Root(), "Assets", "Resources", "ui"), "*.txt"))
                UIPackage.AddPackage("ui/" + Path.GetFileNameWithoutExtension(f));
            var panel = (GPanelBase)t.GetMethod("GetInstance", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
            try { panel.Show(true); }
            catch (Exception e) { if (FromView(e)) failures.Add(t.Name + ": " + Where(e)); }
            EngineLoop.RunUntilIdle();
        }
        Assert.True(panels.Count() > 60, "panel classes found: " + panels.Count());
        // GPanelBase.Show tests for "open" and "close" itself: a view may go without them.
        failures.AddRange(UIPackage.Missing.Distinct().Where(m => !m.StartsWith("transition 'open'") && !m.StartsWith("transition 'close'")));
        failures.AddRange(EngineLoop.Errors.Where(FromView).Select(Where).Distinct());
        Assert.True(failures.Count == 0, string.Join("\n", failures));
    }

    [Fact]
    public void ArrowMovesFocusAndReturnClicks()
    {
        StartGame();
        SettingPanel.GetInstance().Show(true);
        EngineLoop.RunUntilIdle();
        ControlUITVG control = SettingPanel.GetInstance().transform.GetComponent<ControlUITVG>();
        TVBtnG first = control.nowBtn;
        Assert.NotNull(first);
        EngineLoop.PressKey(KeyCode.RightArrow);
        EngineLoop.RunUntilIdle();
        Assert.NotSame(first, control.nowBtn);
        bool clicked = false;
        control.nowBtn.gobj.onClick.Add(() => clicked = true);
        EngineLoop.PressKey(KeyCode.Return);
        EngineLoop.RunUntilIdle();
        Assert.True(clicked);
        Assert.Empty(UIPackage.Missing);
    }
}
