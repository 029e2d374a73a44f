/*
 * Encrypts a string the way the client's stored values are read back. A 32-byte AES key comes from
 * PasswordDeriveBytes (SHA1, two iterations) over a fixed passphrase and salt, with a fixed
 * 16-byte IV and the default CBC mode. The UTF-8 text is encrypted and returned as Base64.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Client.Tests
{
    /// <summary>Makes the encrypted values that expandThis reads (config.xml, stored passwords).</summary>
    static class Encryption
    {
        public static string Encrypt(string plainText)
        {
            byte[] key = new PasswordDeriveBytes("YOUR_PASSPHRASE", Encoding.ASCII.GetBytes("YOUR_SALT"), "SHA1", 2).GetBytes(32);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, Encoding.ASCII.GetBytes("YOUR_IV_16_BYTES")))
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }
}
