// Stand-in for Unity's Resources, assets, JsonUtility and PlayerPrefs (UnityEngine): assets are files below the output's Resources/ folder; prefabs are in the plain text form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textKinds = { ".csv", ".json", ".txt" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // A GameObject template from <path>.prefab, else an asset from a file of that name with any extension; null when missing.
        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path), key = type.Name + ":" + path;
            if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(full + ".prefab")) key = "prefab:" + path;
            if (cache.TryGetValue(key, out Object o)) return o;
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            string found = Directory.Exists(dir) ? Directory.GetFiles(dir, file + ".*").OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".meta")) : null;
            if (key.StartsWith("prefab:")) o = Prefab.Read(full + ".prefab");
            else if (found == null || found.EndsWith(".prefab")) o = null;
            else if (textKinds.Contains(Path.GetExtension(found)) && type.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset(File.ReadAllText(found));
            else if (type.IsAssignableFrom(typeof(Sprite))) o = new Sprite();
            else if (type.IsAssignableFrom(typeof(AudioClip))) o = new AudioClip();
            if (o != null && !(o is GameObject)) o.name = file;
            return cache[key] = o;
        }

        /// <summary>
        /// Nothing is unloaded, and null is returned, whereas Unity returns an AsyncOperation that
        /// can be waited on.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => null;

        internal static void Reset() => cache.Clear();
    }

    // Reads the plain text prefab form: one object a line, indented two spaces a level; "@path" a child
    // from another prefab; "Name*N" N siblings alike; components by simple name; key=value settings.
    static class Prefab
    {
        class Line { internal int indent; internal string[] words; internal readonly List<Line> kids = new List<Line>(); }
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Read(string file)
        {
            Line top = new Line { indent = -1 };
            Stack<Line> open = new Stack<Line>();
            open.Push(top);
            foreach (string raw in File.ReadAllLines(file))
            {
                string s = raw.Trim();
                if (s.Length == 0 || s[0] == '#') continue;
                Line l = new Line { indent = raw.Length - raw.TrimStart().Length, words = s.Split(' ', StringSplitOptions.RemoveEmptyEntries) };
                while (open.Peek().indent >= l.indent) open.Pop();
                open.Peek().kids.Add(l);
                open.Push(l);
            }
            List<(Component, string, string)> sets = new List<(Component, string, string)>();
            GameObject root = Build(top.kids[0], null, sets);
            foreach ((Component c, string member, string value) in sets)
            {
                try { Assign(root, c, member, value); }
                catch (Exception e) { throw new FormatException(file + ": " + c.GetType().Name + "." + member + "=" + value + ": " + e.Message); }
            }
            return root;
        }

        static GameObject Build(Line l, Transform parent, List<(Component, string, string)> sets)
        {
            string head = l.words[0];
            int star = head.LastIndexOf('*'), n = 1;
            if (star > 0) { n = int.Parse(head.Substring(star + 1)); head = head.Substring(0, star); }
            GameObject g = null;
            for (int k = 0; k < n; k++)
            {
                if (head[0] == '@')
                {
                    GameObject t = Resources.Load(head.Substring(1), typeof(GameObject)) as GameObject;
                    if (t == null) throw new FileNotFoundException("no prefab " + head.Substring(1));
                    g = Cloner.Copy(t, false, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
                    g.name = Path.GetFileName(head.Substring(1));
                }
                else g = new GameObject(head, false);
                g.transform.Attach(parent);
                foreach (string w in l.words.Skip(1))
                {
                    int eq = w.IndexOf('=');
                    if (eq < 0) { g.AddComponent(TypeOf(w)); continue; }
                    string key = w.Substring(0, eq), v = w.Substring(eq + 1);
                    float[] f = v.Split(',').Select(x => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : 0).ToArray();
                    Transform tr = g.transform;
                    if (key == "active") g.activeFlag = bool.Parse(v);
                    else if (key == "tag") g.tag = v;
                    else if (key == "pos") tr.localPosition = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
                    else if (key == "rot") tr.localRotation = f.Length > 2 ? Quaternion.Euler(f[0], f[1], f[2]) : Quaternion.Euler(0, 0, f[0]);
                    else if (key == "scale") tr.localScale = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 1);
                    else
                    {
                        string[] cm = key.Split('.');
                        Component c = g.GetComponent(TypeOf(cm[0]));
                        if (c == null) throw new FormatException("no " + cm[0] + " on " + g.name);
                        sets.Add((c, cm[1], v));
                    }
                }
                foreach (Line kid in l.kids) Build(kid, g.transform, sets);
            }
            return g;
        }

        // Component types by simple name in the game's, the engine's and the plugins' assemblies.
        static Type TypeOf(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            foreach (string a in new[] { "Assembly-CSharp", "UnityEngine", "Plugins" })
            {
                Assembly asm;
                try { asm = Assembly.Load(a); } catch (FileNotFoundException) { continue; }
                t = asm.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) return types[name] = t;
            }
            throw new TypeLoadException("no component type " + name);
        }

        static void Assign(GameObject root, Component c, string member, string value)
        {
            for (Type b = c.GetType(); b != null; b = b.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = b.GetField(member, all);
                if (f != null) { f.SetValue(c, Parse(f.FieldType, value, root)); return; }
                PropertyInfo p = b.GetProperty(member, all);
                if (p != null && p.CanWrite) { p.SetValue(c, Parse(p.PropertyType, value, root)); return; }
            }
            throw new MissingMemberException("no such field or property");
        }

        static object Parse(Type t, string s, GameObject root)
        {
            float F(int i) => float.Parse(s.Split(',')[i], CultureInfo.InvariantCulture);
            if (t == typeof(string)) return s;
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t.IsPrimitive) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2)) return new Vector2(F(0), F(1));
            if (t == typeof(Vector3)) return new Vector3(F(0), F(1), s.Split(',').Length > 2 ? F(2) : 0);
            if (t == typeof(Color)) return new Color(F(0), F(1), F(2), s.Split(',').Length > 3 ? F(3) : 1);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                object[] items = s.Length == 0 ? new object[0] : s.Split(',').Select(x => Parse(e, x, root)).ToArray();
                IList list = t.IsArray ? Array.CreateInstance(e, items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++) if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                Transform tr = s == root.name ? root.transform : root.transform.Find(s);
                if (tr == null) throw new ArgumentException("no object at path " + s);
                object r = t == typeof(GameObject) ? tr.gameObject : (object)tr.gameObject.GetComponent(t);
                return r ?? throw new ArgumentException("no " + t.Name + " at " + s);
            }
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(s, t);
            throw new NotSupportedException("type " + t.Name);
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields writes public fields and public properties, and
        /// skips private fields marked SerializeField; Unity's JsonUtility writes only serializable
        /// fields, never properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    // Strings kept in persistentDataPath/PlayerPrefs.json, written at each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Data => data ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        internal static void Reset() => data = null;
    }
}
