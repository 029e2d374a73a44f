/*
 * Drives the backup program against a local destination. Each test writes source files into its
 * data folder and registers a job through InstallCopy with a destination, the type "L", an
 * overwrite flag, and sources prefixed D: for a folder or F: for a file. It then runs "job L B" to
 * back up or "job L R <date> ..." to restore, and checks the files written and the rows
 * install.Rows returns. BackedUpJob holds the setup and first backup that the overwrite,
 * multiple-copy and restore tests share. It returns the last copy date, which the restore
 * arguments quote. xUnit builds a new instance for every test, so each test gets its own field
 * values.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Client.Tests
{
    /// <summary>Backup.exe backing up to and restoring from a local folder.</summary>
    public class BackupLocalTests
    {
        readonly InstallCopy install = new InstallCopy();
        readonly string data = Helpers.TempDir("data");

        /// <summary>
        /// Writes the text to a path relative to the data folder and returns the full path for use
        /// as a source. It creates the parent folders first, so nested names such as docs/sub/b.txt
        /// work.
        /// </summary>
        string Source(string name, string text)
        {
            string path = Path.Combine(data, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A job with a folder and a file source, backed up once; returns the copy's date.</summary>
        string BackedUpJob(string overwrite = "O")
        {
            Source("docs/a.txt", "a");
            Source("docs/sub/b.txt", "b");
            Source("notes.txt", "n");
            // Sources are numbered by position, so docs is 1 and notes.txt is 2. Their copies are
            // expected as _1 for the folder and 2_ for the file, as the multiple-copy test checks.
            install.AddJob("job", data + "/dest", "L", overwrite, "D:" + data + "/docs", "F:" + data + "/notes.txt");
            install.Run("\"job\" L B");
            return install.CopyDates("job").Last();
        }

        [Fact]
        public void BackupCopiesEachSourceAndRecordsTheRun()
        {
            Source("docs/a.txt", "a");
            Source("docs/sub/b.txt", "b");
            Source("notes.txt", "n");
            // The missing file sits between the two real sources and still takes number 2. So
            // notes.txt, the third source, is expected as 3_, and the job-process rows as 1 and 3
            // only.
            install.AddJob("job", data + "/dest", "L", "O", "D:" + data + "/docs", "F:" + data + "/missing", "F:" + data + "/notes.txt");

            install.Run("\"job\" L B");

            Assert.Equal("b", File.ReadAllText(data + "/dest/job_single/_1/sub/b.txt"));
            Assert.Equal("n", File.ReadAllText(data + "/dest/job_single/3_"));
            Assert.Contains("missing", install.JobLogs);
            Assert.Contains("Backup Job job started on", install.Log);
            // Both strings are matched exactly as the log writes them, with no space between the
            // job name and "completed".
            Assert.Contains("Backup Job jobcompleted successfully on", install.Log);
            Assert.Equal(new[] { "S" }, install.Rows("select vschedule_status from tbl_schedule_log").Select(r => r[0]));
            Assert.Equal(new[] { "1", "3" }, install.Rows("select njob_det_id from tbl_jobprocess order by 1").Select(r => r[0]));
        }

        [Fact]
        public void OverwriteJobKeepsOneCopyAndCopiesOnlyNewerFiles()
        {
            BackedUpJob();
            string copy = data + "/dest/job_single/_1/a.txt";
            File.WriteAllText(copy, "copy is newer");
            // Backdating the source by a day makes the copy written above the newer file, so an
            // overwrite job must leave that copy alone. The sleep keeps the second run out of the
            // first run's second.
            File.SetLastWriteTime(data + "/docs/a.txt", DateTime.Now.AddDays(-1));
            System.Threading.Thread.Sleep(1100);

            install.Run("\"job\" L B");

            Assert.Equal("copy is newer", File.ReadAllText(copy));
            // There are still two rows, one per source, and a single copy date: a second overwrite
            // run adds neither.
            Assert.Equal(2, install.Rows("select * from tbl_jobprocess").Count);
            Assert.Single(install.CopyDates("job"));
        }

        [Fact]
        public void MultipleCopyJobAddsADatedFolderAndRowsEachRun()
        {
            // With the flag "N", copies are expected under dest/job_multiple, one dated folder per
            // run. The sleep keeps the second run out of the first run's second.
            BackedUpJob("N");
            System.Threading.Thread.Sleep(1100);
            install.Run("\"job\" L B");

            string[] copies = Directory.GetDirectories(data + "/dest/job_multiple");
            Assert.Equal(2, copies.Length);
            Assert.All(copies, c => Assert.True(File.Exists(c + "/_1/sub/b.txt") && File.Exists(c + "/2_")));
            // Two sources times two runs gives four job-process rows and two copy dates.
            Assert.Equal(4, install.Rows("select * from tbl_jobprocess").Count);
            Assert.Equal(2, install.CopyDates("job").Count);
        }

        [Fact]
        public void RestoreToOriginalLocationOverwrites()
        {
            string date = BackedUpJob();
            File.WriteAllText(data + "/docs/a.txt", "changed");
            File.Delete(data + "/notes.txt");

            // With 1 0 after the date, the restore must put the changed a.txt and the deleted
            // notes.txt back in their original places.
            install.Run("\"job\" L R \"" + date + "\" 1 0");

            Assert.Equal("a", File.ReadAllText(data + "/docs/a.txt"));
            Assert.Equal("n", File.ReadAllText(data + "/notes.txt"));
        }

        [Fact]
        public void RestoreToOriginalLocationKeepingBothMakesNumberedCopies()
        {
            string date = BackedUpJob();
            File.WriteAllText(data + "/docs/a.txt", "changed");

            // With 0 0 the existing file is kept. The folder comes back beside it as docs1, and
            // the file as copy1_notes.txt.
            install.Run("\"job\" L R \"" + date + "\" 0 0");

            Assert.Equal("changed", File.ReadAllText(data + "/docs/a.txt"));
            Assert.Equal("a", File.ReadAllText(data + "/docs1/a.txt"));
            Assert.Equal("n", File.ReadAllText(data + "/copy1_notes.txt"));
        }

        [Fact]
        public void RestoreToAnotherLocationKeepsTheStructureInTheNextFreeFolder()
        {
            string date = BackedUpJob();
            string target = Helpers.TempDir("target");
            // An existing BackupSol_bk in the target makes the restore use the next free name,
            // BackupSol_bk1.
            Directory.CreateDirectory(target + "/BackupSol_bk");

            install.Run("\"job\" L R \"" + date + "\" 0 1 1 \"" + InstallCopy.Win(target) + "\"");

            // data is an absolute path, so appending it recreates the sources' full original path
            // beneath the restore folder, as in target/BackupSol_bk1/<data>/docs/sub/b.txt.
            string root = target + "/BackupSol_bk1" + data;
            Assert.Equal("b", File.ReadAllText(root + "/docs/sub/b.txt"));
            Assert.Equal("n", File.ReadAllText(root + "/notes.txt"));
        }

        [Fact]
        public void RestoreToAnotherLocationFlat()
        {
            string date = BackedUpJob();
            string target = Helpers.TempDir("target");

            install.Run("\"job\" L R \"" + date + "\" 1 1 0 \"" + InstallCopy.Win(target) + "\"");

            // With 0 as the flag after 1 1, the sources land directly in BackupSol_bk under their
            // own names, docs and notes.txt, without the path above them.
            Assert.Equal("b", File.ReadAllText(target + "/BackupSol_bk/docs/sub/b.txt"));
            Assert.Equal("n", File.ReadAllText(target + "/BackupSol_bk/notes.txt"));
        }

        [Fact]
        public void WebJobWithAConfigurationFileMissingIsLoggedAndNotRun()
        {
            install.AddJob("web", "", "W", "O", "F:" + Source("w.txt", "w"));
            // With config.xml removed from the install folder, the run must stop before anything
            // is written to tbl_schedule_log; only the log message remains.
            File.Delete(Path.Combine(install.Dir, "config.xml"));

            install.Run("\"web\" W B");

            Assert.Contains("Backup Job webcould not be processed due to missing configuration files", install.Log);
            Assert.Empty(install.Rows("select * from tbl_schedule_log"));
        }
    }
}
