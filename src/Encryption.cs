/*
 * Decodes a Base64 string and decrypts it with AES-256 in CBC mode under a fixed key and IV,
 * returning the result as text.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public static class Encryption {
    
    public static string Decrypt(string AuthorizationCode)
    {
        string EncryptionKey = "YOUR_32_CHAR_ENCRYPTION_KEY_HERE";
        string EncryptionIV = "YOUR_16_CHAR_IV_";
        byte[] EncryptionKeyBytes = Encoding.ASCII.GetBytes(EncryptionKey);
        byte[] EncryptionIVBytes = Encoding.ASCII.GetBytes(EncryptionIV);
        using (RijndaelManaged RijndaelCipher = new RijndaelManaged{ Key = EncryptionKeyBytes, IV = EncryptionIVBytes, Mode = CipherMode.CBC })
        {
            RijndaelCipher.BlockSize = 128;
            RijndaelCipher.KeySize = 256;
            // Invalid Base64 throws here, and a wrong key or bad padding throws during the read;
            // both callers in GameVersionControl wrap this call in try.
            using (var msDecrypt = new MemoryStream(Convert.FromBase64String(AuthorizationCode)))
            using (var csDecrypt = new CryptoStream(msDecrypt, RijndaelCipher.CreateDecryptor(EncryptionKeyBytes, EncryptionIVBytes), CryptoStreamMode.Read))
            using (var srDecrypt = new StreamReader(csDecrypt))
                return srDecrypt.ReadToEnd();
        }
    }
}
