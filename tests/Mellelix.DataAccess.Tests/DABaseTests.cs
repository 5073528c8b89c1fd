/*
 * Exercises DABase through two callers. A small subclass runs test stored procedures through the
 * protected GetTable, GetScalar and ExecuteNonQuery helpers, and DASecurity runs the generic list,
 * single-result and paged criteria queries over DOUser. The procedure tests check results together
 * with the shared connection, which must be closed after each call, even when the procedure fails.
 * The query tests run both without a session and inside one opened by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Mellelix.DataObjects;
using NHibernate.Criterion;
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
            // Each procedure is dropped first so that the setup can run before every test.
            // TestAddUserThenFail inserts a row and then raises an error, which shows whether that
            // insert is rolled back.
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
            // The connection is closed again once the call returns.
            Assert.Equal(ConnectionState.Closed, da.GetSqlConnection().State);
            da.AddUser("ann", fail: false);

            var table = da.UsersNamed("ann");
            Assert.Equal(ConnectionState.Closed, da.GetSqlConnection().State);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("ann", table.Rows[0]["Username"]);
            // Convert.ToInt64 is used because the runtime type of the count comes from the
            // provider. Two inserts give 2, and an unknown name gives 0.
            Assert.Equal(2L, Convert.ToInt64(da.CountUsersNamed("ann")));
            Assert.Equal(0L, Convert.ToInt64(da.CountUsersNamed("bob")));
            // GetSqlConnection returns the same connection object on every call, so all the
            // helpers share it.
            Assert.Same(da.GetSqlConnection(), da.GetSqlConnection());
        }

        [Fact]
        public void ExecuteNonQueryRollsBackAndThrowsWhenTheProcedureFails()
        {
            var da = new DAProcedures();
            Assert.ThrowsAny<Exception>(() => da.AddUser("ann", fail: true));

            Assert.Equal(ConnectionState.Closed, da.GetSqlConnection().State);
            // The failed call left no row behind, so its insert was rolled back.
            Assert.Equal(0L, Convert.ToInt64(da.CountUsersNamed("ann")));
        }

        [Fact]
        public void GetTableLeavesTheConnectionClosedWhenTheProcedureFails()
        {
            var da = new DAProcedures();
            Assert.ThrowsAny<Exception>(() => da.Missing());
            // After the error the connection is closed and still works for the next query, which
            // finds no rows.
            Assert.Equal(ConnectionState.Closed, da.GetSqlConnection().State);
            Assert.Empty(da.UsersNamed("ann").Rows);
        }

        private static readonly DASecurity Da = new DASecurity(Db.ConnectionString);

        /// <summary>
        /// Packs the predicates into the list that GetList and GetSingleOrDefault take; with no
        /// predicates, no filter is applied.
        /// </summary>
        private static List<Expression<Func<DOUser, bool>>> Where(params Expression<Func<DOUser, bool>>[] e) => e.ToList();

        private static DOUser U(string name, bool active = true) => new DOUser { Username = name, IsActive = active };

        [Fact]
        public void GetListAndGetSingleOrDefaultWorkInEitherSession()
        {
            Db.Save(U("ann"), U("amy", false), U("bob"));
            // With no predicates all three users come back, inactive amy included. When several
            // are given all must hold, which leaves only ann.
            Assert.Equal(3, Da.GetList(Where()).Count);
            Assert.Equal("ann", Da.GetList(Where(u => u.IsActive, u => u.Username.StartsWith("a"))).Single().Username);
            Assert.Equal("bob", Da.GetSingleOrDefault(Where(u => u.Username == "bob")).Username);
            // No match gives null, while more than one match, here ann and bob, throws
            // InvalidOperationException.
            Assert.Null(Da.GetSingleOrDefault(Where(u => u.Username == "eve")));
            Assert.Throws<InvalidOperationException>(() => Da.GetSingleOrDefault(Where(u => u.IsActive)));
            using (var session = Da.OpenSession())
            {
                // When a session is passed in, the results belong to that session, and a later
                // lookup by ID returns the very same instance.
                var users = Da.GetList(Where(u => u.Username.StartsWith("a")), session);
                Assert.True(users.Count == 2 && users.All(session.Contains));
                Assert.Same(users[1], Da.GetSingleOrDefault(Where(u => u.UserID == users[1].UserID), session));
            }
        }

        [Fact]
        public void GetByCriteriaGivesThePageAndCountsEveryMatch()
        {
            Db.Save(U("ann"), U("amy", false), U("bob"));
            using (var session = Da.OpenSession())
            {
                var criteria = session.CreateCriteria<DOUser>().Add(Restrictions.Eq("IsActive", true)).AddOrder(Order.Asc("Username"));
                // Page arguments 1 and 1 return the second of the two active users in name order,
                // while total counts every match, which is 2.
                Assert.Equal("bob", Da.GetByCriteria<DOUser>(criteria, 1, 1, out long total).Single().Username);
                // The criteria object still lists both matches afterwards, so the page limits were
                // not left on it.
                Assert.Equal((2L, 2), (total, criteria.List().Count));
            }
        }
    }
}
