/*
 * Reads audit data through NHibernate: event logs within a date range, and change records for one
 * entity, optionally narrowed to one key. Each method opens its own session from the base class,
 * runs one query limited to active, non-deleted rows, and returns a list before the session is
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using NHibernate.Linq;
using NHibernate.Criterion;

namespace Mellelix.DataAccess
{
    public class DAAudit : DABase
    {
        public DAAudit(string connectionString)
            : base(connectionString)
        {
        }

        public List<DOEventLog> GetEventLogAll(DateTime startDate, DateTime endDate)
        {
            using (var session = OpenSession())
            {
                // Both date bounds are inclusive, and ToList runs the query before Distinct, so
                // duplicates are removed in memory using DOEventLog's equality.
                var query = session.Query<DOEventLog>().Where(eventLog => eventLog.IsDeleted == false && eventLog.IsActive == true
                                                        && eventLog.CreatedDate >= startDate && eventLog.CreatedDate <= endDate).ToList<DOEventLog>().Distinct();

                return query.ToList<DOEventLog>();
            }
        }

        public List<DOAuditChange> GetAuditChanges(MellelixEntity entity, int entityID)
        {
            using (var session = OpenSession())
            {                
                // Criteria restrictions are combined with AND, and the property names are strings
                // checked only at run time, so renaming a DOAuditChange property must be mirrored
                // here.
                var query = session.CreateCriteria(typeof(DOAuditChange))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .Add(Restrictions.Eq("Entity", entity))
                    .Add(Restrictions.Eq("EntityID", entityID))
                    .List<DOAuditChange>();

                return (List<DOAuditChange>)query;
            }
        }

        public List<DOAuditChange> GetAuditChangesByKey(MellelixEntity entity, int entityID, AuditChangeEntityKey key)
        {
            using (var session = OpenSession())
            {
                // Adds an AuditKey match to the GetAuditChanges filters, so for the same entity
                // and ID the result is a subset of that method's result.
                var query = session.CreateCriteria(typeof(DOAuditChange))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .Add(Restrictions.Eq("Entity", entity))
                    .Add(Restrictions.Eq("EntityID", entityID))
                    .Add(Restrictions.Eq("AuditKey", key))
                    .List<DOAuditChange>();

                return (List<DOAuditChange>)query;
            }
        }
    }
}
