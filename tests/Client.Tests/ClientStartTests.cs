/*
 * Drives the client's windows through a ClientFolder made for each test. Each test seeds the
 * database or the web server, starts the main window with Start, then reads labels and tree nodes
 * through Ui on the UI thread. xUnit builds a new instance for every test, so no two tests share a
 * folder, database or account. Dispose closes every open form before the web server goes away.
 * ViewTree is the shared step for opening View Backups from any screen and flattening the jobs
 * under its root.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using B2Net;
using Xunit;

namespace Client.Tests
{
    /// <summary>The client's start and its screens, in the folder of the tests.</summary>
    public class ClientStartTests : IDisposable
    {
        /// <summary>
        /// Built with a paid account by default, so the online parts of the screens are open.
        /// </summary>
        readonly ClientFolder client = new ClientFolder();

        /// <summary>
        /// Forms are closed before the web server is disposed; xUnit calls this after every test.
        /// </summary>
        public void Dispose()
        {
            Ui.CloseAll();
            client.Dispose();
        }

        [Fact]
        public void MainWindowShowsTheAccountAndItsCloudSpace()
        {
            // Reports 2500 bytes used for alice. The main window should then show 2500 of the
            // 100000000 bytes the account was given when ClientFolder built its web server.
            client.Web.Post("weblog.php", "user=alice&p=secret&stat=C&size=2500&wid=1");

            frmMain main = client.Start();

            Assert.Equal("Web account: alice", Ui.Run(() => Ui.Field<Label>(main, "lblUser").Text));
            Assert.Equal("Cloud space: 2500 of 100000000 bytes used", Ui.Run(() => Ui.Field<Label>(main, "lblSpace").Text));
        }
    
        /// <summary>Opens View Backups from a screen and returns the jobs and copies in its tree.</summary>
        static string[] ViewTree(Form screen)
        {
            Ui.Click(screen, "btnView");
            frmView view = Ui.WaitFor<frmView>();
            TreeView tree = Ui.Field<TreeView>(view, "treeJobs");
            // The first job under the root is selected before the texts are read.
            Ui.Run(() => tree.SelectedNode = tree.Nodes[0].Nodes[0]);
            // Lists each job under the root followed by its child nodes, so one job docs with one
            // copy gives { "docs", copy date }.
            return Ui.Run(() => tree.Nodes[0].Nodes.Cast<TreeNode>().SelectMany(n => new[] { n.Text }.Concat(n.Nodes.Cast<TreeNode>().Select(c => c.Text))).ToArray());
        }

        [Fact]
        public void EachScreenOpensViewBackupsAndGoesBack()
        {
            client.AddJob("docs", "/tmp", "L", "O", "D:/tmp/docs");
            client.Exec("insert into tbl_jobprocess values('docs',1,'x','2026-12-01 10:00:00')");
            // The same moment as the inserted ddateofcopy, formatted by DateTime.ToString in the
            // current culture, which is how the tree labels a copy.
            string copy = new DateTime(2026, 12, 1, 10, 0, 0).ToString();
            frmMain main = client.Start();

            Ui.Click(main, "btnBackup");
            frmBackup backup = Ui.WaitFor<frmBackup>();
            // Opening Backup hides the main window instead of closing it, so the same main object
            // is clicked again later.
            Assert.False(Ui.Run(() => main.Visible));
            Assert.Equal(new[] { "docs", copy }, ViewTree(backup));
            Ui.Click(Ui.WaitFor<frmView>(), "btnBack");
            Ui.WaitFor<frmBackup>();
            Ui.Click(backup, "btnMain");
            Ui.WaitFor<frmMain>();

            Ui.Click(main, "btnRestore");
            frmRestore restore = Ui.WaitFor<frmRestore>();
            Assert.Equal(new[] { "docs", copy }, ViewTree(restore));
            // From a View opened by Restore, vistaButton3 returns straight to the main window, and
            // Restore is disposed on the way.
            Ui.Click(Ui.WaitFor<frmView>(), "vistaButton3");
            Ui.WaitFor<frmMain>();
            Assert.True(Ui.Run(() => restore.IsDisposed));

            Ui.Click(main, "btnOptions");
            frmOptions options = Ui.WaitFor<frmOptions>();
            Assert.Equal("Web account: set up", Ui.Run(() => Ui.Field<Label>(options, "lblUserstate").Text));
            Assert.Equal(new[] { "docs", copy }, ViewTree(options));
            Ui.Click(Ui.WaitFor<frmView>(), "vistaButton3");
            Ui.WaitFor<frmMain>();
            // After the three round trips, only the main window is still open.
            Assert.Equal(new[] { main }, Ui.OpenForms());
        }
    }
}
