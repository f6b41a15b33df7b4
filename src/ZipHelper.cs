/*
 * Turns text into GZip-compressed UTF-8 bytes and back; DecompressToString only decodes what
 * DecompressToBytes returns, so both read the format CompressString writes.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// GZip over UTF-8 text.
/// </summary>
public static class ZipHelper
{
    public static byte[] CompressString(string text)
    {
        // A null text compresses like an empty one, so it comes back as an empty string, not null.
        var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        using (var output = new MemoryStream())
        {
            using (var zip = new GZipStream(output, CompressionMode.Compress))
            {
                zip.Write(bytes, 0, bytes.Length);
            }
            // Read only after the inner using has disposed the GZip stream, which writes its final
            // block; ToArray still works even though that also closed output.
            return output.ToArray();
        }
    }

    public static byte[] DecompressToBytes(byte[] data)
    {
        using (var input = new MemoryStream(data))
        using (var zip = new GZipStream(input, CompressionMode.Decompress))
        using (var output = new MemoryStream())
        {
            zip.CopyTo(output);
            return output.ToArray();
        }
    }

    public static string DecompressToString(byte[] data)
    {
        return Encoding.UTF8.GetString(DecompressToBytes(data));
    }
}
