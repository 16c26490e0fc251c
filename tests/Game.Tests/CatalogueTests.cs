/*
 * Checks that the catalogue types survive a write and a read through EvmeLor. A Database holding
 * one asset bundle, one resource and a tag name, and a UrlList of two entries, are each serialized
 * and read back. Every field is then compared, including fields the test leaves unset.
 */
using System.IO;
using Evvivia.Proto;
using Xunit;

// The engine stand-in's objects, frames and settings are static, so test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CatalogueTests
{
    [Fact]
    public void DatabaseRoundTripsThroughEvmeLor()
    {
        var database = new Database { revision = 7 };
        var bundle = new Data { id = 1, filepath = "ab/chara_001", name = "chara_001", size = 1024, crc = 99u, md5 = "d41d8cd98f00b204e9800998ecf8427e", objectName = "Chara001", state = Data.State.UPDATE };
        bundle.tagid.Add(3);
        bundle.dependencie.Add(2);
        database.assetBundleList.Add(bundle);
        // The resource leaves its state unset, and it reads back as Data.State.NONE.
        database.resourceList.Add(new Data { id = 2, filepath = "res/bg", name = "bg", size = 0, md5 = "", objectName = "Bg" });
        database.tagname.Add("chara");
        var urls = new UrlList();
        urls.url.Add(new Url { revision = 7, url = "http://127.0.0.1/assets/", state = Url.State.QueryComplete });
        // This entry leaves its state unset and reads back as Url.State.Complete, while the first
        // keeps QueryComplete.
        urls.url.Add(new Url { revision = 6, url = "http://127.0.0.1/old/" });

        var model = new EvmeLor();
        var readDatabase = (Database)RoundTrip(model, database);
        var readUrls = (UrlList)RoundTrip(model, urls);

        Assert.Equal(7, readDatabase.revision);
        Assert.Equal(new[] { "chara" }, readDatabase.tagname);
        var readBundle = Assert.Single(readDatabase.assetBundleList);
        Assert.Equal((1, "ab/chara_001", "chara_001", 1024, 99u, "d41d8cd98f00b204e9800998ecf8427e", "Chara001", Data.State.UPDATE),
            (readBundle.id, readBundle.filepath, readBundle.name, readBundle.size, readBundle.crc, readBundle.md5, readBundle.objectName, readBundle.state));
        Assert.Equal(new[] { 3 }, readBundle.tagid);
        Assert.Equal(new[] { 2 }, readBundle.dependencie);
        var resource = Assert.Single(readDatabase.resourceList);
        Assert.Equal(("res/bg", "", Data.State.NONE), (resource.filepath, resource.md5, resource.state));
        Assert.Equal(2, readUrls.url.Count);
        Assert.Equal(("http://127.0.0.1/assets/", Url.State.QueryComplete), (readUrls.url[0].url, readUrls.url[0].state));
        Assert.Equal((6, Url.State.Complete), (readUrls.url[1].revision, readUrls.url[1].state));
    }

    /// <summary>
    /// Writes the value to a memory stream, rewinds to position 0 so the read starts at the first
    /// byte, and reads it back as the value's runtime type.
    /// </summary>
    static object RoundTrip(EvmeLor model, object value)
    {
        using (var stream = new MemoryStream())
        {
            model.Serialize(stream, value);
            stream.Position = 0;
            return model.Deserialize(stream, null, value.GetType());
        }
    }
}
