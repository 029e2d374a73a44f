/*
 * Runs the Restore screen end to end. Each test seeds a job in the ClientFolder's database and
 * usually makes a real copy by running Backup.exe with "<job> L B" or "<job> W B". It then drives
 * frmRestore through Ui and checks the message boxes and the files under the temp target folder.
 * The constructor gives every test a data folder holding docs/a.txt with the text "a". ChooseCopy
 * and AnotherLocation are the shared steps, and the online tests answer the key dialog through
 * EnterKey.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using B2Net;
using Xunit;

namespace Client.Tests
{
    /// <summary>The client's Restore screen, running Backup.exe of the folder of the tests.</summary>
    public class RestoreTests : IDisposable
    {
        /// <summary>
        /// Not readonly, because the unpaid-account test disposes this folder and replaces it.
        /// </summary>
        ClientFolder client = new ClientFolder();
        readonly string data = Helpers.TempDir("data");
        readonly string target = Helpers.TempDir("target");
        /// <summary>
        /// Set by ChooseCopy or by the test itself; AnotherLocation needs it set first.
        /// </summary>
        frmRestore restore;

        public RestoreTests()
        {
            // Every backup in this class copies this one file, and the checks read it back as "a".
            Directory.CreateDirectory(data + "/docs");
            File.WriteAllText(data + "/docs/a.txt", "a");
        }

        public void Dispose()
        {
            Ui.CloseAll();
            client.Dispose();
        }

        /// <summary>Opens Restore from the main window and chooses the job's first copy.</summary>
        void ChooseCopy()
        {
            Ui.Click(client.Start(), "btnRestore");
            restore = Ui.WaitFor<frmRestore>();
            TreeView tree = Ui.Field<TreeView>(restore, "treeJobs");
            // Selects the first job, then in a separate UI call the first copy under it (root,
            // job, copy).
            Ui.Run(() => tree.SelectedNode = tree.Nodes[0].Nodes[0]);
            Ui.Run(() => tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0]);
        }

        void AnotherLocation(string folder, bool keepStructure)
        {
            Ui.Run(() =>
            {
                // The folder text and the checkbox are set in one UI call; callers pass paths
                // through Win.
                Ui.Field<TextBox>(restore, "txtCustom").Text = folder;
                Ui.Field<CheckBox>(restore, "chkMaintainStructure").Checked = keepStructure;
            });
        }

        [Fact]
        public void LocalCopyIsRestoredToAnotherLocation()
        {
            client.AddJob("docs", data + "/dest", "L", "O", "D:" + data + "/docs");
            // One local backup gives the job a single copy, whose date CopyDates reads for the
            // label check.
            client.Run("\"docs\" L B");
            ChooseCopy();
            Assert.Equal("Your Selection is docs(" + client.CopyDates("docs")[0] + ")", Ui.Run(() => Ui.Field<Label>(restore, "lblDet").Text));
            Assert.True(Ui.Run(() => Ui.Field<RadioButton>(restore, "rdLocal").Checked));

            // With keep structure off, the file lands under target/BackupSol_bk/docs; a trailing
            // backslash on the folder is accepted.
            AnotherLocation(InstallCopy.Win(target) + "\\", false);
            Ui.Click(restore, "btnRestore");

            Assert.Equal("Restoration process completed.", Ui.Answer("OK"));
            Assert.Equal("a", File.ReadAllText(target + "/BackupSol_bk/docs/a.txt"));
        }

        [Fact]
        public void ALongErrorReportIsShownAndTheRestDone()
        {
            client.AddJob("docs", data + "/dest", "L", "O", "D:" + data + "/docs");
            client.Run("\"docs\" L B");
            // The recursive CTE counts from 1 to 3000, adding 3000 file sources to job 1 at paths
            // that do not exist.
            client.Exec("with recursive n(i) as (select 1 union all select i+1 from n where i<3000) " +
                "insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdest_type) select 1,'docs','\\gone\\f.txt','F','L' from n");
            // Each 'F' detail gets a process row at the real backup's copy date, so all 3000
            // missing files fall under the one copy beside the real docs folder.
            client.Exec("insert into tbl_jobprocess select 'docs',njob_det_id,'\\gone\\copy',(select ddateofcopy from tbl_jobprocess) from tbl_jobdetails where vsource_type='F'");
            ChooseCopy();
            AnotherLocation(InstallCopy.Win(target), false);

            Ui.Click(restore, "btnRestore");

            // The long error report begins with the completion header and a missing-file error,
            // and a.txt is still restored.
            Assert.StartsWith("Restoration process completed with the following errors.\nThe source file doesn't exist.", Ui.Answer("OK"));
            Assert.Equal("a", File.ReadAllText(target + "/BackupSol_bk/docs/a.txt"));
        }

        [Fact]
        public void RightClickRestoresThatCopyToTheOriginalLocation()
        {
            Directory.CreateDirectory(data + "/photos");
            File.WriteAllText(data + "/photos/p.jpg", "p");
            client.AddJob("docs", data + "/dest", "L", "O", "D:" + data + "/docs");
            client.AddJob("photos", data + "/dest", "L", "O", "D:" + data + "/photos");
            client.Run("\"docs\" L B");
            client.Run("\"photos\" L B");
            // Both originals change after the backups, so a restored file reads back its old text.
            File.WriteAllText(data + "/docs/a.txt", "changed");
            File.WriteAllText(data + "/photos/p.jpg", "changed");
            Ui.Click(client.Start(), "btnRestore");
            restore = Ui.WaitFor<frmRestore>();
            TreeView tree = Ui.Field<TreeView>(restore, "treeJobs");
            // Finds a job node under the root by its text; Single throws if the name is missing or
            // appears twice.
            Func<string, TreeNode> job = name => tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == name);
            // The selection and the custom folder both point at docs, while the right click below
            // acts on the photos copy.
            Ui.Run(() => tree.SelectedNode = job("photos"));
            Ui.Run(() => tree.SelectedNode = job("docs"));
            Ui.Run(() => tree.SelectedNode = job("docs").Nodes[0]);
            AnotherLocation(InstallCopy.Win(target), true);

            Ui.RightClick(restore, () => job("photos").Nodes[0], "mnuRestore", "Restore to Original Location");

            Assert.Equal("Restoration process completed.", Ui.Answer("OK"));
            // Only photos is restored, to its original path: docs keeps its change and the custom
            // target stays empty.
            Assert.Equal("p", File.ReadAllText(data + "/photos/p.jpg"));
            Assert.Equal("changed", File.ReadAllText(data + "/docs/a.txt"));
            Assert.Empty(Directory.GetFileSystemEntries(target));
        }
    
        /// <summary>An online job whose backup is encrypted with the key k3y, backed up once.</summary>
        void BackedUpOnlineJob()
        {
            client.AddJob("web", "", "W", "O", "D:" + data + "/docs");
            // The key is stored encrypted in vcomments; this job is the only row of tbl_jobs.
            client.Exec("update tbl_jobs set vcomments=?", Encryption.Encrypt("k3y"));
            client.Run("\"web\" W B");
        }

        /// <summary>Types a key into the key dialog that Restore opens.</summary>
        static void EnterKey(string key)
        {
            // Waits for a frmGetkey whose key box is still empty, which skips a dialog already
            // filled by an earlier call.
            frmGetkey dialog = Ui.WaitFor<frmGetkey>(f => Ui.Field<TextBox>(f, "txtKey").Text == "");
            Ui.Run(() =>
            {
                Ui.Field<TextBox>(dialog, "txtKey").Text = key;
                Ui.Field<Button>(dialog, "btnOK").PerformClick();
            });
        }

        [Fact]
        public void OnlineCopyIsRestoredOnceTheKeyMatches()
        {
            BackedUpOnlineJob();
            ChooseCopy();
            Assert.True(Ui.Run(() => Ui.Field<RadioButton>(restore, "rdWeb").Checked));
            AnotherLocation(InstallCopy.Win(target), false);

            Ui.Click(restore, "btnRestore");
            EnterKey("wrong");
            // Retry on Invalid Key shows the key dialog again for the second call.
            Assert.Equal("Invalid Key", Ui.Answer("Retry"));
            EnterKey("k3y");

            Assert.Equal("Restoration process completed.", Ui.Answer("OK"));
            Assert.Equal("a", File.ReadAllText(target + "/BackupSol_bk/docs/a.txt"));
        }

        [Fact]
        public void WrongKeyThenCancelRestoresNothing()
        {
            BackedUpOnlineJob();
            ChooseCopy();
            AnotherLocation(InstallCopy.Win(target), false);

            Ui.Click(restore, "btnRestore");
            EnterKey("wrong");
            // Cancel ends the restore: once the UI settles only Restore is open, and the target
            // stays empty.
            Assert.Equal("Invalid Key", Ui.Answer("Cancel"));

            Ui.Settle();
            Assert.Equal(new Form[] { restore }, Ui.OpenForms());
            Assert.Empty(Directory.GetFileSystemEntries(target));
        }

        [Fact]
        public void UnpaidAccountOrStoppedServerCannotRestoreOnline()
        {
            // The paid folder from the field is disposed and replaced by one whose account is not
            // marked paid.
            client.Dispose();
            client = new ClientFolder(paid: false);
            client.AddJob("web", "", "W", "O", "D:" + data + "/docs");
            // No backup is run; the copy row is inserted by hand with a server path for alice.
            client.Exec("insert into tbl_jobprocess values('web',1,'alice@127.0.0.1:/home/alice/web_single/_1/','2026-12-01 10:00:00')");
            ChooseCopy();
            AnotherLocation(InstallCopy.Win(target), false);

            Ui.Click(restore, "btnRestore");

            Assert.Equal("Cannot complete restoration process since user authentication could not be done in the server.", Ui.Answer("OK"));

            // The second attempt, with the web server disposed, shows the same message.
            client.Web.Dispose();
            Ui.Click(restore, "btnRestore");
            Assert.Equal("Cannot complete restoration process since user authentication could not be done in the server.", Ui.Answer("OK"));
            Assert.Empty(Directory.GetFileSystemEntries(target));
        }

        [Fact]
        public void RestoreChecksItsInput()
        {
            client.AddJob("docs", data + "/dest", "L", "O", "D:" + data + "/docs");
            client.Run("\"docs\" L B");
            Ui.Click(client.Start(), "btnRestore");
            restore = Ui.WaitFor<frmRestore>();

            // Clicking Restore with nothing selected is refused first.
            Ui.Click(restore, "btnRestore");
            Assert.Equal("Please select a Valid Backup to Restore", Ui.Answer("OK"));

            ChooseCopy();
            // Custom folder chosen but left blank; only the start of the message is checked.
            Ui.Run(() => Ui.Field<RadioButton>(restore, "rdCustom").Checked = true);
            Ui.Click(restore, "btnRestore");
            Assert.StartsWith("Please select a folder to restore when selecting the custom folder option.", Ui.Answer("OK"));

            // A folder that does not exist is refused, even with keep structure on.
            AnotherLocation(InstallCopy.Win(target + "/missing"), true);
            Ui.Click(restore, "btnRestore");
            Assert.Equal("Please select an existing folder to restore your data.", Ui.Answer("OK"));
        }

        [Fact]
        public void LeavingAnotherLocationClearsAndLocksMaintainStructure()
        {
            // No job is needed, because only the radio buttons and the checkbox are checked.
            Ui.Click(client.Start(), "btnRestore");
            restore = Ui.WaitFor<frmRestore>();
            CheckBox keep = Ui.Field<CheckBox>(restore, "chkMaintainStructure");

            AnotherLocation(InstallCopy.Win(target), true);
            Assert.True(Ui.Run(() => Ui.Field<RadioButton>(restore, "rdCustom").Checked && keep.Enabled));

            // Switching to the original location unchecks and disables keep structure.
            Ui.Run(() => Ui.Field<RadioButton>(restore, "rdOriginal").Checked = true);
            Assert.False(Ui.Run(() => keep.Checked || keep.Enabled));
        }
    }
}
