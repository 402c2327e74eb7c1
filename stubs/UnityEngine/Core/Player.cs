// Stub-only driver of the engine stand-in (namespace UnityEngine.StandIn): settings, frames in Unity's order, scene loads, lifecycle calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Settings
    {
        public static string Get(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        public static bool Flag(string name, bool fallback)
        {
            string v = Get(name, null);
            return v == null ? fallback : v.Equals("true", StringComparison.OrdinalIgnoreCase) || v == "1";
        }
    }

    public static class Player
    {
        public static Action<string> SceneBuilder;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();
        internal static string scene = "", pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> lifecycle = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> SceneObjects => roots.ToArray();

        // One frame: Start, Update, coroutines, LateUpdate, end-of-frame coroutines, Destroy queue; a requested scene loads after it.
        public static void Frame(float deltaTime)
        {
            LoadPendingScene();
            Time.Advance(deltaTime);
            Input.BeginFrame();
            foreach (Behaviour b in behaviours.ToArray())
                if (b.on && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e && b is MonoBehaviour m) m.StartCoroutine(e);
                }
            Physics.Step(deltaTime);
            foreach (Behaviour b in behaviours.ToArray()) if (b.on && b.started) Call(b, "Update");
            Resume(false);
            foreach (Behaviour b in behaviours.ToArray()) if (b.on && b.started) Call(b, "LateUpdate");
            foreach (Behaviour cam in behaviours.ToArray()) if (cam.on && cam is Camera c) Render(c);
            Resume(true);
            for (List<Object> due = Due(); due.Count > 0; due = Due()) foreach (Object o in due) DestroyNow(o);
            Input.EndFrame();
            LoadPendingScene();
        }

        // Nothing is drawn; each active renderer's started scripts hear OnWillRenderObject with the camera as Camera.current.
        static void Render(Camera cam)
        {
            Camera.current = cam;
            // No visibility test is made, so every enabled renderer's started scripts hear
            // OnWillRenderObject for each camera, where Unity calls it only when the object is
            // visible to that camera.
            foreach (GameObject root in roots.ToArray())
                foreach (Renderer r in root.GetComponentsInChildren<Renderer>())
                    if (r.enabled) foreach (Behaviour b in r.gameObject.GetComponents<Behaviour>()) if (b.on && b.started) Call(b, "OnWillRenderObject");
            Camera.current = null;
        }

        static List<Object> Due()
        {
            List<Object> due = doomed.FindAll(d => d.time <= Time.time).ConvertAll(d => d.obj);
            doomed.RemoveAll(d => d.time <= Time.time);
            return due;
        }

        static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject g in roots.ToArray()) if (!g.keep) DestroyNow(g);
            scene = name;
            Time.levelStart = Time.time;
            SceneBuilder?.Invoke(name);
        }

        public static void RunInitializeOnLoadMethods(RuntimeInitializeLoadType type)
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null) foreach (AssemblyName n in entry.GetReferencedAssemblies()) Assembly.Load(n);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (Array.Exists(a.GetReferencedAssemblies(), r => r.Name == "UnityEngine"))
                    foreach (Type t in a.GetTypes())
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == type) Call(null, m, null);
        }

        // Takes the object out of the scene: a prefab asset, never awoken, updated or found; Instantiate copies it into the scene.
        public static void MakeAsset(GameObject prefab)
        {
            prefab.transform.Unlink();
            prefab.transform.p = null;
            prefab.asset = true;
            Refresh(prefab);
        }

        // Awake/OnEnable/OnDisable as the object's components become active or inactive in the scene.
        internal static void Refresh(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) RefreshOne(c);
            foreach (Transform t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void RefreshOne(Component c)
        {
            if (!c.awake && Live(c))
            {
                c.awake = true;
                Call(c, "Awake");
            }
            bool live = Live(c);
            if (c is Behaviour b && b.on != (live && b._enabled))
            {
                b.on = !b.on;
                Call(b, b.on ? "OnEnable" : "OnDisable");
            }
            if (!live && c is MonoBehaviour m) StopAll(m);
        }

        static bool Live(Component c) => !c.dying && !c.destroyed && c.gameObject.Live;

        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o) || o.dying) return;
            o.dying = true;
            if (o is GameObject g)
            {
                Refresh(g);
                Bury(g);
                g.transform.Unlink();
            }
            else if (o is Transform)
            {
                o.dying = false;
                Debug.LogError("Can't destroy the Transform of " + o.name + "; destroy its GameObject instead.");
            }
            else if (o is Component c)
            {
                RefreshOne(c);
                if (c.awake) Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                if (c is Behaviour b) behaviours.Remove(b);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Bury(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c.awake) Call(c, "OnDestroy");
                if (c is Behaviour b) behaviours.Remove(b);
                c.destroyed = true;
            }
            foreach (Transform t in g.transform.children.ToArray()) Bury(t.gameObject);
            g.destroyed = true;
        }

        internal static object Call(Component c, string name)
        {
            if (!lifecycle.TryGetValue((c.GetType(), name), out MethodInfo m))
                lifecycle[(c.GetType(), name)] = m = Method(c.GetType(), name, 0);
            return m == null ? null : Call(c, m, null);
        }

        // An exception in a script's method is printed and the frame goes on, as in Unity.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static MethodInfo Method(Type t, string name, int maxParameters)
        {
            for (; t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= maxParameters) return m;
            return null;
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = owner };
            routines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                object y;
                try
                {
                    if (!c.routine.MoveNext()) { End(c); return; }
                    y = c.routine.Current;
                }
                catch (Exception e) { Debug.LogException(e); End(c); return; }
                if (c.done) return;
                if (y is IEnumerator nested) y = Run(c.owner, nested);
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is Coroutine d)
                {
                    if (d.done) continue;
                    d.waiters.Add(c);
                }
                else if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        static void End(Coroutine c)
        {
            Stop(c);
            foreach (Coroutine w in c.waiters) if (!w.done) Step(w);
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            routines.Remove(c);
        }

        internal static void StopAll(MonoBehaviour m)
        {
            foreach (Coroutine c in routines.ToArray()) if (ReferenceEquals(c.owner, m)) Stop(c);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done || c.wait is Coroutine) continue;
                bool ready = c.wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && c.frame < Time.frameCount && (c.wait switch
                {
                    WaitForSeconds _ => Time.time >= c.until,
                    CustomYieldInstruction y => !y.keepWaiting,
                    AsyncOperation a => a.isDone,
                    _ => true
                });
                if (ready) Step(c);
            }
        }
    }
}
