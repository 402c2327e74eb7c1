// Stands in for UnityEngine.AndroidJavaClass/AndroidJavaObject: Java class names resolve to C# classes of the same full name ($ -> +),
// else to the Android stand-in of the same simple name (the host app's class).
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly object obj;
        readonly Type type;

        protected AndroidJavaObject(Type type, object obj) { this.type = type; this.obj = obj; }

        public AndroidJavaObject(string className, params object[] args) : this(FindClass(className), null)
        {
            obj = Activator.CreateInstance(type, Unwrap(args));
        }

        internal static Type FindClass(string className)
        {
            string name = className.Replace('$', '+');
            Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
            if (t == null)
            {
                try
                {
                    Assembly android = Assembly.Load("Android");
                    t = android.GetType(name) ?? android.GetTypes().FirstOrDefault(x => x.Name == name.Substring(name.LastIndexOf('.') + 1));
                }
                catch (System.IO.IOException) { }
            }
            // Failed lookups throw a plain Exception here; Unity throws AndroidJavaException.
            if (t == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
            return t;
        }

        static object[] Unwrap(object[] args)
        {
            return (args ?? new object[] { null }).Select(a => a is AndroidJavaObject j ? j.obj : a).ToArray();
        }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(value == null ? null : new AndroidJavaObject(value.GetType(), value));
            return (T)value;
        }

        object Invoke(string method, object[] args, bool isStatic)
        {
            object[] a = Unwrap(args);
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            MethodInfo[] candidates = type.GetMethods(flags).Where(m => m.Name == method && m.GetParameters().Length == a.Length).ToArray();
            // If no method with that many parameters accepts the argument types, the first one is
            // called anyway; Unity matches on the argument types and fails instead.
            MethodInfo mi = candidates.FirstOrDefault(m => m.GetParameters().Select((p, i) => a[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(a[i])).All(ok => ok))
                ?? candidates.FirstOrDefault();
            if (mi == null) throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + method);
            return mi.Invoke(isStatic ? null : obj, a);
        }

        public void Call(string method, params object[] args) { Invoke(method, args, false); }
        public T Call<T>(string method, params object[] args) { return Wrap<T>(Invoke(method, args, false)); }
        public void CallStatic(string method, params object[] args) { Invoke(method, args, true); }
        public T CallStatic<T>(string method, params object[] args) { return Wrap<T>(Invoke(method, args, true)); }

        public T GetStatic<T>(string field)
        {
            FieldInfo f = type.GetField(field, BindingFlags.Public | BindingFlags.Static);
            if (f != null) return Wrap<T>(f.GetValue(null));
            PropertyInfo p = type.GetProperty(field, BindingFlags.Public | BindingFlags.Static);
            if (p == null) throw new Exception("java.lang.NoSuchFieldError: " + type.FullName + "." + field);
            return Wrap<T>(p.GetValue(null));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }
}
