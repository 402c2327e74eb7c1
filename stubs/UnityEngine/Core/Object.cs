// Stand-in for UnityEngine.Object: names, "destroyed equals null", Instantiate (deep copy), Destroy, DontDestroyOnLoad, FindObjectOfType.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed, dying;

        public virtual string name { get => _name; set => _name = value; }

        internal static bool Dead(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Copier.Clone(original, null);
        public static Object Instantiate(Object original, Transform parent) => Copier.Clone(original, parent);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!Dead(obj)) Player.doomed.Add((obj, Time.time + t));
        }

        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Player.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the object's hierarchy in this stub; Unity applies
            // DontDestroyOnLoad only to root objects and warns otherwise.
            if (g) g.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Player.roots.ToArray())
                if (g.GetComponentInChildren<T>() is T t) return t;
            return null;
        }
    }
}
