// Stands in for the engine's Resources, ResourceRequest, AssetBundle(+Request/CreateRequest/Manifest) and Caching:
// a load returns a blank asset of the asked type (a file below EngineHost.ResourcesFolder gives a TextAsset its
// content, a ScriptableObject the fields of its JSON, else what EngineHost.AssetBuilder fills in; a prefab is a blank GameObject that EngineHost.PrefabBuilder may furnish); loads are cached by path and type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public ResourceRequest() { }
        internal ResourceRequest(Object asset) : base(() => true) { m_Asset = asset; }
        public Object asset => m_Asset;
    }

    public sealed class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        internal static IEnumerable<Object> LoadedAssets() { foreach (var o in new List<Object>(s_Cache.Values)) yield return o; }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (systemTypeInstance == null || systemTypeInstance == typeof(Object)) systemTypeInstance = File(path) != null ? typeof(TextAsset) : typeof(GameObject);
            var key = (path, systemTypeInstance);
            if (s_Cache.TryGetValue(key, out var o) && !o.m_Destroyed) return o;
            o = AssetFactory.Make(path, systemTypeInstance, File(path));
            if (o != null) s_Cache[key] = o;
            return o;
        }
        static string File(string path)
        {
            try
            {
                var dir = Path.Combine(EngineHost.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
                if (!Directory.Exists(dir)) return null;
                var exact = Path.Combine(EngineHost.ResourcesFolder, path);
                if (System.IO.File.Exists(exact)) return exact;
                foreach (var f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*")) return f;
            }
            catch (Exception) { }
            return null;
        }
        /// <summary>
        /// The asset is loaded synchronously before the request is built, so the request only wraps
        /// a finished result; Unity loads in the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest(Load(path));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(Load(path, type));
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), x => (T)x);
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var l = new List<Object>();
            var dir = Path.Combine(EngineHost.ResourcesFolder, path ?? "");
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir))
                {
                    var o = Load(Path.Combine(path ?? "", Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), systemTypeInstance);
                    if (o != null) l.Add(o);
                }
            return l.ToArray();
        }
        public static T GetBuiltinResource<T>(string path) where T : Object => (T)GetBuiltinResource(typeof(T), path);
        /// <summary>
        /// Built-in resources are looked up like any other path under EngineHost.ResourcesFolder,
        /// not among the engine's built-in assets.
        /// </summary>
        public static Object GetBuiltinResource(Type type, string path) => Load(path, type);
        /// <summary>
        /// This does nothing, so the asset stays in s_Cache and Load returns the same object again;
        /// Unity frees the asset.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// This frees nothing, and s_Cache keeps every loaded asset.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(() => true);
        public static Object[] FindObjectsOfTypeAll(Type type) => new List<Object>(EngineLoop.FindObjects(type, true)).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfTypeAll<T>();
    }

    internal static class AssetFactory
    {
        internal static Object Make(string path, Type type, string file)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go;
                EngineLoop.CreatingAssets++;
                try
                {
                    go = new GameObject(name);
                    try { EngineHost.PrefabBuilder?.Invoke(path, go); } catch (Exception e) { Debug.LogException(e); }
                    // An abstract type (a base class) finds the component the prefab builder gave it, else the class that the
                    // code implies (named like the prefab's start, or the only one).
                    var made = type == typeof(GameObject) || go.GetComponent(type) != null ? null : type.IsAbstract ? CodeReads.Implied(type, name) : type;
                    if (made != null) EngineHost.BlankBuilder?.Invoke(go.AddComponent(made));
                    // The prefab carries what the code reads from it by GetComponent where it loads it by its path.
                    Cloner.Carry(go, CodeReads.ReadOn(path));
                    Cloner.FillBlankFields(go, 0);
                }
                finally { EngineLoop.CreatingAssets--; }
                return type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
            }
            if (type.IsAbstract || type.IsInterface) return null;
            Object o;
            if (type == typeof(TextAsset)) o = file != null ? new TextAsset(System.IO.File.ReadAllBytes(file)) : new TextAsset("");
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // A data asset saved as the engine's JSON (a file below EngineHost.ResourcesFolder) is read back into it.
                o = ScriptableObject.CreateInstance(type);
                if (file != null) JsonUtility.FromJsonOverwrite(System.IO.File.ReadAllText(file), o);
                else { o.name = name; EngineHost.AssetBuilder?.Invoke(path, o); }
            }
            else if (type == typeof(Texture2D)) o = new Texture2D(2, 2);
            else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else
            {
                try { o = (Object)Activator.CreateInstance(type, true); }
                catch (Exception) { return null; }
            }
            o.name = name;
            return o;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset; internal Object[] m_All;
        public AssetBundleRequest() { }
        internal AssetBundleRequest(Object asset, Object[] all) : base(() => true) { m_Asset = asset; m_All = all; }
        public Object asset => m_Asset;
        public Object[] allAssets => m_All ?? (m_Asset != null ? new[] { m_Asset } : new Object[0]);
    }
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundleCreateRequest() { }
        internal AssetBundleCreateRequest(AssetBundle b) : base(() => true) { m_Bundle = b; }
        public AssetBundle assetBundle => m_Bundle;
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly Dictionary<(string, Type), Object> m_Cache = new Dictionary<(string, Type), Object>();
        internal byte[] m_Data;
        internal string[] m_Names = new string[0];
        public bool isStreamedSceneAssetBundle => false;
        [Obsolete] public Object mainAsset => LoadAsset(name);

        static AssetBundle Make(string nm, byte[] data)
        {
            var b = new AssetBundle { m_Data = data }; b.name = nm ?? ""; s_Loaded.Add(b); return b;
        }
        public static AssetBundle LoadFromFile(string path) => System.IO.File.Exists(path) ? Make(Path.GetFileName(path), System.IO.File.ReadAllBytes(path)) : null;
        /// <summary>
        /// The crc and offset are ignored, where Unity checks the crc and fails the load on a
        /// mismatch.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc) => LoadFromFile(path);
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) => LoadFromFile(path);
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) => LoadFromFileAsync(path);
        public static AssetBundle LoadFromMemory(byte[] binary) => binary == null ? null : Make("", binary);
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) => LoadFromMemory(binary);
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest(LoadFromMemory(binary));
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) => LoadFromMemoryAsync(binary);
        [Obsolete] public static AssetBundle CreateFromMemoryImmediate(byte[] binary) => LoadFromMemory(binary);
        [Obsolete] public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) => LoadFromMemoryAsync(binary);
        [Obsolete] public static AssetBundle CreateFromFile(string path) => LoadFromFile(path);
        public static AssetBundle LoadFromStream(Stream stream) { var ms = new MemoryStream(); stream.CopyTo(ms); return Make("", ms.ToArray()); }
        public static AssetBundle[] GetAllLoadedAssetBundles() => s_Loaded.FindAll(b => !b.m_Destroyed).ToArray();
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in s_Loaded.ToArray()) b.Unload(unloadAllObjects); }

        public bool Contains(string name) => Array.IndexOf(m_Names, name) >= 0;
        public string[] GetAllAssetNames() => (string[])m_Names.Clone();
        public string[] GetAllScenePaths() => new string[0];
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        /// <summary>
        /// Any name yields a blank asset built by AssetFactory, without reading m_Data; Unity
        /// returns null for a name the bundle does not hold.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            if (name == null) return null;
            if (type == null || type == typeof(Object)) type = typeof(GameObject);
            if (m_Cache.TryGetValue((name, type), out var o) && !o.m_Destroyed) return o;
            o = AssetFactory.Make(name, type, null);
            if (o != null) m_Cache[(name, type)] = o;
            return o;
        }
        public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest(LoadAsset(name), null);
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest(LoadAsset<T>(name), null);
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest(LoadAsset(name, type), null);
        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public T[] LoadAllAssets<T>() where T : Object => Array.ConvertAll(LoadAllAssets(typeof(T)), x => (T)x);
        public Object[] LoadAllAssets(Type type) => Array.ConvertAll(m_Names, n => LoadAsset(n, type));
        public AssetBundleRequest LoadAllAssetsAsync() => new AssetBundleRequest(null, LoadAllAssets());
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object => new AssetBundleRequest(null, LoadAllAssets(typeof(T)));
        public AssetBundleRequest LoadAllAssetsAsync(Type type) => new AssetBundleRequest(null, LoadAllAssets(type));
        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name) => new AssetBundleRequest(LoadAsset(name), LoadAssetWithSubAssets(name));
        public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string name) where T : Object => new AssetBundleRequest(LoadAsset<T>(name), LoadAssetWithSubAssets<T>(name));
        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name, Type type) { var a = LoadAsset(name, type); return new AssetBundleRequest(a, new[] { a }); }
        public Object[] LoadAssetWithSubAssets(string name) => new[] { LoadAsset(name) };
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object => new[] { LoadAsset<T>(name) };
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in m_Cache.Values) o.m_Destroyed = true;
            m_Cache.Clear(); m_Destroyed = true; s_Loaded.Remove(this);
        }
    }

    public class AssetBundleManifest : Object
    {
        internal string[] m_Bundles = new string[0];
        public string[] GetAllAssetBundles() => (string[])m_Bundles.Clone();
        public string[] GetAllAssetBundlesWithVariant() => new string[0];
        /// <summary>
        /// The hash comes from the bundle name itself, either parsed as hex or hashed by
        /// Hash128.Parse, not from manifest data as in Unity.
        /// </summary>
        public Hash128 GetAssetBundleHash(string assetBundleName) => Hash128.Parse(assetBundleName ?? "");
        /// <summary>
        /// Dependencies are always empty here, whatever the bundle.
        /// </summary>
        public string[] GetAllDependencies(string assetBundleName) => new string[0];
        public string[] GetDirectDependencies(string assetBundleName) => new string[0];
    }

    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        ulong m_A, m_B;
        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_A = ((ulong)u32_1 << 32) | u32_0; m_B = ((ulong)u32_3 << 32) | u32_2; }
        public bool isValid => m_A != 0 || m_B != 0;
        public static Hash128 Parse(string hashString)
        {
            var h = new Hash128();
            // A string that is not 32 hex digits is MD5-hashed into the value here; Unity's Parse
            // does not hash its input.
            if (hashString != null && hashString.Length == 32 && ulong.TryParse(hashString.Substring(0, 16), System.Globalization.NumberStyles.HexNumber, null, out var a) && ulong.TryParse(hashString.Substring(16), System.Globalization.NumberStyles.HexNumber, null, out var b)) { h.m_A = a; h.m_B = b; return h; }
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var d = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(hashString ?? ""));
                h.m_A = BitConverter.ToUInt64(d, 0); h.m_B = BitConverter.ToUInt64(d, 8);
            }
            return h;
        }
        public override string ToString() => m_A.ToString("x16") + m_B.ToString("x16");
        public static bool operator ==(Hash128 a, Hash128 b) => a.m_A == b.m_A && a.m_B == b.m_B;
        public static bool operator !=(Hash128 a, Hash128 b) => !(a == b);
        public bool Equals(Hash128 o) => this == o;
        public override bool Equals(object o) => o is Hash128 h && this == h;
        public override int GetHashCode() => m_A.GetHashCode() ^ m_B.GetHashCode();
    }

    public sealed class Caching
    {
        static readonly HashSet<string> s_Cached = new HashSet<string>();
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
        public static int expirationDelay { get; set; } = 150 * 24 * 3600;
        public static long spaceFree => maximumAvailableDiskSpace - spaceOccupied;
        /// <summary>
        /// This is always 0, so spaceFree always equals maximumAvailableDiskSpace.
        /// </summary>
        public static long spaceOccupied => 0;
        public static bool enabled { get; set; } = true;
        public static bool compressionEnabled { get; set; } = true;
        public static bool ready => true;
        [Obsolete] public static bool CleanCache() { s_Cached.Clear(); return true; }
        public static bool ClearCache() { s_Cached.Clear(); return true; }
        public static bool IsVersionCached(string url, int version) { lock (s_Cached) return s_Cached.Contains(url + "#" + version); }
        public static bool IsVersionCached(string url, Hash128 hash) { lock (s_Cached) return s_Cached.Contains(url + "#" + hash); }
        /// <summary>
        /// This only reports whether the entry is cached; no last-used time is recorded, and
        /// nothing here ever expires.
        /// </summary>
        public static bool MarkAsUsed(string url, int version) { lock (s_Cached) return s_Cached.Contains(url + "#" + version); }
        public static bool MarkAsUsed(string url, Hash128 hash) { lock (s_Cached) return s_Cached.Contains(url + "#" + hash); }
        internal static void MarkCached(string url, string version) { lock (s_Cached) s_Cached.Add(url + "#" + version); }
    }
}
