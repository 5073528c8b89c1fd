/*
 * Checks DAStaff's list, search and single-row lookups against rows inserted with explicit ids.
 * Most tests build the StaffMember table through the Staff helper, so each row's id, code, user,
 * department and flags are chosen. They then trace which of them each query keeps. Ids 0 and 9,
 * UserID 0, inactive and deleted rows are the cases that separate one query's filter from
 * another's.
 */
using System;
using System.Linq;
using Mellelix.DataObjects.Staff;
using Xunit;

namespace Mellelix.DataAccess.Tests
{
    public class DAStaffTests
    {
        private readonly DAStaff _staff = new DAStaff(Db.ConnectionString);

        /// <summary>Inserts rows of (StaffMemberID, StaffCode, UserID, DepartmentID, IsActive, IsDeleted).</summary>
        private static void Staff(string rows)
        {
            // Clearing first means every test sees only the rows it passes in.
            Db.Clear("StaffMember");
            Db.Exec("INSERT INTO StaffMember (StaffMemberID, StaffCode, UserID, DepartmentID, IsActive, IsDeleted) VALUES " + rows);
        }

        [Fact]
        public void GetStaffMembersWithUsersListsUndeletedStaffAboveNineWithAUser()
        {
            // Only 10 passes with inactive excluded: 9 is not above nine, 11 is inactive, 12 is
            // deleted and 13 has UserID 0. Allowing inactive adds 11 alone.
            Staff("(9,'a',1,1,1,0),(10,'b',1,1,1,0),(11,'c',1,1,0,0),(12,'d',1,1,1,1),(13,'e',0,1,1,0)");

            Assert.Equal(new[] { 10 }, _staff.GetStaffMembersWithUsers(false).Select(s => s.StaffMemberID));
            Assert.Equal(new[] { 10, 11 }, _staff.GetStaffMembersWithUsers(true).Select(s => s.StaffMemberID));
        }

        [Fact]
        public void SearchStaffMembersReturnsTheViewsFieldsOfTheStaffAsked()
        {
            Staff("(0,'z',0,1,1,0),(10,'b',1,1,1,0),(11,'c',1,2,0,0),(12,'d',1,1,1,1)");
            Db.Clear("ViewDefField");
            // View 1 selects StaffCode and view 2 selects DepartmentID. Each also names a field no
            // column has, which the search is expected to tolerate.
            Db.Exec("INSERT INTO ViewDefField (ViewDefID, FieldName) VALUES (1,'StaffCode'),(1,'NoSuchColumn'),(2,'NoSuchColumn'),(2,'DepartmentID')");
            string Search(int view, bool active, bool inactive) =>
                string.Join(",", _staff.SearchStaffMembers(view, active, inactive).Select(r => r.StaffMemberID + r.StaffCode));

            // The two flags pick active and inactive rows separately. Row 0 and the deleted 12
            // never appear, and with both flags false nothing does.
            Assert.Equal("10b", Search(1, true, false));
            Assert.Equal("11c", Search(1, false, true));
            Assert.Equal("10b,11c", Search(1, true, true));
            Assert.Equal("", Search(1, false, false));
            // View 2 leaves StaffCode out, so it adds nothing and each result reads id, colon,
            // department, e.g. "10:1".
            Assert.Equal("10:1,11:2", string.Join(",", _staff.SearchStaffMembers(2, true, true).Select(r => r.StaffMemberID + ":" + r.StaffCode + r.DepartmentID)));
        }

        [Fact]
        public void SingleLookupsFindAStaffMemberOrNull()
        {
            // Codes "b" and "f" repeat on purpose: one "b" is deleted, both "f" rows are
            // undeleted. UserID 0 is shared by rows 0 and 13.
            Staff("(0,'z',0,1,1,0),(10,'b',5,1,0,0),(11,'b',6,1,1,1),(12,'c',7,1,1,1),(13,'e',0,1,1,0),(14,'f',8,1,1,0),(15,'f',9,1,1,0)");

            Assert.Equal("c", _staff.GetStaffMember(12).StaffCode);
            Assert.Null(_staff.GetStaffMember(99));
            Assert.Equal(10, _staff.GetStaffMemberByCode("b").StaffMemberID);
            Assert.Null(_staff.GetStaffMemberByCode("c"));
            // Two undeleted rows with code "f" make the lookup throw rather than pick one.
            Assert.Throws<InvalidOperationException>(() => _staff.GetStaffMemberByCode("f"));
            Assert.Equal("b", _staff.GetStaffMemberByStaffMemberID(10).StaffCode);
            // Lookup by StaffMemberID skips deleted rows, unlike GetStaffMember, which found 12.
            Assert.Null(_staff.GetStaffMemberByStaffMemberID(12));
            Assert.Equal(12, _staff.GetStaffMemberByUserID(7).StaffMemberID);
            // Of the two rows with UserID 0, the one with id 0 is the expected match; user lookup
            // also returned the deleted row 12 above.
            Assert.Equal("z", _staff.GetStaffMemberByUserID(0).StaffCode);
            Assert.Null(_staff.GetStaffMemberByUserID(99));
        }

        [Fact]
        public void GetStaffEmergencyContactsKeepsTheMembersActiveUndeletedContactsAboveZero()
        {
            Db.Clear("StaffEmergencyContact");
            // Only contact 1 should remain: 0 is not above zero, 2 is inactive, 3 is deleted and 4
            // belongs to member 11.
            Db.Exec("INSERT INTO StaffEmergencyContact (StaffEmergencyContactID, StaffMemberID, IsActive, IsDeleted) VALUES (0,10,1,0),(1,10,1,0),(2,10,0,0),(3,10,1,1),(4,11,1,0)");

            var contacts = _staff.GetStaffEmergencyContacts(new DOStaffMember { StaffMemberID = 10 });

            Assert.Equal(new[] { 1 }, contacts.Select(c => c.StaffEmergencyContactID));
        }

        [Fact]
        public void GetStaffMemberBudgetMatchesTheYearStartExactly()
        {
            Db.Clear("StaffMemberBudget");
            var july = new DateTime(2024, 7, 1);
            var budget = new DOStaffMemberBudget { StaffMemberID = 10, FinancialYearStart = july };
            Db.Save(budget, new DOStaffMemberBudget { StaffMemberID = 11, FinancialYearStart = july },
                    new DOStaffMemberBudget { StaffMemberID = 10, FinancialYearStart = july.AddYears(-1) });

            Assert.Equal(budget.StaffMemberBudgetID, _staff.GetStaffMemberBudget(july, 10).StaffMemberBudgetID);
            // The year start must match to the time of day; the same date at noon finds nothing,
            // and member 10's earlier-year budget is never chosen.
            Assert.Null(_staff.GetStaffMemberBudget(july.AddHours(12), 10));
            Assert.Null(_staff.GetStaffMemberBudget(july, 12));
        }
    }
}
