/*
 * Compresses and decompresses whole byte arrays with gzip, entirely in memory. Each call builds
 * and disposes its own streams, so the two methods share no state, and Decompress reverses
 * Compress.
 */
using System.IO;
using System.IO.Compression;

/// <summary>
/// gzip for the API bodies; DalnomexNetworkManager hands these two to ProteusConnectionParams.SetCompress.
/// </summary>
public static class GZipUtil
{
	public static byte[] Compress(byte[] src)
	{
		using (var output = new MemoryStream())
		{
			using (var gzip = new GZipStream(output, CompressionMode.Compress))
			{
				gzip.Write(src, 0, src.Length);
			}
			// ToArray is read only after the inner using has disposed the GZipStream, which
			// flushes the last block and the gzip trailer into output.
			return output.ToArray();
		}
	}

	public static byte[] Decompress(byte[] src)
	{
		using (var input = new MemoryStream(src))
		using (var gzip = new GZipStream(input, CompressionMode.Decompress))
		using (var output = new MemoryStream())
		{
			gzip.CopyTo(output);
			return output.ToArray();
		}
	}
}
