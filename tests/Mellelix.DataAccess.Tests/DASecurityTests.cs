/*
 * Checks DASecurity's lookups against rows written straight to the database through Db. Each test
 * first calls Db.Clear on the tables it reads, then saves a small, known mix of active, inactive,
 * deleted and other-key rows. It then compares the ids or fields that come back. The pattern that
 * recurs is that list queries keep only active, undeleted rows, while some single lookups by id or
 * constant also return inactive or deleted ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.DataObjects;
using NHibernate;
using Xunit;

namespace Mellelix.DataAccess.Tests
{
    public class DASecurityTests
    {
        /// <summary>
        /// One instance, built on Db's connection string, serves every test in the class.
        /// </summary>
        private readonly DASecurity _security = new DASecurity(Db.ConnectionString);

        /// <summary>
        /// Reads the first public property of each row as an int and uses it as the row's key, so
        /// list results can be compared by id. This relies on the id being the first property
        /// declared.
        /// </summary>
        private static int[] Ids<T>(IEnumerable<T> rows) => rows.Select(r => (int)typeof(T).GetProperties()[0].GetValue(r)).ToArray();

        /// <summary>Saves, for key 1, an active, an inactive and a deleted row, then an active row for key 2.</summary>
        private static T[] Four<T>(Func<int, bool, bool, T> row)
        {
            // The index matters to the assertions: [0] should pass every filter for key 1, [1]
            // fails the active check, [2] fails the deleted check, and [3] only differs by key. So
            // unkeyed lists expect [0] and [3], and lists for key 1 expect [0] alone.
            var rows = new[] { row(1, true, false), row(1, false, false), row(1, true, true), row(2, true, false) };
            Db.Save(rows.Cast<object>().ToArray());
            return rows;
        }

        [Fact]
        public void GetUserByUsernameFindsOnlyAnActiveUndeletedUser()
        {
            Db.Clear("User");
            Db.Save(new DOUser { Username = "ann", IsActive = true },
                    new DOUser { Username = "old", IsActive = false },
                    new DOUser { Username = "gone", IsActive = true, IsDeleted = true });

            // Only "ann" is both active and undeleted; an unknown name also gives null rather than
            // throwing.
            Assert.Equal("ann", _security.GetUserByUsername("ann").Username);
            Assert.Null(_security.GetUserByUsername("old"));
            Assert.Null(_security.GetUserByUsername("gone"));
            Assert.Null(_security.GetUserByUsername("nobody"));
        }

        [Fact]
        public void GetUsersListsUndeletedUsersAboveNineAndGetUserAnyById()
        {
            Db.Clear("User");
            // Ids are inserted explicitly so the cut-off can be checked. Row 9 is dropped for not
            // being above nine, 11 only appears when inactive users are asked for, and 12 never
            // appears because it is deleted.
            Db.Exec("INSERT INTO `User` (UserID, Username, IsActive, IsDeleted) VALUES (9,'a',1,0),(10,'b',1,0),(11,'c',0,0),(12,'d',1,1)");

            Assert.Equal(new[] { 10 }, Ids(_security.GetUsers(false)));
            Assert.Equal(new[] { 10, 11 }, Ids(_security.GetUsers(true)));
            // GetUser applies neither filter, so the deleted row 12 and the inactive row 11 are
            // still returned.
            Assert.Equal("d", _security.GetUser(12).Username);
            Assert.Equal("c", _security.GetUser(11).Username);
            Assert.Null(_security.GetUser(99));
        }

        [Fact]
        public void GetContactDetailReadsByIdInItsOwnOrTheCallersSession()
        {
            Db.Clear("ContactDetail");
            var contact = new DOContactDetail { FirstName = "Ann", City = "Oslo" };
            Db.Save(contact);
            // The id is read after Db.Save, which the test relies on to fill it in.
            int id = contact.ContactDetailID;

            Assert.Equal("Oslo", _security.GetContactDetail(id).City);
            Assert.Null(_security.GetContactDetail(id + 1));
            using (ISession session = _security.OpenSession())
            {
                // Same instance, not just equal values: within one NHibernate session a second Get
                // of the same id returns the object already held. So the overload that takes a
                // session must read through the caller's session.
                Assert.Same(session.Get<DOContactDetail>(id), _security.GetContactDetail(id, session));
                Assert.Null(_security.GetContactDetail(id + 1, session));
            }
        }

        [Fact]
        public void RightsAndGroupsKeepActiveUndeletedRowsOfTheUserOrGroup()
        {
            Db.Clear("SecurityRight", "UserRight", "SecurityGroup", "GroupRight", "UserGroup");
            var rights = Four((k, a, d) => new DOSecurityRight { IsActive = a, IsDeleted = d });
            var userRights = Four((k, a, d) => new DOUserRight { UserID = k, IsActive = a, IsDeleted = d });
            var groups = Four((k, a, d) => new DOSecurityGroup { IsActive = a, IsDeleted = d });
            var groupRights = Four((k, a, d) => new DOGroupRight { SecurityGroupID = k, IsActive = a, IsDeleted = d });
            // SecurityGroupID is 3 - k, so key 1 rows belong to group 2 and the key 2 row to group
            // 1. That is why looking up group 1 yields userGroups[3] while looking up user 1
            // yields userGroups[0].
            var userGroups = Four((k, a, d) => new DOUserGroup { UserID = k, SecurityGroupID = 3 - k, IsActive = a, IsDeleted = d });

            Assert.Equal(Ids(new[] { rights[0], rights[3] }), Ids(_security.GetSecurityRights()));
            Assert.Equal(Ids(new[] { userRights[0] }), Ids(_security.GetUserRights(1)));
            Assert.Equal(Ids(new[] { groups[0], groups[3] }), Ids(_security.GetSecurityGroups()));
            Assert.Equal(Ids(new[] { groupRights[0] }), Ids(_security.GetGroupRights(1)));
            Assert.Equal(Ids(new[] { userGroups[0] }), Ids(_security.GetUserGroups(1)));
            Assert.Equal(Ids(new[] { userGroups[0] }), Ids(_security.GetUserGroupsByUserID(1)));
            Assert.Equal(Ids(new[] { userGroups[3] }), Ids(_security.GetUserGroupsByGroupID(1)));
        }

        [Fact]
        public void PreferencesKeepActiveUndeletedRowsOfTheUser()
        {
            Db.Clear("DefaultPreference", "UserPreference");
            var defaults = Four((k, a, d) => new DODefaultPreference { IsActive = a, IsDeleted = d });
            var own = Four((k, a, d) => new DOUserPreference { UserID = k, IsActive = a, IsDeleted = d });

            Assert.Equal(Ids(new[] { defaults[0], defaults[3] }), Ids(_security.GetDefaultPreferences()));
            Assert.Equal(Ids(new[] { own[0] }), Ids(_security.GetUserPreferences(1)));
        }

        [Fact]
        public void SettingsListActiveUndeletedOnesButFindAnyByConstant()
        {
            Db.Clear("ApplicationSetting");
            // Interpolated bools give distinct constants such as "C1TrueFalse", so every row can
            // be found by its own constant.
            var s = Four((k, a, d) => new DOApplicationSetting { Constant = $"C{k}{a}{d}", IsActive = a, IsDeleted = d });

            Assert.Equal(Ids(new[] { s[0], s[3] }), Ids(_security.GetApplicationSettings()));
            // Unlike the list, lookup by constant ignores IsActive and IsDeleted, as the inactive
            // s[1] and deleted s[2] show.
            Assert.Equal(s[1].ApplicationSettingID, _security.GetApplicationSetting(s[1].Constant).ApplicationSettingID);
            Assert.Equal(s[2].ApplicationSettingID, _security.GetApplicationSetting(s[2].Constant).ApplicationSettingID);
            Assert.Null(_security.GetApplicationSetting("none"));
            // A second row sharing s[0]'s constant turns the lookup into an error rather than a
            // first-match, so the query expects a unique result.
            Db.Save(new DOApplicationSetting { Constant = s[0].Constant });
            Assert.Throws<NonUniqueResultException>(() => _security.GetApplicationSetting(s[0].Constant));
        }

        [Fact]
        public void GetLicenceReturnsTheOneActiveUndeletedLicenceOrNull()
        {
            Db.Clear("Licence");
            // Neither an inactive nor a deleted licence counts.
            Db.Save(new DOLicence { IsActive = false }, new DOLicence { IsActive = true, IsDeleted = true });
            Assert.Null(_security.GetLicence());

            var licence = new DOLicence { IsActive = true };
            Db.Save(licence);
            Assert.Equal(licence.LicenceID, _security.GetLicence().LicenceID);
            // With two active undeleted licences the lookup throws instead of choosing one.
            Db.Save(new DOLicence { IsActive = true });
            Assert.Throws<NonUniqueResultException>(() => _security.GetLicence());
        }
    }
}
