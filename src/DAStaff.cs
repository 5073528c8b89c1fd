/*
 * Reads staff records through NHibernate: staff members, their emergency contacts and budgets, and
 * a search result set from a named query. Each method opens its own session via OpenSession and
 * disposes it before returning, and no state is shared between calls. Lookups mix session.Get,
 * Criteria restrictions, LINQ queries and one named query whose rows are mapped onto DOStaffResult
 * by column alias.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;

namespace Mellelix.DataAccess
{
    /// <summary>
    /// Data access class for staff entities
    /// </summary>
    public class DAStaff : DABase
    {
        /// <summary>
        /// Constructor, passes connection string to base constructor
        /// </summary>
        /// <param name="connectionString"></param>
        public DAStaff(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Get Staff members with users
        /// </summary>
        public List<DOStaffMember> GetStaffMembersWithUsers(bool includeInactive)
        {
            using (ISession session = OpenSession())
            {
                // Stays null when includeInactive is true, so inactive staff are let through.
                ICriterion criterion = null;

                if (!includeInactive)
                {
                    criterion = Restrictions.Eq("IsActive", true);
                }

                ICriteria criteria = session.CreateCriteria(typeof(DOStaffMember));
                if (criterion != null)
                {
                    // Only include active staff members
                    criteria.Add(criterion);
                }
                // Always excludes deleted rows, rows with StaffMemberID 9 or lower, and rows whose
                // UserID equals 0. For example, with includeInactive false, a row with
                // StaffMemberID 12, UserID 4, active and undeleted is returned, while the same row
                // with UserID 0 is not.
                IList<DOStaffMember> resultList = criteria
                                                        .Add(Restrictions.Eq("IsDeleted", false))
                                                        .Add(Restrictions.Gt("StaffMemberID", 9))
                                                        .Add(Restrictions.Not(Restrictions.Eq("UserID", 0)))
                                                        .List<DOStaffMember>();

                return (List<DOStaffMember>)resultList;
            }
        }

        /// <summary>
        /// Get Staff members using View Def
        /// </summary>
        public List<DOStaffResult> SearchStaffMembers(int viewDefID, bool includeActive, bool includeInactive)
        {
            using (ISession session = OpenSession())
            {
                // The StaffSearch query is looked up by name from the NHibernate mappings, and the
                // three parameter names set below must match the names declared in it.
                IQuery query = session.GetNamedQuery("StaffSearch");
                query.SetParameter("ViewDefID", viewDefID);
                query.SetParameter("IncludeActive", includeActive);
                query.SetParameter("IncludeInactive", includeInactive);
                // AliasToBean copies each result column into the DOStaffResult property with the
                // same name as its alias, so the query's column aliases must match those property
                // names.
                query.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(DOStaffResult)));

                return (List<DOStaffResult>)query.List<DOStaffResult>();
            }
        }
        /// <summary>
        /// Retrieves a staff member.
        /// </summary>
        public DOStaffMember GetStaffMember(int id)
        {
            using (ISession session = OpenSession())
            {
                // Get returns null when no staff member has this ID, and applies no active or
                // deleted filter.
                DOStaffMember staffMember = session.Get<DOStaffMember>(id);

                return staffMember;
            }
        }

        /// <summary>
        /// Retrieves a list of emergency contacts by staff member.
        /// </summary>
        public List<DOStaffEmergencyContact> GetStaffEmergencyContacts(DOStaffMember staffMember)
        {
            using (ISession session = OpenSession())
            {
                // staffMember must not be null, because its StaffMemberID is read to build the
                // filter. Rows with StaffEmergencyContactID 0 are excluded, along with inactive
                // and deleted ones.
                IList<DOStaffEmergencyContact> resultList = session.CreateCriteria(typeof(DOStaffEmergencyContact))
                                                            .Add(Restrictions.Eq("IsDeleted", false))
                                                            .Add(Restrictions.Eq("IsActive", true))
                                                            .Add(Restrictions.Eq("StaffMemberID", staffMember.StaffMemberID))
                                                            .Add(Restrictions.Not(Restrictions.Eq("StaffEmergencyContactID", 0)))
                                                            .List<DOStaffEmergencyContact>();

                return (List<DOStaffEmergencyContact>)resultList;
            }
        }

        /// <summary>
        /// Retrieves a staff member by staff code.
        /// </summary>
        public DOStaffMember GetStaffMemberByCode(string staffCode)
        {
            using (ISession session = OpenSession())
            {
                // SingleOrDefault returns null when no undeleted staff member has this code, and
                // throws when several do. Active status is not checked.
                var staffMember = (from staffMembers in session.Query<DOStaffMember>()
                                   where staffMembers.IsDeleted == false
                                       && staffMembers.StaffCode == staffCode
                                   select staffMembers).SingleOrDefault();

                return staffMember;
            }
        }

        /// <summary>
        /// Retrieves a staff member by staff member ID.
        /// </summary>
        public DOStaffMember GetStaffMemberByStaffMemberID(int staffMemberID)
        {
            using (ISession session = OpenSession())
            {
                // Works like the lookup by code, but is keyed on StaffMemberID. Unlike
                // GetStaffMember, it excludes soft-deleted rows.
                var staffMember = (from staffMembers in session.Query<DOStaffMember>()
                                   where staffMembers.IsDeleted == false
                                       && staffMembers.StaffMemberID == staffMemberID
                                   select staffMembers).SingleOrDefault();

                return staffMember;
            }
        }

        /// <summary>
        /// Retrieves a staff member by user ID.
        /// </summary>
        public DOStaffMember GetStaffMemberByUserID(int userID)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria<DOStaffMember>()
                                            .Add(Restrictions.Eq("UserID", userID));

                // For userID 5 the query stays UserID = 5. For 0 it is replaced by StaffMemberID =
                // 0, so a zero userID selects the staff member whose own ID is 0 rather than every
                // staff row whose UserID is 0.
                if (userID == 0)
                {
                    criteria = session.CreateCriteria<DOStaffMember>()
                                            .Add(Restrictions.Eq("StaffMemberID", userID));
                }

                // No IsActive or IsDeleted filter applies; UniqueResult returns null when nothing
                // matches and throws when several rows do.
                DOStaffMember staffMember = criteria.UniqueResult<DOStaffMember>();

                return staffMember;
            }
        }

        /// <summary>
        /// Retrieves a staff member's budget.
        /// </summary>
        public DOStaffMemberBudget GetStaffMemberBudget(DateTime financialYear, int staffMemberID)
        {
            using (ISession session = OpenSession())
            {
                // Both restrictions are ANDed, selecting the budget for this staff member whose
                // FinancialYearStart equals financialYear.
                ICriteria criteria = session.CreateCriteria<DOStaffMemberBudget>()
                                            .Add(Restrictions.Eq("FinancialYearStart", financialYear))
                                            .Add(Restrictions.Eq("StaffMemberID", staffMemberID));

                // UniqueResult returns null when this staff member has no budget for that year,
                // and throws if more than one row matches.
                DOStaffMemberBudget budget = criteria.UniqueResult<DOStaffMemberBudget>();

                return budget;
            }
        }
    }

}
