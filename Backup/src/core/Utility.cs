using System;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;

namespace Backup.core
{
    /// <summary>
    /// Database access through the local database (Settings.Database), and the check for the
    /// files that the web jobs read or start. B2Net.Core.Utility compiles this same file.
    /// </summary>
    public class Utility
    {
        public static OleDbConnection OpenConnection()
        {
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Settings.Database);
            conn.Open();
            return conn;
        }

        /// <summary>Runs a query on conn; parms may be null.</summary>
        public static OleDbDataReader GetReader(ref OleDbConnection conn, String sql, OleDbParameter[] parms)
        {
            return Command(conn, null, sql, parms).ExecuteReader();
        }

        /// <summary>Runs a statement in trans when one is given, alone when it is null.</summary>
        public static int ExecuteSql(ref OleDbConnection conn, ref OleDbTransaction trans, String sql, ref OleDbParameter[] parms)
        {
            return Command(conn, trans, sql, parms).ExecuteNonQuery();
        }

        static OleDbCommand Command(OleDbConnection conn, OleDbTransaction trans, String sql, OleDbParameter[] parms)
        {
            OleDbCommand cmd = new OleDbCommand(sql, conn, trans);
            if (parms != null)
                cmd.Parameters.AddRange(parms);
            return cmd;
        }

        /// <summary>
        /// Whether config.xml, support\setup.xml and the tools of the rsync folder that the web
        /// jobs start are present.
        /// </summary>
        public static bool checkForFiles()
        {
            String[] files = { @"\config.xml", @"\support\setup.xml", @"\rsync\rsetup.bat", @"\rsync\ssh-execute.bat",
                @"\rsync\rsync-restore.bat", @"\rsync\rsync-backupDB.bat", @"\rsync\rsync.exe", @"\rsync\ssh.exe" };
            foreach (String file in files)
            {
                if (!File.Exists(Application.StartupPath + file))
                    return false;
            }
            return true;
        }
    }
}
