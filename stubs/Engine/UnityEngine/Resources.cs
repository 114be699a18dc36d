// Stand-in for UnityEngine.Resources (the engine is not on these machines): Load(path) reads
// <ProjectRoot>/Assets/Resources/<path>.<any extension>; .prefab -> GameObject template, .wav/.mp3/.ogg ->
// AudioClip, .png/.jpg -> Texture2D, .mat -> Material, any other file -> TextAsset. Art the project doesn't ship
// is a blank placeholder: a missing GameObject (or untyped Load) is an empty object named after the path, an
// AudioClip is silent, a Texture/Material is blank; a missing TextAsset is null.
//
// Placeholder prefab format (plain text, one statement a line, '#' starts a comment):
//   object <path>        an object below the prefab's root, e.g. "object skeleton" or "object fx/glow"
//                        (parents are made as needed; "object ." is the root, named after the file)
//   component <Type>     adds a component to the last object (root if none yet); the type is found by full or
//                        short name across the loaded assemblies (game scripts, SkeletonAnimation, MeshRenderer...)
//   inactive             the last object starts inactive
//   tag <tag>            the last object's tag
//   set <Type> <field> <value>   sets a public field of that component of the last object (numbers, bools, strings)
// The result is a template: its scripts never run; Instantiate makes the live copy (then Awake, OnEnable...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static bool buildingAsset;
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        internal static void Clear() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out Object hit) && hit) return hit;
            Object asset = FromFile(path, type) ?? Placeholder(path, type);
            if (asset != null) cache[(path, type)] = asset;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            cache.Clear();
            return new AsyncOperation { isDone = true, progress = 1 };
        }

        static Object FromFile(string path, Type type)
        {
            string full = Path.Combine(EngineLoop.ProjectRoot, "Assets", "Resources", path);
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, stem + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != stem || file.EndsWith(".meta")) continue;
                Object asset = Read(file, stem);
                if (type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        static Object Read(string file, string name)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab": return LoadPrefab(file, name);
                case ".wav": case ".mp3": case ".ogg": return new AudioClip { name = name };
                case ".png": case ".jpg": case ".jpeg": return new Texture2D { name = name };
                case ".mat": return new Material((Shader)null) { name = name };
                default:
                    byte[] bytes = File.ReadAllBytes(file);
                    return new TextAsset(bytes) { name = name };
            }
        }

        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(Object) || type == typeof(GameObject)) return Template(() => new GameObject(name));
            if (type == typeof(TextAsset) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var blank = (Object)Activator.CreateInstance(type);
            blank.name = name;
            return blank;
        }

        static GameObject Template(Func<GameObject> build)
        {
            buildingAsset = true;
            try { return build(); }
            finally { buildingAsset = false; }
        }

        static GameObject LoadPrefab(string file, string rootName)
        {
            return Template(() =>
            {
                var root = new GameObject(rootName);
                GameObject current = root;
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    int sp = line.IndexOf(' ');
                    string word = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                    switch (word)
                    {
                        case "object": current = arg == "." ? root : MakePath(root, arg); break;
                        case "component": current.AddComponent(FindComponentType(arg, file)); break;
                        case "inactive": current.activeSelfValue = false; break;
                        case "tag": current.tag = arg; break;
                        case "set":
                            string[] a = arg.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                            Component c = current.GetComponent(FindComponentType(a[0], file));
                            var f = c.GetType().GetField(a[1]);
                            f.SetValue(c, Convert.ChangeType(a[2], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        default: throw new FormatException(file + ": unknown statement '" + line + "'");
                    }
                }
                return root;
            });
        }

        static GameObject MakePath(GameObject root, string path)
        {
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t.gameObject;
        }

        static Type FindComponentType(string name, string file)
        {
            if (componentTypes.TryGetValue(name, out Type found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name))
                        return componentTypes[name] = t;
            }
            throw new FormatException(file + ": no component type '" + name + "'");
        }
    }
}
