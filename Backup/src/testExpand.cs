namespace Backup
{
    public partial class test
    {
        /// <summary>
        /// Decrypts a value of config.xml or the database, with the same parameters as
        /// B2Net.Core.test.expandThis.
        /// </summary>
        public static string expandThis(string passText)
        {
            return AESEncryption.Decrypt(passText, "YOUR_PASSPHRASE", "YOUR_SALT", "SHA1", 2, "YOUR_IV_16_BYTES", 256);
        }
    }
}
