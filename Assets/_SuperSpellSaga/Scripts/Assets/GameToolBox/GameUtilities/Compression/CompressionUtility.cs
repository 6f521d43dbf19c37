/*
 * Compresses a byte array to GZip and restores it with the matching Decompress. Both methods are
 * stateless and build fresh memory streams on every call, so nothing is shared between calls.
 */
using System.IO;
using System.IO.Compression;

namespace Assets.GameToolBox.GameUtilities.Compression
{
    /// <summary>
    /// GZip compression of byte arrays.
    /// </summary>
    public static class CompressionUtility
    {
        public static byte[] Compress(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                // The GZip stream writes its last block and footer only when disposed, so it must
                // close before the output is read, or ToArray would return truncated data.
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                // MemoryStream.ToArray still works after the GZip stream has closed the memory
                // stream.
                return output.ToArray();
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                // Copies until the end of the decompressed data; input that is not valid GZip
                // makes the read throw.
                input.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
