/*
 * Wraps one AES instance in CBC mode with PKCS7 padding, set up once in the constructor from a key
 * string and an IV string and reused by every encrypt and decrypt call. Each call asks it for a
 * fresh transform, so calls share no block state. Two static helpers format byte or int arrays as
 * readable text for logging.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;

public class Crypto {
 
    public static readonly byte[] KEY_SIZE_IN_BYTES = {16, 24, 32};
    public const byte BLOCK_SIZE_IN_BYTES = 16;
    private readonly AesManaged manager;
    /// <summary>
    /// Lengths are counted in UTF-8 bytes, not characters, so a non-ASCII character counts as more
    /// than one byte. The key must come to 16, 24 or 32 bytes and the IV to exactly 16, or a
    /// CryptographicException is thrown.
    /// </summary>
    public Crypto(string key, string IV) {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        bool isValidKey = false;
        foreach (byte len in KEY_SIZE_IN_BYTES) {
            isValidKey = keyBytes.Length == len;
            if (isValidKey) {
                break;
            }
        }
        if (!isValidKey) {
            throw new CryptographicException("Invalid key length (" + keyBytes.Length + "). Key may be only next length: " + KEY_SIZE_IN_BYTES[0] + ", " + KEY_SIZE_IN_BYTES[1] + ", " + KEY_SIZE_IN_BYTES[2] + " bytes.");
        }
        
        byte[] ivBytes = Encoding.UTF8.GetBytes(IV);
        if (ivBytes.Length != BLOCK_SIZE_IN_BYTES) {
            throw new CryptographicException("Invalid block (IV) size. Valid size value: " + BLOCK_SIZE_IN_BYTES + " bytes.");
        }
        
        manager = new AesManaged();
        manager.Key = keyBytes;
        manager.IV = ivBytes;
        manager.Mode = CipherMode.CBC;
        manager.Padding = PaddingMode.PKCS7;
    }
    
 
    
    public byte[] encrypt(byte[] bytes) {
        byte[] encodedBytes = null;
        using (MemoryStream ms = new MemoryStream()) {
            using (var cs = new CryptoStream(ms, manager.CreateEncryptor(), CryptoStreamMode.Write)) {
                cs.Write(bytes, 0, bytes.Length);
                // Closing the crypto stream writes the final padded block; reading the memory
                // stream before this would miss it.
                cs.Close();
            }
            ms.Close();
            encodedBytes = ms.ToArray();
    	}
        return encodedBytes;
    }
    
    /// <summary>
    /// Reads the plaintext out in 1024-byte chunks until a read returns zero. An exception from a
    /// read, such as a padding error on bad input, is not caught here and reaches the caller.
    /// </summary>
    public byte[] decrypt(byte[] bytes) {
        byte[] decodedBytes = null;
        using (MemoryStream ms = new MemoryStream(bytes)) {    
            using (CryptoStream cs = new CryptoStream(ms, manager.CreateDecryptor(), CryptoStreamMode.Read)) {
                byte[] buffer = new byte[1024];
                int bytesRead;
                System.IO.MemoryStream memoryStreamDecrupted = new System.IO.MemoryStream();
                try{
                    do {
                        bytesRead = cs.Read(buffer, 0, buffer.Length);
                        if (bytesRead > 0) {
                            memoryStreamDecrupted.Write(buffer, 0, bytesRead);
                        }
                    } while (bytesRead > 0);
                    decodedBytes = memoryStreamDecrupted.ToArray();
                } finally {
                    if (memoryStreamDecrupted != null) {
                        memoryStreamDecrupted.Dispose();
                    }
                }
            }
        }
        return decodedBytes;
    }
    
    /// <summary>
    /// Writes the count, then the values in brackets separated by semicolons: {1, 2, 3} gives
    /// "3[1;2;3]" and an empty array gives "0[]".
    /// </summary>
    public static string bytesToString(byte[] bytes) {
        StringBuilder sb = new StringBuilder(77);
        sb.Append(bytes.Length).Append('[');
        int last = bytes.Length - 1;
        for (int i = 0; i < bytes.Length; i++) {
            sb.Append(bytes[i].ToString());
            if (i < last) {
                sb.Append(';');
            }
        }
        sb.Append(']');
        return sb.ToString();
    }
    
    public static string bytesToString(int[] bytes) {
        StringBuilder sb = new StringBuilder(77);
        sb.Append(bytes.Length).Append('[');
        int last = bytes.Length - 1;
        for (int i = 0; i < bytes.Length; i++) {
            sb.Append(bytes[i].ToString());
            if (i < last) {
                sb.Append(';');
            }
        }
        sb.Append(']');
        return sb.ToString();
    }
}
