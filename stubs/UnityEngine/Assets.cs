// Stand-in for the Unity engine (UnityEngine): assets: textures (pixels kept in memory), materials (property
// values kept in dictionaries), shaders, sprites, audio clips, text assets, and Resources.Load, which reads the
// text resources shipped beside the game (Resources/<path>.txt|.xml|.json|...) and hands a blank placeholder
// for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Bilinear
    }

    public class Texture : Object
    {
        static int s_NextNativeID = 1;

        internal int m_NativeID = s_NextNativeID++;
        internal int m_Width;
        internal int m_Height;

        protected Texture()
        {
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public int GetNativeTextureID()
        {
            return m_NativeID;
        }

        internal override Object CopyAsset()
        {
            Texture copy = (Texture)ShallowCopy();
            copy.m_NativeID = s_NextNativeID++;
            return copy;
        }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false)
        {
        }

        /// <summary>
        /// The width, height and format are kept, but mipmap and linear are ignored, so no mip
        /// chain is built. Unity builds a mip chain when mipmap is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            m_Pixels = new Color32[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; private set; }

        public Color32[] GetPixels32()
        {
            return GetPixels32(0);
        }

        public Color32[] GetPixels32(int miplevel)
        {
            // The miplevel argument is ignored, so this always returns a copy of the full-size
            // pixels. Unity returns the pixels of the requested mip level.
            return (Color32[])m_Pixels.Clone();
        }

        public void SetPixels32(Color32[] colors, int miplevel)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
            {
                Debug.LogError("Texture2D.SetPixels32: array size does not match the texture (" + m_Width + "x" + m_Height + ")");
                return;
            }
            Array.Copy(colors, m_Pixels, colors.Length);
        }

        /// <summary>
        /// The body is empty, so pixels live only in the in-memory array. In Unity, Apply uploads
        /// the changed pixels to the graphics card.
        /// </summary>
        public void Apply()
        {
        }

        internal override Object CopyAsset()
        {
            Texture2D copy = (Texture2D)base.CopyAsset();
            copy.m_Pixels = (Color32[])m_Pixels.Clone();
            return copy;
        }
    }

    public sealed class Shader : Object
    {
    }

    public class Material : Object
    {
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
        public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
        public Color GetColor(string propertyName) { return m_Colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }

        internal override Object CopyAsset()
        {
            return new Material(this);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class AudioClip : Object
    {
        // Seconds; blank placeholder clips last 0 s.
        public float length { get; internal set; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get
            {
                // Unity drops a UTF-8 byte order mark.
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class AsyncOperation
    {
    }

    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        // A text asset when Resources/<path>.<ext> ships with the game, else a blank Texture2D (missing art).
        public static Object Load(string path)
        {
            Object found = LoadText(path);
            return found != null ? found : Load(path, typeof(Texture2D));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// Unity returns null for a path it cannot find. Here a missing path of a non-text type
        /// gives a cached blank placeholder instead, so a missing texture, material, sprite or
        /// prefab still comes back non-null. Only a TextAsset request gives null, as in Unity.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == null || systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                Object text = LoadText(path);
                if (text != null || systemTypeInstance == typeof(TextAsset))
                    return text;
            }
            return Placeholder(path, systemTypeInstance ?? typeof(Texture2D));
        }

        /// <summary>
        /// This does nothing and returns an empty operation, while Unity unloads assets that are no
        /// longer referenced. Every asset loaded here stays in s_Loaded.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        static TextAsset LoadText(string path)
        {
            string key = "TextAsset:" + path;
            if (s_Loaded.TryGetValue(key, out Object cached))
                return (TextAsset)cached;
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string extension in s_TextExtensions)
            {
                string file = Path.Combine(root, path + extension);
                if (!File.Exists(file))
                    continue;
                TextAsset asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                s_Loaded[key] = asset;
                return asset;
            }
            return null;
        }

        // A blank object of the asked type, named after the path, the same one for every load of that path.
        static Object Placeholder(string path, Type type)
        {
            if (type == typeof(Object) || type == typeof(Texture))
                type = typeof(Texture2D);
            string key = type.FullName + ":" + path;
            if (s_Loaded.TryGetValue(key, out Object cached))
                return cached;
            string name = Path.GetFileName(path);
            Object asset;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(name, true);
                asset = type == typeof(GameObject) ? prefab : type == typeof(Transform) ? prefab.transform : (Object)prefab.AddComponent(type);
            }
            else if (type == typeof(Texture2D))
                asset = new Texture2D(2, 2);
            else if (type == typeof(Material))
                asset = new Material((Shader)null);
            else if (type == typeof(Sprite))
                asset = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
                asset = (Object)Activator.CreateInstance(type, true);
            else
                return null;
            asset.name = name;
            s_Loaded[key] = asset;
            return asset;
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
        }
    }
}
