/*
 * Reads security records through NHibernate: users, rights, groups, group memberships,
 * preferences, application settings and the licence. Each method except one opens its own session
 * from OpenSession and disposes it before returning, so results reach the caller after their
 * session has closed. The class keeps no fields of its own, so the methods need no particular call
 * order. The exception is the GetContactDetail overload that borrows the caller's session. Most
 * list methods use the Criteria API with the pair IsActive = true and IsDeleted = false. The
 * single-key lookups use session.Get, and GetUserByUsername uses a LINQ query.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using Mellelix.DataObjects;

namespace Mellelix.DataAccess
{
    /// <summary>
    /// Data access class for security entities.
    /// </summary>
    public class DASecurity : DABase
    {
        /// <summary>
        /// Constructor, passes connection string to base constructor.
        /// </summary>
        /// <param name="connectionString"></param>
        public DASecurity(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Retrieves an active user by username.
        /// </summary>
        public DOUser GetUserByUsername(string username)
        {
            // The using block disposes the session once the result is returned, so the caller gets
            // a user loaded through a session that is already closed.
            using (ISession session = OpenSession())
            {
                // SingleOrDefault returns null when no active, undeleted user has this username,
                // and throws when more than one does. Username therefore has to be unique among
                // active, undeleted rows. Unlike GetUser, inactive or soft-deleted users are never
                // returned here.
                var user = (from users in session.Query<DOUser>()
                            where users.Username == username
                            && users.IsDeleted == false
                            && users.IsActive == true
                            select users).SingleOrDefault();

                return user;
            }
        }

        /// <summary>
        /// Retrieves a user.
        /// </summary>
        public DOUser GetUser(int id)
        {
            using (ISession session = OpenSession())
            {
                // Get looks up by primary key and returns null if no row has this ID. It applies
                // no IsActive or IsDeleted filter, so inactive and soft-deleted users come back
                // too.
                DOUser user = session.Get<DOUser>(id);

                return user;
            }
        }

        /// <summary>
        /// Retrieves list of users.
        /// </summary>
        public List<DOUser> GetUsers(bool includeInactive)
        {
            using (ISession session = OpenSession())
            {
                // Stays null when includeInactive is true, which leaves the active-only filter off
                // the query.
                ICriterion criterion = null;

                if (!includeInactive)
                {
                    criterion = Restrictions.Eq("IsActive", true);
                }

                ICriteria criteria = session.CreateCriteria(typeof(DOUser));
                if (criterion != null)
                {
                    // Only include active users
                    criteria.Add(criterion);
                }
                // Add changes and returns the same criteria object, so these restrictions are
                // ANDed with the optional active filter added above. Only users with UserID above
                // 9 are listed: 9 is left out and 10 is the first ID included. With
                // includeInactive true the query is UserID > 9 AND IsDeleted = false; with false,
                // IsActive = true is also required.
                IList<DOUser> resultList = criteria.Add(Restrictions.Gt("UserID", 9))
                                                   .Add(Restrictions.Eq("IsDeleted", false))
                                                   .List<DOUser>();


                // The IList from List is cast to the concrete List<DOUser> that the signature
                // promises; the other list methods in this class do the same.
                return (List<DOUser>)resultList;
            }
        }

        /// <summary>
        /// Retrieves a contact detail.
        /// </summary>
        public DOContactDetail GetContactDetail(int id)
        {
            using (ISession session = OpenSession())
            {
                // Returns null when no contact detail has this ID; no active or deleted filter is
                // applied.
                DOContactDetail contactDetail = session.Get<DOContactDetail>(id);

                return contactDetail;
            }
        }

        /// <summary>
        /// Retrieves a contact detail using an existing session.
        /// </summary>
        public DOContactDetail GetContactDetail(int id, ISession session)
        {
            // Uses the caller's session and does not dispose it, so the caller owns that session's
            // lifetime. The loaded entity stays in that session's first-level cache alongside the
            // caller's other work.
            DOContactDetail contactDetail = session.Get<DOContactDetail>(id);
            return contactDetail;
        }

        /// <summary>
        /// Retrieves list of security rights.
        /// </summary>
        public List<DOSecurityRight> GetSecurityRights()
        {
            using (ISession session = OpenSession())
            {
                // Returns every right that is both active and not deleted; when none match, the
                // list is empty rather than null.
                IList<DOSecurityRight> resultList = session.CreateCriteria(typeof(DOSecurityRight))
                                                           .Add(Restrictions.Eq("IsActive", true))
                                                           .Add(Restrictions.Eq("IsDeleted", false))
                                                           .List<DOSecurityRight>();

                return (List<DOSecurityRight>)resultList;
            }
        }

        /// <summary>
        /// Retrieves list of user rights.
        /// </summary>
        public List<DOUserRight> GetUserRights(int userID)
        {
            using (ISession session = OpenSession())
            {
                // The three restrictions are ANDed: only this user's rows, and of those only the
                // active, undeleted ones. A user with no rights yields an empty list.
                IList<DOUserRight> resultList = session.CreateCriteria(typeof(DOUserRight))
                                                        .Add(Restrictions.Eq("UserID", userID))
                                                       .Add(Restrictions.Eq("IsActive", true))
                                                       .Add(Restrictions.Eq("IsDeleted", false))
                                                       .List<DOUserRight>();

                return (List<DOUserRight>)resultList;
            }
        }

        /// <summary>
        /// Retrieves list of security groups.
        /// </summary>
        public List<DOSecurityGroup> GetSecurityGroups()
        {
            using (ISession session = OpenSession())
            {
                // Lists every security group that is active and not deleted.
                IList<DOSecurityGroup> resultList = session.CreateCriteria(typeof(DOSecurityGroup))
                                                           .Add(Restrictions.Eq("IsActive", true))
                                                           .Add(Restrictions.Eq("IsDeleted", false))
                                                           .List<DOSecurityGroup>();

                return (List<DOSecurityGroup>)resultList;
            }
        }

        /// <summary>
        /// Retrieves list of group rights.
        /// </summary>
        public List<DOGroupRight> GetGroupRights(int securityGroupID)
        {
            using (ISession session = OpenSession())
            {
                // Follows the same pattern as GetUserRights, but is keyed on the security group
                // instead of the user.
                IList<DOGroupRight> resultList = session.CreateCriteria(typeof(DOGroupRight))
                                                        .Add(Restrictions.Eq("SecurityGroupID", securityGroupID))
                                                        .Add(Restrictions.Eq("IsActive", true))
                                                        .Add(Restrictions.Eq("IsDeleted", false))
                                                        .List<DOGroupRight>();

                return (List<DOGroupRight>)resultList;
            }
        }

        /// <summary>
        /// Retrieves list of user groups.
        /// </summary>
        public List<DOUserGroup> GetUserGroups(int userID)
        {
            using (ISession session = OpenSession())
            {
                // Filters membership rows by UserID with the active, not-deleted pair, giving the
                // groups this user belongs to.
                IList<DOUserGroup> resultList = session.CreateCriteria(typeof(DOUserGroup))
                                                       .Add(Restrictions.Eq("UserID", userID))
                                                       .Add(Restrictions.Eq("IsActive", true))
                                                       .Add(Restrictions.Eq("IsDeleted", false))
                                                       .List<DOUserGroup>();

                return (List<DOUserGroup>)resultList;
            }
        }

        /// <summary>
        /// Retrieves list of user groups by userID.
        /// </summary>
        public List<DOUserGroup> GetUserGroupsByUserID(int userID)
        {
            using (ISession session = OpenSession())
            {
                // Builds the same query as GetUserGroups, so both methods return the same rows for
                // the same userID.
                IList<DOUserGroup> resultList = session.CreateCriteria(typeof(DOUserGroup))
                                                        .Add(Restrictions.Eq("UserID", userID))
                                                        .Add(Restrictions.Eq("IsActive", true))
                                                        .Add(Restrictions.Eq("IsDeleted", false))
                                                        .List<DOUserGroup>();

                return (List<DOUserGroup>)resultList;
            }
        }

        /// <summary>
        /// Retrieves list of user groups by security group ID.
        /// </summary>
        public List<DOUserGroup> GetUserGroupsByGroupID(int securityGroupID)
        {
            using (ISession session = OpenSession())
            {
                // Filters membership rows by group instead of by user, giving the members of one
                // group rather than one user's groups.
                IList<DOUserGroup> resultList = session.CreateCriteria(typeof(DOUserGroup))
                                                        .Add(Restrictions.Eq("SecurityGroupID", securityGroupID))
                                                        .Add(Restrictions.Eq("IsActive", true))
                                                        .Add(Restrictions.Eq("IsDeleted", false))
                                                        .List<DOUserGroup>();

                return (List<DOUserGroup>)resultList;
            }
        }

        /// <summary>
        /// Retrieves list of default preferences.
        /// </summary>
        public List<DODefaultPreference> GetDefaultPreferences()
        {
            using (ISession session = OpenSession())
            {
                // Lists every default preference that is active and not deleted.
                IList<DODefaultPreference> resultList = session.CreateCriteria(typeof(DODefaultPreference))
                                                        .Add(Restrictions.Eq("IsActive", true))
                                                        .Add(Restrictions.Eq("IsDeleted", false))
                                                        .List<DODefaultPreference>();

                return (List<DODefaultPreference>)resultList;
            }
        }

        /// <summary>
        /// Retrieves list of user preferences.
        /// </summary>
        public List<DOUserPreference> GetUserPreferences(int userID)
        {
            using (ISession session = OpenSession())
            {
                // Returns only this user's preference rows that are active and not deleted; with
                // none, the list is empty.
                IList<DOUserPreference> resultList = session.CreateCriteria(typeof(DOUserPreference))
                                                       .Add(Restrictions.Eq("UserID", userID))
                                                       .Add(Restrictions.Eq("IsActive", true))
                                                       .Add(Restrictions.Eq("IsDeleted", false))
                                                       .List<DOUserPreference>();

                return (List<DOUserPreference>)resultList;
            }
        }

        /// <summary>
        /// Retrieves list of application settings.
        /// </summary>
        public List<DOApplicationSetting> GetApplicationSettings()
        {
            using (ISession session = OpenSession())
            {
                // Lists every application setting that is active and not deleted.
                IList<DOApplicationSetting> resultList = session.CreateCriteria(typeof(DOApplicationSetting))
                                                        .Add(Restrictions.Eq("IsActive", true))
                                                        .Add(Restrictions.Eq("IsDeleted", false))
                                                        .List<DOApplicationSetting>();

                return (List<DOApplicationSetting>)resultList;
            }
        }

        /// <summary>
        /// Retrieves an application setting by its constant.
        /// </summary>
        public DOApplicationSetting GetApplicationSetting(string appSettingConstant)
        {
            using (ISession session = OpenSession())
            {
                // Matches on Constant alone, with no IsActive or IsDeleted filter, so an inactive
                // or soft-deleted setting is still returned. UniqueResult returns null when no row
                // matches and throws when more than one does.
                DOApplicationSetting applicationSetting = session.CreateCriteria(typeof(DOApplicationSetting))
                                                         .Add(Restrictions.Eq("Constant", appSettingConstant))
                                                         .UniqueResult<DOApplicationSetting>();

                return applicationSetting;
            }
        }

        /// <summary>
        /// Retrieves the active licence.
        /// </summary>
        public DOLicence GetLicence()
        {
            using (ISession session = OpenSession())
            {
                // UniqueResult expects at most one active, undeleted licence row: none gives null,
                // and two or more throw. Despite its name, the variable holds a single object.
                DOLicence resultList = session.CreateCriteria(typeof(DOLicence))
                                              .Add(Restrictions.Eq("IsActive", true))
                                              .Add(Restrictions.Eq("IsDeleted", false))
                                              .UniqueResult<DOLicence>();

                return resultList;
            }
        }
    }
}
