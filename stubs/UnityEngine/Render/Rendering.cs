// Stand-in for Unity's renderers, materials, shaders, textures, sprites and the device camera texture: nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly List<string> ids = new List<string>();
        /// <summary>
        /// This is always true here, while Unity reports whether the shader can run on the current
        /// hardware.
        /// </summary>
        public bool isSupported => true;
        public static Shader Find(string name)
        {
            // Any name yields a shader, created on first request and cached after that. Unity
            // returns null when no shader of that name exists.
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            int i = ids.IndexOf(name);
            if (i < 0) { ids.Add(name); i = ids.Count - 1; }
            return i;
        }
        internal static string NameOf(int id) => ids[id];
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var p in source.props) props[p.Key] = p.Value;
        }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        /// <summary>
        /// This is true only for names set on this material or copied from its source, while Unity
        /// answers from the properties the shader declares.
        /// </summary>
        public bool HasProperty(string name) => props.ContainsKey(name);
        public void SetTexture(string name, Texture t) => props[name] = t;
        public Texture GetTexture(string name) => props.TryGetValue(name, out var t) ? t as Texture : null;
        public void SetMatrix(int id, Matrix4x4 m) => props[Shader.NameOf(id)] = m;
        public Matrix4x4 GetMatrix(string name) => props.TryGetValue(name, out var m) ? (Matrix4x4)m : default;
    }

    public class Renderer : Component
    {
        [SerializeField] bool _enabled = true;
        [SerializeField] Material[] _materials = new Material[0];
        [NonSerialized] bool _instanced;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
        }
        public Material[] sharedMaterials => (Material[])_materials.Clone();
        // The first access gives this renderer its own copies, as Unity does.
        public Material material
        {
            get
            {
                if (_materials.Length == 0) _materials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                if (!_instanced)
                {
                    for (int i = 0; i < _materials.Length; i++)
                        if (_materials[i] != null) _materials[i] = new Material(_materials[i]) { name = _materials[i].name + " (Instance)" };
                    _instanced = true;
                }
                return _materials[0];
            }
            set { sharedMaterial = value; _instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    // Pixels are RGBA bytes, rows from the bottom up as in Unity.
    public class Texture2D : Texture
    {
        byte[] data;
        public Texture2D(int width, int height) { Size(width, height); }
        void Size(int w, int h) { this.width = w; this.height = h; data = new byte[w * h * 4]; }

        public bool LoadImage(byte[] bytes)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null) return false;
            Size(img.Width, img.Height);
            Flip(img.Data, data, width, height);
            return true;
        }

        static void Flip(byte[] from, byte[] to, int w, int h)
        {
            for (int y = 0; y < h; y++) Array.Copy(from, y * w * 4, to, (h - 1 - y) * w * 4, w * 4);
        }

        public byte[] EncodeToPNG()
        {
            var rows = new byte[data.Length];
            Flip(data, rows, width, height);
            var ms = new MemoryStream();
            new ImageWriter().WritePng(rows, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        // Nothing is drawn, so the screen reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        /// <summary>
        /// This is empty because pixels live only in the data array, while Unity uploads the
        /// changed pixels to the GPU here.
        /// </summary>
        public void Apply() { }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped to the edge here, so x = -1 on a
            // 4-pixel-wide texture reads column 0. Unity clamps or repeats them by the texture's
            // wrap mode.
            x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
            int i = (y * width + x) * 4;
            return new Color(data[i] / 255f, data[i + 1] / 255f, data[i + 2] / 255f, data[i + 3] / 255f);
        }

        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            int i = (y * width + x) * 4;
            data[i] = B(c.r); data[i + 1] = B(c.g); data[i + 2] = B(c.b); data[i + 3] = B(c.a);
        }
        static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot argument is ignored and not stored, while Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    // The device camera: its image is blank, its size the screen's.
    public class WebCamTexture : Texture
    {
        public WebCamTexture() { }
        /// <summary>
        /// The requested width, height and frame rate are ignored, and the size always follows the
        /// screen.
        /// </summary>
        public WebCamTexture(int requestedWidth, int requestedHeight, int requestedFPS) { }
        public bool isPlaying { get; private set; }
        public override int width => Screen.width;
        public override int height => Screen.height;
        /// <summary>
        /// This is fixed at 0, while Unity reports the device's rotation of the camera image.
        /// </summary>
        public int videoRotationAngle => 0;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
