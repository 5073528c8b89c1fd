// Stands in for OLE DB (System.Data.OleDb), because neither SQL Server nor OLE DB can run here.
// Every call is handed on to MySqlConnector, against a MariaDB database.
using System.Data.Common;
using MySqlConnector;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        // The connection string goes to MySqlConnector less its Provider=... part.
        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            builder.Remove("Provider");
            Inner = new MySqlConnection(builder.ConnectionString);
        }

        internal MySqlConnection Inner { get; }
        public ConnectionState State => Inner.State;
        public void Open() => Inner.Open();
        public void Close() => Inner.Close();
    }

    public class OleDbCommand
    {
        private readonly MySqlCommand _inner;
        public OleDbCommand(string commandText, OleDbConnection connection) { _inner = new MySqlCommand(commandText, connection.Inner); }
        public CommandType CommandType { get => _inner.CommandType; set => _inner.CommandType = value; }
        // With CommandBehavior.CloseConnection, closing the reader closes the connection.
        public DbDataReader ExecuteReader(CommandBehavior behavior) => _inner.ExecuteReader(behavior);
    }
}
