/*
 * Starts UninstallApp.exe under mono and presses keys in its confirmation window with xdotool. It
 * then returns whatever command line the launched installer wrote to the file named by
 * MSIEXEC_RECORD. MONO_IOMAP lets the program's Windows-style paths resolve.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Client.Tests
{
    /// <summary>The uninstall prompt, started as a program under the test command's Xvfb.</summary>
    public class UninstallAppTests
    {
        const string Expected = "/x {4C22BA97-78A4-4AA8-B6DC-1D1ED0343DA2} /qr REMOVE=ALL";

        static string Run(string keys)
        {
            string record = Path.Combine(Helpers.TempDir("msiexec"), "record.txt");
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Helpers.Install, "UninstallApp.exe") + "\"") { UseShellExecute = false };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["MSIEXEC_RECORD"] = record;
            using (Process p = Process.Start(psi))
            {
                string window = Helpers.WaitWindow("Uninstall Confirmation");
                Helpers.Sh("xdotool windowactivate --sync " + window + " 2>/dev/null; xdotool key --window " + window + " " + keys + " 2>/dev/null");
                Assert.True(p.WaitForExit(30000), "the prompt did not close");
            }
            // Waits a second before reading, in case the launched installer is still writing its
            // record; a missing file yields an empty string.
            System.Threading.Thread.Sleep(1000);
            return File.Exists(record) ? File.ReadAllText(record).Trim() : "";
        }

        [Fact]
        public void YesStartsTheInstallerWithTheRemoveArguments()
        {
            Assert.True(File.Exists("/msiexec.exe"), "the msiexec stand-in is not at /msiexec.exe");
            // The window's default button is No, so Tab moves focus to Yes before Return presses
            // it.
            Assert.Equal(Expected, Run("Tab Return"));
        }

        [Fact]
        public void NoAndTheDefaultEnterStartNothing()
        {
            Assert.Equal("", Run("Return"));
        }
    }
}
