// Stand-in for the Unity engine: assets with no renderer (blank textures and sprites of the right size, real PNG
// encoding, sprite atlases, audio, animators, asset bundles read from the stand-in's JSON bundle files).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine.U2D;

namespace UnityEngine
{
    internal static class Assets
    {
        /// <summary>A new blank asset of the asked type, named as asked.</summary>
        internal static Object Blank(Type t, string name)
        {
            if (t == typeof(Sprite) || t == typeof(Object)) return Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), name);
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(100, 100) { name = name };
            if (t == typeof(GameObject)) { var go = Placeholders.New(name, null, true); go.SetScene(Runtime.AssetScene); return go; }
            if (typeof(Component).IsAssignableFrom(t)) return Blank(typeof(GameObject), name) is GameObject g ? g.GetComponent(t) : null;
            if (typeof(ScriptableObject).IsAssignableFrom(t)) { var so = ScriptableObject.CreateInstance(t); so.name = name; return so; }
            var o = (Object)Runtime.Create(t);
            o.name = name;
            return o;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        /// <summary>
        /// Unlike Unity, which copies pixels read from the screen into the texture, this stub's
        /// body is empty, so the texture keeps nothing.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        /// <summary>
        /// Unlike Unity, which uploads the changed pixels to the GPU, these two bodies are empty.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        /// <summary>A real PNG of this blank (black) image.</summary>
        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            Big(ihdr, 0, width); Big(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(ms, "IHDR", ihdr);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row);
            }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        /// <summary>Takes the size of a PNG image; the pixels are not kept.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity also decodes JPG data and loads the pixels; this stub accepts only PNG bytes
            // and reads just the width and height from the header.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        static void Big(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; Big(len, 0, data.Length); s.Write(len);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xffffffff;
            foreach (var b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1; }
            var c = new byte[4]; Big(c, 0, (int)~crc); s.Write(c);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        /// <summary>
        /// Unity keeps pixelsPerUnit on the sprite; this stub drops that argument.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, texture?.name);
        internal static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, string name) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = name ?? "" };
    }

    public class Material : Object { public Color color { get; set; } = Color.white; }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; Heard(clip); }
        /// <summary>
        /// Unity waits for the given delay before playing; both delayed forms here start at once.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip clip) => Heard(clip);
        /// <summary>
        /// Unity scales the one-shot volume by volumeScale; this stub ignores it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => Heard(clip);
        // 聞こえた音（ミュートでない音源の再生）を記録する
        void Heard(AudioClip c) { if (c != null && !mute) { EngineHost.Played.Add(c.name); EngineHost.Output("sound: " + c.name); } }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class RuntimeAnimatorController : Object { }
    public struct AnimatorStateInfo
    {
        internal string state;
        /// <summary>
        /// Unlike Unity, whose state hashes come from Animator.StringToHash, this uses
        /// string.GetHashCode, so the values do not match Unity's hashes.
        /// </summary>
        public int fullPathHash => state.GetHashCode();
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public string CurrentState { get; private set; } = "";
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => CurrentState = stateName;
        /// <summary>
        /// Unity plays the state with this hash; here the body is empty, so CurrentState does not
        /// change.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = CurrentState };
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get; set; } = new Material();
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
    }

    public sealed class AssetBundle : Object
    {
        string[] assets = new string[0];
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>Reads a bundle file of the server stand-in: {"bundle": name, "assets": [names]}.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                var j = Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.UTF8.GetString(binary));
                return new AssetBundle { name = (string)j["bundle"] ?? "", assets = j["assets"]?.ToObject<string[]>() ?? new string[0] };
            }
            catch (Exception) { Debug.LogError("Failed to decompress data for the AssetBundle"); return null; }
        }
        public string[] GetAllAssetNames() => assets.ToArray();
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type)
        {
            var key = name + "|" + type.Name;
            if (!assets.Contains(name)) return null;
            if (!loaded.TryGetValue(key, out var o)) loaded[key] = o = type == typeof(SpriteAtlas) ? new SpriteAtlas { name = name } : Assets.Blank(type, name);
            return o;
        }
        public T[] LoadAllAssets<T>() where T : Object => assets.Select(a => LoadAsset<T>(a)).ToArray();
    }
}

namespace UnityEngine.U2D
{
    /// <summary>Stand-in for a sprite atlas of missing art: each asked name gives a blank sprite of that name.</summary>
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        public Sprite GetSprite(string name)
        {
            // Unity returns null for a name the atlas does not hold; here any name yields a
            // sprite, and a second call gives the same object back.
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = (Sprite)Assets.Blank(typeof(Sprite), name);
            return s;
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
