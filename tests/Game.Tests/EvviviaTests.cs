/*
 * These tests stand up an HTTP server on the loopback address that serves byte arrays by path,
 * point the asset manager at it, and drive the engine's frame loop until the manager's callbacks
 * fire. The catalogue tests serve a revision list plus serialized catalogue revisions and then
 * check what the manager answers after applying them. The bundle tests also serve bundle files and
 * load them through the cache. The cache tests write cache folders straight to disk, build the
 * caching object over them, and wait on its private construction flag before reading its totals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using Evvivia;
using Evvivia.Proto;
using UnityEngine;
using Xunit;

/// <summary>
/// The asset system against an asset server on 127.0.0.1: catalogue revisions are downloaded and
/// applied, then bundles are downloaded into the cache and loaded.
/// </summary>
public class EvviviaTests : IDisposable
{
    /// <summary>
    /// Used both in the revision list's server path and in the settings, so the manager asks for
    /// exactly the path that ServeRevisions fills.
    /// </summary>
    const int Version = 3;
    readonly AssetServer _server = new AssetServer();
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own server paths and its
    /// own cache folder under temporaryCachePath.
    /// </summary>
    readonly string _appId = "test-" + Guid.NewGuid().ToString("N");

    public void Dispose()
    {
        _server.Dispose();
    }

    /// <summary>
    /// Each test calls this after filling the server's files and before UpdateDb or the caching
    /// calls.
    /// </summary>
    void Setup()
    {
        EvviviaManager.Setup(new EvviviaSettings { serverUrl = _server.Url, appId = _appId, version = Version }, true);
    }

    /// <summary>
    /// Produces the same EvmeLor bytes the manager reads back for a UrlList or a Database.
    /// </summary>
    static byte[] Write(object value)
    {
        using (var stream = new MemoryStream())
        {
            new EvmeLor().Serialize(stream, value);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// objectName "obj" + id matches the server path "&lt;appId&gt;/assetbundles/obj&lt;id&gt;"
    /// that the tests fill. Size and md5 come from content, so a served file with other bytes fails
    /// the checksum. Dependencies are given as ids, for example 2 for common/shader.
    /// </summary>
    static Evvivia.Proto.Data Bundle(int id, string name, byte[] content, params int[] dependencies)
    {
        var data = new Evvivia.Proto.Data { id = id, filepath = name, name = name, objectName = "obj" + id, size = content.Length, md5 = Md5(content) };
        data.dependencie.AddRange(dependencies);
        return data;
    }

    /// <summary>
    /// Returns lowercase hex with two characters per byte, which gives 32 characters for an MD5
    /// hash.
    /// </summary>
    static string Md5(byte[] content)
    {
        using (var md5 = MD5.Create())
            return string.Concat(md5.ComputeHash(content).Select(b => b.ToString("x2")));
    }

    void ServeRevisions(params (int revision, string url, Database database)[] revisions)
    {
        var list = new UrlList();
        foreach (var r in revisions)
        {
            list.url.Add(new Url { revision = r.revision, url = r.url });
            _server.Files[r.url.Replace(_server.Url, "")] = Write(r.database);
        }
        _server.Files[_appId + "/" + Version + "/revisions/0"] = Write(list);
    }

    /// <summary>
    /// The callback sets result and done together, and Pump runs frames until done. A null result
    /// means the update succeeded.
    /// </summary>
    static DownloadError UpdateDb()
    {
        DownloadError result = null;
        var done = false;
        EvviviaManager.StartDbUpdate(err => { result = err; done = true; });
        Pump(() => done);
        return result;
    }

    /// <summary>
    /// Gives up after 20 seconds. Each step runs one 1/30 s frame and then sleeps 2 ms, so the
    /// server thread and any background download can progress between frames.
    /// </summary>
    static void Pump(Func<bool> condition)
    {
        var deadline = DateTime.UtcNow.AddSeconds(20);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < deadline, "timed out");
            EngineLoop.RunFrame(1f / 30f);
            Thread.Sleep(2);
        }
    }

    [Fact]
    public void CatalogueRevisionsFromTheServerAnswerForTheirEntries()
    {
        var first = new Database { revision = 1 };
        first.tagname.Add("chara");
        var chara = Bundle(1, "chara/001", new byte[10], 2);
        chara.tagid.Add(0);
        first.assetBundleList.Add(chara);
        first.assetBundleList.Add(Bundle(2, "common/shader", new byte[5]));
        first.assetBundleList.Add(Bundle(3, "old/stage", new byte[7]));
        var second = new Database { revision = 2 };
        var charaV2 = Bundle(1, "chara/001", new byte[40], 2);
        charaV2.tagid.Add(0);
        second.assetBundleList.Add(charaV2);
        var deleted = Bundle(3, "old/stage", new byte[7]);
        deleted.state = Evvivia.Proto.Data.State.DELETE;
        second.assetBundleList.Add(deleted);
        // Revision 2 is given by absolute url and revision 1 by relative url, and both must
        // resolve on the server.
        ServeRevisions((2, _server.Url + "db/2", second), (1, "db/1", first));
        Setup();

        Assert.Null(UpdateDb());

        // After both revisions are applied, chara/001 is the 40-byte entry from revision 2,
        // old/stage is removed by its DELETE state, and common/shader stays from revision 1.
        Assert.Equal(2, EvviviaManager.DbRevision);
        Assert.True(EvviviaManager.IsAssetBundleExists("chara/001"));
        Assert.False(EvviviaManager.IsAssetBundleExists("old/stage"));
        // Dependency id 2 comes back as the bundle name common/shader.
        Assert.Equal(new[] { "common/shader" }, EvviviaManager.GetAllDependenciesOfAssetBundle("chara/001"));
        Assert.Equal(new[] { "chara/001", "common/shader" }, EvviviaManager.GetAssetBundleNamesByTag("chara").OrderBy(n => n));
        // 40 (chara/001 in revision 2) + 5 (common/shader) = 45. The deleted and unknown names add
        // nothing.
        Assert.Equal(45, EvviviaManager.Database.GetTotalAssetBundlesSize("chara/001", "common/shader", "old/stage", "unknown"));
    }

    [Theory]
    [InlineData(false, DownloadErrorCode.NetworkNotFound)]
    [InlineData(true, DownloadErrorCode.NetworkCommunication)]
    public void AMissingOrWrongCatalogueFailsTheUpdate(bool serveGarbage, string expectedCode)
    {
        // Without this the list path is not served and the server answers 404. With it, a 200
        // arrives carrying bytes that do not parse as a list.
        if (serveGarbage)
            _server.Files[_appId + "/" + Version + "/revisions/0"] = new byte[] { 0xff, 0xff, 0xff, 0x0f, 0x01 };
        Setup();

        var error = UpdateDb();

        Assert.NotNull(error);
        Assert.Equal(expectedCode, error.Code);
        // A failed update leaves the revision at 0.
        Assert.Equal(0, EvviviaManager.DbRevision);
        Assert.False(EvviviaManager.IsAssetBundleExists("chara/001"));
    }

    [Fact]
    public void ABundleIsDownloadedWithItsDependencyAndLoaded()
    {
        var content = new byte[] { 1, 2, 3, 4 };
        var database = new Database { revision = 1 };
        database.assetBundleList.Add(Bundle(1, "chara/001", content, 2));
        database.assetBundleList.Add(Bundle(2, "common/shader", content));
        ServeRevisions((1, "db/1", database));
        // Both bundles are served with the same content, so each matches its md5 and the
        // dependency downloads too.
        _server.Files[_appId + "/assetbundles/obj1"] = content;
        _server.Files[_appId + "/assetbundles/obj2"] = content;
        Setup();
        Assert.Null(UpdateDb());

        IAssetOperator loaded = null;
        LoadError error = null;
        var done = false;
        EvviviaManager.LoadAssetBundle("chara/001", (opr, err) => { loaded = opr; error = err; done = true; });
        Pump(() => done);

        Assert.Null(error);
        Assert.Equal("chara/001", loaded.Name);
        Assert.True(EvviviaManager.Caching.IsLatestAssetBundleCached("common/shader"));
        // Once the bundle and its dependency are cached, there is nothing left to download.
        Assert.Equal(0L, EvviviaManager.GetTotalAssetBundlesSizeToDownload(new[] { "chara/001" }));
        loaded.Unload();
    }

    [Fact]
    public void ABundleWhoseContentDiffersFromItsMd5IsNotKept()
    {
        var database = new Database { revision = 1 };
        database.assetBundleList.Add(Bundle(1, "chara/002", new byte[] { 5, 6, 7, 8 }));
        ServeRevisions((1, "db/1", database));
        // These bytes do not match the md5 of 5, 6, 7, 8 that the catalogue records.
        _server.Files[_appId + "/assetbundles/obj1"] = new byte[] { 9, 9, 9, 9 };
        Setup();
        Assert.Null(UpdateDb());

        LoadError error = null;
        var done = false;
        EvviviaManager.LoadAssetBundle("chara/002", (opr, err) => { error = err; done = true; });
        Pump(() => done);

        Assert.Equal(DownloadErrorCode.NetworkMd5Checksum, error.Code);
        Assert.False(EvviviaManager.Caching.IsLatestAssetBundleCached("chara/002"));
    }

    // A cache folder as the cache writes it: v1/<appId>/<last hex digit>/<bucket in hex>/ holds the file and its .meta;
    // without the file (only the .meta), as a cleaned entry leaves it.
    string CacheEntry(string bucket, string fileName, byte[] content)
    {
        // The bucket name is turned into hex of its UTF-8 bytes, and the last hex digit picks the
        // first folder level. For example, "ab" gives "6162", which is stored in folder "2/6162".
        var hex = string.Concat(System.Text.Encoding.UTF8.GetBytes(bucket).Select(b => b.ToString("x2")));
        var dir = Path.Combine(Application.temporaryCachePath, "evvivia", "v1", _appId, hex.Substring(hex.Length - 1), hex);
        Directory.CreateDirectory(dir);
        if (content != null) File.WriteAllBytes(Path.Combine(dir, fileName), content);
        // The .meta file holds the current time as the 8 bytes of DateTime.ToBinary.
        File.WriteAllBytes(Path.Combine(dir, ".meta"), BitConverter.GetBytes(DateTime.Now.ToBinary()));
        return dir;
    }

    /// <summary>
    /// Polls the private _isConstructing field of the base class by reflection until the background
    /// read of the folders has finished, failing after 5 seconds.
    /// </summary>
    static void WaitReady(Evvivia.Caching.EvviviaCaching caching)
    {
        var constructing = typeof(Evvivia.Caching.EvviviaBaseCaching).GetField("_isConstructing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var deadline = DateTime.UtcNow.AddSeconds(5);
        while ((bool)constructing.GetValue(caching))
        {
            Assert.True(DateTime.UtcNow < deadline, "timed out");
            Thread.Sleep(1);
        }
    }

    // A cache that a start finds on disk answers at once, before its folders have been read, and books space.
    [Fact]
    public void AStartsCacheAnswersBeforeItsFoldersAreRead()
    {
        CacheEntry("assetbundle/chara/001", "md5a", new byte[] { 1, 2, 3, 4 });
        // Each of twenty fresh instances over the same folder has to answer right after
        // construction, whatever point its background read has reached.
        for (int i = 0; i < 20; i++)
        {
            var caching = new Evvivia.Caching.EvviviaCaching(new EvviviaSettings { appId = _appId }, true);
            Assert.Equal(Evvivia.Caching.CacheState.Latest, caching.IsCached("assetbundle/chara/001", "md5a", 4));
            Assert.Equal(Evvivia.Caching.CacheState.None, caching.IsCached("assetbundle/chara/002", "md5b", 4));
            Assert.True(caching.BookOccupied(10));
            WaitReady(caching);
            // 4 bytes from the file on disk plus the 10 booked bytes make 14.
            Assert.Equal(14L, caching.SpaceOccupied);
        }
    }

    // A folder left with only its .meta (a cleaned entry's, at the next start) is dropped at the start; a clean then still
    // deletes the cached files.
    [Fact]
    public void ACleanAfterARestartDeletesTheCache()
    {
        var kept = CacheEntry("assetbundle/chara/001", "md5a", new byte[] { 1, 2, 3, 4 });
        // A null content writes only the .meta file, the state that a cleaned entry leaves behind.
        var cleaned = CacheEntry("assetbundle/chara/002", "md5b", null);
        var caching = new Evvivia.Caching.EvviviaCaching(new EvviviaSettings { appId = _appId }, true);
        WaitReady(caching);
        Assert.False(Directory.Exists(cleaned));
        // Only the kept file's 4 bytes are counted.
        Assert.Equal(4L, caching.SpaceOccupied);

        caching.CleanCache();

        Assert.False(File.Exists(Path.Combine(kept, "md5a")));
        Assert.Equal(0L, caching.SpaceOccupied);
        Assert.Equal(Evvivia.Caching.CacheState.None, caching.IsCached("assetbundle/chara/001", "md5a", 4));
    }

    /// <summary>
    /// Serves Files by path below Url; anything else is 404.
    /// </summary>
    sealed class AssetServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly string Url;

        /// <summary>
        /// Binding to port 0 lets the OS pick a free port. The probe is stopped before the listener
        /// takes that port.
        /// </summary>
        public AssetServer()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// GetContext blocks until a request arrives. Stop or Close make it throw, which ends this
        /// background thread.
        /// </summary>
        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                byte[] body;
                lock (Files)
                    Files.TryGetValue(context.Request.Url.AbsolutePath.Substring(1), out body);
                // A missing file gets a 404 with an empty body.
                context.Response.StatusCode = body == null ? 404 : 200;
                body = body ?? new byte[0];
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Stopping the listener ends Serve's loop, and closing it frees the port.
        /// </summary>
        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
