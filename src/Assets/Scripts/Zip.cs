/*
 * Compresses and decompresses whole byte arrays in memory with SharpZipLib's deflate streams. Both
 * methods log any exception and return null instead of throwing, so callers must check the result.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using UnityEngine;

public class Zip {
    private const string entryName = "mdw";
    const int bufferSize = 10240;
    
    /// <summary>
    /// Null input also ends in a logged exception and a null result.
    /// </summary>
    public static byte[] copmress(byte[] bytes) {
        byte[] compressed = null;
        try {
            using (MemoryStream ms = new MemoryStream()) {
                using (DeflaterOutputStream gzip = new DeflaterOutputStream(ms))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                    // Closing the deflater writes the remaining compressed data before the array
                    // is read.
                    gzip.Close();
                }
                ms.Close();
                compressed = ms.ToArray();
            }
        } catch (Exception e) {
            Debug.Log(e);
        }
        return compressed;
    }
    
    public static byte[] decompress(byte[] bytes) {
        byte[] decompressed = null;
        // Null or empty input is logged as an error and returns null without any attempt to
        // inflate.
        if (bytes != null && bytes.Length > 0) {
            try {
                using (MemoryStream ms = new MemoryStream(bytes)) {
                    using (InflaterInputStream gzip = new InflaterInputStream(ms)) {
                        using (MemoryStream resultStream = new MemoryStream(bufferSize)) {
                            byte[] buffer = new byte[bufferSize];
                            int bytesRead;
                            // Reads in 10240-byte chunks until a read returns zero.
                            while ((bytesRead = gzip.Read(buffer, 0, buffer.Length)) > 0) {
                                resultStream.Write(buffer, 0, bytesRead);
                            }
                            resultStream.Close();
                            decompressed = resultStream.ToArray();
                        }
                        gzip.Close();
                    }
                    ms.Close();
                }
            } catch (Exception e) {
                Debug.Log(e);
            }
        } else {
            Debug.LogError("Zip bytes is null or length = 0");
        }
        return decompressed;
    }
}
