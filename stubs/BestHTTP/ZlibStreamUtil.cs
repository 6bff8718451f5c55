// Stand-in for the HTTP plug-in's zlib helper that the game calls: unpacks a gzip buffer,
// handing the work on to System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace BestHTTP.Decompression.Zlib
{
	public static class ZlibStreamUtil
	{
		public static byte[] UncompressBuffer(byte[] compressed)
		{
			using (var output = new MemoryStream())
			{
				using (var gzip = new GZipStream(new MemoryStream(compressed), CompressionMode.Decompress))
					gzip.CopyTo(output);
				return output.ToArray();
			}
		}
	}
}
