// Stand-in for the Jet database engine reached through System.Data.OleDb, which Mono does not
// implement. Compiled as source into each program that uses it, these classes win over the
// same-named classes of System.Data and hand the work on to SQLite (Mono.Data.Sqlite). They do
// what Jet does for this code: '?' parameters by position, #MM/dd/yyyy# date literals, Date/Time
// columns that take a DateTime or a date written as text in the culture's format, compare as
// dates and come back through GetDateTime, and errors as OleDbException. Dates are kept as
// 'yyyy-MM-dd HH:mm:ss' text in columns declared DATETIME. Writes land in the database file once
// they are committed, as with Jet, so that a copy of the file holds them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// The real OleDbException has no public constructor; this stub gives it one so the other stub
    /// classes can raise it.
    /// </summary>
    public sealed class OleDbException : DbException
    {
        public OleDbException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>A value bound by position; Jet does not read the name.</summary>
    public sealed class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    public sealed class OleDbConnection
    {
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        static readonly Dictionary<string, HashSet<string>> dateColumnsByFile = new Dictionary<string, HashSet<string>>();

        internal SqliteConnection Sqlite;
        internal HashSet<string> DateColumns;

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public ConnectionState State
        {
            get { return Sqlite == null ? ConnectionState.Closed : Sqlite.State; }
        }

        public void Open()
        {
            // The Data Source of the Jet connection string, its backslashes read as this OS's separators.
            Match m = Regex.Match(ConnectionString ?? "", @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase);
            string file = m.Groups[1].Value.Trim().Trim('"').Replace('\\', System.IO.Path.DirectorySeparatorChar);
            if (!System.IO.File.Exists(file))
                throw new OleDbException("Could not find file '" + file + "'.", null);
            try
            {
                Sqlite = new SqliteConnection("Data Source=" + file + ";Version=3;DateTimeFormat=ISO8601;Journal Mode=WAL;Default Timeout=10");
                Sqlite.Open();
                lock (dateColumnsByFile)
                {
                    if (!dateColumnsByFile.TryGetValue(file, out DateColumns))
                        dateColumnsByFile[file] = DateColumns = ReadDateColumns();
                }
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
        }

        HashSet<string> ReadDateColumns()
        {
            HashSet<string> columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            List<string> tables = new List<string>();
            using (SqliteCommand c = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table'", Sqlite))
            using (SqliteDataReader r = c.ExecuteReader())
                while (r.Read())
                    tables.Add(r.GetString(0));
            foreach (string table in tables)
                using (SqliteCommand c = new SqliteCommand("PRAGMA table_info(\"" + table + "\")", Sqlite))
                using (SqliteDataReader r = c.ExecuteReader())
                    while (r.Read())
                        if (Convert.ToString(r["type"]).ToUpperInvariant().Contains("DATE"))
                            columns.Add(Convert.ToString(r["name"]));
            return columns;
        }

        public OleDbTransaction BeginTransaction()
        {
            try
            {
                return new OleDbTransaction(this, Sqlite.BeginTransaction());
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
        }

        /// <summary>Moves committed writes from SQLite's write-ahead log into the database file.</summary>
        internal void Checkpoint()
        {
            using (SqliteCommand c = new SqliteCommand("PRAGMA wal_checkpoint(PASSIVE)", Sqlite))
                c.ExecuteNonQuery();
        }

        public void Close()
        {
            if (Sqlite != null)
                Sqlite.Close();
            Sqlite = null;
        }

        /// <summary>A date parameter as it is stored: a DateTime, or text in the culture's format.</summary>
        internal static object ToStoredDate(object value)
        {
            if (value is DateTime)
                return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            string text = value as string;
            if (text == null)
                return value;
            DateTime parsed;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
                return parsed.ToString(DateFormat, CultureInfo.InvariantCulture);
            throw new OleDbException("Data type mismatch in criteria expression.", null);
        }

        /// <summary>Jet's #MM/dd/yyyy# literal as SQLite date text.</summary>
        internal static string DateLiteral(string jet)
        {
            DateTime d = DateTime.Parse(jet, CultureInfo.InvariantCulture);
            return "'" + d.ToString(DateFormat, CultureInfo.InvariantCulture) + "'";
        }
    }

    public sealed class OleDbTransaction
    {
        internal readonly SqliteTransaction Sqlite;

        internal OleDbTransaction(OleDbConnection connection, SqliteTransaction transaction)
        {
            Connection = connection;
            Sqlite = transaction;
        }

        internal OleDbConnection Connection { get; private set; }

        public void Commit()
        {
            Sqlite.Commit();
            Connection.Checkpoint();
        }
    }

    public sealed class OleDbCommand
    {
        static readonly Regex insertColumns = new Regex(@"^\s*insert\s+into\s+[\w\[\]]+\s*\(([^)]*)\)\s*values\s*\((.*)\)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex comparedColumn = new Regex(@"([\w\]]+)\s*(=|<>|>=|<=|>|<|\blike\b)\s*$", RegexOptions.IgnoreCase);

        readonly List<OleDbParameter> parameters = new List<OleDbParameter>();

        public OleDbCommand(string commandText, OleDbConnection connection) : this(commandText, connection, null) { }

        public OleDbCommand(string commandText, OleDbConnection connection, OleDbTransaction transaction)
        {
            CommandText = commandText;
            Connection = connection;
            Transaction = transaction;
        }

        public string CommandText { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbTransaction Transaction { get; set; }
        public List<OleDbParameter> Parameters { get { return parameters; } }

        public int ExecuteNonQuery()
        {
            try
            {
                int rows;
                using (SqliteCommand c = Prepare())
                    rows = c.ExecuteNonQuery();
                if (Transaction == null)
                    Connection.Checkpoint();
                return rows;
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
        }

        public OleDbDataReader ExecuteReader()
        {
            try
            {
                return new OleDbDataReader(Prepare().ExecuteReader());
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
        }

        /// <summary>The SQLite command: Jet's date literals turned into text, the parameters bound by
        /// position, those bound to a Date/Time column turned into stored dates.</summary>
        internal SqliteCommand Prepare()
        {
            if (Connection == null || Connection.Sqlite == null)
                throw new InvalidOperationException("The connection is not open.");
            List<string> columns = new List<string>();
            string sql = Translate(CommandText, columns);
            if (columns.Count != parameters.Count)
                throw new OleDbException("No value given for one or more required parameters.", null);

            SqliteCommand c = new SqliteCommand(sql, Connection.Sqlite);
            if (Transaction != null)
                c.Transaction = Transaction.Sqlite;
            for (int i = 0; i < parameters.Count; i++)
            {
                object value = parameters[i].Value ?? DBNull.Value;
                if (columns[i] != null && Connection.DateColumns.Contains(columns[i]))
                    value = OleDbConnection.ToStoredDate(value);
                c.Parameters.Add(new SqliteParameter { Value = value });
            }
            return c;
        }

        /// <summary>Rewrites #date# literals and names, for each '?', the column it is bound to (null
        /// when none is seen).</summary>
        static string Translate(string jet, List<string> columns)
        {
            StringBuilder sql = new StringBuilder();
            char quote = '\0';
            for (int i = 0; i < jet.Length; i++)
            {
                char ch = jet[i];
                if (quote != '\0')
                {
                    if (ch == quote)
                        quote = '\0';
                    sql.Append(ch);
                }
                else if (ch == '\'' || ch == '"')
                {
                    quote = ch;
                    sql.Append(ch);
                }
                else if (ch == '#' && jet.IndexOf('#', i + 1) > i)
                {
                    int end = jet.IndexOf('#', i + 1);
                    sql.Append(OleDbConnection.DateLiteral(jet.Substring(i + 1, end - i - 1)));
                    i = end;
                }
                else
                {
                    if (ch == '?')
                    {
                        Match m = comparedColumn.Match(sql.ToString());
                        columns.Add(m.Success ? m.Groups[1].Value.Trim('[', ']') : null);
                    }
                    sql.Append(ch);
                }
            }

            Match insert = insertColumns.Match(jet);
            if (insert.Success)
            {
                string[] names = insert.Groups[1].Value.Split(',');
                List<string> values = SplitValues(insert.Groups[2].Value);
                int n = 0;
                for (int i = 0; i < values.Count && i < names.Length; i++)
                    if (values[i] == "?" && n < columns.Count)
                        columns[n++] = names[i].Trim().Trim('[', ']');
            }
            return sql.ToString();
        }

        static List<string> SplitValues(string values)
        {
            List<string> items = new List<string>();
            StringBuilder item = new StringBuilder();
            char quote = '\0';
            foreach (char ch in values)
            {
                if (quote != '\0')
                {
                    if (ch == quote)
                        quote = '\0';
                }
                else if (ch == '\'' || ch == '"')
                    quote = ch;
                else if (ch == ',')
                {
                    items.Add(item.ToString().Trim());
                    item.Length = 0;
                    continue;
                }
                item.Append(ch);
            }
            items.Add(item.ToString().Trim());
            return items;
        }
    }

    public sealed class OleDbDataReader
    {
        readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool IsClosed { get { return reader.IsClosed; } }

        public bool Read()
        {
            try
            {
                return reader.Read();
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
        }

        public string GetString(int i) { return reader.GetString(i); }
        /// <summary>
        /// Convert.ToInt32 here accepts any numeric or numeric-text value, such as SQLite's 64-bit
        /// integers, where the real GetInt32 throws InvalidCastException unless the column is
        /// Int32.
        /// </summary>
        public int GetInt32(int i) { return Convert.ToInt32(reader.GetValue(i)); }
        public DateTime GetDateTime(int i) { return reader.GetDateTime(i); }
        public bool IsDBNull(int i) { return reader.IsDBNull(i); }

        public void Close()
        {
            reader.Close();
        }
    }

    public sealed class OleDbDataAdapter
    {
        readonly OleDbCommand selectCommand;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
        {
            selectCommand = new OleDbCommand(selectCommandText, connection);
        }

        /// <summary>
        /// This stub needs the connection already open, because Prepare throws otherwise; the real
        /// Fill opens a closed connection itself and closes it again afterwards.
        /// </summary>
        public int Fill(DataSet dataSet)
        {
            try
            {
                using (SqliteDataAdapter a = new SqliteDataAdapter(selectCommand.Prepare()))
                    return a.Fill(dataSet);
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
        }
    }
}
