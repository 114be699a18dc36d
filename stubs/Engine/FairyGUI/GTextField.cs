// Stand-in for FairyGUI's leaf objects (GTextField, GRichTextField, GTextInput, GLoader, GGraph, GImage): the UI
// library is not on these machines. They keep what the game sets (text, url, fill, flip) for GRoot.Print().
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace FairyGUI
{
    public enum FlipType { None, Horizontal }

    public class GTextField : GObject
    {
        string _template;
        Dictionary<string, string> _vars;
        bool _sized;
        public Color color = Color.black;

        public GTextField() { kind = "text"; }

        public override string text { get { return _text ?? ""; } set { _text = value; _template = null; } }

        // Without a set width, the field grows with its text (about 20 px a character).
        public override float width { get { return _sized ? base.width : (_text ?? "").Length * 20; } set { _sized = true; base.width = value; } }
        public override void SetSize(float wv, float hv) { _sized = true; base.SetSize(wv, hv); }

        // Template variables: "{name=default}" in the text is replaced by the value set here.
        public GTextField SetVar(string name, string value)
        {
            if (_template == null) _template = _text ?? "";
            if (_vars == null) _vars = new Dictionary<string, string>();
            _vars[name] = value;
            return this;
        }

        public void FlushVars()
        {
            if (_template == null) return;
            string t = _template;
            _text = Regex.Replace(t, @"\{(\w+)(=[^}]*)?\}", m =>
                _vars.TryGetValue(m.Groups[1].Value, out string v) ? v : m.Groups[2].Success ? m.Groups[2].Value.Substring(1) : "");
            _template = t;
        }
    }

    public class GRichTextField : GTextField
    {
        public GRichTextField() { kind = "richtext"; }
    }

    public class GTextInput : GTextField
    {
        public bool focusable = true;
        public readonly EventListener onFocusIn, onFocusOut;

        public GTextInput()
        {
            kind = "input";
            onFocusIn = new EventListener(this, "onFocusIn");
            onFocusOut = new EventListener(this, "onFocusOut");
        }

        public bool focused { get { return GRoot.inst.focus == this; } }

        // Takes the keyboard focus: the input that had it hears onFocusOut, this one onFocusIn.
        public void RequestFocus()
        {
            if (focusable) GRoot.inst.focus = this;
        }
    }

    public class GLoader : GObject
    {
        public GLoader() { kind = "loader"; }
        public string url { get { return _icon; } set { _icon = value; } }
    }

    public class GImage : GObject
    {
        public GImage() { kind = "image"; }
        public float fillAmount = 1;
        public FlipType flip;
    }

    public class GGraph : GObject
    {
        public GGraph() { kind = "graph"; }

        // The graph's display object becomes the wrapper, in the graph's place.
        public void SetNativeObject(DisplayObject obj)
        {
            GameObject old = displayObject.gameObject;
            displayObject = obj;
            obj.gameObject.transform.parent = old.transform.parent;
            UpdateActive();
            if (old != obj.gameObject) Object.Destroy(old);
        }
    }
}
