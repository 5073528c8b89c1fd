/*
 * Reads notes, emails, reports, report parameter sets, custom reports, label quantities and
 * template fields through NHibernate. Each method opens its own session with OpenSession from the
 * base class and materializes its results into a list or single object before the session is
 * disposed, so returned objects are detached from any session. Most queries keep only rows with
 * IsActive true and IsDeleted false. Report lookups project selected columns into new DOReport
 * objects instead of loading whole entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Reporting;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using NHibernate.Transform;

namespace Mellelix.DataAccess
{
    public class DACommon: DABase
    {
        public DACommon(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Returns active, undeleted notes attached to one record: entityID picks the record and
        /// entity picks which kind of record it belongs to, so both must match.
        /// </summary>
        public List<DONoteValue> GetNoteValues(int entityID, MellelixEntity entity)
        {
            using (var session = OpenSession())
            {
                var criteria = session.CreateCriteria(typeof (DONoteValue))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .Add(Restrictions.Eq("EntityID", entityID))
                    .Add(Restrictions.Eq("Entity", entity));
                var list = criteria.List<DONoteValue>();

                return list.ToList();
            }
        }

        /// <summary>
        /// An email counts as unsent while SentDate still equals GlobalConstants.MinimumDate; rows
        /// with EmailID 0 are left out even if they match.
        /// </summary>
        public List<DOEmail> GetEmails()
        {
            using (var session = OpenSession())
            {
                var criteria = session.CreateCriteria(typeof (DOEmail))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .Add(Restrictions.Eq("SentDate", GlobalConstants.MinimumDate))
                    .Add(Restrictions.Not(Restrictions.Eq("EmailID", 0)));
                var list = criteria.List<DOEmail>();

                return list.ToList();
            }
        }

        /// <summary>
        /// Picks emails that were sent, meaning SentDate differs from MinimumDate, and were sent
        /// strictly before beforeDate; unlike GetEmails it does not filter on IsActive or
        /// IsDeleted.
        /// </summary>
        public List<DOEmail> GetEmailsToPurge(DateTime beforeDate)
        {
            using (var session = OpenSession())
            {
                var criteria = session.CreateCriteria(typeof (DOEmail))
                    .Add(Restrictions.Not(Restrictions.Eq("SentDate", GlobalConstants.MinimumDate)))
                    .Add(Restrictions.Lt("SentDate", beforeDate))
                    .Add(Restrictions.Not(Restrictions.Eq("EmailID", 0)));
                var list = criteria.List<DOEmail>();

                return list.ToList();
            }
        }

        /// <summary>
        /// Runs the named query GetFavouriteReports from the NHibernate mappings; its three
        /// parameters must match the names that query declares.
        /// </summary>
        public List<DOReportFavouriteContext> GetFavouriteReports(int reportType, int userID, int maxResult)
        {
            using (var session = OpenSession())
            {
                var query = session.GetNamedQuery("GetFavouriteReports");
                query.SetParameter("ReportType", reportType);
                query.SetParameter("UserID", userID);
                query.SetParameter("MaxResult", maxResult);
                // AliasToBean fills DOReportFavouriteContext properties by matching each result
                // column alias to a property name, so the query's aliases must match those names.
                query.SetResultTransformer(Transformers.AliasToBean(typeof (DOReportFavouriteContext)));
                return query.List<DOReportFavouriteContext>().ToList();
            }
        }

        /// <summary>
        /// Returns all active, undeleted reports ordered by DisplayOrder ascending.
        /// </summary>
        public List<DOReport> GetReports()
        {
            using (var session = OpenSession())
            {
                var criteria = session.CreateCriteria(typeof (DOReport))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .AddOrder(Order.Asc("DisplayOrder"))
                    .SetProjection(
                        Projections.ProjectionList()
                            .Add(Projections.Property("ReportID"), "ReportID")
                            .Add(Projections.Property("FileName"), "FileName")
                            .Add(Projections.Property("DefaultTitle"), "DefaultTitle")
                            .Add(Projections.Property("DisplayName"), "DisplayName")
                            .Add(Projections.Property("DefaultFooter"), "DefaultFooter")
                            .Add(Projections.Property("ReportType"), "ReportType")
                            .Add(Projections.Property("DisplayOrder"), "DisplayOrder"))
                    .SetResultTransformer(Transformers.AliasToBean(typeof (DOReport)));
                var list = criteria.List<DOReport>();

                return list.ToList();
            }
        }

        /// <summary>
        /// Like GetReports but limited to one report type; it adds no ordering and does not project
        /// DisplayOrder, so that property stays at its default.
        /// </summary>
        public List<DOReport> GetReports(ReportType type)
        {
            using (var session = OpenSession())
            {
                var criteria = session.CreateCriteria(typeof (DOReport))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .Add(Restrictions.Eq("ReportType", type))
                    .SetProjection(
                        Projections.ProjectionList()
                            .Add(Projections.Property("ReportID"), "ReportID")
                            .Add(Projections.Property("FileName"), "FileName")
                            .Add(Projections.Property("DefaultTitle"), "DefaultTitle")
                            .Add(Projections.Property("DisplayName"), "DisplayName")
                            .Add(Projections.Property("DefaultFooter"), "DefaultFooter")
                            .Add(Projections.Property("ReportType"), "ReportType"))
                    .SetResultTransformer(Transformers.AliasToBean(typeof (DOReport)));
                var list = criteria.List<DOReport>();

                return list.ToList();
            }
        }

        /// <summary>
        /// Looks up one report by file name with the same projection as GetReports(ReportType).
        /// UniqueResult returns null when no row matches and throws when more than one does.
        /// </summary>
        public DOReport GetReportByFileName(string fileName)
        {
            using (var session = OpenSession())
            {
                var criteria = session.CreateCriteria(typeof (DOReport))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .Add(Restrictions.Eq("FileName", fileName))
                    .SetProjection(
                        Projections.ProjectionList()
                            .Add(Projections.Property("ReportID"), "ReportID")
                            .Add(Projections.Property("FileName"), "FileName")
                            .Add(Projections.Property("DefaultTitle"), "DefaultTitle")
                            .Add(Projections.Property("DisplayName"), "DisplayName")
                            .Add(Projections.Property("DefaultFooter"), "DefaultFooter")
                            .Add(Projections.Property("ReportType"), "ReportType"))
                    .SetResultTransformer(Transformers.AliasToBean(typeof (DOReport)));
                var report = criteria.UniqueResult<DOReport>();
                return report;
            }
        }

        /// <summary>
        /// Fills ParameterSets on the given report with the active, undeleted sets for that report
        /// and user, then returns the same instance; report must not be null because its ReportID
        /// is read.
        /// </summary>
        public DOReport GetReportParameterSets(DOReport report, int userID)
        {
            using (var session = OpenSession())
            {
                var criteria = session.CreateCriteria(typeof (DOParameterSet))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .Add(Restrictions.Eq("ReportID", report.ReportID))
                    .Add(Restrictions.Eq("UserID", userID));
                var parameterSets = criteria.List<DOParameterSet>();
                report.ParameterSets = parameterSets.ToList();

                return report;
            }
        }

        /// <summary>
        /// Matches custom reports through their parent report's type, so the query follows the
        /// ParentReport association.
        /// </summary>
        public List<DOCustomReport> GetCustomReports(ReportType type)
        {
            using (var session = OpenSession())
            {
                var items =
                    from item in session.Query<DOCustomReport>()                    
                    where 
                        item.IsDeleted == false && 
                        item.IsActive == true && 
                        (int)item.ParentReport.ReportType == (int)type
                    select item;

                return items.ToList();
            }
        }

        /// <summary>
        /// Returns active, undeleted label quantities stored for one kind of entity.
        /// </summary>
        public List<DOLabelQuantity> GetLabelsByMellelixEntity(MellelixEntity entity)
        {
            using (var session = OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(DOLabelQuantity))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("IsDeleted", false)) 
                    .Add(Restrictions.Eq("MellelixEntity", entity));
                var list = criteria.List<DOLabelQuantity>();

                return list.ToList();
            }
        }

        /// <summary>
        /// Returns undeleted template fields of one template type, leaving out the row with
        /// TemplateFieldID 0; unlike the criteria queries it does not filter on IsActive.
        /// </summary>
        public List<DOTemplateField> GetTemplateFieldsByTemplateType(TemplateTypes type)
        {
            using (var session = OpenSession())
            {
                var list = session.Query<DOTemplateField>()
                                    .Where(field => field.IsDeleted == false
                                        && field.TemplateType == type
                                        && field.TemplateFieldID != 0)
                                    .ToList<DOTemplateField>();
                return list;
            }
        }
    }
}
