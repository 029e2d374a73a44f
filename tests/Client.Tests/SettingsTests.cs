/*
 * Writes config.xml into the startup folder in four states and checks what Settings.setValue
 * returns for each. Values in the shipped file come back decrypted, while one spoiled value, a
 * truncated file and a missing file each yield a built-in default. The finally block restores the
 * shipped file so later tests read it.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Client.Tests
{
    /// <summary>Backup.core.Settings reading config.xml from the folder the program runs in.</summary>
    public class SettingsTests
    {
        [Fact]
        public void ValuesAreDecryptedAndFallBackWhenConfigIsMissingOrUnreadable()
        {
            string config = Path.Combine(Application.StartupPath, "config.xml");
            string shipped = File.ReadAllText(Path.Combine(Helpers.Root, "Backup/config.xml"));
            try
            {
                File.WriteAllText(config, shipped);
                Assert.Equal("127.0.0.1", Backup.core.Settings.setValue("Backupserver"));
                Assert.Equal("backup-password", Backup.core.Settings.setValue("DBPass"));

                // Putting an x before the Product value makes only that value unreadable, and the
                // default replaces it.
                File.WriteAllText(config, shipped.Replace("<Product>", "<Product>x"));
                Assert.Equal("CyleRio", Backup.core.Settings.setValue("Product"));

                // The XML is cut off, so no value can be read and Database falls back too.
                File.WriteAllText(config, "<Configuration><Backupserver>");
                Assert.Equal("cylerio", Backup.core.Settings.setValue("Database"));

                File.Delete(config);
                Assert.Equal("root", Backup.core.Settings.setValue("DBUser"));
            }
            finally
            {
                File.WriteAllText(config, shipped);
            }
        }
    }
}
