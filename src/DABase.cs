/*
 * Runs database work for one connection string in two ways: through NHibernate sessions and LINQ
 * or criteria queries, and through plain ADO.NET stored-procedure calls. Session factories live in
 * a static cache keyed by connection string, so every instance built with the same string shares
 * one factory; the first request for a string builds its factory. The stored-procedure helpers
 * reuse one lazily created SqlConnection per instance, opening it for each call and closing it in
 * a finally block.
 */
using System; 
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using log4net.Config;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Linq;

namespace Mellelix.DataAccess
{
    public class DABase
    {
        /// <summary>
        /// Both the session-factory cache key and the ADO.NET and OLE DB connections use this one
        /// string.
        /// </summary>
        private string ConnectionString { get; set; }

        /// <summary>
        /// Created on first use and reused by every stored-procedure helper on this instance; each
        /// helper opens and closes it around its own call.
        /// </summary>
        private SqlConnection _sqlConn;

        public DABase(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Starts from the NHibernate configuration file, adds the mappings embedded in this
        /// assembly, and also sets up log4net from the application's XML configuration.
        /// </summary>
        private Configuration GetConfiguration(string connectionString) 
        {
            var configuration = new Configuration(); 
            configuration.SetProperty("connection.connection_string", connectionString); 
            configuration.Configure(); 
            // Loads the embedded mapping resources of the assembly that holds DABase, so the
            // mapped entity classes must live there.
            configuration.AddAssembly(typeof(DABase).Assembly); 
            XmlConfigurator.Configure();

            return configuration;
        }

        /// <summary>
        /// Static, so the cache outlives any one instance; building a factory is costly, and each
        /// distinct connection string gets its own entry.
        /// </summary>
        private static ConcurrentDictionary<string, ISessionFactory> _sessionFactoryCache = new ConcurrentDictionary<string, ISessionFactory>();

        private static ConcurrentDictionary<string, ISessionFactory> SessionFactoryCache
        {
            get
            {
                return _sessionFactoryCache;
            }
        }

        /// <summary>
        /// Uses double-checked locking: the first check skips the lock once a factory exists, and
        /// the second check inside the lock stops two threads from both building a factory for the
        /// same string.
        /// </summary>
        private ISessionFactory SessionFactory
        {
            get
            {
                if (!SessionFactoryCache.ContainsKey(ConnectionString))
                {
                    lock (SessionFactoryCache)
                    {
                        if (!SessionFactoryCache.ContainsKey(ConnectionString))
                        {
                            SessionFactoryCache[ConnectionString] = GetConfiguration(ConnectionString).BuildSessionFactory();
                        }
                    }
                }
                // This read and the unlocked check above happen outside the lock while another
                // thread may be adding a different key; the concurrent dictionary allows that.
                return SessionFactoryCache[ConnectionString];
            }
        }

        /// <summary>
        /// Each call returns a new session, which the caller must dispose; the query helpers below
        /// do this with using blocks.
        /// </summary>
        public ISession OpenSession()
        {
            return SessionFactory.OpenSession();
        }

        /// <summary>
        /// Only creates the connection and does not open it; callers must open it themselves.
        /// </summary>
        public SqlConnection GetSqlConnection()
        {
            if (_sqlConn == null)
            {
                _sqlConn = new SqlConnection(ConnectionString);

            }
            return _sqlConn;
        }

        private System.Data.OleDb.OleDbConnection _oleDbConn;
        /// <summary>
        /// Same lazy pattern as GetSqlConnection, with a separate field, built from the same
        /// connection string.
        /// </summary>
        protected System.Data.OleDb.OleDbConnection GetOleDBConnection() 
        {
            if (_oleDbConn == null)
            {
                _oleDbConn = new System.Data.OleDb.OleDbConnection (ConnectionString);

            }
            return _oleDbConn;
        }

        /// <summary>
        /// Runs a stored procedure and loads every row it returns into a new DataTable; an empty
        /// result gives a table with no rows.
        /// </summary>
        protected DataTable GetTable(string storedProcedure, List<SqlParameter> prms)
        {
            var tbl = new DataTable();
            SqlConnection conn = GetSqlConnection();
            try
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(storedProcedure, conn);
                cmd.CommandType = CommandType.StoredProcedure;

                // Only each parameter's name and value are copied, so the type is inferred from
                // the value and any direction or size set on the passed parameter is dropped.
                foreach (SqlParameter prm in prms)
                {
                    cmd.Parameters.AddWithValue(prm.ParameterName, prm.Value);
                }

                // CloseConnection makes the connection close when the reader closes; Load reads
                // the reader to the end, so the connection is usually closed before the finally
                // block runs.
                SqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                tbl.Load(rdr);
            }
            finally
            {
                // Closes the connection if an exception left it open, so the shared connection can
                // be opened again on the next call.
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return tbl;
        }

        protected DataTable GetTable(string storedProcedure)
        {
            return GetTable(storedProcedure, new List<SqlParameter>());
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the procedure returns no rows.
        /// </summary>
        protected object GetScalar(string storedProcedure, List<SqlParameter> prms)
        {
            object scalar = null;
            SqlConnection conn = GetSqlConnection();
            try
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(storedProcedure, conn);
                cmd.CommandType = CommandType.StoredProcedure;

                foreach (SqlParameter prm in prms)
                {
                    cmd.Parameters.AddWithValue(prm.ParameterName, prm.Value);
                }

                scalar = cmd.ExecuteScalar();
            }
            finally
            {
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return scalar;
        }

        protected object GetScalar(string storedProcedure)
        {
            return GetScalar(storedProcedure, new List<SqlParameter>());
        }

        /// <summary>
        /// Runs a stored procedure inside its own transaction, so the procedure's changes are
        /// committed as one unit or rolled back.
        /// </summary>
        protected void ExecuteNonQuery(string storedProcedure, List<SqlParameter> prms)
        {
            SqlConnection conn = GetSqlConnection();
            try
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(storedProcedure, conn);
                cmd.CommandType = CommandType.StoredProcedure;

                foreach (SqlParameter prm in prms)
                {
                    cmd.Parameters.AddWithValue(prm.ParameterName, prm.Value);
                }

                // The same name is passed to Rollback below so that the rollback targets this
                // transaction; the command must be enlisted before it runs.
                SqlTransaction trans = conn.BeginTransaction("APPNONQUERY789456");
                try
                {
                    cmd.Transaction = trans;
                    cmd.ExecuteNonQuery();
                    trans.Commit();
                }
                catch (Exception)
                {
                    // The exception is thrown on after rollback, so callers learn that the
                    // procedure failed.
                    trans.Rollback("APPNONQUERY789456");
                    throw;
                }
            }
            finally
            {
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
        }

        protected void ExecuteNonQuery(string storedProcedure)
        {
            ExecuteNonQuery(storedProcedure, new List<SqlParameter>());
        }

        /// <summary>
        /// Each expression is applied as another Where, so all conditions must hold; an empty list
        /// returns every row of T.
        /// </summary>
        public List<T> GetList<T>(List<Expression<Func<T, bool>>> criteria)
        {
            using (ISession session = OpenSession())
            {
                var items = session.Query<T>()
                    .Select(item => item);

                foreach (var expression in criteria)
                {
                    items = items.Where(expression);
                }

                // The query is materialized before the using block disposes the session; deferred
                // enumeration after disposal would have no open session.
                return items.ToList();
            }
        }

        /// <summary>
        /// Runs on a session the caller owns and does not dispose it, so several queries can share
        /// one session.
        /// </summary>
        public List<T> GetList<T>(List<Expression<Func<T, bool>>> criteria, ISession session)
        {
            IQueryable<T> items = session.Query<T>();
            {
                items = items.Select(item => item);

                foreach (var expression in criteria)
                {
                    items = items.Where(expression);
                }
            }

            return items.ToList();
        }

        /// <summary>
        /// Returns one page of results together with the total match count. pageIndex starts at
        /// zero: with pageIndex 2 and pageSize 10 the first result is 20, giving rows 21 to 30.
        /// </summary>
        public IList<T> GetByCriteria<T>(ICriteria criteria, int pageIndex, int pageSize, out long totalCount)
        {
            // Paging is set on a clone so that the row-count query built from the same criteria
            // below has no paging applied.
            ICriteria fullCriteria = CriteriaTransformer.Clone(criteria);
            fullCriteria.SetFirstResult(pageIndex * pageSize);
            fullCriteria.SetMaxResults(pageSize);

            ICriteria countCriteria = CriteriaTransformer.TransformToRowCount(criteria);
            using (ISession session = OpenSession())
            {
                // Multi-criteria sends both queries together, returning one list per query in the
                // order they were added.
                IMultiCriteria multiCriteria = session.CreateMultiCriteria();
                multiCriteria.Add(fullCriteria);
                multiCriteria.Add(countCriteria);

                IList resultData = multiCriteria.List();
                IList resultItems = resultData[0] as IList;
                IList<T> results = resultItems != null
                                       ? resultItems.Cast<T>().ToList()
                                       : new List<T>();

                // The count query returns a single row holding the total; Convert.ToInt64 accepts
                // either an int or a long count.
                totalCount = Convert.ToInt64(((IList)resultData[1])[0]);
                return results;
            }
        }

        /// <summary>
        /// Combines the expressions like GetList; returns default(T) when nothing matches and
        /// throws when more than one row matches.
        /// </summary>
        public T GetSingleOrDefault<T>(List<Expression<Func<T, bool>>> criteria)
        {
            using (ISession session = OpenSession())
            {
                var items = session.Query<T>().Select(item => item);

                foreach (var expression in criteria)
                {
                    items = items.Where(expression);
                }

                return items.SingleOrDefault();
            }
        }

        /// <summary>
        /// Same as the overload above but on a session the caller owns and disposes.
        /// </summary>
        public T GetSingleOrDefault<T>(List<Expression<Func<T, bool>>> criteria, ISession session)
        {
            IQueryable<T> items = session.Query<T>();
            {
                items = items.Select(item => item);

                foreach (var expression in criteria)
                {
                    items = items.Where(expression);
                }
            }

            return items.SingleOrDefault();
        }
    }
}
