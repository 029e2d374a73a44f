/*
 * Builds a throwaway install folder for Backup.exe with its own SQLite database, plus helpers that
 * seed and read that database and run the program. The parameterless constructor copies
 * Backup.exe, config.xml, support/setup.xml and any rsync folder from the checkout's install
 * folder into a new temp folder. Both constructors make log/ and recreate data/Backup.mdb from
 * Backup/data/Backup.sql. UseWebServer, AddAccount and AddJob write the settings and rows the
 * program reads. Run starts it under mono in that folder with Env added, and Log, JobLogs and
 * CopyDates read back what it left.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Mono.Data.Sqlite;

namespace Client.Tests
{
    /// <summary>A copy of the install folder with a fresh database, where Backup.exe runs.</summary>
    class InstallCopy
    {
        /// <summary>
        /// Root of this copy: log, data and support are all under it, and Run uses it as the
        /// working directory.
        /// </summary>
        public readonly string Dir;

        /// <summary>Environment of the programs started here (the stand-ins' settings).</summary>
        public readonly Dictionary<string, string> Env = new Dictionary<string, string>();

        /// <summary>
        /// The folder constructor runs first, so the database and log/ exist before the program
        /// files are copied in.
        /// </summary>
        public InstallCopy() : this(Helpers.TempDir("install"))
        {
            foreach (string file in new[] { "Backup.exe", "config.xml", "support/setup.xml" })
            {
                // support/setup.xml needs its subfolder made first. File.Copy throws if the target
                // exists, which cannot happen in a new temp folder.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Dir, file)));
                File.Copy(Path.Combine(Helpers.Install, file), Path.Combine(Dir, file));
            }
            // rsync is copied only when the install folder has one; cp -r keeps its whole tree.
            if (Directory.Exists(Path.Combine(Helpers.Install, "rsync")))
                Helpers.Sh("cp -r '" + Helpers.Install + "/rsync' '" + Dir + "/rsync'");
        }

        /// <summary>An install folder as it is, with a fresh database.</summary>
        public InstallCopy(string dir)
        {
            Dir = dir;
            Directory.CreateDirectory(Path.Combine(Dir, "log"));
            // Any database already in the folder is deleted and rebuilt, so even an existing
            // folder starts empty.
            CreateDatabase(Database);
        }

        /// <summary>Points support\setup.xml at the web server stand-in.</summary>
        public void UseWebServer(WebServer server)
        {
            string setup = Path.Combine(Dir, "support/setup.xml");
            // Every <Webserver> element's text is replaced with the server's Url; a setup.xml
            // without one is written back unchanged.
            File.WriteAllText(setup, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(setup),
                "<Webserver>[^<]*</Webserver>", "<Webserver>" + server.Url + "</Webserver>"));
        }

        /// <summary>The web account of the client: a row of tbl_user_details, its password encrypted.</summary>
        public void AddAccount(string user, string password)
        {
            // The password column gets the Base64 from Encryption.Encrypt, and the login name also
            // goes into vlinux_login. Status is 'I' with a fixed activation date, and the values
            // bind by position to the ? marks.
            Exec("insert into tbl_user_details(vuser_name,vpassword,vlinux_login,vstatus,ddate_activation) values(?,?,?,'I','2026-01-01 00:00:00')",
                user, Encryption.Encrypt(password), user);
        }

        public string Database { get { return Path.Combine(Dir, "data/Backup.mdb"); } }

        /// <summary>Makes an empty database from the schema that ships with Backup.exe.</summary>
        public static void CreateDatabase(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (File.Exists(file))
                File.Delete(file);
            // The whole schema script runs as one command, with no parameters.
            ExecIn(file, File.ReadAllText(Path.Combine(Helpers.Root, "Backup/data/Backup.sql")));
        }

        public static void ExecIn(string file, string sql, params object[] values)
        {
            // Each call opens its own connection, in WAL journal mode with a 10 second default
            // timeout, and keeps nothing open between calls.
            using (var conn = new SqliteConnection("Data Source=" + file + ";Version=3;Journal Mode=WAL;Default Timeout=10"))
            {
                conn.Open();
                using (var cmd = new SqliteCommand(sql, conn))
                {
                    // Each value becomes an unnamed parameter, in order, to match the ? marks from
                    // left to right.
                    foreach (object v in values)
                        cmd.Parameters.Add(new SqliteParameter { Value = v });
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public static List<string[]> RowsIn(string file, string sql)
        {
            var rows = new List<string[]>();
            using (var conn = new SqliteConnection("Data Source=" + file + ";Version=3;Journal Mode=WAL;Default Timeout=10"))
            {
                conn.Open();
                using (var cmd = new SqliteCommand(sql, conn))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        var row = new string[r.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = Convert.ToString(r.GetValue(i));
                        rows.Add(row);
                    }
            }
            return rows;
        }

        public void Exec(string sql, params object[] values) { ExecIn(Database, sql, values); }

        public List<string[]> Rows(string sql) { return RowsIn(Database, sql); }

        /// <summary>Puts a job into the database: one row of tbl_jobdetails per source, each "D:path" or "F:path".</summary>
        public void AddJob(string job, string destination, string destType, string overwrite, params string[] sources)
        {
            // The schedule name is the job name plus _task, and the creation time is now, written
            // as yyyy-MM-dd HH:mm:ss.
            Exec("insert into tbl_jobs(vjob_name,vsys_schedule_name,ddate_created,vcomments,vdel_status) values(?,?,?,'Default','0')",
                job, job + "_task", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // Each detail row is tied to the job through max(njob_id), which relies on the job
            // just inserted having the largest id. A source "D:/tmp/docs" gives type D and path
            // \tmp\docs, and the destination goes through Win the same way.
            foreach (string source in sources)
                Exec("insert into tbl_jobdetails(njob_id,vname,vsource,vsource_type,vdestination,vdest_type,voverwrite,vinit_status) " +
                    "values((select max(njob_id) from tbl_jobs),?,?,?,?,?,?,'O')",
                    job, Win(source.Substring(2)), source.Substring(0, 1), Win(destination), destType, overwrite);
        }

        /// <summary>The dates of a job's copies, as the client shows them.</summary>
        public List<string> CopyDates(string job)
        {
            var dates = new List<string>();
            // Rows are distinct and ordered by the stored value. Each date is parsed and
            // reformatted with DateTime.ToString in the current culture, so it compares equal to
            // the text the client shows.
            foreach (string[] row in Rows("select distinct ddateofcopy from tbl_jobprocess where vname='" + job + "' order by 1"))
                dates.Add(DateTime.Parse(row[0]).ToString());
            return dates;
        }

        /// <summary>A path of this machine written as the code writes Windows paths.</summary>
        public static string Win(string path)
        {
            // Only the slashes change, so /tmp/docs becomes \tmp\docs; no drive letter is added.
            return path.Replace('/', '\\');
        }

        /// <summary>Runs Backup.exe with the arguments as one command line; returns what it printed.</summary>
        public string Run(string arguments)
        {
            // Only the exe path is quoted here. The arguments go through as given, so callers
            // quote job names themselves, as in "\"docs\" L B".
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "Backup.exe") + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Dir,
            };
            // MONO_IOMAP=all lets Mono resolve the program's backslash, mixed-case paths on this
            // file system. Env entries are applied afterwards and can override it.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            foreach (var e in Env)
                psi.EnvironmentVariables[e.Key] = e.Value;
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                // Waits up to 120000 ms (two minutes); a program still running after that fails
                // the test through this assertion.
                Xunit.Assert.True(p.WaitForExit(120000), "Backup.exe did not end");
                return output;
            }
        }

        /// <summary>
        /// Empty string when the program wrote no log file.
        /// </summary>
        public string Log { get { string f = Path.Combine(Dir, "backup2net_log.txt"); return File.Exists(f) ? File.ReadAllText(f) : ""; } }

        public string JobLogs
        {
            get
            {
                string all = "";
                // Joins every file in log/ in the order GetFiles returns them, with no separator.
                foreach (string f in Directory.GetFiles(Path.Combine(Dir, "log")))
                    all += File.ReadAllText(f);
                return all;
            }
        }
    }
}
