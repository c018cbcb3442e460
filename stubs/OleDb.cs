// Stand-in for the Access engine's OLE DB provider, which Mono does not have. It holds only the
// System.Data.OleDb members this program calls and hands them on to SQLite (Mono.Data.Sqlite):
// the database is the file named by the connection string's Data Source, with |DataDirectory|
// taken as the program's folder, and a missing file is made from dcrmdf.sql in that folder.
// The '?' parameters are bound in the order they are added; their names are not used.
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        static readonly string folder = AppDomain.CurrentDomain.BaseDirectory;
        internal SqliteConnection Sqlite;
        private string file;

        public OleDbConnection(string connectionString)
        {
            file = Regex.Match(connectionString, "Data Source=([^;]*)").Groups[1].Value
                .Replace("|DataDirectory|", folder + "/").Replace('\\', '/');
            Sqlite = new SqliteConnection("Data Source=" + file);
        }

        public void Open()
        {
            bool missing = !File.Exists(file);
            Sqlite.Open();
            if (missing)
            {
                string schema = File.ReadAllText(Path.Combine(folder, "dcrmdf.sql"));
                using (SqliteCommand create = new SqliteCommand(schema, Sqlite))
                    create.ExecuteNonQuery();
            }
        }

        public void Close()
        {
            Sqlite.Close();
        }
    }

    public class OleDbCommand : IDisposable
    {
        internal SqliteCommand Sqlite;

        public OleDbCommand(string sql, OleDbConnection connection)
        {
            Sqlite = new SqliteCommand(sql, connection.Sqlite);
            Parameters = new OleDbParameterCollection(Sqlite);
        }

        public OleDbParameterCollection Parameters { get; }

        public int ExecuteNonQuery()
        {
            return Sqlite.ExecuteNonQuery();
        }

        public void Dispose()
        {
            Sqlite.Dispose();
        }
    }

    public class OleDbParameterCollection
    {
        private SqliteCommand command;

        internal OleDbParameterCollection(SqliteCommand command)
        {
            this.command = command;
        }

        public void AddWithValue(string parameterName, object value)
        {
            command.Parameters.Add(new SqliteParameter { Value = value });
        }
    }

    public class OleDbDataAdapter
    {
        public OleDbDataAdapter(string sql, OleDbConnection connection)
        {
            SelectCommand = new OleDbCommand(sql, connection);
        }

        public OleDbCommand SelectCommand { get; }

        public int Fill(DataSet dataSet, string srcTable)
        {
            return new SqliteDataAdapter(SelectCommand.Sqlite).Fill(dataSet, srcTable);
        }
    }
}
