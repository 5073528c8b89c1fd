using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Mellelix.DataAccess.Tests
{
    public class DABaseTests
    {
        /// <summary>A data access class of the program's kind, calling DABase's helpers.</summary>
        private class DAProcedures : DABase
        {
            public DAProcedures() : base(Db.ConnectionString) { }

            public DataTable UsersNamed(string name) =>
                GetTable("TestUsersNamed", new List<SqlParameter> { new SqlParameter("@Name", name) });

            public DataTable Missing() => GetTable("TestNoSuchProcedure");

            public object CountUsersNamed(string name) =>
                GetScalar("TestCountUsersNamed", new List<SqlParameter> { new SqlParameter("@Name", name) });

            public void AddUser(string name, bool fail) =>
                ExecuteNonQuery(fail ? "TestAddUserThenFail" : "TestAddUser", new List<SqlParameter> { new SqlParameter("@Name", name) });
        }

        public DABaseTests()
        {
            Db.Clear("User");
            Db.Exec(@"DROP PROCEDURE IF EXISTS TestUsersNamed;
                CREATE PROCEDURE TestUsersNamed(IN Name VARCHAR(100)) SELECT UserID, Username FROM `User` WHERE Username = Name;
                DROP PROCEDURE IF EXISTS TestCountUsersNamed;
                CREATE PROCEDURE TestCountUsersNamed(IN Name VARCHAR(100)) SELECT COUNT(*) FROM `User` WHERE Username = Name;
                DROP PROCEDURE IF EXISTS TestAddUser;
                CREATE PROCEDURE TestAddUser(IN Name VARCHAR(100)) INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES (Name, 1, 0);
                DROP PROCEDURE IF EXISTS TestAddUserThenFail;
                CREATE PROCEDURE TestAddUserThenFail(IN Name VARCHAR(100)) BEGIN
                    INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES (Name, 1, 0);
                    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'failed';
                END");
        }

        [Fact]
        public void StoredProcedureHelpersRunProceduresAndLeaveTheConnectionClosed()
        {
            var da = new DAProcedures();
            da.AddUser("ann", fail: false);
            Assert.Equal(ConnectionState.Closed, da.GetSqlConnection().State);
            da.AddUser("ann", fail: false);

            var table = da.UsersNamed("ann");
            Assert.Equal(ConnectionState.Closed, da.GetSqlConnection().State);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("ann", table.Rows[0]["Username"]);
            Assert.Equal(2L, Convert.ToInt64(da.CountUsersNamed("ann")));
            Assert.Equal(0L, Convert.ToInt64(da.CountUsersNamed("bob")));
            Assert.Same(da.GetSqlConnection(), da.GetSqlConnection());
        }

        [Fact]
        public void ExecuteNonQueryRollsBackAndSwallowsAFailingProcedure()
        {
            var da = new DAProcedures();
            da.AddUser("ann", fail: true);

            Assert.Equal(ConnectionState.Closed, da.GetSqlConnection().State);
            Assert.Equal(0L, Convert.ToInt64(da.CountUsersNamed("ann")));
        }

        [Fact]
        public void GetTableLeavesTheConnectionClosedWhenTheProcedureFails()
        {
            var da = new DAProcedures();
            Assert.ThrowsAny<Exception>(() => da.Missing());
            Assert.Equal(ConnectionState.Closed, da.GetSqlConnection().State);
            Assert.Empty(da.UsersNamed("ann").Rows);
        }
    }
}
