using System;
using System.Data;
using System.Linq;
using Mellelix.DataObjects.FixedAsset;
using Xunit;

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
            var script = "INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('a', 1, 0);\nGO\n" +
                         "INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('b', 1, 0), ('c', 1, 0);\n  go  \n";

            Assert.Equal(3, _admin.ExecuteNonQuerySMO(Db.ConnectionString, script));
            Assert.Equal(3L, Convert.ToInt64(Db.Exec("SELECT COUNT(*) FROM `User`")));
        }

        [Fact]
        public void ExecuteNonQuerySMOThrowsWhenABatchFails()
        {
            var script = "INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('a', 1, 0)\nGO\nINSERT INTO NoSuchTable VALUES (1)";

            Assert.ThrowsAny<Exception>(() => _admin.ExecuteNonQuerySMO(Db.ConnectionString, script));
        }

        [Fact]
        public void ExecuteScalarReturnsTheFirstColumnOfTheFirstRowOrNull()
        {
            Db.Exec("INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('a', 1, 0), ('b', 1, 0)");

            Assert.Equal("a", _admin.ExecuteScalar(Db.ConnectionString, "SELECT Username, UserID FROM `User` ORDER BY Username"));
            Assert.Null(_admin.ExecuteScalar(Db.ConnectionString, "SELECT Username FROM `User` WHERE Username = 'z'"));
        }

        [Fact]
        public void GetDataTableLoadsTheRowsOfTheQuery()
        {
            Db.Exec("INSERT INTO `User` (Username, IsActive, IsDeleted) VALUES ('a', 1, 0), ('b', 0, 0)");

            var table = _admin.GetDataTable("SELECT Username, IsActive FROM `User` ORDER BY Username");

            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("b", table.Rows[1]["Username"]);
        }

        [Fact]
        public void PurgeFixedAssetAllFlagsEveryAssetButIdZero()
        {
            Db.Clear("FixedAsset");
            Db.Exec("INSERT INTO FixedAsset VALUES (0, '', '', 1, 1, NOW(), NOW(), 0, 1, 0), (NULL, '', '', 1, 1, NOW(), NOW(), 0, 1, 0)");

            _admin.PurgeFixedAssetAll();

            Assert.Equal("0,1", Db.Exec("SELECT GROUP_CONCAT(IsDeleted ORDER BY AssetID) FROM FixedAsset"));
        }

        [Fact]
        public void PurgeFixedAssetValuesDeletesAllFourSetsOrNothing()
        {
            var tables = new[] { "FixedAssetJournal", "FixedAssetJournalExport", "FixedAssetTransaction", "AssetDepreciation" };
            Db.Clear(tables);
            Db.Save(new DOFixedAssetJournal(), new DOFixedAssetJournalExport(),
                    new DOFixedAssetTransaction { TransactionDate = DateTime.Today }, new DOAssetDepreciation());
            Func<long> rows = () => tables.Sum(t => Convert.ToInt64(Db.Exec("SELECT COUNT(*) FROM " + t)));

            Db.Exec("CREATE TRIGGER PurgeFails BEFORE DELETE ON AssetDepreciation FOR EACH ROW SIGNAL SQLSTATE '45000'");
            try { Assert.False(_admin.PurgeFixedAssetValues()); }
            finally { Db.Exec("DROP TRIGGER PurgeFails"); }
            Assert.Equal(4L, rows());

            Assert.True(_admin.PurgeFixedAssetValues());
            Assert.Equal(0L, rows());
        }

        [Fact]
        public void PurgeStaffMemberFlagsStaffAndUsersAboveTenAsDeleted()
        {
            Db.Clear("StaffMember");
            Db.Exec("INSERT INTO StaffMember (StaffMemberID, StaffCode, UserID, DepartmentID, IsActive, IsDeleted) VALUES (10,'a',0,0,1,0),(11,'b',0,0,1,0);" +
                    "INSERT INTO `User` (UserID, Username, IsActive, IsDeleted) VALUES (10,'a',1,0),(11,'b',1,0)");

            _admin.PurgeStaffMember();

            Assert.Equal("0,1/0,1", Db.Exec("SELECT CONCAT((SELECT GROUP_CONCAT(IsDeleted ORDER BY StaffMemberID) FROM StaffMember), '/', " +
                                            "(SELECT GROUP_CONCAT(IsDeleted ORDER BY UserID) FROM `User`))"));
        }
    }
}
