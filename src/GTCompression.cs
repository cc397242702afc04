using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Compression of text, e.g. to keep reports small.
/// </summary>
public static class GTCompression
{
    /// <summary>
    /// GZips the UTF-8 bytes of the text and returns them as base64.
    /// </summary>
    public static string CompressToString(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        using (MemoryStream output = new MemoryStream())
        {
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
            {
                gzip.Write(bytes, 0, bytes.Length);
            }

            return Convert.ToBase64String(output.ToArray());
        }
    }
}
