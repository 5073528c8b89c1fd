// Stands in for SQL Server's client (System.Data.SqlClient), because neither SQL Server nor its
// client can run here. Every call is handed on to MySqlConnector, against a MariaDB database.
using System.Collections;
using System.Data.Common;
using MySqlConnector;

namespace System.Data.SqlClient
{
    /// <summary>
    /// Unlike SqlClient's SqlConnection, this class is not IDisposable and has no Dispose, so it
    /// cannot go in a using statement; the inner connection is closed only through Close.
    /// </summary>
    public class SqlConnection
    {
        // MySqlConnector accepts SqlClient's keywords (Data Source, Initial Catalog, User ID, ...).
        public SqlConnection(string connectionString) { Inner = new MySqlConnection(connectionString); }
        internal MySqlConnection Inner { get; }
        public ConnectionState State => Inner.State;
        public void Open() => Inner.Open();
        public void Close() => Inner.Close();
        // MariaDB transactions have no name; the name is ignored.
        public SqlTransaction BeginTransaction(string transactionName) => new SqlTransaction(Inner.BeginTransaction());
    }

    public class SqlTransaction
    {
        internal SqlTransaction(MySqlTransaction inner) { Inner = inner; }
        internal MySqlTransaction Inner { get; }
        public void Commit() => Inner.Commit();
        // Rolls back the whole transaction (MySqlTransaction.Rollback(string) would go to a savepoint).
        public void Rollback(string transactionName) => Inner.Rollback();
    }

    /// <summary>
    /// Holds only a name and value and is not a DbParameter, unlike SqlClient's SqlParameter, which
    /// also carries type, size and direction.
    /// </summary>
    public class SqlParameter
    {
        public SqlParameter() { }
        public SqlParameter(string parameterName, object value) { ParameterName = parameterName; Value = value; }
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public class SqlParameterCollection
    {
        private readonly MySqlParameterCollection _inner;
        internal SqlParameterCollection(MySqlParameterCollection inner) { _inner = inner; }
        /// <summary>
        /// Unlike SqlClient, the returned SqlParameter is not the one the command uses: setting its
        /// Value afterwards changes nothing that is sent.
        /// </summary>
        public SqlParameter AddWithValue(string parameterName, object value)
        {
            _inner.AddWithValue(parameterName, value);
            return new SqlParameter(parameterName, value);
        }
    }

    /// <summary>
    /// Not IDisposable, unlike SqlClient's SqlCommand.
    /// </summary>
    public class SqlCommand
    {
        private readonly MySqlCommand _inner;
        private SqlTransaction _transaction;

        public SqlCommand(string commandText, SqlConnection connection)
        {
            _inner = new MySqlCommand(commandText, connection.Inner);
            Parameters = new SqlParameterCollection(_inner.Parameters);
        }

        public SqlParameterCollection Parameters { get; }
        public CommandType CommandType { get => _inner.CommandType; set => _inner.CommandType = value; }
        public SqlTransaction Transaction
        {
            get => _transaction;
            set { _transaction = value; _inner.Transaction = value?.Inner; }
        }

        public SqlDataReader ExecuteReader(CommandBehavior behavior) => new SqlDataReader(_inner.ExecuteReader(behavior));
        public object ExecuteScalar() => _inner.ExecuteScalar();
        public int ExecuteNonQuery() => _inner.ExecuteNonQuery();
    }

    // MySqlDataReader is sealed, so this wraps it and hands on every member DbDataReader requires.
    public class SqlDataReader : DbDataReader
    {
        private readonly MySqlDataReader _r;
        internal SqlDataReader(MySqlDataReader reader) { _r = reader; }

        public override int Depth => _r.Depth;
        public override int FieldCount => _r.FieldCount;
        public override bool HasRows => _r.HasRows;
        public override bool IsClosed => _r.IsClosed;
        public override int RecordsAffected => _r.RecordsAffected;
        public override object this[int ordinal] => _r[ordinal];
        public override object this[string name] => _r[name];
        public override bool Read() => _r.Read();
        public override bool NextResult() => _r.NextResult();
        public override void Close() => _r.Close();
        public override DataTable GetSchemaTable() => _r.GetSchemaTable();
        public override IEnumerator GetEnumerator() => _r.GetEnumerator();
        public override string GetName(int ordinal) => _r.GetName(ordinal);
        public override int GetOrdinal(string name) => _r.GetOrdinal(name);
        public override string GetDataTypeName(int ordinal) => _r.GetDataTypeName(ordinal);
        public override Type GetFieldType(int ordinal) => _r.GetFieldType(ordinal);
        public override object GetValue(int ordinal) => _r.GetValue(ordinal);
        public override int GetValues(object[] values) => _r.GetValues(values);
        public override bool IsDBNull(int ordinal) => _r.IsDBNull(ordinal);
        public override bool GetBoolean(int ordinal) => _r.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => _r.GetByte(ordinal);
        public override long GetBytes(int ordinal, long offset, byte[] buffer, int bufferOffset, int length) => _r.GetBytes(ordinal, offset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => _r.GetChar(ordinal);
        public override long GetChars(int ordinal, long offset, char[] buffer, int bufferOffset, int length) => _r.GetChars(ordinal, offset, buffer, bufferOffset, length);
        public override DateTime GetDateTime(int ordinal) => _r.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => _r.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => _r.GetDouble(ordinal);
        public override float GetFloat(int ordinal) => _r.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => _r.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => _r.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => _r.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => _r.GetInt64(ordinal);
        public override string GetString(int ordinal) => _r.GetString(ordinal);
    }
}
