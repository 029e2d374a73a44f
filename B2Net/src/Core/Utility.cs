using System;
using System.Data;
using System.Data.OleDb;

namespace B2Net.Core
{
    /// <summary>
    /// The database calls of Backup.core.Utility (its source is compiled into this program, over
    /// the Jet stand-in of this program), with the DataSet query and the source path transform of
    /// Backup.exe.
    /// </summary>
    public class Utility : Backup.core.Utility
    {
        /// <summary>Runs a query on conn and returns its rows as a DataSet.</summary>
        public static DataSet GetReader(ref OleDbConnection conn, String sql)
        {
            DataSet ds = new DataSet();
            new OleDbDataAdapter(sql, conn).Fill(ds);
            return ds;
        }

        public static String getSourceTransNew(String s)
        {
            return Backup.BackupJobRunner.getSourceTransNew(s);
        }
    }
}
