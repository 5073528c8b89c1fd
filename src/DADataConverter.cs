/*
 * Runs a text SQL query over the OLE DB connection supplied by the base class and copies every
 * returned row into a new in-memory DataTable.
 */
using System.Data;
using System.Data.OleDb;

namespace Mellelix.DataAccess
{
    public class DADataConverter : DABase
    {
        public DADataConverter(string connectionString)
            : base(connectionString)
        {
        }

        public DataTable GetDataTable(string sqlCommand)
        {
            var dataTable = new DataTable();
            var oleDbConnection = GetOleDBConnection();
            try
            {
                oleDbConnection.Open();
                var command = new OleDbCommand(sqlCommand, oleDbConnection);
                command.CommandType = CommandType.Text;
                // CloseConnection closes the connection when the reader is disposed after loading.
                using (var dataReader = command.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    dataTable.Load(dataReader);
                }
            }
            finally
            {
                // The finally block closes the connection only when Open or ExecuteReader threw
                // before the reader could close it.
                if (oleDbConnection.State != ConnectionState.Closed)
                {
                    oleDbConnection.Close();
                }
            }
            return dataTable;
        }
    }
}
