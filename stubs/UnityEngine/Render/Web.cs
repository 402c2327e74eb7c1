// Stand-in for Unity's WWW (http(s) in the background, files from disk), AssetBundle (the text format in the team notes) and JsonUtility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
        readonly Task task;
        byte[] _bytes;
        string _error;
        AssetBundle _bundle;

        public WWW(string url)
        {
            this.url = url;
            bool online = Application.internetReachability != NetworkReachability.NotReachable;
            task = Task.Run(() => Load(url, online));
        }

        // Without a connection (DEVICE_NETWORK=false when the request is made) an http(s) request fails; files still load.
        async Task Load(string u, bool online)
        {
            try
            {
                if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    if (!online) throw new HttpRequestException("Unable to resolve host: no network connection");
                    using var r = await client.GetAsync(u);
                    _bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                else _bytes = File.ReadAllBytes(u.StartsWith("file://") ? new Uri(u).LocalPath : u);
            }
            catch (Exception e) { _error = e.Message; }
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error { get { task.Wait(); return _error; } }
        public byte[] bytes { get { task.Wait(); return _bytes; } }
        public string text
        {
            get
            {
                var b = bytes;
                if (b == null) return "";
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Texture2D texture
        {
            get
            {
                if (bytes == null) return null;
                var t = new Texture2D(8, 8);
                t.LoadImage(_bytes);
                return t;
            }
        }
        public AssetBundle assetBundle => _bundle ??= error == null ? AssetBundle.Parse(text) : null;
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        readonly List<GameObject> roots = new List<GameObject>();

        public string[] GetAllAssetNames() => roots.ConvertAll(r => r.name.ToLowerInvariant()).ToArray();
        public Object LoadAsset(string name) => roots.Find(r => string.Equals(r.name, name, StringComparison.OrdinalIgnoreCase));
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest { asset = LoadAsset(name) as T };

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var r in roots) DestroyImmediate(r);
            roots.Clear();
            destroyed = true;
        }

        // One line per object: <path> [pos=x,y,z] [rot=x,y,z] [scale=x,y,z] [active=false] [| <Component> field=value ...]...
        internal static AssetBundle Parse(string text)
        {
            var bundle = new AssetBundle();
            var objects = new Dictionary<string, GameObject>();
            var materials = new Dictionary<string, Material>();
            var refs = new List<Action>();
            var inactive = new List<GameObject>();

            GameObject Get(string path)
            {
                if (objects.TryGetValue(path, out var go)) return go;
                int i = path.LastIndexOf('/');
                go = new GameObject(path.Substring(i + 1));
                if (i < 0) { go.SetActive(false); bundle.roots.Add(go); }
                else go.transform.SetParent(Get(path.Substring(0, i)).transform, false);
                return objects[path] = go;
            }

            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var tokens = Tokens(line);
                var go = Get(tokens[0]);
                object target = go.transform;
                for (int i = 1; i < tokens.Count; i++)
                {
                    if (tokens[i] == "|") { target = Add(go, tokens[++i]); continue; }
                    int eq = tokens[i].IndexOf('=');
                    string key = tokens[i].Substring(0, eq), value = tokens[i].Substring(eq + 1);
                    if (target is Transform t && key == "pos") t.localPosition = (Vector3)Convert(value, typeof(Vector3));
                    else if (target is Transform t2 && key == "rot") t2.localRotation = Quaternion.Euler((Vector3)Convert(value, typeof(Vector3)));
                    else if (target is Transform t3 && key == "scale") t3.localScale = (Vector3)Convert(value, typeof(Vector3));
                    else if (target is Transform && key == "active") { if (value == "false") inactive.Add(go); }
                    else Set(target, key, value, objects, materials, refs);
                }
            }
            foreach (var r in refs) r();
            foreach (var go in inactive) go.SetActive(false);
            foreach (var root in bundle.roots) { StandIn.Player.MakeAsset(root); root.SetActive(!inactive.Contains(root)); }
            return bundle;
        }

        static List<string> Tokens(string line)
        {
            var list = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            foreach (char c in line + " ")
            {
                if (c == '"') quoted = !quoted;
                else if (char.IsWhiteSpace(c) && !quoted) { if (sb.Length > 0) list.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(c);
            }
            return list;
        }

        static Component Add(GameObject go, string typeName)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in asm.GetTypes())
                    if ((t.Name == typeName || t.FullName == typeName) && typeof(Component).IsAssignableFrom(t))
                        return t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
            throw new Exception("asset bundle: no component type " + typeName);
        }

        static void Set(object target, string key, string value, Dictionary<string, GameObject> objects, Dictionary<string, Material> materials, List<Action> refs)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo f = null; PropertyInfo p = null;
            for (var t = target.GetType(); t != null && f == null && p == null; t = t.BaseType)
            {
                f = t.GetField(key, all | BindingFlags.DeclaredOnly);
                p = f == null ? t.GetProperty(key, all | BindingFlags.DeclaredOnly) : null;
            }
            if (f == null && p == null) throw new Exception("asset bundle: no field " + key + " on " + target.GetType().Name);
            var type = f != null ? f.FieldType : p.PropertyType;
            Action<object> assign = v => { if (f != null) f.SetValue(target, v); else p.SetValue(target, v); };
            if (value.StartsWith("@"))
                refs.Add(() =>
                {
                    var go = objects[value.Substring(1)];
                    assign(type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (object)go.GetComponent(type));
                });
            else if (type == typeof(Material))
            {
                // The app's shader, with an empty environment-map slot _RSRM.
                if (!materials.TryGetValue(value, out var m)) { materials[value] = m = new Material(Shader.Find("Standard")) { name = value }; m.SetTexture("_RSRM", null); }
                assign(m);
            }
            else assign(Convert(value, type));
        }

        static object Convert(string s, Type type)
        {
            var c = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return s;
            if (type == typeof(bool)) return bool.Parse(s);
            if (type.IsEnum) return Enum.Parse(type, s);
            float[] n = Array.ConvertAll(s.Split(','), x => float.Parse(x, c));
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            return System.Convert.ChangeType(n[0], type, c);
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        // Unity's serializer reads and writes fields only, not properties.
        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo fi) || fi.IsDefined(typeof(NonSerializedAttribute))) info.Properties.RemoveAt(i);
        }

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }
}
