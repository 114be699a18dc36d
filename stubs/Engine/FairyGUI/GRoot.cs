// Stand-in for FairyGUI's GRoot (and StageCamera): the UI library is not on these machines. GRoot.inst is the
// top of the object tree; its GameObject "Stage" stays in every scene. Print() is the stand-in's screen.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace FairyGUI
{
    public static class StageCamera
    {
        // No stage camera renders here; the game treats a missing one as "no screen mapping".
        public static Camera main { get { return null; } }
    }

    public class GRoot : GComponent
    {
        static GRoot _inst;
        // The text input that has the keyboard focus. Setting it (null: none, as when the on-screen keyboard
        // closes) tells the input that had it onFocusOut and the new one onFocusIn.
        GTextInput _focus;
        public GTextInput focus
        {
            get { return _focus; }
            set
            {
                if (_focus == value) return;
                GTextInput old = _focus;
                _focus = value;
                old?.onFocusOut.Call();
                value?.onFocusIn.Call();
            }
        }

        // Which object has the remote's focus, for Print(). Default: the game's
        // UIControlG.NowShowControlUITV.nowBtn.gobj, read by name (the game's types are not known here).
        public static Func<GObject> focusedObject = GameFocus;

        public static GRoot inst
        {
            get
            {
                if (_inst == null || _inst.displayObject.gameObject == null)
                {
                    _inst = new GRoot();
                    UnityEngine.Object.DontDestroyOnLoad(_inst.displayObject.gameObject);
                }
                return _inst;
            }
        }

        GRoot()
        {
            kind = "root";
            name = "GRoot";
            displayObject.gameObject.name = "Stage";
            SetSize(1136, 640);
            UpdateActive();
        }

        // Design resolution: the root's logical size (the screen is taken to be that size).
        public void SetContentScaleFactor(int designResolutionX, int designResolutionY) { SetSize(designResolutionX, designResolutionY); }

        static GObject GameFocus()
        {
            Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("UIControlG")).FirstOrDefault(x => x != null);
            object ctl = t?.GetField("NowShowControlUITV", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            object btn = ctl == null ? null : Field(ctl, "nowBtn");
            return btn == null ? null : Field(btn, "gobj") as GObject;
        }

        static object Field(object o, string f)
        {
            object v = o.GetType().GetField(f, BindingFlags.Public | BindingFlags.Instance)?.GetValue(o);
            return v is UnityEngine.Object u && u == null ? null : v;
        }

        // The visible tree as text, one object a line, indented by depth:
        //   name kind "text" icon=url value=v/max [ctrl=page ...]
        // A line starting with '*' is the focused object (focusedObject, or a "tvchoose" controller on page 1);
        // "(grayed)" / "(untouchable)" mark those states. Hidden objects (or at alpha 0) and their children are left out,
        // and so are loaders, graphs and images that show nothing but art (nothing to read on a text screen).
        public string Print()
        {
            var sb = new StringBuilder();
            GObject focused = focusedObject?.Invoke();
            foreach (GObject c in children) Print(sb, c, 0, focused);
            return sb.ToString();
        }

        static void Print(StringBuilder sb, GObject o, int depth, GObject focused)
        {
            if (!o.internalVisible || o.alpha <= 0) return;
            if ((o is GLoader || o is GGraph || o is GImage && ((GImage)o).fillAmount == 1) && string.IsNullOrEmpty(o.icon) && o != focused) return;
            GComponent com = o as GComponent;
            Controller tv = com?.controllers.Find(c => c.name == "tvchoose");
            bool isFocus = o == focused || tv != null && tv.selectedIndex == 1;
            sb.Append(isFocus ? "* " : "  ").Append(' ', depth * 2).Append(o.name.Length > 0 ? o.name : com != null && com.source.Length > 0 ? com.source.Substring(com.source.IndexOf('/') + 1) : "-").Append(' ').Append(o.kind);
            if (!string.IsNullOrEmpty(o.text) && (com == null || !com.children.Exists(c => c.name == "title"))) sb.Append(" \"").Append(o.text.Replace("\n", "\\n")).Append('"');
            if (!string.IsNullOrEmpty(o.icon)) sb.Append(" icon=").Append(o.icon);
            if (o is GProgressBar pb) sb.Append(" value=").Append(pb.value).Append('/').Append(pb.max);
            if (o is GImage im && im.fillAmount != 1) sb.Append(" fill=").Append(im.fillAmount);
            if (o.grayed) sb.Append(" (grayed)");
            if (!o.touchable) sb.Append(" (untouchable)");
            if (com != null)
            {
                if (com.parent is GRoot && com.source.Length > 0) sb.Append(" <").Append(com.source).Append('>');
                foreach (Controller c in com.controllers)
                    if (c.name != "tvchoose") sb.Append(" [").Append(c.name).Append('=').Append(c.selectedPage).Append(']');
            }
            sb.Append('\n');
            if (com != null) foreach (GObject c in com.children) Print(sb, c, depth + 1, focused);
        }
    }
}
