// Stand-in for Unity's player loop (UnityEngine): the host boots the game and runs frames one by one.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Invocation { internal MonoBehaviour owner; internal string name; internal double due; internal float repeat; internal bool cancelled; }

        public static bool QuitRequested;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(), starts = new List<MonoBehaviour>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static AsyncOperation pendingScene;
        const double Eps = 1e-6;

        // Calls every [RuntimeInitializeOnLoadMethod] of the game's assembly.
        public static void Boot()
        {
            foreach (System.Type t in Assembly.Load("Assembly-CSharp").GetTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))) m.Invoke(null, null);
        }

        public static IEnumerable<GameObject> Roots() => Object.allGameObjects.Where(g => !g.destroyed && g.transform.parent == null).ToList();

        public static void RunFrame()
        {
            Time.Advance();
            while (starts.Count > 0)
            {
                MonoBehaviour[] list = starts.ToArray();
                starts.Clear();
                foreach (MonoBehaviour b in list)
                {
                    b.startQueued = false;
                    if (b.live && !b.started && !b.destroyed) { b.started = true; b.Send("Start"); }
                }
            }
            // Only Update is sent each frame. This stub never sends FixedUpdate or LateUpdate,
            // which Unity calls around Update.
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed && MonoBehaviour.Method(b.GetType(), "Update") != null) b.Send("Update");
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.cancelled || !i.owner) { invokes.Remove(i); continue; }
                if (Time.t + Eps < i.due) continue;
                if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                i.owner.Send(i.name);
            }
            Resume(false);
            Resume(true);
            DestroyPending();
            if (pendingScene != null && pendingScene.allowSceneActivation) SwitchScene();
            Input.EndFrame();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, name = name, routine = routine };
            routines.Add(c);
            Step(c);
            return c;
        }

        // Runs a coroutine to its next yield and notes what it waits for.
        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (System.Exception e) { Debug.Exception(e); more = false; }
            if (!more || c.done) { c.done = true; return; }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            c.due = c.wait is WaitForSeconds w ? Time.t + w.seconds : c.wait is WaitForSecondsRealtime r ? Time.ut + r.seconds : 0;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            // A coroutine never resumes in the frame it yielded. So a WaitForEndOfFrame yielded
            // during frame N resumes at the end of frame N+1 here, whereas Unity resumes it at the
            // end of frame N.
            if (Time.frameCount <= c.frame) return false;
            object w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.t + Eps >= c.due;
            if (w is WaitForSecondsRealtime) return Time.ut + Eps >= c.due;
            // Any other yielded value, such as a nested Coroutine or an AsyncOperation, resumes on
            // the next frame here. Unity instead waits until that coroutine ends or that operation
            // is done.
            return true;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.owner) c.done = true;
                if (!c.done && Ready(c, endOfFrame)) Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
                Sweep();
            }
        }

        // OnDisable then OnDestroy (children with their object), then the object counts as destroyed.
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) g.Deactivate();
                SendDestroy(g);
                g.transform.Attach(null);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.Sleep(true);
                if (c is MonoBehaviour m && m.awoken) m.Send("OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        static void SendDestroy(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour m && m.awoken && !m.destroyed) m.Send("OnDestroy");
            foreach (Transform t in g.transform.children.ToArray()) SendDestroy(t.gameObject);
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
        }

        static void Sweep()
        {
            Object.allGameObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // Every root not kept by DontDestroyOnLoad goes at once; then sceneLoaded is raised.
        static void SwitchScene()
        {
            AsyncOperation op = pendingScene;
            pendingScene = null;
            foreach (GameObject g in Roots()) if (!g.keep) DestroyNow(g);
            Sweep();
            op.isDone = true;
            SceneManager.Loaded(op.sceneName);
        }

        // Destroys every object at once and clears the loop, time, input and caches (for tests).
        public static void Reset()
        {
            foreach (GameObject g in Roots()) DestroyNow(g);
            Sweep();
            starts.Clear();
            toDestroy.Clear();
            routines.Clear();
            invokes.Clear();
            pendingScene = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            SceneManager.Reset();
        }
    }
}
