/*
 * Finds the checkout by walking up from the test binaries to BackupClient.sln, and derives the
 * install and stubs folders from it; these static fields are set once, on first use of Helpers.
 * TempDir gives each call a new folder under the system temp path. Sh runs a command through
 * /bin/sh, and WaitWindow polls xdotool through Sh. The assembly attribute turns off parallel test
 * runs, so tests that set process-wide environment variables or static fields never overlap.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
    /// <summary>Paths of the checkout and the install folder, temporary folders, and running programs.</summary>
    static class Helpers
    {
        public static readonly string Root = FindRoot();
        public static readonly string Install = Path.Combine(Root, "install");
        public static readonly string Stubs = Path.Combine(Root, "stubs");

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Each step trims a trailing '/' and takes the parent, so /r/bin/Debug/ becomes
            // /r/bin, until a folder holds BackupClient.sln.
            while (!File.Exists(Path.Combine(dir, "BackupClient.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public static string TempDir(string name)
        {
            // The name gets a dash and the first 8 hex digits of a new GUID, for example
            // tasks-1a2b3c4d, so repeated calls with one name get separate folders.
            string dir = Path.Combine(Path.GetTempPath(), "client-tests", name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs a shell command and returns its standard output.</summary>
        public static string Sh(string command)
        {
            var psi = new ProcessStartInfo("/bin/sh") { UseShellExecute = false, RedirectStandardOutput = true };
            // The whole command is put in single quotes for sh -c. Each quote inside it becomes
            // '\'' (close, escaped quote, reopen), so it reaches sh as a literal quote.
            psi.Arguments = "-c '" + command.Replace("'", "'\\''") + "'";
            using (var p = Process.Start(psi))
            {
                // The output is read to the end before WaitForExit, so a full output pipe cannot
                // leave the child waiting.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        /// <summary>Waits until a window with the given title is shown and returns its X id.</summary>
        public static string WaitWindow(string title, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                // Only the first matching visible window id is used. Empty output means there is
                // none yet, and the search runs again every 300 ms until the deadline.
                string id = Sh("xdotool search --onlyvisible --name '" + title + "' 2>/dev/null | head -1").Trim();
                if (id.Length > 0)
                    return id;
                Thread.Sleep(300);
            }
            throw new TimeoutException("no window " + title);
        }
    }
}
