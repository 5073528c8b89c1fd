/*
 * Runs DAAdmin against the test database and checks its script execution, scalar and table
 * queries, fixed-asset and staff purges, backup-schedule and import/export lookups, and routine
 * deletion. Each test sets up its own rows and mixes the expected ones with inactive, deleted or
 * zero-ID rows, so that each assertion shows which filter applied. The constructor runs before
 * every test, since xUnit builds a fresh instance for each.
 */
using System;
using System.Data;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.ImportExport;
using NHibernate;
using Xunit;
using static Mellelix.CommonUtilities.ImportExportType;

namespace Mellelix.DataAccess.Tests
{
    public class DAAdminTests
    {
        private readonly DAAdmin _admin = new DAAdmin(Db.ConnectionString);

        public DAAdminTests()
        {
            Db.Clear("User");
        }

        [Fact]
        public void ExecuteNonQuerySMORunsEveryBatchAndCountsTheRows()
        {
            // The script has two batches split by GO lines, and the second separator is lowercase
            // and padded with spaces, so separators must match regardless of case and surrounding
            // blanks. The batches insert 1 and 2 rows, hence the expected 3.
            var script = "INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('a', 1, 0);\nGO\n" +
                         "INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('b', 1, 0), ('c', 1, 0);\n  go  \n";

            // The return value is the row count summed over all batches, and it matches the 3 rows
            // the table then holds.
            Assert.Equal(3, _admin.ExecuteNonQuerySMO(Db.ConnectionString, script));
            Assert.Equal(3L, Convert.ToInt64(Db.Exec("SELECT COUNT(*) FROM `User`")));
        }

        [Fact]
        public void ExecuteNonQuerySMOThrowsWhenABatchFails()
        {
            // The first batch is valid and the second names a missing table; only the exception is
            // asserted, not whether the first insert stayed.
            var script = "INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('a', 1, 0)\nGO\nINSERT INTO NoSuchTable VALUES (1)";

            Assert.ThrowsAny<Exception>(() => _admin.ExecuteNonQuerySMO(Db.ConnectionString, script));
        }

        [Fact]
        public void ExecuteScalarReturnsTheFirstColumnOfTheFirstRowOrNull()
        {
            Db.Exec("INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('a', 1, 0), ('b', 1, 0)");

            // The query returns two columns and two rows, yet only the first column of the first
            // row in order comes back, which is a.
            Assert.Equal("a", _admin.ExecuteScalar(Db.ConnectionString, "SELECT Username, UserID FROM `User` ORDER BY Username"));
            // A query that finds no row gives null rather than an exception.
            Assert.Null(_admin.ExecuteScalar(Db.ConnectionString, "SELECT Username FROM `User` WHERE Username = 'z'"));
        }

        [Fact]
        public void GetDataTableLoadsTheRowsOfTheQuery()
        {
            Db.Exec("INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('a', 1, 0), ('b', 0, 0)");

            var table = _admin.GetDataTable("SELECT Username, IsActive FROM `User` ORDER BY Username");

            Assert.Equal(2, table.Rows.Count);
            // Row order follows the ORDER BY, so index 1 holds b.
            Assert.Equal("b", table.Rows[1]["Username"]);
        }

        [Fact]
        public void PurgeFixedAssetAllFlagsEveryAssetButIdZero()
        {
            Db.Clear("FixedAsset");
            // One asset is inserted with ID 0 and the other takes a generated ID.
            Db.Exec("INSERT INTO FixedAsset VALUES (0, '', '', 1, 1, NOW(), NOW(), 0, 1, 0), (NULL, '', '', 1, 1, NOW(), NOW(), 0, 1, 0)");

            _admin.PurgeFixedAssetAll();

            // Ordered by AssetID, the flags read 0 for the ID-0 asset, which the purge leaves
            // alone, and 1 for the other.
            Assert.Equal("0,1", Db.Exec("SELECT GROUP_CONCAT(IsDeleted ORDER BY AssetID) FROM FixedAsset"));
        }

        [Fact]
        public void PurgeFixedAssetValuesDeletesAllFourSetsOrNothing()
        {
            var tables = new[] { "FixedAssetJournal", "FixedAssetJournalExport", "FixedAssetTransaction", "AssetDepreciation" };
            Db.Clear(tables);
            // One object is saved per table, so the four tables hold 4 rows before the purge.
            Db.Save(new DOFixedAssetJournal(), new DOFixedAssetJournalExport(),
                    new DOFixedAssetTransaction { TransactionDate = DateTime.Today }, new DOAssetDepreciation());
            // Counts the rows across all four tables and is run again after each purge.
            Func<long> rows = () => tables.Sum(t => Convert.ToInt64(Db.Exec("SELECT COUNT(*) FROM " + t)));

            // The trigger makes every delete from AssetDepreciation fail, so the purge cannot
            // finish.
            Db.Exec("CREATE TRIGGER PurgeFails BEFORE DELETE ON AssetDepreciation FOR EACH ROW SIGNAL SQLSTATE '45000'");
            // The trigger is dropped in finally, so a failed assertion cannot leave it blocking
            // the successful purge below.
            try { Assert.False(_admin.PurgeFixedAssetValues()); }
            finally { Db.Exec("DROP TRIGGER PurgeFails"); }
            // All 4 rows remain, so the purge removes all four sets or none.
            Assert.Equal(4L, rows());

            // Without the trigger the purge reports true and empties all four tables.
            Assert.True(_admin.PurgeFixedAssetValues());
            Assert.Equal(0L, rows());
        }

        [Fact]
        public void PurgeStaffMemberFlagsStaffAndUsersAboveTenAsDeleted()
        {
            Db.Clear("StaffMember");
            // Staff members and users with IDs 10 and 11 are set up, and one SQL string carries
            // both inserts.
            Db.Exec("INSERT INTO StaffMember (StaffMemberID, StaffCode, UserID, DepartmentID, IsActive, IsDeleted) VALUES (10,'a',0,0,1,0),(11,'b',0,0,1,0);" +
                    "INSERT INTO `User` (UserID, Username, IsActive, IsDeleted) VALUES (10,'a',1,0),(11,'b',1,0)");

            _admin.PurgeStaffMember();

            // Expects the staff flags, then the user flags, each ordered by ID: ID 10 is kept and
            // ID 11, being above ten, is flagged in both tables.
            Assert.Equal("0,1/0,1", Db.Exec("SELECT CONCAT((SELECT GROUP_CONCAT(IsDeleted ORDER BY StaffMemberID) FROM StaffMember), '/', " +
                                            "(SELECT GROUP_CONCAT(IsDeleted ORDER BY UserID) FROM `User`))"));
        }

        /// <summary>
        /// Builds a field whose display and property names are both the given name and whose
        /// CustomFieldID is its first character, so b and bb share b. By default it is an active,
        /// undeleted Import field of data type 3.
        /// </summary>
        private static DOImportExportField Field(string name, bool dup = false, bool req = false, ImportExportType t = Import, int data = 3, bool a = true, bool d = false) =>
            new DOImportExportField { FieldDisplayName = name, ObjectPropertyName = name, CustomFieldID = name[0], AllowDuplicates = dup, IsRequired = req,
                FieldType = t, RoutineDataTypeID = data, IsActive = a, IsDeleted = d };

        [Fact]
        public void BackupSchedulesByUserLeaveOutSystemOnes()
        {
            Db.Clear("AdminBackupSchedule");
            // The rows are a user schedule, a system schedule, an inactive one and a deleted one;
            // only the first two are active and undeleted.
            Db.Exec("INSERT INTO AdminBackupSchedule (IsSystem, IsActive, IsDeleted) VALUES (0, 1, 0), (1, 1, 0), (0, 0, 0), (0, 1, 1)");
            Assert.Equal(2, _admin.GetBackupScheduleAll().Count);
            // The by-user list leaves the system schedule out, which leaves a single row.
            Assert.False(_admin.GetBackupSchedulesByUser().Single().IsSystem);
        }

        [Fact]
        public void RoutinesAndParametersAreTheActiveUndeletedOnes()
        {
            Db.Clear("ImportExportRoutine", "ImportExportRoutineParameter", "ImportExportParameter");
            // @p0 and @p1 are bound to Import and Export. Routine 3 is inactive and routine 4 is
            // deleted. Routine 1 gets a parameter with ID 0 plus active, inactive and deleted
            // ones. The available parameters of types 3 and 4 are mixed with an inactive and a
            // deleted one of type 3.
            Db.Exec("INSERT INTO ImportExportRoutine VALUES (1, @p0, 1, 0), (2, @p1, 1, 0), (3, @p0, 0, 0), (4, @p0, 1, 1);" +
                    "INSERT INTO ImportExportRoutineParameter VALUES (0, 1, 1, 0), (NULL, 1, 1, 0), (NULL, 1, 0, 0), (NULL, 1, 1, 1), (NULL, 2, 1, 0);" +
                    "INSERT INTO ImportExportParameter VALUES (NULL, 3, 1, 0), (NULL, 4, 1, 0), (NULL, 3, 0, 0), (NULL, 3, 1, 1)", Import, Export);

            Assert.Equal(Export, _admin.GetImportExportRoutineByID(2).RoutineType);
            // The ?? asserts that both the inactive routine and the deleted routine come back
            // null.
            Assert.Null(_admin.GetImportExportRoutineByID(3) ?? _admin.GetImportExportRoutineByID(4));
            Assert.Equal(1, _admin.GetImportExportRoutines(Import).Single().ImportExportRoutineID);
            // Only routine 1's active, undeleted parameter with a non-zero ID is returned, and the
            // ID-0 row is left out.
            Assert.NotEqual(0, _admin.GetImportExportRoutineParameters(1).Single().ImportExportRoutineParameterID);
            Assert.Equal(3, _admin.GetImportExportAvailableParameters(3).Single().RoutineDataTypeID);
        }

        [Fact]
        public void FieldsComeInOrderAndLookupsIgnoreTheFlags()
        {
            Db.Clear("ImportExportField");
            // Mixes fields that should match Import with data type 3 with fields that differ in
            // type, data type, active flag or deleted flag.
            Db.Save(Field("b"), Field("a", req: true), Field("a"), Field("z", dup: true), Field("bb"), Field("c", t: Export), Field("d", data: 4), Field("e", a: false), Field("f", d: true));
            var fields = _admin.GetImportExportAvailableFields(Import, 3);
            // The field allowing duplicates comes first and the rest follow by display name; c, d,
            // e and f are filtered out.
            Assert.Equal(new[] { "z", "a", "a", "b", "bb" }, fields.Select(f => f.FieldDisplayName));
            // Of the two a fields, the required one is expected at index 2.
            Assert.True(fields[2].IsRequired);
            // Lookups by object name and by custom ID still return the inactive e and the deleted
            // f. They do match on data type, so d, which has type 4, is not found.
            Assert.False(_admin.GetImportExportFieldByObjectName("e", 3).IsActive);
            Assert.True(_admin.GetImportExportFieldByCustomFieldID('f', 3).IsDeleted);
            Assert.Null(_admin.GetImportExportFieldByObjectName("d", 3) ?? _admin.GetImportExportFieldByCustomFieldID('d', 3));
            // CustomFieldID b is shared by b and bb, so the single-result lookup throws
            // NHibernate's NonUniqueResultException.
            Assert.Throws<NonUniqueResultException>(() => _admin.GetImportExportFieldByCustomFieldID('b', 3));
        }

        [Fact]
        public void DeleteImportExportRoutineRemovesItsRow()
        {
            Db.Clear("ImportExportRoutine");
            var routines = new[] { new DOImportExportRoutine(), new DOImportExportRoutine() };
            // Saving assigns the IDs that the delete and the assertion rely on.
            Db.Save(routines);
            _admin.DeleteImportExportRoutine(routines[0]);
            // Only the second routine's ID remains.
            Assert.Equal(routines[1].ImportExportRoutineID.ToString(), Db.Exec("SELECT GROUP_CONCAT(ImportExportRoutineID) FROM ImportExportRoutine"));
        }
    }
}
