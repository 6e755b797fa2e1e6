// Stand-in for Unity's Object, GameObject, Component, Behaviour and MonoBehaviour (UnityEngine); not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;
        // Live scene objects in creation order, inactive ones too; prefab templates are not here.
        internal static readonly List<GameObject> allGameObjects = new List<GameObject>();

        public virtual string name { get => objName; set => objName = value; }

        // Unity's null rule: a destroyed object equals null and is false.
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// This gives the short type name, as in "Cube (GameObject)". Unity gives the full one, as
        /// in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Cloner.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Cloner.Instantiate(original, parent, true, position, rotation);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) { if (obj) EngineLoop.toDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g) g.transform.root.gameObject.keep = true;
        }

        // Delivers a message to every enabled MonoBehaviour of an active object (used by Physics2D).
        internal static void SendMessageTo(GameObject go, string method, object arg)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m && m.live && !m.destroyed) m.Send(method, arg);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene, keep, activeFlag = true;
        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool scene)
        {
            this.name = name;
            inScene = scene;
            components.Add(new Transform { go = this });
            if (scene) allGameObjects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            if (!was && activeInHierarchy) Activate();
            else if (was && !activeInHierarchy) Deactivate();
        }

        // Awake/OnEnable for a hierarchy that has just become active, parents first.
        internal void Activate()
        {
            if (!inScene) return;
            foreach (Component c in components.ToArray()) { if (!activeInHierarchy) return; c.Wake(); }
            foreach (Transform t in transform.children.ToArray()) if (t.gameObject.activeFlag && activeInHierarchy) t.gameObject.Activate();
        }

        // OnDisable for a hierarchy that has just stopped being active; its coroutines stop.
        internal void Deactivate()
        {
            foreach (Component c in components.ToArray()) c.Sleep(true);
            foreach (Transform t in transform.children.ToArray()) if (t.gameObject.activeFlag) t.gameObject.Deactivate();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return transform as RectTransform ?? Transform.MakeRect(this);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (inScene && c is MonoBehaviour m) EngineLoop.behaviours.Add(m);
            if (inScene && activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();

        // Depth first over active objects, self first.
        public T GetComponentInChildren<T>()
        {
            if (!go.activeInHierarchy) return default;
            T t = go.GetComponent<T>();
            if (t != null) return t;
            foreach (Transform c in transform.children) { t = c.GetComponentInChildren<T>(); if (t != null) return t; }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform p = transform; p != null; p = p.parent)
            {
                T t = p.gameObject.activeInHierarchy ? p.gameObject.GetComponent<T>() : default;
                if (t != null) return t;
            }
            return default;
        }

        internal virtual void Wake() { }
        internal virtual void Sleep(bool stopRoutines) { }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; if (value) Wake(); else Sleep(false); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started, startQueued;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // A message method by name, at any access level, declared here or in a base class.
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type b = type; b != null && b != typeof(MonoBehaviour) && found == null; b = b.BaseType)
                found = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }

        internal object Send(string name, object arg = null)
        {
            MethodInfo m = Method(GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e) { Debug.Exception(e.InnerException); return null; }
        }

        internal override void Wake()
        {
            if (destroyed || !go.inScene || !go.activeInHierarchy) return;
            if (!awoken) { awoken = true; Send("Awake"); }
            if (!enabledFlag || live || destroyed || !go.activeInHierarchy) return;
            live = true;
            Send("OnEnable");
            if (!started && !startQueued) { startQueued = true; EngineLoop.starts.Add(this); }
        }

        internal override void Sleep(bool stopRoutines)
        {
            if (stopRoutines) StopAllCoroutines();
            if (live) { live = false; Send("OnDisable"); }
        }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.Start(this, routine, null);

        // Calls the named method; when it returns an IEnumerator that runs as a coroutine, otherwise the call was all.
        public Coroutine StartCoroutine(string methodName) => Send(methodName) is IEnumerator e ? EngineLoop.Start(this, e, methodName) : null;

        public void StopCoroutine(string methodName) { foreach (Coroutine c in EngineLoop.routines) if (c.owner == this && c.name == methodName) c.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in EngineLoop.routines) if (c.owner == this) c.done = true; }

        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, name = methodName, due = Time.t + time });
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, name = methodName, due = Time.t + time, repeat = repeatRate });
        public void CancelInvoke() { foreach (EngineLoop.Invocation i in EngineLoop.invokes) if (i.owner == this) i.cancelled = true; }
    }

    // Instantiate: builds the whole copy, remaps references inside it, then wakes it (parents first).
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static T Instantiate<T>(T original, Transform parent, bool world, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject g = Copy(src, true, map);
            g.name = src.name + "(Clone)";
            if (parent != null) g.transform.Attach(parent);
            if (world) { g.transform.position = position; g.transform.rotation = rotation; }
            g.Activate();
            return (T)map[original];
        }

        // A copy of the hierarchy with its component fields, as a scene object or as a template.
        internal static GameObject Copy(GameObject src, bool scene, Dictionary<Object, Object> map)
        {
            GameObject g = Build(src, scene, map);
            foreach (KeyValuePair<Object, Object> p in map.ToArray())
            {
                if (p.Key is Transform || !(p.Key is Component c)) continue;
                CopyFields(c, p.Value, c.GetType(), map);
                if (c is Behaviour b) ((Behaviour)p.Value).enabledFlag = b.enabledFlag;
            }
            return g;
        }

        static GameObject Build(GameObject src, bool scene, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, scene) { tag = src.tag, activeFlag = src.activeFlag };
            map[src] = g;
            Transform st = src.transform, t = st is RectTransform ? Transform.MakeRect(g) : g.transform;
            t.Place(st);
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                if (scene && n is MonoBehaviour m) EngineLoop.behaviours.Add(m);
                map[c] = n;
            }
            foreach (Transform ch in st.children) Build(ch.gameObject, scene, map).transform.Attach(t);
            return g;
        }

        // Copies what Unity would serialize: for the project's types public fields,
        // for the engine's and plugins' own types all their fields; values that cannot be copied keep the new object's.
        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type b = type; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(Component) && b != typeof(Behaviour) && b != typeof(MonoBehaviour); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && (Ours(b.Assembly, false) || f.IsPublic))
                            list.Add(f);
                fieldCache[type] = fields = list.ToArray();
            }
            foreach (FieldInfo f in fields)
                if (CloneValue(f.GetValue(src), f.FieldType, map, out object v)) f.SetValue(dst, v);
        }

        static bool Ours(Assembly a, bool game) => a == typeof(Object).Assembly || a.GetName().Name == "Plugins" || game && a.GetName().Name == "Assembly-CSharp";

        static bool CloneValue(object v, Type type, Dictionary<Object, Object> map, out object r)
        {
            r = v;
            if (v == null) return typeof(Object).IsAssignableFrom(type);
            if (v is Object o) { if (map.TryGetValue(o, out Object m)) r = m; return true; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return true;
            if (v is Array a && t.GetArrayRank() == 1)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { if (!CloneValue(a.GetValue(i), t.GetElementType(), map, out object e)) return false; n.SetValue(e, i); }
                r = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) { if (!CloneValue(item, t.GetGenericArguments()[0], map, out object e)) return false; n.Add(e); }
                r = n;
                return true;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || !Ours(t.Assembly, true) || typeof(Delegate).IsAssignableFrom(t)) return false;
            r = Activator.CreateInstance(t, true);
            CopyFields(v, r, t, map);
            return true;
        }
    }
}
