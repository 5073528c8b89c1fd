using System;
using System.Collections.Generic;
using System.Linq;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mellelix.DataAccess.Tests
{
    /// <summary>
    /// The database that db/setup.sh made, and plain SQL to clear or seed its tables.
    /// </summary>
    public static class Db
    {
        public static readonly string ConnectionString =
            Environment.GetEnvironmentVariable("MELLELIX_DB")
            ?? "Server=localhost;Database=mellelix;User ID=mellelix;Password=mellelix";

        /// <summary>
        /// Runs SQL with @p0, @p1... bound to the values. An id of 0 is stored as given, not
        /// replaced by the next AUTO_INCREMENT value.
        /// </summary>
        public static object Exec(string sql, params object[] values)
        {
            using (var conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                var cmd = new MySqlCommand("SET SESSION sql_mode = CONCAT(@@sql_mode, ',NO_AUTO_VALUE_ON_ZERO'); " + sql, conn);
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Empties the named tables.</summary>
        public static void Clear(params string[] tables)
        {
            foreach (var table in tables)
            {
                Exec("DELETE FROM `" + table + "`");
            }
        }

        /// <summary>Saves the objects through the library's own session, in one transaction.</summary>
        public static void Save(params object[] items)
        {
            using (var session = new DABase(ConnectionString).OpenSession())
            using (var tran = session.BeginTransaction())
            {
                foreach (var item in items)
                {
                    session.Save(item);
                }
                tran.Commit();
            }
        }

        /// <summary>The keys of the items, sorted and joined with commas.</summary>
        public static string Sorted<T>(IEnumerable<T> items, Func<T, object> key) =>
            string.Join(",", items.Select(i => key(i).ToString()).OrderBy(k => k, StringComparer.Ordinal));
    }
}
