// Stand-in for Unity's serialization as Instantiate and scene loading use it: copies serialized fields, remapping references into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
    static class Copier
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly HashSet<Type> core = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        // A copy of the original's GameObject hierarchy, under parent (same local pose) or a root (same world pose).
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(src, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            Transform t = copy.transform;
            if (Object.Dead(parent))
            {
                Player.roots.Add(copy);
                t.position = src.transform.position;
                t.rotation = src.transform.rotation;
            }
            else
            {
                t.p = parent;
                parent.children.Add(t);
            }
            Player.Refresh(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform st = s.transform, t = (Transform)Activator.CreateInstance(st.GetType(), true);
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            var g = new GameObject(s.name, t) { active = s.active, layer = s.layer, tag = s.tag };
            map[s] = g;
            foreach (Component c in s.components)
            {
                Component n = t;
                if (!ReferenceEquals(c, st))
                {
                    n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = g;
                    g.components.Add(n);
                }
                if (n is Behaviour b)
                {
                    b._enabled = ((Behaviour)c)._enabled;
                    Player.behaviours.Add(b);
                }
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform ch in st.children)
            {
                Transform ct = CopyTree(ch.gameObject, map, pairs).transform;
                ct.p = t;
                t.children.Add(ct);
            }
            return g;
        }

        // Engine stand-ins keep their state in private fields too; scripts' serialized fields are public or [SerializeField].
        static bool Engine(Type t) => t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Vuforia";

        static bool Serialized(FieldInfo f, bool engine) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) && Copyable(f.FieldType);

        /// <summary>
        /// Arrays and lists of arrays or lists pass this check; Unity does not serialize nested
        /// collections.
        /// </summary>
        static bool Copyable(Type t) =>
            t.IsValueType || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray ? Copyable(t.GetElementType())
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Copyable(t.GetGenericArguments()[0])
                : t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true);

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); !core.Contains(t); t = t.BaseType)
            {
                bool engine = Engine(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (Serialized(f, engine)) f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map));
            }
        }

        static object Copy(object v, Type t, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            // A field declared as object keeps the same reference in the copy; Unity does not
            // serialize such fields.
            if (v == null || v is string || v.GetType().IsValueType || t == typeof(object)) return v;
            if (v is Array a)
            {
                Type e = t.GetElementType();
                Array r = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), e, map), i);
                return r;
            }
            if (v is IList l)
            {
                Type e = t.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(t);
                foreach (object x in l) r.Add(Copy(x, e, map));
                return r;
            }
            // This builds the value's own runtime type, while Unity serializes such a field by its
            // declared type, so a derived instance comes back as the base type.
            object c = New(v.GetType());
            CopyFields(v, c, map);
            return c;
        }

        static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // As a scene load leaves them: a script's serialized strings, arrays, lists and [Serializable] objects are never null.
        internal static void Fill(object o, int depth)
        {
            for (Type t = o.GetType(); !core.Contains(t); t = t.BaseType)
            {
                if (Engine(t)) continue;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    Type ft = f.FieldType;
                    if (!Serialized(f, false) || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(ft) || ft == typeof(object) || ft.IsAbstract || depth > 5) continue;
                    object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : New(ft);
                    if (!(v is string || v is IList)) Fill(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }
    }
}
