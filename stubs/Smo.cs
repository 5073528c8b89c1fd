// Stands in for SQL Server's client (SMO), because neither SQL Server nor its client can run here.
// Every call is handed on to MySqlConnector, against a MariaDB database.
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        private readonly SqlConnection _connection;
        public ServerConnection(SqlConnection connection) { _connection = connection; }

        // Runs the script batch by batch, split at lines holding only GO; returns the rows affected.
        public int ExecuteNonQuery(string sql)
        {
            if (_connection.State == ConnectionState.Closed) _connection.Open();
            int total = 0;
            foreach (string batch in Regex.Split(sql, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (batch.Trim().Length == 0) continue;
                using (var cmd = new MySqlCommand(batch, _connection.Inner))
                {
                    total += cmd.ExecuteNonQuery();
                }
            }
            return total;
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo
{
    using Microsoft.SqlServer.Management.Common;

    public class Server
    {
        public Server(ServerConnection connectionContext) { ConnectionContext = connectionContext; }
        public ServerConnection ConnectionContext { get; }
    }
}
