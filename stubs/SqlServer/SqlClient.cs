// Stand-in for System.Data.SqlClient: SQL Server does not run here, so the connection, command and
// reader the console program uses hand on to Microsoft.Data.Sqlite (the connection string is a
// SQLite one). Only the members the program calls.
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection : SqliteConnection
    {
        public SqlConnection(string connectionString) : base(connectionString)
        {
        }
    }

    public class SqlCommand : SqliteCommand
    {
        public SqlCommand(string commandText, SqlConnection connection) : base(commandText, connection)
        {
        }

        public new SqlDataReader ExecuteReader() => new(base.ExecuteReader());
    }

    public class SqlDataReader
    {
        private readonly SqliteDataReader reader;

        internal SqlDataReader(SqliteDataReader reader) => this.reader = reader;

        public object this[string name] => reader[name];

        public bool Read() => reader.Read();

        public void Close() => reader.Close();
    }
}
