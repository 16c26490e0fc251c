// Stands in for the engine's asset types: TextAsset, Texture, Texture2D, RenderTexture, Sprite, Material, Shader,
// Mesh, Font, AudioClip — plain objects that hold what is set on them; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Plain in-memory versions of Unity asset types. Textures keep a Color32 array. Materials and
    /// property blocks keep dictionaries keyed by property name. The int-keyed setters and getters
    /// turn an ID back into its name through Shader's static ID table before storing or reading.
    /// Most GPU-facing calls are empty or return fixed values.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public byte[] bytes => (byte[])m_Bytes.Clone();
        public override string ToString() => text;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_RGB_4x4 = 48, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
    public enum TextureDimension { Unknown = -1, None = 0, Any = 1, Tex2D = 2, Tex3D = 3, Cube = 4, Tex2DArray = 5, CubeArray = 6 }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public TextureWrapMode wrapModeU { get; set; }
        public TextureWrapMode wrapModeV { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        /// <summary>
        /// mipmapCount is fixed at 1 in this stub, while Unity reports the texture's real number of
        /// mip levels.
        /// </summary>
        public int mipmapCount => 1;
        public Vector2 texelSize => new Vector2(m_Width > 0 ? 1f / m_Width : 0, m_Height > 0 ? 1f / m_Height : 0);
        public TextureDimension dimension { get; set; } = TextureDimension.Tex2D;
        /// <summary>
        /// Returns IntPtr.Zero in this stub, unlike Unity, which returns the graphics API's native
        /// texture handle.
        /// </summary>
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
        public static int masterTextureLimit { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public TextureFormat format { get; private set; }
        public bool alphaIsTransparency { get; set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Init(width, height, format); }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { Init(width, height, format); }
        void Init(int w, int h, TextureFormat f) { m_Width = Math.Max(0, w); m_Height = Math.Max(0, h); format = f; m_Pixels = new Color32[m_Width * m_Height]; }
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); var px = t.m_Pixels; for (int i = 0; i < px.Length; i++) px[i] = new Color32(255, 255, 255, 255); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); var px = t.m_Pixels; for (int i = 0; i < px.Length; i++) px[i] = new Color32(0, 0, 0, 255); return t; } }
        public bool Resize(int width, int height) { Init(width, height, format); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { Init(width, height, format); return true; }
        public Color GetPixel(int x, int y) { if (m_Width == 0 || m_Height == 0) return Color.clear; x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); return m_Pixels[y * m_Width + x]; }
        /// <summary>
        /// Takes the nearest pixel, clamped to the edge, in this stub, while Unity blends
        /// neighbouring pixels and follows the wrap mode.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * m_Width), (int)(v * m_Height));
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
        public Color[] GetPixels() => Array.ConvertAll(m_Pixels, c => (Color)c);
        public Color[] GetPixels(int x, int y, int w, int h) { var r = new Color[w * h]; for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j); return r; }
        public void SetPixels(Color[] colors) { for (int i = 0; i < Math.Min(colors.Length, m_Pixels.Length); i++) m_Pixels[i] = colors[i]; }
        public void SetPixels(int x, int y, int w, int h, Color[] colors) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]); }
        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();
        public void SetPixels32(Color32[] colors) { for (int i = 0; i < Math.Min(colors.Length, m_Pixels.Length); i++) m_Pixels[i] = colors[i]; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which uploads changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public void Compress(bool highQuality) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        /// <summary>Reads the size from PNG/JPEG headers; pixels stay blank.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                Init(w, h, TextureFormat.RGBA32); return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte m = data[i + 1]; int len = (data[i + 2] << 8) | data[i + 3];
                    if (m >= 0xC0 && m <= 0xC3) { int h = (data[i + 5] << 8) | data[i + 6], w = (data[i + 7] << 8) | data[i + 8]; Init(w, h, TextureFormat.RGB24); return true; }
                    i += 2 + len;
                }
            }
            Init(8, 8, TextureFormat.RGBA32);
            return false;
        }
        public void LoadRawTextureData(byte[] data) { }
        public byte[] GetRawTextureData() { var b = new byte[m_Pixels.Length * 4]; for (int i = 0; i < m_Pixels.Length; i++) { b[i * 4] = m_Pixels[i].r; b[i * 4 + 1] = m_Pixels[i].g; b[i * 4 + 2] = m_Pixels[i].b; b[i * 4 + 3] = m_Pixels[i].a; } return b; }
        /// <summary>Writes a minimal valid PNG of the texture's pixels.</summary>
        public byte[] EncodeToPNG() => PngWriter.Write(m_Width, m_Height, m_Pixels);
        /// <summary>
        /// Returns PNG bytes in this stub, unlike Unity, which encodes JPEG; the quality argument
        /// is ignored.
        /// </summary>
        public byte[] EncodeToJPG() => EncodeToPNG();
        public byte[] EncodeToJPG(int quality) => EncodeToPNG();
        /// <summary>
        /// Returns default Rects and leaves this texture unchanged, unlike Unity, which packs the
        /// given textures into it and returns their UV rectangles.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding) => new Rect[textures.Length];
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize) => new Rect[textures.Length];
        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipmap, bool linear, IntPtr nativeTex) => new Texture2D(width, height, format, mipmap);
        public void UpdateExternalTexture(IntPtr nativeTex) { }
    }

    internal static class PngWriter
    {
        internal static byte[] Write(int w, int h, Color32[] px)
        {
            var raw = new System.IO.MemoryStream();
            for (int y = h - 1; y >= 0; y--) { raw.WriteByte(0); for (int x = 0; x < w; x++) { var c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); } }
            var z = new System.IO.MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) { raw.Position = 0; raw.CopyTo(zs); }
            var o = new System.IO.MemoryStream();
            o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13]; BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            var len = new byte[4]; BE(len, 0, data.Length); s.Write(len, 0, 4);
            var td = new byte[4 + data.Length]; Encoding.ASCII.GetBytes(type, 0, 4, td, 0); Array.Copy(data, 0, td, 4, data.Length);
            s.Write(td, 0, td.Length);
            uint crc = 0xFFFFFFFF; foreach (var b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            crc ^= 0xFFFFFFFF; var cb = new byte[4]; BE(cb, 0, (int)crc); s.Write(cb, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTextureFormat format { get; set; }
        public int depth { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; }
        [Obsolete] public bool generateMips { get => autoGenerateMips; set => autoGenerateMips = value; }
        public bool enableRandomWrite { get; set; }
        public bool isPowerOfTwo { get; set; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; this.depth = depth; this.format = format; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
        public bool Create() { m_Created = true; return true; }
        bool m_Created;
        public bool IsCreated() => m_Created;
        public void Release() { m_Created = false; }
        public void DiscardContents() { }
        public void MarkRestoreExpected() { }
        /// <summary>
        /// Each call builds a new RenderTexture in this stub and ReleaseTemporary does nothing,
        /// while Unity reuses textures from a pool; the readWrite and antiAliasing arguments are
        /// ignored.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) => new RenderTexture(width, height, depthBuffer, format);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
        public static bool SupportsStencil(RenderTexture rt) => true;
    }

    public class Cubemap : Texture { public Cubemap(int width, TextureFormat format, bool mipmap) { m_Width = width; m_Height = width; } }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) { var s = Create(texture, rect, pivot, pixelsPerUnit); s.border = border; return s; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        public int maximumLOD { get; set; }
        public static int globalMaximumLOD { get; set; }
        public bool isSupported => true;
        public int renderQueue { get; internal set; } = 2000;
        /// <summary>
        /// Any non-null name yields a shader here, created once and cached per name, unlike Unity,
        /// which returns null when no shader has that name; isSupported is always true as well.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (s_Shaders) { if (!s_Shaders.TryGetValue(name, out var s)) { s = new Shader(); s.name = name; s_Shaders[name] = s; } return s; }
        }
        public static int PropertyToID(string name) { lock (s_Ids) { if (!s_Ids.TryGetValue(name, out var id)) { id = s_Ids.Count + 1; s_Ids[name] = id; } return id; } }
        internal static string IdToName(int id) { lock (s_Ids) foreach (var kv in s_Ids) if (kv.Value == id) return kv.Key; return "#" + id; }
        public static void SetGlobalFloat(string name, float value) => s_Globals[name] = value;
        public static void SetGlobalFloat(int id, float value) => s_Globals[IdToName(id)] = value;
        public static void SetGlobalInt(string name, int value) => s_Globals[name] = (float)value;
        public static void SetGlobalColor(string name, Color value) => s_Globals[name] = value;
        public static void SetGlobalColor(int id, Color value) => s_Globals[IdToName(id)] = value;
        public static void SetGlobalVector(string name, Vector4 value) => s_Globals[name] = value;
        public static void SetGlobalVector(int id, Vector4 value) => s_Globals[IdToName(id)] = value;
        public static void SetGlobalTexture(string name, Texture value) => s_Globals[name] = value;
        public static void SetGlobalTexture(int id, Texture value) => s_Globals[IdToName(id)] = value;
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => s_Globals[name] = value;
        public static float GetGlobalFloat(string name) => s_Globals.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public static Color GetGlobalColor(string name) => s_Globals.TryGetValue(name, out var v) && v is Color c ? c : default(Color);
        public static Vector4 GetGlobalVector(string name) => s_Globals.TryGetValue(name, out var v) && v is Vector4 c ? c : default(Vector4);
        public static void EnableKeyword(string keyword) { s_Globals["kw:" + keyword] = true; }
        public static void DisableKeyword(string keyword) { s_Globals.Remove("kw:" + keyword); }
        public static bool IsKeywordEnabled(string keyword) => s_Globals.ContainsKey("kw:" + keyword);
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        HashSet<string> m_Keywords = new HashSet<string>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public int passCount => 1;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { if (source != null) { shader = source.shader; m_Props = new Dictionary<string, object>(source.m_Props); m_Keywords = new HashSet<string>(source.m_Keywords); renderQueue = source.renderQueue; name = source.name; } }
        [Obsolete] public Material(string contents) { shader = Shader.Find(contents); }
        internal override Object CloneAsset() { var m = new Material(this); return m; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public string[] shaderKeywords { get { var a = new string[m_Keywords.Count]; m_Keywords.CopyTo(a); return a; } set { m_Keywords = new HashSet<string>(value ?? new string[0]); } }
        static string N(int id) => Shader.IdToName(id);
        T Get<T>(string n, T def) => m_Props.TryGetValue(n, out var v) && v is T t ? t : def;
        /// <summary>
        /// Reports _Color and _MainTex as present on every material in this stub, while Unity
        /// answers from the material's shader.
        /// </summary>
        public bool HasProperty(string name) => m_Props.ContainsKey(name) || name == "_Color" || name == "_MainTex";
        public bool HasProperty(int id) => HasProperty(N(id));
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public void SetFloat(int id, float value) => m_Props[N(id)] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => Get(N(id), 0f);
        public void SetInt(string name, int value) => m_Props[name] = (float)value;
        public void SetInt(int id, int value) => m_Props[N(id)] = (float)value;
        public int GetInt(string name) => (int)Get(name, 0f);
        public int GetInt(int id) => (int)Get(N(id), 0f);
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public void SetColor(int id, Color value) => m_Props[N(id)] = value;
        public Color GetColor(string name) => Get(name, name == "_Color" ? Color.white : default(Color));
        public Color GetColor(int id) => GetColor(N(id));
        public void SetVector(string name, Vector4 value) => m_Props[name] = value;
        public void SetVector(int id, Vector4 value) => m_Props[N(id)] = value;
        public Vector4 GetVector(string name) => Get(name, default(Vector4));
        public Vector4 GetVector(int id) => Get(N(id), default(Vector4));
        public void SetMatrix(string name, Matrix4x4 value) => m_Props[name] = value;
        public void SetMatrix(int id, Matrix4x4 value) => m_Props[N(id)] = value;
        public Matrix4x4 GetMatrix(string name) => Get(name, Matrix4x4.identity);
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public void SetTexture(int id, Texture value) => m_Props[N(id)] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int id) => Get<Texture>(N(id), null);
        public void SetTextureOffset(string name, Vector2 value) => m_Props[name + "_ST.offset"] = value;
        public void SetTextureOffset(int id, Vector2 value) => SetTextureOffset(N(id), value);
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => m_Props[name + "_ST.scale"] = value;
        public void SetTextureScale(int id, Vector2 value) => SetTextureScale(N(id), value);
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
        public void SetFloatArray(string name, float[] values) => m_Props[name] = values;
        public void SetFloatArray(string name, List<float> values) => m_Props[name] = values.ToArray();
        public void SetVectorArray(string name, Vector4[] values) => m_Props[name] = values;
        public void SetColorArray(string name, Color[] values) => m_Props[name] = values;
        public void SetMatrixArray(string name, Matrix4x4[] values) => m_Props[name] = values;
        public void SetBuffer(string name, object value) => m_Props[name] = value;
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
        public void SetOverrideTag(string tag, string val) => m_Props["tag:" + tag] = val;
        /// <summary>
        /// searchFallbacks is ignored in this stub; only tags set through SetOverrideTag are found.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks) => Get("tag:" + tag, "");
        public string GetTag(string tag, bool searchFallbacks, string defaultValue) => Get("tag:" + tag, defaultValue);
        public void SetPass(int pass) { }
        public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) { m_Props = new Dictionary<string, object>(mat.m_Props); m_Keywords = new HashSet<string>(mat.m_Keywords); } }
        public void Lerp(Material start, Material end, float t)
        {
            foreach (var kv in start.m_Props)
            {
                if (!end.m_Props.TryGetValue(kv.Key, out var e)) continue;
                if (kv.Value is float a && e is float b) m_Props[kv.Key] = Mathf.Lerp(a, b, t);
                else if (kv.Value is Color ca && e is Color cb) m_Props[kv.Key] = Color.Lerp(ca, cb, t);
            }
        }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public bool isEmpty => m_Props.Count == 0;
        public void Clear() => m_Props.Clear();
        static string N(int id) => Shader.IdToName(id);
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public void SetFloat(int id, float value) => m_Props[N(id)] = value;
        public void SetInt(string name, int value) => m_Props[name] = (float)value;
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public void SetColor(int id, Color value) => m_Props[N(id)] = value;
        public void SetVector(string name, Vector4 value) => m_Props[name] = value;
        public void SetVector(int id, Vector4 value) => m_Props[N(id)] = value;
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public void SetTexture(int id, Texture value) => m_Props[N(id)] = value;
        public void SetMatrix(string name, Matrix4x4 value) => m_Props[name] = value;
        public void SetFloatArray(string name, float[] values) => m_Props[name] = values;
        public void SetVectorArray(string name, Vector4[] values) => m_Props[name] = values;
        public float GetFloat(string name) => m_Props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public float GetFloat(int id) => GetFloat(N(id));
        public Color GetColor(string name) => m_Props.TryGetValue(name, out var v) && v is Color c ? c : default(Color);
        public Vector4 GetVector(string name) => m_Props.TryGetValue(name, out var v) && v is Vector4 c ? c : default(Vector4);
        public Texture GetTexture(string name) => m_Props.TryGetValue(name, out var v) ? v as Texture : null;
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector2[] uv3 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Bounds bounds { get; set; }
        public int vertexCount => m_Vertices.Length;
        public int subMeshCount { get; set; } = 1;
        public int blendShapeCount => 0;
        public bool isReadable => true;
        public void Clear() { Clear(true); }
        /// <summary>
        /// Clears only vertices, triangles, uv, colors and normals in this stub, while Unity clears
        /// all vertex data; tangents, uv2, uv3, colors32, bone data and bounds are kept.
        /// </summary>
        public void Clear(bool keepVertexLayout) { m_Vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; normals = new Vector3[0]; }
        public void RecalculateBounds() { if (m_Vertices.Length == 0) { bounds = default(Bounds); return; } var b = new Bounds(m_Vertices[0], Vector3.zero); foreach (var v in m_Vertices) b.Encapsulate(v); bounds = b; }
        public void RecalculateNormals() { }
        public void RecalculateTangents() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLogerReadable) { }
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
        public void SetColors(List<Color32> inColors) => colors32 = inColors.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else if (channel == 1) uv2 = uvs.ToArray(); else uv3 = uvs.ToArray(); }
        public void SetNormals(List<Vector3> inNormals) => normals = inNormals.ToArray();
        /// <summary>
        /// The submesh argument is ignored in this stub: all index overloads share one triangle
        /// array, unlike Unity, which keeps indices per submesh.
        /// </summary>
        public void SetTriangles(int[] tris, int submesh) => triangles = tris;
        public void SetTriangles(List<int> tris, int submesh) => triangles = tris.ToArray();
        public int[] GetTriangles(int submesh) => triangles;
        public int[] GetIndices(int submesh) => triangles;
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => triangles = indices;
        public void GetVertices(List<Vector3> vs) { vs.Clear(); vs.AddRange(m_Vertices); }
        public int GetBlendShapeIndex(string blendShapeName) => -1;
        public string GetBlendShapeName(int shapeIndex) => "";
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which fills the mesh from the combined
        /// instances.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine) { }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) { }
    }
    public struct CombineInstance { public Mesh mesh { get; set; } public int subMeshIndex { get; set; } public Matrix4x4 transform { get; set; } }
    public struct BoneWeight { public float weight0, weight1, weight2, weight3; public int boneIndex0, boneIndex1, boneIndex2, boneIndex3; }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public struct CharacterInfo { public int index; public float width; public int size; public FontStyle style; public int advance { get; set; } public int glyphWidth { get; set; } public int glyphHeight { get; set; } public int minX { get; set; } public int maxX { get; set; } public int minY { get; set; } public int maxY { get; set; } public Vector2 uvBottomLeft { get; set; } public Vector2 uvTopRight { get; set; } public Vector2 uvTopLeft { get; set; } public Vector2 uvBottomRight { get; set; } public Rect uv; public Rect vert; public bool flipped; }
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        public bool dynamic => true;
        public int fontSize { get; set; } = 16;
        public int ascent => fontSize;
        public int lineHeight => fontSize;
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
        public static event Action<Font> textureRebuilt;
        /// <summary>
        /// Always true in this stub, while Unity reports whether the font holds the character.
        /// </summary>
        public bool HasCharacter(char c) => true;
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        /// <summary>Fills a plain glyph box: advance of half the size (whole size for wide characters).</summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            if (size <= 0) size = fontSize;
            int adv = ch > 0x2E80 ? size : Math.Max(1, size / 2);
            info = new CharacterInfo { index = ch, size = size, style = style, advance = adv, glyphWidth = adv, glyphHeight = size, minX = 0, maxX = adv, minY = 0, maxY = size, width = adv, vert = new Rect(0, 0, adv, -size), uv = new Rect(0, 0, 1, 1) };
            return true;
        }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info, size, FontStyle.Normal);
        public bool GetCharacterInfo(char ch, out CharacterInfo info) => GetCharacterInfo(ch, out info, fontSize, FontStyle.Normal);
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) => new Font(fontnames.Length > 0 ? fontnames[0] : "") { fontSize = size };
        /// <summary>
        /// Returns a fixed one-entry list in this stub rather than the fonts installed on the
        /// system.
        /// </summary>
        public static string[] GetOSInstalledFontNames() => new[] { "Arial" };
    }
}
