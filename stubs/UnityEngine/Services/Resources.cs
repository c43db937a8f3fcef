// Stand-in for the game engine (UnityEngine): Resources (files beside the build, registered objects) and the asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] Extensions = { ".json", ".txt", ".png" };
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        /// <summary>
        /// Unity's Resources has no Register; here objects registered this way are found by Load
        /// and LoadAll ahead of any file.
        /// </summary>
        public static void Register(string path, Object obj) => registered[Normalize(path)] = obj;

        internal static void Reset()
        {
            registered.Clear();
            cache.Clear();
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            if (registered.TryGetValue(path, out Object r) && As(r, systemTypeInstance) != null) return As(r, systemTypeInstance);
            foreach (string ext in Extensions)
            {
                string file = Path.Combine(Root, path + ext);
                Object o = File.Exists(file) ? As(LoadFile(file, systemTypeInstance), systemTypeInstance) : null;
                if (o != null) return o;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Normalize(path);
            var found = new List<T>();
            foreach (var pair in registered)
                if ((path.Length == 0 || pair.Key == path || pair.Key.StartsWith(path + "/")) && As(pair.Value, typeof(T)) is T t) found.Add(t);
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    if (Extensions.Contains(Path.GetExtension(file)) && As(LoadFile(file, typeof(T)), typeof(T)) is T t && !found.Contains(t)) found.Add(t);
            return found.ToArray();
        }

        static Object As(Object o, Type type)
        {
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static Object LoadFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file);
            Func<Object> text = () => new TextAsset(File.ReadAllText(file)) { name = name };
            if (ext == ".png")
            {
                var sprite = (Sprite)Cached(file, () =>
                {
                    var tex = new Texture2D(2, 2) { name = name };
                    tex.LoadImage(File.ReadAllBytes(file));
                    var s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    s.name = name;
                    return s;
                });
                return typeof(Texture).IsAssignableFrom(type) ? sprite.texture : sprite;
            }
            if (ext == ".txt" || type == typeof(TextAsset)) return Cached(file + "|text", text);
            var json = JObject.Parse(File.ReadAllText(file));
            string script = (string)json["m_Script"], prefab = (string)json["m_GameObject"];
            if (script != null)
                return Cached(file, () =>
                {
                    Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(x => x != null);
                    if (t == null) Debug.LogError("Resources: no class " + script + " for " + file);
                    return t == null ? null : ScriptableObject.CreateInstance(t);
                }, so =>
                {
                    so.name = name;
                    JsonSerializer.Create(UnityJson.Settings(true)).Populate(json.CreateReader(), so);
                });
            if (prefab != null)
                return Cached(file, () =>
                {
                    var go = GameObject.CreateAsset(prefab);
                    go.AddComponent<RectTransform>();
                    return go;
                });
            return Cached(file + "|text", text);
        }

        static Object Cached(string key, Func<Object> make, Action<Object> fill = null)
        {
            if (cache.TryGetValue(key, out Object o)) return o;
            o = cache[key] = make();
            if (o != null && fill != null) fill(o);
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset() : this("") { }

        public TextAsset(string text) => content = text ?? "";

        public string text => content;
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Only the width and height from the PNG header are read and no pixels are kept, unlike
        /// Unity, which decodes the image data into the texture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (!Png.ReadSize(data, out int w, out int h)) return false;
            width = w;
            height = h;
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored, unlike Unity, whose sprite uses them; here the sprite
        /// keeps only its texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public class Font : Object
    {
        public Font() { }
    }
}
