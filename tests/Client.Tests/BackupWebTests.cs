/*
 * Runs the backup program's web job against a WebServer started with a one-line user list. The
 * install copy is pointed at that server, and at its root through STUB_SERVER_ROOT and
 * STUB_SERVER_ACCOUNT. The constructor sets up the job "web" of type W, with one folder and one
 * file source. Each test then adds or withholds the account, marks it paid or not, or breaks the
 * server or the ssh tools, and runs "web W B". It checks the files under the server's home/alice,
 * the local and server tables, and the reasons in tbl_error_log. xUnit calls Dispose after each
 * test, which stops that test's server.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Client.Tests
{
    /// <summary>Backup.exe backing up to and restoring from the backup server, against the stand-ins.</summary>
    public class BackupWebTests : IDisposable
    {
        readonly InstallCopy install = new InstallCopy();
        readonly WebServer web = new WebServer("alice secret 100000000\n");
        readonly string data = Helpers.TempDir("data");

        public BackupWebTests()
        {
            install.UseWebServer(web);
            install.Env["STUB_SERVER_ROOT"] = web.ServerRoot;
            install.Env["STUB_SERVER_ACCOUNT"] = "alice";
            Directory.CreateDirectory(data + "/docs/sub");
            File.WriteAllText(data + "/docs/sub/b.txt", "b");
            File.WriteAllText(data + "/notes.txt", "n");
            install.AddJob("web", "", "W", "O", "D:" + data + "/docs", "F:" + data + "/notes.txt");
        }

        public void Dispose()
        {
            web.Dispose();
        }

        string Home { get { return web.ServerRoot + "/home/alice"; } }

        /// <summary>
        /// Gives the reasons in the order the rows come back; the assertions compare them as a
        /// whole list.
        /// </summary>
        string[] Errors { get { return install.Rows("select verror_reason from tbl_error_log").Select(r => r[0]).ToArray(); } }

        [Fact]
        public void PaidAccountBacksUpToTheServerAndPostsTheSize()
        {
            install.AddAccount("alice", "secret");
            web.MarkPaid("alice");

            install.Run("\"web\" W B");

            // Uses the same numbering as local jobs: the folder source under _1 and the file
            // source as 2_, both within web_single. web_multiple is also expected to exist, even
            // for an "O" job.
            Assert.Equal("b", File.ReadAllText(Home + "/web_single/_1/sub/b.txt"));
            Assert.Equal("n", File.ReadAllText(Home + "/web_single/2_"));
            Assert.True(Directory.Exists(Home + "/web_multiple"));
            // The server keeps its own Backup.mdb under the user's home. Like the local database,
            // it is expected to hold one job-process row per source.
            Assert.Equal(2, InstallCopy.RowsIn(Home + "/data/Backup.mdb", "select * from tbl_jobprocess").Count);
            Assert.Equal(new[] { "I", "I" }, install.Rows("select vinit_status from tbl_jobdetails").Select(r => r[0]));
            Assert.Equal(new[] { "S" }, install.Rows("select vschedule_status from tbl_schedule_log").Select(r => r[0]));
            Assert.Equal(2, install.Rows("select * from tbl_jobprocess").Count);
            // The reply to testusage.php is cut at its first E. The part before it must not be 0
            // once the run has posted the backup size.
            Assert.NotEqual("0", web.Post("testusage.php", "user=alice").Split('E')[0]);
            Assert.Empty(Errors);
        }

        [Fact]
        public void UnpaidAccountIsRecordedAndNothingIsCopied()
        {
            install.AddAccount("alice", "secret");

            install.Run("\"web\" W B");

            // Without MarkPaid, the run records exactly this one reason, creates no web_single
            // folder and adds no job-process rows.
            Assert.Equal(new[] { "User not paid for the backup space." }, Errors);
            Assert.False(Directory.Exists(Home + "/web_single"));
            Assert.Empty(install.Rows("select * from tbl_jobprocess"));
        }

        [Fact]
        public void UnknownUserMissingAccountAndServerDownAreEachRecorded()
        {
            // Three runs, three causes: no account, then a wrong password, then a stopped server.
            // Each run adds one reason in that order, and home/alice is never created.
            install.Run("\"web\" W B");
            install.AddAccount("alice", "wrong");
            install.Run("\"web\" W B");
            web.Dispose();
            install.Run("\"web\" W B");

            Assert.Equal(new[] { "User details not present, else, status improper", "User not present in the web server.", "Connection not available." }, Errors);
            Assert.False(Directory.Exists(Home));
        }

        [Fact]
        public void ServerDownForTheFinalStatusIsRecorded()
        {
            install.AddAccount("alice", "secret");
            web.MarkPaid("alice");
            // ssh-execute.bat runs just before the final weblog.php call: it stops the web server first.
            string tool = install.Dir + "/rsync/ssh-execute.bat";
            // The real tool is moved aside and replaced by a script that kills the server by its
            // process id, then runs the original with the same arguments. chmod makes the script
            // executable.
            File.Move(tool, tool + ".orig");
            File.WriteAllText(tool, "#!/bin/sh\nkill -9 " + web.Pid + "\nexec '" + tool + ".orig' \"$@\"\n");
            Helpers.Sh("chmod +x '" + tool + "'");

            install.Run("\"web\" W B");

            Assert.Equal(new[] { "Web based updation incomplete." }, Errors);
        }

        [Fact]
        public void SshThatWaitsForAPasswordIsStoppedAndNothingIsCopied()
        {
            install.AddAccount("alice", "secret");
            web.MarkPaid("alice");
            // Replaces ssh with one that never returns. The test expects Run to come back anyway,
            // with no copy on the server.
            File.WriteAllText(install.Dir + "/rsync/ssh.exe", "#!/bin/sh\nexec sleep 600\n");

            install.Run("\"web\" W B");

            Assert.False(Directory.Exists(Home + "/web_single"));
        }

        [Fact]
        public void WebRestoreBringsTheCopyToAnotherLocation()
        {
            install.AddAccount("alice", "secret");
            web.MarkPaid("alice");
            install.Run("\"web\" W B");
            string target = Helpers.TempDir("target");

            // Single asserts that the one backup left exactly one copy date, which the restore
            // then names. With 1 1 1 the copy goes to target with the full source path kept, as in
            // the local restore.
            install.Run("\"web\" W R \"" + install.CopyDates("web").Single() + "\" 1 1 1 \"" + InstallCopy.Win(target) + "\"");

            Assert.Equal("b", File.ReadAllText(target + "/BackupSol_bk" + data + "/docs/sub/b.txt"));
            Assert.Equal("n", File.ReadAllText(target + "/BackupSol_bk" + data + "/notes.txt"));
        }
    }
}
