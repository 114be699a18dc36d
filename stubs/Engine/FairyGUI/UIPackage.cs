// Stand-in for FairyGUI's UIPackage (and UIConfig): the UI library and the game's packages are not on these
// machines. A package is a plain text view file, Assets/Resources/ui/<pkg>.txt, read through
// UnityEngine.Resources.Load("ui/<pkg>") as a TextAsset. Format (one item a line):
//
//   # comment                       blank lines and lines starting with '#' are skipped; indentation is free,
//                                   except that a "component" line starts a component only when not indented
//                                   (an indented one is a component child)
//   component <Name> [button|progress] [w=N] [h=N] [scroll] [text="..."]
//                                   starts a component; the lines below, up to the next "component", belong to it;
//                                   "button"/"progress": CreateObject (and list items) make a GButton/GProgressBar
//   <kind> <childName> [options]    a child, in file order (GetChildAt(i) is the i-th child line)
//       kind: component button text richtext input list loader graph image progress group
//       of=<Comp> | of=<pkg>/<Comp> a component/button/progress child is built from that component (its
//                                   children, controllers, transitions); another package is loaded as needed
//       text="..."  icon=<url>      initial text / icon (\n in text is a new line)
//       hidden                      starts invisible
//       x=N y=N w=N h=N             position and size (defaults 0,0 and 100x100; a text sizes to its text)
//       group=<groupName>           the child belongs to that group (declared as: group <groupName>)
//       value=N max=N               progress
//       item=ui://<pkg>/<Comp>      list: its defaultItem;  items=N  list: N items made at creation
//       layout=row                  list: items left to right (default top to bottom)
//       scroll                      component: it has a scrollPane
//   controller <name> <N>|<page0,page1,...> [sel=<index>]     pages by count (named 0..N-1) or by name
//   transition <name> [seconds] [fadeout]   default 0.3 s; Play completes on a later frame; fadeout: its
//                                   end leaves the component at alpha 0 (not drawn), a play starts from alpha 1
//
// Example:
//   component StartPanel
//     controller gametype 3
//     transition open 0.3
//     button LoginBtn of=Lib/defaultButton text="Login"
//     list NoticeList item=ui://start/NoticeItem items=2
//   component NoticeItem h=40
//     text title
//
// A button/component that shows a text or icon holds a child "title" / "icon" (setting its text/icon sets theirs).
// Lookups of a name the view doesn't hold give null as in FairyGUI; with the environment variable
// FAIRY_TRACE_MISSING=1 every such lookup is written to standard error as "[fairy] missing ...".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace FairyGUI
{
    public static class UIConfig
    {
        public static string defaultFont = "";
        public static int inputCaretSize = 1;
        public static AudioClip buttonSound;
    }

    public class UIPackage
    {
        class ChildDef { public string kind, name; public Dictionary<string, string> opts; }
        class CompDef
        {
            public string name; public Dictionary<string, string> opts;
            public List<ChildDef> children = new List<ChildDef>();
            public List<string[]> controllers = new List<string[]>(), transitions = new List<string[]>();
        }

        static readonly Dictionary<string, UIPackage> packages = new Dictionary<string, UIPackage>();
        static readonly bool trace = Environment.GetEnvironmentVariable("FAIRY_TRACE_MISSING") == "1";

        public string name;
        public string assetPath;
        readonly Dictionary<string, CompDef> comps = new Dictionary<string, CompDef>();

        // Every missing lookup, for tests (cleared by the caller).
        public static readonly List<string> Missing = new List<string>();

        internal static void TraceMissing(string what, string n, GComponent inObj)
        {
            Missing.Add(what + " '" + n + "' in " + (inObj == null ? "?" : inObj.Describe()));
            if (trace) Console.Error.WriteLine("[fairy] missing " + what + " '" + n + "' in " + (inObj == null ? "?" : inObj.Describe()));
        }

        public static UIPackage AddPackage(string assetPath)
        {
            string pkgName = assetPath.Substring(assetPath.LastIndexOf('/') + 1);
            if (packages.TryGetValue(pkgName, out UIPackage p)) return p;
            TextAsset ta = Resources.Load(assetPath) as TextAsset;
            if (ta == null) throw new Exception("FairyGUI: Cannot load ui package in '" + assetPath + "' (no Assets/Resources/" + assetPath + ".txt)");
            p = new UIPackage { name = pkgName, assetPath = assetPath };
            p.Parse(ta.text);
            packages[pkgName] = p;
            return p;
        }

        public static UIPackage GetByName(string n) { return n != null && packages.TryGetValue(n, out UIPackage p) ? p : null; }

        // By name or by the asset path it was added with (FairyGUI keeps both).
        public static void RemovePackage(string n)
        {
            if (!packages.Remove(n.Substring(n.LastIndexOf('/') + 1))) throw new ArgumentException("FairyGUI: '" + n + "' is not a valid package id or name.");
        }

        public static void RemoveAllPackages() { packages.Clear(); }

        public static string GetItemURL(string pkg, string resName)
        {
            return GetByName(pkg) == null ? null : "ui://" + pkg + "/" + resName;
        }

        // Sounds and images are art the packages don't ship: there is no asset behind a name.
        public static object GetItemAsset(string pkg, string resName) { return null; }

        public static GObject CreateObject(string pkg, string resName)
        {
            UIPackage p = GetByName(pkg);
            if (p == null) { Debug.LogError("FairyGUI: package not found - " + pkg); return null; }
            return p.Create(resName, 0);
        }

        public static GObject CreateObjectFromURL(string url)
        {
            Match m = Regex.Match(url ?? "", @"^ui://([^/]+)/(.+)$");
            if (!m.Success) { Debug.LogError("FairyGUI: bad url - " + url); return null; }
            return CreateObject(m.Groups[1].Value, m.Groups[2].Value);
        }

        GObject Create(string compName, int depth)
        {
            if (!comps.TryGetValue(compName, out CompDef def))
            {
                Debug.LogError("FairyGUI: resource not found - " + compName + " in " + name);
                Missing.Add("component '" + compName + "' in package " + name);
                if (trace) Console.Error.WriteLine("[fairy] missing component '" + compName + "' in package " + name);
                return null;
            }
            GComponent com = def.opts.ContainsKey("button") ? new GButton() : def.opts.ContainsKey("progress") ? new GProgressBar() : new GComponent();
            Fill(com, def, depth);
            return com;
        }

        void Fill(GComponent com, CompDef def, int depth)
        {
            if (depth > 20) throw new Exception("FairyGUI view: components nest too deep at " + name + "/" + def.name);
            com.source = name + "/" + def.name;
            Apply(com, def.opts);
            foreach (string[] c in def.controllers)
            {
                var ctl = new Controller { name = c[0], parent = com };
                if (int.TryParse(c[1], out int n)) for (int i = 0; i < n; i++) ctl.pages.Add(i.ToString());
                else ctl.pages.AddRange(c[1].Split(','));
                if (c.Length > 2 && c[2].StartsWith("sel=")) ctl.SetSelectedIndex(int.Parse(c[2].Substring(4)));
                com.controllers.Add(ctl);
            }
            foreach (string[] t in def.transitions)
                com.transitions.Add(new Transition { name = t[0], owner = com, duration = t.Length > 1 ? Num(t[1]) : 0.3f, fadeout = Array.IndexOf(t, "fadeout") > 0 });
            var groups = new List<(GObject, string)>();
            foreach (ChildDef cd in def.children)
            {
                GObject o = Make(cd, depth);
                o.name = cd.name;
                o.displayObject.gameObject.name = cd.name;
                com.AddChild(o);
                if (cd.opts.TryGetValue("group", out string g)) groups.Add((o, g));
                if (o is GList l && cd.opts.TryGetValue("items", out string items)) l.numItems = int.Parse(items);
            }
            foreach (var (o, g) in groups) o.group = com.GetChild(g) as GGroup;
        }

        GObject Make(ChildDef cd, int depth)
        {
            GObject o;
            switch (cd.kind)
            {
                case "component": o = new GComponent(); break;
                case "button": o = new GButton(); break;
                case "progress": o = new GProgressBar(); break;
                case "list": o = new GList(); break;
                case "text": o = new GTextField(); break;
                case "richtext": o = new GRichTextField(); break;
                case "input": o = new GTextInput(); break;
                case "loader": o = new GLoader(); break;
                case "graph": o = new GGraph(); break;
                case "image": o = new GImage(); break;
                case "group": o = new GGroup(); break;
                default: throw new Exception("FairyGUI view " + name + ": unknown kind '" + cd.kind + "' for child " + cd.name);
            }
            if (o is GComponent com && cd.opts.TryGetValue("of", out string of))
            {
                int slash = of.IndexOf('/');
                UIPackage p = slash < 0 ? this : GetByName(of.Substring(0, slash)) ?? AddPackage("ui/" + of.Substring(0, slash));
                string cn = slash < 0 ? of : of.Substring(slash + 1);
                if (!p.comps.TryGetValue(cn, out CompDef sub)) throw new Exception("FairyGUI view " + name + ": child " + cd.name + " is of=" + of + ", which is not in package " + p.name);
                p.Fill(com, sub, depth + 1);
            }
            Apply(o, cd.opts);
            return o;
        }

        static void Apply(GObject o, Dictionary<string, string> opts)
        {
            if (opts.ContainsKey("w") || opts.ContainsKey("h") || !(o is GTextField) && o.width == 0)
                o.SetSize(opts.TryGetValue("w", out string w) ? Num(w) : o.width == 0 ? 100 : o.width, opts.TryGetValue("h", out string h) ? Num(h) : o.height == 0 ? 100 : o.height);
            if (opts.TryGetValue("x", out string x)) o.x = Num(x);
            if (opts.TryGetValue("y", out string y)) o.y = Num(y);
            if (opts.TryGetValue("text", out string t)) o.text = t.Replace("\\n", "\n");
            if (opts.TryGetValue("icon", out string ic)) o.icon = ic;
            if (opts.ContainsKey("hidden")) o.visible = false;
            if (o is GComponent c && opts.ContainsKey("scroll") && c.scrollPane == null) c.scrollPane = new ScrollPane(c);
            if (o is GList l)
            {
                if (opts.TryGetValue("item", out string it)) l.defaultItem = it;
                if (opts.TryGetValue("layout", out string lay)) l.horizontal = lay == "row";
            }
            if (o is GProgressBar pb)
            {
                if (opts.TryGetValue("max", out string mx)) pb.max = Num(mx);
                if (opts.TryGetValue("value", out string v)) pb.value = Num(v);
            }
        }

        static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        void Parse(string src)
        {
            CompDef cur = null;
            int lineNo = 0;
            foreach (string raw in src.Split('\n'))
            {
                lineNo++;
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                var toks = new List<string>();
                foreach (Match m in Regex.Matches(line, "(?:[^\\s\"]+|\"[^\"]*\")+")) toks.Add(m.Value);
                string Err(string why) { return "FairyGUI view " + assetPath + ".txt line " + lineNo + ": " + why + ": " + line; }
                if (toks.Count < 2) throw new Exception(Err("expected '<kind> <name> ...'"));
                var opts = new Dictionary<string, string>();
                for (int i = 2; i < toks.Count; i++)
                {
                    int eq = toks[i].IndexOf('=');
                    if (eq < 0) opts[toks[i]] = "";
                    else opts[toks[i].Substring(0, eq)] = toks[i].Substring(eq + 1).Trim('"');
                }
                if (toks[0] == "component" && !char.IsWhiteSpace(raw[0]))
                {
                    cur = new CompDef { name = toks[1], opts = opts };
                    comps[cur.name] = cur;
                    continue;
                }
                if (cur == null) throw new Exception(Err("a line before the first 'component'"));
                if (toks[0] == "controller")
                {
                    if (toks.Count < 3) throw new Exception(Err("expected 'controller <name> <count>|<pages>'"));
                    cur.controllers.Add(toks.GetRange(1, toks.Count - 1).ToArray());
                }
                else if (toks[0] == "transition") cur.transitions.Add(toks.GetRange(1, toks.Count - 1).ToArray());
                else cur.children.Add(new ChildDef { kind = toks[0], name = toks[1], opts = opts });
            }
        }
    }
}
