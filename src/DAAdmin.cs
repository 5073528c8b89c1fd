/*
 * Runs administrative reads, writes and purges against the database, either through NHibernate
 * sessions or through plain ADO.NET and SMO connections. Each method opens its own session or
 * connection, does one query or one unit of work, and releases it before returning, so calls share
 * no state beyond the connection string handed to the base class. Most lookups return only rows
 * flagged active and not deleted. Purges either flag rows as deleted through HQL bulk updates or
 * physically delete every row of chosen entity types inside a single transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using System.Security.Authentication;
using Mellelix.DataObjects;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.CommonUtilities;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Data;
using Mellelix.DataObjects.ImportExport;

namespace Mellelix.DataAccess
{
    public class DAAdmin : DABase
    {
    public DAAdmin(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Runs the SQL text on the session's own ADO.NET connection and copies the whole result
        /// set into a DataTable. Loading finishes before the session is disposed, so the returned
        /// table is still usable after the connection is gone.
        /// </summary>
        public DataTable GetDataTable(string sql)
        {
            using (ISession session = OpenSession())
            {
                var command = session.Connection.CreateCommand();
               
                command.CommandText = sql;

                var reader = command.ExecuteReader();
                var table = new DataTable();
                table.Load(reader);

                return table;
            }
        }
 
        /// <summary>
        /// Returns active, non-deleted schedules whether or not they are system schedules. ToList
        /// copies NHibernate's IList while the session is still open.
        /// </summary>
        public List<DOAdminBackupSchedule> GetBackupScheduleAll()
        {
            using (ISession session = OpenSession())
            {
                var itemList = session.CreateCriteria(typeof(DOAdminBackupSchedule))
                        .Add(Restrictions.Eq("IsActive", true))
                        .Add(Restrictions.Eq("IsDeleted", false))
                         .List<DOAdminBackupSchedule>();

                return itemList.ToList();
            }
        }

        /// <summary>
        /// Uses the same filters as GetBackupScheduleAll and also requires IsSystem to be false, so
        /// system schedules are left out.
        /// </summary>
        public List<DOAdminBackupSchedule> GetBackupSchedulesByUser()
        {
            using (ISession session = OpenSession())
            {
                var itemList = session.CreateCriteria(typeof(DOAdminBackupSchedule))
                        .Add(Restrictions.Eq("IsActive", true))
                        .Add(Restrictions.Eq("IsDeleted", false))
                        .Add(Restrictions.Eq("IsSystem", false))
                         .List<DOAdminBackupSchedule>();

                return itemList.ToList();
            }
        }

        /// <summary>
        /// Uses the given connection string rather than the session's connection. SMO's
        /// ServerConnection opens the wrapped SqlConnection itself, so there is no explicit Open,
        /// and its ExecuteNonQuery accepts scripts split by GO batch separators. Exceptions
        /// propagate unchanged, and the finally block closes the connection on both success and
        /// failure.
        /// </summary>
        public int ExecuteNonQuerySMO(string connDatabase, string sql)
        {
            int result = 0;

            SqlConnection conn = new SqlConnection(connDatabase);
          
            try
            {
                var server = new Server(new ServerConnection(conn));
                
                result = server.ConnectionContext.ExecuteNonQuery(sql);

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (conn.State == ConnectionState.Open) conn.Close();
            }
    
            return result;
        }

        /// <summary>
        /// Opens its own SqlConnection from the given string. It returns the first column of the
        /// first row, null when the query yields no rows, or DBNull when that value is SQL NULL.
        /// </summary>
        public object ExecuteScalar(string connDatabase, string sql)
        {
            SqlConnection conn = new SqlConnection(connDatabase);
            var cmd = new SqlCommand(sql, conn);

            object result = null;

            try
            {
                conn.Open(); 
                result = cmd.ExecuteScalar();

            }
            catch (Exception)
            {              
                throw;
            }
            finally
            {
                if (conn.State == ConnectionState.Open) conn.Close();
            }

            return result;
        }

        /// <summary>
        /// UniqueResult returns null when no active, non-deleted routine has this ID, and it throws
        /// when more than one row matches.
        /// </summary>
        public DOImportExportRoutine GetImportExportRoutineByID(int routineID)
        { 
            using (var session = OpenSession())
            {         
                ICriteria crit = session.CreateCriteria(typeof(DOImportExportRoutine))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .Add(Restrictions.Eq("ImportExportRoutineID", routineID));

                return crit.UniqueResult<DOImportExportRoutine>();
            }
        }
    
        public List<DOImportExportRoutine> GetImportExportRoutines(ImportExportType type)
        {
            using (var session = OpenSession())
            {
                var fieldList = session.CreateCriteria(typeof(DOImportExportRoutine))
                    .Add(Restrictions.Eq("RoutineType", type))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .List<DOImportExportRoutine>();

                return fieldList.ToList();
            }
        }
    
        /// <summary>
        /// Casting both sides to int compares FieldType with ImportExportType by their underlying
        /// values. Sorting descending on AllowDuplicates puts fields that allow duplicates first,
        /// then sorts by display name, then puts non-required before required. For example, an
        /// allowing-duplicates field "Cost" comes before a non-allowing field "Asset".
        /// </summary>
        public List<DOImportExportField> GetImportExportAvailableFields(ImportExportType type, int dataType)
        { 
            using (var session = OpenSession())
            {               
                return session.Query<DOImportExportField>()
                    .Where(f => f.IsDeleted == false && f.IsActive == true && (int)f.FieldType == (int)type && f.RoutineDataTypeID == dataType)
                    .OrderByDescending(f => f.AllowDuplicates)
                    .ThenBy(f => f.FieldDisplayName)
                    .ThenBy(f => f.IsRequired)
                    .ToList();
            }
        }
        
        /// <summary>
        /// Returns only the given routine's parameters that are active and not deleted.
        /// </summary>
        public List<DOImportExportRoutineParameter> GetImportExportRoutineParameters(int routineID)
        {
            using (var session = OpenSession())
            {                
                //excludes records in db with ID = 0
                var paramList = session.CreateCriteria(typeof(DOImportExportRoutineParameter))
                    .Add(Restrictions.Eq("ImportExportRoutineID", routineID))
                    .Add(Restrictions.Not(Restrictions.Eq("ImportExportRoutineParameterID", 0)))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .List<DOImportExportRoutineParameter>();

                return paramList.ToList();
            }
        }
    
        /// <summary>
        /// Lists every active, non-deleted parameter defined for the data type, whether or not a
        /// routine uses it.
        /// </summary>
        public List<DOImportExportParameter> GetImportExportAvailableParameters(int dataType)
        {
            using (var session = OpenSession())
            {
                var paramList = session.CreateCriteria(typeof(DOImportExportParameter))
                .Add(Restrictions.Eq("RoutineDataTypeID", dataType))
                .Add(Restrictions.Eq("IsActive", true))
                .Add(Restrictions.Eq("IsDeleted", false))
                .List<DOImportExportParameter>();

                return paramList.ToList();
            }
        }   
        
        /// <summary>
        /// Unlike the other lookups, this one has no IsActive or IsDeleted filter, so inactive or
        /// deleted fields can be returned. The result is null if nothing matches, and the call
        /// throws if several rows share the property name within the data type.
        /// </summary>
        public DOImportExportField GetImportExportFieldByObjectName(string objectName, int routineDataTypeID)
        {
            using (ISession session = OpenSession())
            {
               var criteria = session.CreateCriteria<DOImportExportField>()
               .Add(Restrictions.Eq("ObjectPropertyName", objectName))
               .Add(Restrictions.Eq("RoutineDataTypeID", routineDataTypeID));

                var field = criteria.UniqueResult<DOImportExportField>(); 
                return field;
            }
        }
        
        /// <summary>
        /// Like the lookup by object name, this one ignores the active and deleted flags, and it
        /// throws when the pair matches more than one row.
        /// </summary>
        public DOImportExportField GetImportExportFieldByCustomFieldID(int customFieldID, int routineDataTypeID)
        {
            using (ISession session = OpenSession())
            {

                var criteria = session.CreateCriteria<DOImportExportField>()
                .Add(Restrictions.Eq("CustomFieldID", customFieldID))
                .Add(Restrictions.Eq("RoutineDataTypeID", routineDataTypeID));

                var field = criteria.UniqueResult<DOImportExportField>();
                return field;

            }
        }

        /// <summary>
        /// Physically deletes the row rather than flagging it. If Delete or Commit throws, the
        /// transaction is disposed uncommitted and nothing is removed.
        /// </summary>
        public void DeleteImportExportRoutine(DOImportExportRoutine routine)
        {
            using (ISession session = OpenSession())
            {
                using (ITransaction tran = session.BeginTransaction())
                {
                    session.Delete(routine);
                    tran.Commit();
                }
            }
        }

        public void PurgeStaffMember()
        {
            using (ISession session = OpenSession())
            {
                using (ITransaction tran = session.BeginTransaction())
                {
                    // HQL bulk updates act directly in the database and bypass session-level
                    // entity handling. Only staff members and users whose ID is greater than 10
                    // are flagged, and rows at or below 10 are left untouched. Both updates share
                    // one transaction, so either both take effect or neither does.
                    String sql = string.Format("update DOStaffMember s set s.IsDeleted = 1 where s.StaffMemberID > {0}", 10);
                    session.CreateQuery(sql).ExecuteUpdate();

                    sql = string.Format("update DOUser u set u.IsDeleted = 1 where u.UserID > {0}", 10);
                    session.CreateQuery(sql).ExecuteUpdate(); 
                    tran.Commit();

                }

            }
        }

        public void PurgeFixedAssetAll()
        {
            using (ISession session = OpenSession())
            {
                using (ITransaction tran = session.BeginTransaction())
                {

              
                    // Flags every fixed asset whose AssetID is greater than 0 as deleted, without
                    // removing any rows.
                    String sql = string.Format("update DOFixedAsset f set f.IsDeleted = 1 where f.AssetID > {0}", 0);
                    session.CreateQuery(sql).ExecuteUpdate();
                     
                    tran.Commit();

                }

            }
        }
        
        /// <summary>
        /// Loads every row of T into the caller's session and marks each one for deletion. Nothing
        /// is written until the caller commits, so the caller owns both the session and the
        /// transaction. Deleting one entity at a time means the work grows with table size and
        /// applies each entity's mapped cascades.
        /// </summary>
        public void PurgeThisList<T>(ISession session)
        {
            
            IList<T> list = session.CreateCriteria(typeof(T)).List<T>();
            foreach (T item in list)
            {

                session.Delete(item);
            }
        }

         /// <summary>
         /// Empties four tables physically in a single transaction.
         /// </summary>
         public bool PurgeFixedAssetValues()
        {
            var returnResult=false;
            using (ISession session = OpenSession())
            {
                using (ITransaction tran = session.BeginTransaction())
                {
                    try
                    {
                        // Deletions are queued in this order: journals, journal exports,
                        // transactions, then depreciation.
                        PurgeThisList<DOFixedAssetJournal>(session);
                        PurgeThisList<DOFixedAssetJournalExport>(session);
                        PurgeThisList<DOFixedAssetTransaction>(session);
                        PurgeThisList<DOAssetDepreciation>(session);
                        tran.Commit();
                        returnResult = true;
                    }
                    catch
                    {
                        // Any failure while loading, deleting or committing is reported only as
                        // false, and the exception details are lost. Because the transaction is
                        // disposed without a commit, none of the four tables loses rows.
                        returnResult = false;

                    }


                }

            }
            return returnResult;
        }


    }
}
