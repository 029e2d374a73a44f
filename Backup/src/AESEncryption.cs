using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Decrypts the values kept encrypted in config.xml and the database (passwords, keys).
/// </summary>
public class AESEncryption
{
    /// <summary>
    /// Base64 cipher text in, plain text out: AES in CBC mode with the IV initVector and a key of
    /// keySize bits derived from passPhrase and saltValue with hashAlgorithm over
    /// passwordIterations rounds.
    /// </summary>
    public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
    {
        byte[] cipherBytes = Convert.FromBase64String(cipherText);
        PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, Encoding.ASCII.GetBytes(saltValue), hashAlgorithm, passwordIterations);
        byte[] keyBytes = password.GetBytes(keySize / 8);
        using (Aes aes = Aes.Create())
        {
            aes.Mode = CipherMode.CBC;
            using (ICryptoTransform decryptor = aes.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(initVector)))
            using (CryptoStream stream = new CryptoStream(new MemoryStream(cipherBytes), decryptor, CryptoStreamMode.Read))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
