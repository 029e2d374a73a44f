/*
 * Drives the View Backups window of a real client folder through Ui. Each test seeds the database,
 * task files or server folders, opens the window via Backup then View, and acts on it by selecting
 * tree nodes, clicking buttons or choosing context-menu items. It then answers the message boxes
 * that follow and checks the folders, rows and tree left behind. Dispose closes all forms before
 * disposing the client folder.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using B2Net;
using Xunit;

namespace Client.Tests
{
    /// <summary>The client's View Backups: history, job details, Backup Now and deletes.</summary>
    public class ViewTests : IDisposable
    {
        /// <summary>
        /// Not readonly, because one test swaps in an unpaid account; Dispose disposes whichever
        /// client is current.
        /// </summary>
        ClientFolder client = new ClientFolder();
        readonly string data = Helpers.TempDir("data");
        frmView view;

        public ViewTests()
        {
            Directory.CreateDirectory(data + "/docs");
            File.WriteAllText(data + "/docs/a.txt", "a");
            File.WriteAllText(data + "/notes.txt", "n");
        }

        public void Dispose()
        {
            Ui.CloseAll();
            client.Dispose();
        }

        /// <summary>
        /// Each test calls this only after its setup, so the window opens on the data that setup
        /// wrote.
        /// </summary>
        void OpenView()
        {
            Ui.Click(client.Start(), "btnBackup");
            Ui.Click(Ui.WaitFor<frmBackup>(), "btnView");
            view = Ui.WaitFor<frmView>();
        }

        TreeView Tree { get { return Ui.Field<TreeView>(view, "treeJobs"); } }

        void Select(Func<TreeNode> node)
        {
            Ui.Run(() => Tree.SelectedNode = node());
        }

        void RightClick(Func<TreeNode> node, string item)
        {
            Ui.RightClick(view, node, "mnuDelete", item);
        }

        /// <summary>
        /// The first job under the tree's first root node. Tests pass it as a Func so that it is
        /// evaluated on the UI thread.
        /// </summary>
        TreeNode Job() { return Tree.Nodes[0].Nodes[0]; }

        [Fact]
        public void HistoryShowsTheBackupsSinceActivationInWords()
        {
            client.Exec("insert into tbl_schedule_log(vjob_name,vschedule_status,vreason,ddate,vaction,vstart_status,vend_status) values" +
                "('docs','S','SUCCESS','2026-06-01 10:00:00','B','N','N'), ('docs','F','FAILURE','2026-06-02 10:00:00','B','F','F')," +
                "('docs','I','In Process','2026-06-03 10:00:00','B','N','O'), ('old','S','SUCCESS','2025-06-01 10:00:00','B','N','N')," +
                "('docs','S','SUCCESS','2026-06-04 10:00:00','R','N','N')");

            OpenView();

            DataView rows = Ui.Run(() => (DataView)Ui.Field<DataGrid>(view, "dgShowHistory").DataSource);
            string[] shown = Ui.Run(() => rows.Cast<DataRowView>().Select(r => r[2] + " " + r[5] + " " + r[6] + " " + r[7]).ToArray());
            Assert.Equal(new[] { "Failure Backup Failure Failure", "In Process Backup Normal Default", "Success Backup Normal Normal" }, shown);
        }

        [Fact]
        public void ChoosingAJobShowsItsSourcesOptionsAndSchedule()
        {
            // L marks a local job and W an online one. N keeps a new copy per run under
            // name_multiple, while O keeps one copy under name_single. The D: and F: prefixes mark
            // a folder source and a file source.
            client.AddJob("docs", data + "/dest", "L", "N", "D:" + data + "/docs", "F:" + data + "/notes.txt");
            // Weekly type W, interval 2 and Monday should read back as "every 2 weeks on Monday"
            // in the schedule label.
            client.Exec("insert into tbl_schedule(njob_id,vbackup_type,vweekly_days,ninterval,dstart_date,vstart_time) values(1,'W','Monday',2,'2026-12-01 00:00:00','10:00')");
            OpenView();

            Select(Job);

            Assert.Equal(new[] { InstallCopy.Win(data + "/docs"), InstallCopy.Win(data + "/notes.txt") },
                Ui.Run(() => Ui.Field<ListView>(view, "lvSource").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()));
            Assert.Equal("(1) My Options:Maintain Local Copy at \n" + InstallCopy.Win(data + "/dest") + "\n(2) And to Create a new copy always",
                Ui.Run(() => Ui.Field<Label>(view, "lblDestination").Text));
            // The expected date uses the current culture's short date format.
            Assert.Equal("(3) My Schedule: To Run At 10:00 every 2 weeks on Monday starting " + new DateTime(2026, 12, 1).ToShortDateString(),
                Ui.Run(() => Ui.Field<Label>(view, "lblSchedule").Text));
        }

        [Fact]
        public void BackupNowBacksUpALocalJobWhoseNameHasASpace()
        {
            client.AddJob("my docs", data + "/dest", "L", "O", "D:" + data + "/docs");
            OpenView();

            RightClick(Job, "Backup Now");

            Assert.Equal("Backup is Successful!", Ui.Answer("OK"));
            // The space stays in the folder name: the first copy of the O job lands in "my
            // docs_single/_1".
            Assert.Equal("a", File.ReadAllText(data + "/dest/my docs_single/_1/a.txt"));
            Assert.Single(client.CopyDates("my docs"));
        }

        [Fact]
        public void BackupNowOfAnOnlineJobNeedsAPaidAccount()
        {
            // Replaces the default paid client with one whose server account is unpaid.
            client.Dispose();
            client = new ClientFolder(paid: false);
            client.AddJob("web", "", "W", "O", "D:" + data + "/docs");
            OpenView();

            RightClick(Job, "Backup Now");

            Assert.Equal("Web based backup cannot be completed since your account is not configured in the web server.", Ui.Answer("OK"));
            // A refused online backup writes no row to the schedule log.
            Assert.Empty(client.Rows("select * from tbl_schedule_log"));
        }

        [Fact]
        public void DeleteRemovesALocalJobItsCopiesRowsAndTask()
        {
            client.AddJob("docs", data + "/dest", "L", "O", "D:" + data + "/docs");
            client.Exec("insert into tbl_schedule(njob_id,vbackup_type,dstart_date) values(1,'N','2026-12-01 00:00:00')");
            // The task file should be gone after the delete.
            File.WriteAllText(Path.Combine(client.Tasks, "docs_task.job"), "Parameters=\"docs\" L B\n");
            // Runs one backup first so that a copy folder exists to be deleted. The quotes keep
            // the job name one argument.
            client.Run("\"docs\" L B");
            OpenView();
            Select(Job);

            Ui.Click(view, "btnDelete");
            Assert.Equal("Are you sure you want to delete this Backup?", Ui.Answer("Yes"));
            Assert.Equal("The deletion process is complete", Ui.Answer("OK"));

            Assert.False(Directory.Exists(data + "/dest/docs_single"));
            Assert.False(File.Exists(Path.Combine(client.Tasks, "docs_task.job")));
            foreach (string table in new[] { "tbl_jobs", "tbl_jobdetails", "tbl_jobprocess", "tbl_schedule" })
                Assert.Empty(client.Rows("select * from " + table));
            // Lets the UI thread finish handling what was posted before the tree is checked.
            Ui.Settle();
            Assert.Empty(Ui.Run(() => Tree.Nodes[0].Nodes.Cast<TreeNode>().ToArray()));
        }

        [Fact]
        public void DeleteRemovesAnOnlineJobFromTheServerAndSendsTheDatabase()
        {
            client.AddJob("web", "", "W", "O", "D:" + data + "/docs");
            client.Run("\"web\" W B");
            string home = client.Web.ServerRoot + "/home/alice";
            Assert.True(Directory.Exists(home + "/web_single/_1"));
            // Removes the uploaded database so that its return after the delete shows the database
            // was sent again.
            File.Delete(home + "/data/Backup.mdb");
            OpenView();
            Select(Job);

            Ui.Click(view, "btnDelete");
            Ui.Answer("Yes");
            Assert.Equal("The deletion process is complete", Ui.Answer("OK"));

            Assert.False(Directory.Exists(home + "/web_single"));
            Assert.False(Directory.Exists(home + "/web_multiple"));
            Assert.True(File.Exists(home + "/data/Backup.mdb"));
            Assert.Empty(client.Rows("select * from tbl_jobs"));
        }

        [Fact]
        public void DeletesOnTheServerKeepANameWithASpaceWhole()
        {
            client.AddJob("my web", "", "W", "N", "D:" + data + "/docs");
            string home = client.Web.ServerRoot + "/home/alice";
            foreach (string copy in new[] { "1", "2" })
            {
                // Builds two copies of "my web" on the server, each with a row whose remote path
                // holds the space, dated the 1st and 2nd.
                Directory.CreateDirectory(home + "/my web_multiple/my web" + copy + "/_1");
                client.Exec("insert into tbl_jobprocess values('my web',1,?,?)", "alice@127.0.0.1:/home/alice/my web_multiple/my web" + copy + "/_1/", "2026-12-0" + copy + " 10:00:00");
            }
            // "my" is the part of the name before the space; if it is still there afterwards, the
            // delete did not split the name.
            Directory.CreateDirectory(home + "/my");
            OpenView();
            Select(Job);

            // The job's first child node is one of its copies.
            RightClick(() => Job().Nodes[0], "Delete this Backup Copy");
            Ui.Answer("Yes");
            Assert.Equal("The deletion process is complete", Ui.Answer("OK"));
            Assert.Single(Directory.GetDirectories(home + "/my web_multiple"));

            RightClick(Job, "Delete this Backup");
            Assert.Equal("Are you sure you want to delete this Backup?", Ui.Answer("Yes"));
            Assert.Equal("The deletion process is complete", Ui.Answer("OK"));
            Assert.False(Directory.Exists(home + "/my web_multiple"));
            Assert.True(Directory.Exists(home + "/my"));
        }

        [Fact]
        public void DeleteCopyRemovesItsFolderAndRow()
        {
            client.AddJob("docs", data + "/dest", "L", "N", "D:" + data + "/docs");
            client.Run("\"docs\" L B");
            // Keeps the two runs more than a second apart so their copy times differ.
            System.Threading.Thread.Sleep(1100);
            client.Run("\"docs\" L B");
            OpenView();
            Select(Job);

            RightClick(() => Job().Nodes[0], "Delete this Backup Copy");
            Assert.Equal("Are you sure you want to delete this copy?", Ui.Answer("Yes"));
            Assert.Equal("The deletion process is complete", Ui.Answer("OK"));

            Assert.Single(Directory.GetDirectories(data + "/dest/docs_multiple"));
            Assert.Single(client.CopyDates("docs"));
        }

        [Fact]
        public void DeleteWithNothingChosenAsksForABackup()
        {
            OpenView();

            // No tree node is selected before Delete is clicked.
            Ui.Click(view, "btnDelete");

            Assert.Equal("Please select a valid backup to delete", Ui.Answer("OK"));
        }
    }
}
