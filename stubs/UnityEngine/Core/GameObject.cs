// Stand-in for UnityEngine.GameObject: components, activity, hierarchy search, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, keep;
        Transform _transform;
        /// <summary>
        /// Any int is kept as the layer in this stub; Unity requires a layer from 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is kept as the tag in this stub; Unity rejects a tag that is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Attach(new Transform());
            Player.roots.Add(this);
            foreach (Type t in types) AddComponent(t);
        }

        internal GameObject(string name, Transform t)
        {
            this.name = name;
            Attach(t);
        }

        void Attach(Transform t)
        {
            t.gameObject = this;
            _transform = t;
            if (components.Count == 0) components.Add(t); else components[0] = t;
        }

        public Transform transform => _transform;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.p is null || transform.p.gameObject.activeInHierarchy);

        // Active in the scene: Awake/OnEnable/Update run only then (never on a prefab asset or while being destroyed).
        internal bool Live => active && !dying && !destroyed && (transform.p is null ? !asset : transform.p.gameObject.Live);

        public Scene scene
        {
            get
            {
                GameObject r = transform.root.gameObject;
                return new Scene(r.asset ? null : r.keep ? "DontDestroyOnLoad" : Player.scene);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Player.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform old = transform;
                if (type.IsInstanceOfType(old)) return old;
                var n = (Transform)Activator.CreateInstance(type, true);
                n.TakeOver(old);
                Attach(n);
                old.destroyed = true;
                return n;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Copier.Fill(c, 0);
            if (c is Behaviour b) Player.behaviours.Add(b);
            Player.RefreshOne(c);
            return c;
        }

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components) if (c is T t) found.Add(t);
            foreach (Transform ch in transform.children) ch.gameObject.Collect(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.p)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy) return c;
            }
            return default;
        }

        // Finds an active object in the scene by name or by a path of names joined with '/'.
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, 2);
            foreach (GameObject r in Player.roots.ToArray())
                foreach (Transform t in r.GetComponentsInChildren<Transform>())
                    if (t.name == path[0])
                    {
                        Transform f = path.Length > 1 ? t.Find(path[1]) : t;
                        if (f is not null && f.gameObject.activeInHierarchy) return f.gameObject;
                    }
            return null;
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = Player.Method(c.GetType(), methodName, 1);
                if (m == null) continue;
                received = true;
                Player.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
