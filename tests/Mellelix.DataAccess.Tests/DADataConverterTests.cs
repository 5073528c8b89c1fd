/*
 * Checks that DADataConverter reads a query into a DataTable over OLE DB and leaves its own
 * connection closed, both after a good query and after one that throws. The nested subclass
 * exposes that connection's state, and the OLE DB connection string is built from the parts of the
 * MySQL test connection string.
 */
using System;
using System.Data;
using MySqlConnector;
using Xunit;

namespace Mellelix.DataAccess.Tests
{
    public class DADataConverterTests
    {
        /// <summary>Shows the converter's own OLE DB connection, to see that it is left closed.</summary>
        private class Converter : DADataConverter
        {
            public Converter(string connectionString) : base(connectionString) { }
            public ConnectionState State => GetOleDBConnection().State;
        }

        private static string OleDbConnectionString()
        {
            var b = new MySqlConnectionStringBuilder(Db.ConnectionString);
            // Only server, database, user and password carry over from the MySQL settings into the
            // SQLOLEDB string.
            return $"Provider=SQLOLEDB;Data Source={b.Server};Initial Catalog={b.Database};User ID={b.UserID};Password={b.Password}";
        }

        [Fact]
        public void GetDataTableReadsThroughOleDbAndClosesTheConnection()
        {
            Db.Clear("User");
            Db.Exec("INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('a', 1, 0)");
            var converter = new Converter(OleDbConnectionString());

            var table = converter.GetDataTable("SELECT Username FROM `User`");

            Assert.Equal("a", table.Rows[0]["Username"]);
            Assert.Equal(ConnectionState.Closed, converter.State);
            // The bad table name must make the call throw, and the next assert shows that the
            // failing path closes the connection too.
            Assert.ThrowsAny<Exception>(() => converter.GetDataTable("SELECT * FROM NoSuchTable"));
            Assert.Equal(ConnectionState.Closed, converter.State);
        }
    }
}
