// Stand-in for the Unity player / phone host: boots the game and turns command lines into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityPlayer
{
    public static class Program
    {
        public static void Main()
        {
            _ = typeof(GameCtrl); // Assembly-CSharp must be loaded for Boot
            EngineLoop.Boot();
            string line;
            while (!Player.Quit && !EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
                Player.Run(line);
        }
    }

    public static class Player
    {
        public static bool Quit;
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        public static void Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            Console.WriteLine("> " + line);
            string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(a[0].Length).Trim();
            try
            {
                if (!Command(a[0], a, rest))
                    Console.WriteLine("usage: wait S | click PATH | down X Y [B] | move X Y | up | key Escape | hit PATH_A PATH_B [VX VY] | show [PATH] | quit");
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
                foreach (string f in (e.StackTrace ?? "").Split('\n').Take(4)) Console.WriteLine(f.TrimEnd());
            }
        }

        static bool Command(string cmd, string[] a, string rest)
        {
            float x = 0, y = 0;
            bool xy = a.Length >= 3 && Num(a[1], out x) && Num(a[2], out y);
            switch (cmd)
            {
                case "quit": Quit = true; return true;
                case "wait":
                    if (a.Length != 2 || !Num(a[1], out float s)) return false;
                    for (int i = 0; i < Mathf.RoundToInt(s * 60) && !EngineLoop.QuitRequested; i++) EngineLoop.RunFrame();
                    return true;
                case "click":
                {
                    if (rest.Length == 0) return false;
                    GameObject go = Find(rest);
                    Button b = go == null ? null : go.GetComponent<Button>();
                    if (go == null) Console.WriteLine("not found: " + rest);
                    else if (b == null) Console.WriteLine("no Button on " + rest);
                    else if (!go.activeInHierarchy) Console.WriteLine(rest + " is not active");
                    else if (!b.interactable) Console.WriteLine(rest + " is not interactable");
                    else { b.onClick.Invoke(); EngineLoop.RunFrame(); }
                    return true;
                }
                case "down":
                {
                    int b = 0;
                    if (!xy || a.Length > 4 || (a.Length == 4 && (!int.TryParse(a[3], out b) || b < 0 || b > 2))) return false;
                    Input.SetMouse(new Vector3(x, y, 0));
                    Input.SetButton(b, true);
                    if (b == 0) EventTrigger.Fire(EventTriggerType.PointerDown);
                    EngineLoop.RunFrame();
                    return true;
                }
                case "move":
                    if (!xy || a.Length != 3) return false;
                    Input.SetMouse(new Vector3(x, y, 0));
                    if (Input.GetMouseButton(0)) EventTrigger.Fire(EventTriggerType.Drag);
                    EngineLoop.RunFrame();
                    return true;
                case "up":
                    if (a.Length != 1) return false;
                    for (int b = 0; b < 3; b++)
                        if (Input.GetMouseButton(b)) { Input.SetButton(b, false); if (b == 0) EventTrigger.Fire(EventTriggerType.PointerUp); }
                    EngineLoop.RunFrame();
                    return true;
                case "key":
                    if (a.Length != 2 || !Enum.TryParse(a[1], out KeyCode k)) return false;
                    Input.PressKey(k);
                    EngineLoop.RunFrame();
                    return true;
                case "hit":
                {
                    float vx = 0, vy = 0;
                    if (a.Length != 3 && !(a.Length == 5 && Num(a[3], out vx) && Num(a[4], out vy))) return false;
                    GameObject ga = Find(a[1]), gb = Find(a[2]);
                    if (ga == null || gb == null) { Console.WriteLine("not found: " + (ga == null ? a[1] : a[2])); return true; }
                    if (a.Length == 5)
                    {
                        Rigidbody2D body = gb.transform.GetComponentInParent<Rigidbody2D>();
                        if (body == null) Console.WriteLine("no Rigidbody2D on " + a[2]); else body.velocity = new Vector2(vx, vy);
                    }
                    if (Physics2D.Contact(ga, gb)) EngineLoop.RunFrame();
                    else Console.WriteLine("no active enabled collider on " + a[1] + " or " + a[2]);
                    return true;
                }
                case "show":
                    if (rest.Length == 0) { foreach (GameObject r in EngineLoop.Roots().ToList()) if (r.activeInHierarchy) Show(r.transform, ""); return true; }
                    GameObject g = Find(rest);
                    if (g == null) Console.WriteLine("not found: " + rest);
                    else if (!g.activeInHierarchy) Console.WriteLine(rest + " is not active");
                    else Show(g.transform, "");
                    return true;
            }
            return false;
        }

        static bool Num(string s, out float f) => float.TryParse(s, NumberStyles.Float, inv, out f);
        static string F(float f) => f.ToString("0.##", inv);

        // every live object in hierarchy order with its path segments "name" and "name[i]" (i = index among same-named siblings)
        static void Walk(IList<Transform> level, List<string> path, List<(GameObject, string[])> all)
        {
            var seen = new Dictionary<string, int>();
            foreach (Transform t in level)
            {
                string n = t.gameObject.name;
                seen.TryGetValue(n, out int i);
                seen[n] = i + 1;
                path.Add(n + "[" + i + "]");
                all.Add((t.gameObject, path.ToArray()));
                var kids = new List<Transform>();
                for (int c = 0; c < t.childCount; c++) kids.Add(t.GetChild(c));
                Walk(kids, path, all);
                path.RemoveAt(path.Count - 1);
            }
        }

        public static GameObject Find(string pattern)
        {
            var all = new List<(GameObject, string[])>();
            Walk(EngineLoop.Roots().Select(r => r.transform).ToList(), new List<string>(), all);
            string[] p = pattern.Trim('/').Split('/');
            GameObject first = null;
            foreach (var (go, path) in all)
            {
                if (path.Length < p.Length) continue;
                bool ok = true;
                for (int i = 1; i <= p.Length && ok; i++)
                {
                    string seg = path[path.Length - i], want = p[p.Length - i];
                    ok = want.EndsWith("]") ? seg == want : seg.Substring(0, seg.LastIndexOf('[')) == want;
                }
                if (!ok) continue;
                if (go.activeInHierarchy) return go;
                if (first == null) first = go;
            }
            return first;
        }

        static void Show(Transform t, string indent)
        {
            Console.WriteLine(indent + Describe(t));
            string last = null; int same = 0;
            for (int c = 0; c <= t.childCount; c++)
            {
                Transform k = c < t.childCount ? t.GetChild(c) : null;
                if (k != null && !k.gameObject.activeInHierarchy) continue;
                string d = k != null && k.childCount == 0 ? Describe(k) : null;
                if (d != null && d == last) { same++; continue; }
                if (last != null) Console.WriteLine(indent + "  " + last + (same > 1 ? "  x" + same : ""));
                last = d; same = 1;
                if (k != null && d == null) Show(k, indent + "  ");
            }
        }

        static string Describe(Transform t)
        {
            var s = new List<string> { t.gameObject.name };
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                if (c is Transform) continue;
                string d = c.GetType().Name;
                if (c is Text tx) d += " \"" + tx.text?.Replace("\n", "\\n") + "\"";
                else if (c is Image im && im.fillAmount != 1) d += " fill " + F(im.fillAmount);
                else if (c is Button b && !b.interactable) d += " not interactable";
                else if (c is Rigidbody2D rb) d += "(" + rb.bodyType + " mass " + F(rb.mass) + " v " + F(rb.velocity.x) + "," + F(rb.velocity.y) + ")";
                if (c is Behaviour be && !be.enabled) d += " (off)";
                s.Add(d);
            }
            int n = t.childCount, hidden = 0;
            for (int i = 0; i < n; i++) if (!t.GetChild(i).gameObject.activeSelf) hidden++;
            if (n > 0) s.Add("[" + n + (n == 1 ? " child" : " children") + (hidden > 0 ? ", " + hidden + " hidden]" : "]"));
            return string.Join(" ", s);
        }
    }
}
