/*
 * Calls static members of B2Net.Core.test and Backup.test directly, each test first setting up
 * what the call depends on. That is an event log folder through MONO_EVENTLOG_TYPE, a theme.xml in
 * the application folder that is deleted afterwards, a ClientFolder whose web server can be
 * stopped, or a temporary current directory that is restored in finally.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Client.Tests
{
    /// <summary>The public calls of B2Net.Core.test and Backup.test.</summary>
    public class ClientCallsTests
    {
        [Fact]
        public void SendEventWritesAnEntryToTheEventLog()
        {
            string folder = Helpers.TempDir("eventlog");
            // Mono's local event log keeps entries as files under the folder given after "local:",
            // so the test can read them back.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);

            B2Net.Core.test.sendEvent("backup docs failed", 2, 0);

            // Runs cat -v over every file found, so the message is found whichever file holds it.
            Assert.Contains("backup docs failed", Helpers.Sh("cat -v $(find '" + folder + "' -type f)"));
        }

        [Fact]
        public void ThemeColourIsWrittenReadAndUsedForBackgrounds()
        {
            string theme = Path.Combine(Application.StartupPath, "theme.xml");
            try
            {
                B2Net.Core.test.WriteXML("#336699");

                Assert.Equal("#336699\n", B2Net.Core.test.ReadXML());
                // The image that setheme returns for "View" must have the theme colour at its
                // top-left pixel.
                Assert.Equal(Color.FromArgb(0x33, 0x66, 0x99).ToArgb(), ((Bitmap)B2Net.Core.Themes.B2Nthemes.setheme("View")).GetPixel(0, 0).ToArgb());
                B2Net.Core.test.WriteXML("Red");
                Assert.Equal("Red\n", B2Net.Core.test.ReadXML());
            }
            finally
            {
                File.Delete(theme);
            }
        }

        [Fact]
        public void UsageComesFromTheWebServerAndIsEmptyWithoutIt()
        {
            using (var client = new ClientFolder())
            {
                client.Web.Post("weblog.php", "user=alice&p=secret&stat=C&size=300&wid=1");
                // Posting 300 against 100000000 leaves 100000000 - 300 = 99999700, the third
                // value.
                Assert.Equal(new[] { "300", "100000000", "99999700" }, B2Net.Core.test.getUsage("alice"));
                client.Web.Dispose();
                // With the server stopped, getUsage gives three nulls rather than failing.
                Assert.Equal(new string[3], B2Net.Core.test.getUsage("alice"));
            }
        }

        [Fact]
        public void TraceFilesKeepTheLastMessage()
        {
            string saved = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Helpers.TempDir("trace");
            try
            {
                B2Net.Core.test.createmyfile1("first");
                B2Net.Core.test.createmyfile1("one");
                B2Net.Core.test.createmyfile2("two");
                Backup.test.createmyfile1("three");
                Backup.test.createmyfile2("four");

                // Two calls to createmyfile1 leave only the second message, followed by two line
                // breaks. B2Net writes trace_log files and Backup writes dalretix_log files, both
                // in the current directory.
                Assert.Equal("one\n\n", File.ReadAllText("trace_log1.txt"));
                Assert.Equal("two\n\n", File.ReadAllText("trace_log2.txt"));
                Assert.Equal("three\n\n", File.ReadAllText("dalretix_log1.txt"));
                Assert.Equal("four\n\n", File.ReadAllText("dalretix_log2.txt"));
            }
            finally
            {
                Environment.CurrentDirectory = saved;
            }
        }
    }
}
