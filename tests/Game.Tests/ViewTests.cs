using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FairyGUI;
using UnityEngine;
using Xunit;

// The UI views (Assets/Resources/ui/*.txt): every panel class opens its own view through GetInstance().Show(true)
// after the game has started, and nothing the code looks up (child, controller, transition, component) is missing.
[Collection("engine")]
public class ViewTests
{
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
        TestGame.Menu();
        var failures = new List<string>();
        IEnumerable<Type> panels = typeof(GPanelBase).Assembly.GetTypes()
            .Where(t => typeof(GPanelBase).IsAssignableFrom(t) && t.Namespace == null && t.GetMethod("GetInstance", BindingFlags.Public | BindingFlags.Static) != null);
        foreach (Type t in panels)
        {
            // A panel opens after another one added its package (and closing panels remove theirs): all are there.
            foreach (string f in Directory.GetFiles(Path.Combine(TestGame.Root(), "Assets", "Resources", "ui"), "*.txt"))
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
        TestGame.Menu();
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
