// Stand-in for Unity's media types (not the real engine): sprites and renderers with bounds but no
// drawing, meshes, textures held in memory with real PNG encoding, audio clips and sources with
// timing but no sound, Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        /// <summary>Unity sets this from the import settings; a host makes an unreadable texture with it.</summary>
        public bool isReadable { get; set; } = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// format and mipmap are ignored: pixels are always held as Colors, and EncodeToPNG always
        /// writes RGBA. Unity keeps the chosen format and builds mipmaps when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            if (!isReadable) throw new UnityException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
            // Out-of-range coordinates are always clamped to the edge here. Unity clamps or
            // repeats them according to the texture's wrap mode.
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public void SetPixels(Color[] c) { pixels = c.ToArray(); }
        /// <summary>The stand-in's screen is blank, so what is read is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    pixels[(y + destY) * width + x + destX] = Color.black;
        }
        /// <summary>
        /// Does nothing in this stub, because GetPixel and EncodeToPNG read the array directly. In
        /// Unity, Apply uploads the changed pixels to the GPU, and rendering shows them only after
        /// it is called.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255));
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, width); BigEndian(header, 4, height);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            BigEndian(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            uint crc = 0xffffffff;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(len, 0, (int)~crc);
            s.Write(len, 0, 4);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        /// <summary>Local bounds: rect in units around the pivot (pivot in pixels).</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
                Vector3 center = new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0);
                return new Bounds(center, size);
            }
        }

        /// <summary>pivot is normalised (0..1), as in Unity's Sprite.Create.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
        internal Material Copy() { Material m = new Material { name = name + " (Instance)" }; foreach (var kv in colors) m.colors[kv.Key] = kv.Value; return m; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material sharedMaterial = new Material { name = "Default-Material" };
        bool ownMaterial;
        /// <summary>The first read gives this renderer its own copy, as Unity's does.</summary>
        public Material material
        {
            get { if (!ownMaterial) { sharedMaterial = sharedMaterial.Copy(); ownMaterial = true; } return sharedMaterial; }
            set { sharedMaterial = value; ownMaterial = true; }
        }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public override Bounds bounds
        {
            get { if (sprite == null) return base.bounds; Bounds b = sprite.bounds; return Collider.Transformed(transform, b.center, b.size); }
        }
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class TrailRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public float emissionRate = 10;
        public bool enableEmission = true;
        public float startSize = 1;
    }

    public class Mesh : Object
    {
        Vector2[] _uv = new Vector2[0];
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        /// <summary>Get returns a copy, as Unity's does.</summary>
        public Vector2[] uv { get { return _uv.ToArray(); } set { _uv = value.ToArray(); } }
        internal Mesh Copy() { return new Mesh { name = name + " Instance", _uv = _uv.ToArray(), vertices = vertices.ToArray(), triangles = triangles.ToArray() }; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        bool ownMesh;
        /// <summary>The first read gives this object its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get { if (!ownMesh) { sharedMesh = sharedMesh == null ? new Mesh() : sharedMesh.Copy(); ownMesh = true; } return sharedMesh; }
            set { sharedMesh = value; ownMesh = true; }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Keeps only the name and the length in seconds. channels and stream are dropped and
            // no sample data exists, unlike a Unity clip, which holds its samples.
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>No sound: isPlaying is true for clip.length seconds after Play, or until stopped.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        /// <summary>What PlayOneShot played last (the stand-in's record, for a host to show).</summary>
        public AudioClip lastOneShot;
        float endTime = -1;

        public bool isPlaying { get { return clip != null && (loop ? endTime >= 0 : Time.time < endTime); } }
        public void Play() { endTime = clip == null ? -1 : Time.time + clip.length; }
        public void Stop() { endTime = -1; }
        /// <summary>
        /// Pause acts as Stop here: isPlaying turns false and a later Play starts from the
        /// beginning. Unity keeps the playback position so the clip can be resumed.
        /// </summary>
        public void Pause() { endTime = -1; }
        public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { lastOneShot = oneShot; }
    }

    /// <summary>Files under Resources/ beside the program; text files load as TextAssets.</summary>
    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static TextAsset Read(string file)
        {
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        public static Object Load(string path) { return Load<Object>(path); }
        /// <summary>
        /// Every matching file is read as text and then cast to T. Asking for any type other than
        /// TextAsset or Object therefore gives null, whereas Unity loads textures, audio and other
        /// assets by type.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : Read(file) as T;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(Read).OfType<T>().ToArray();
        }
    }

    /// <summary>Kept in a file under persistentDataPath, so values outlive the program.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != File_)
                {
                    loadedFrom = File_;
                    values = File.Exists(File_)
                        ? File.ReadAllLines(File_).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { string v; return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        /// <summary>
        /// SetInt and SetString rewrite the whole file on every call here. Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(File_, Values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }
}
