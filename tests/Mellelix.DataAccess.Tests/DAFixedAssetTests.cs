/*
 * Runs DAFixedAsset's queries against the MySQL test database and asserts which rows each one
 * returns. Each test clears its tables, puts in rows through SQL or Db.Save, then compares codes,
 * counts or flags with the expected set. Several tests put in a row with ID 0 by SQL to show that
 * list queries leave it out. In most queries deleted rows drop out of lists but are still found by
 * ID. GlobalConstants.MinimumDate marks a date that is not set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.Staff;
using NHibernate.Criterion;
using Xunit;
using static Mellelix.CommonUtilities.AssetTransactionType;

namespace Mellelix.DataAccess.Tests
{
    public class DAFixedAssetTests
    {
        private readonly DAFixedAsset _fa = new DAFixedAsset(Db.ConnectionString);
        /// <summary>
        /// A SoldDate above Min marks an asset as sold in these tests; unsold assets keep Min.
        /// </summary>
        private static readonly DateTime Min = GlobalConstants.MinimumDate;

        private static DateTime D(int day) => new DateTime(2024, 1, day);

        /// <summary>
        /// Collection 7 is the collection the depreciation queries are asked for; nothing is saved
        /// until the lookup is passed to Db.Save.
        /// </summary>
        private static DOLookupExternal Lk(int seq, bool active = true, bool system = false) =>
            new() { Collection = 7, Sequence = seq, IsActive = active, IsSystem = system };

        /// <summary>
        /// The defaults give an active, undeleted, unsold asset of type 1 at location 1, so each
        /// test sets only the fields it checks.
        /// </summary>
        private static DOFixedAsset Asset(string code, string serial = "S", int type = 1, int loc = 1, bool active = true, bool deleted = false,
            DateTime? sold = null, DateTime? bought = null) => new() { AssetCode = code, SerialNumber = serial, AssetTypeID = type,
            AssetLocationID = loc, IsActive = active, IsDeleted = deleted, SoldDate = sold ?? Min, PurchaseDate = bought ?? Min };

        private static DOFixedAssetTransaction Tran(int lookup, int day, int audit, AssetTransactionType type = Depreciation,
            bool active = true, bool deleted = false, int asset = 1) => new() { EntityID = asset, TransactionType = type,
            LookupExternalID = lookup, TransactionDate = D(day), AuditNum = audit, IsActive = active, IsDeleted = deleted };

        private static string Codes(IEnumerable<DOFixedAsset> assets) => Db.Sorted(assets, a => a.AssetCode);

        [Fact]
        public void TypesAndTheirDepreciations()
        {
            Db.Clear("FixedAssetType", "FixedAssetTypeDepreciation", "LookupExternal");
            // The expected lists below leave out this ID 0 row, even though it is active and
            // undeleted.
            Db.Exec("INSERT INTO FixedAssetType VALUES (0, '', NULL, 1, 0)");
            DOLookupExternal one = Lk(1), two = Lk(2), off = Lk(3, false);
            DOFixedAssetType T(string name, DOLookupExternal gl, bool active = true, bool deleted = false) =>
                new() { Description = name, FixedAssetTypeGLCode = gl, IsActive = active, IsDeleted = deleted };
            DOFixedAssetTypeDepreciation TD(DOLookupExternal lk, int type = 5, bool deleted = false) =>
                new() { FixedAssetTypeID = type, LookupExternalObject = lk, IsDeleted = deleted };
            var b = T("b", two);
            Db.Save(one, two, off, b, T("a", one), T("old", one, false), T("gone", one, true, true),
                    TD(one), TD(off), TD(two, deleted: true), TD(two, type: 6));

            // False gives active, undeleted types ordered by description, each with its GL code
            // lookup loaded: "a1" is type a with lookup sequence 1.
            Assert.Equal(new[] { "a1", "b2" }, _fa.GetFixedAssetTypes(false).Select(t => t.Description + t.FixedAssetTypeGLCode.Sequence));
            // True adds the inactive "old" but still leaves out "gone" and the ID 0 row, giving 3.
            Assert.Equal(3, _fa.GetFixedAssetTypes(true).Count);
            Assert.True(_fa.GetFixedAssetTypeByDescription("gone").IsDeleted);
            Assert.Equal("b", _fa.GetFixedAssetTypeByID(b.FixedAssetTypeID).Description);
            // Type 5 has three depreciations, one deleted and one on the inactive lookup; a single
            // result means both of those are left out.
            Assert.Single(_fa.GetFixedAssetTypeDepreciations(5));
        }

        [Fact]
        public void LocationsAndTypeLocations()
        {
            Db.Clear("FixedAssetLocation", "FixedAssetTypeLoc", "LookupExternal");
            Db.Exec("INSERT INTO FixedAssetLocation VALUES (0, '', NULL, 1, 0); INSERT INTO FixedAssetTypeLoc VALUES (0, 1, 1, 1, 0)");
            DOLookupExternal one = Lk(1), two = Lk(2);
            DOFixedAssetLocation L(string name, DOLookupExternal gl, bool active = true, bool deleted = false) =>
                new() { Description = name, FixedAssetLocationGLCode = gl, IsActive = active, IsDeleted = deleted };
            DOFixedAssetTypeLoc TL(int type, int loc, bool active = true, bool deleted = false) =>
                new() { FixedAssetTypeID = type, FixedAssetLocationID = loc, IsActive = active, IsDeleted = deleted };
            var y = L("y", two);
            Db.Save(one, two, y, L("x", one), L("old", one, false), L("gone", one, true, true),
                    TL(1, 1), TL(1, 2, false), TL(1, 1, true, true), TL(2, 2));

            Assert.Equal(new[] { "x", "y" }, _fa.GetFixedAssetLocations(false).Select(l => l.Description));
            Assert.Equal(3, _fa.GetFixedAssetLocations(true).Count);
            Assert.True(_fa.GetFixedAssetLocationByDescription("gone").IsDeleted);
            Assert.Equal("y", _fa.GetFixedAssetLocationByID(y.FixedAssetLocationID).Description);
            // Type 1 has an active, an inactive and a deleted row, and location 2 has an inactive
            // and an active one; counts of 2 for both show that inactive rows stay and deleted
            // ones go.
            Assert.Equal(2, _fa.GetFixedAssetTypeLocations(1).Count);
            Assert.Equal(2, _fa.GetFixedAssetTypeLocationsByLocationID(2).Count);
            Assert.NotNull(_fa.GetFixedAssetTypeLocation(1, 1));
            // For the pair (1, 2) only an inactive row exists, so this single lookup returns null,
            // unlike the lists above.
            Assert.Null(_fa.GetFixedAssetTypeLocation(1, 2));
        }

        [Fact]
        public void GroupsAndGroupByName()
        {
            Db.Clear("FixedAssetGroup");
            Db.Exec("INSERT INTO FixedAssetGroup VALUES (0, '', 1, 0)");
            Db.Save(new DOFixedAssetGroup { GroupName = "g", IsActive = true }, new DOFixedAssetGroup { GroupName = "old" },
                    new DOFixedAssetGroup { GroupName = "gone", IsActive = true, IsDeleted = true });

            // Only "g" is both active and undeleted, so the inactive group, the deleted one and
            // the ID 0 row are left out.
            Assert.Single(_fa.GetFixedAssetGroups());
            // By name a deleted group is still found, but an inactive one is not.
            Assert.True(_fa.GetFixedAssetGroupByName("gone").IsDeleted);
            Assert.Null(_fa.GetFixedAssetGroupByName("old"));
        }

        [Fact]
        public void SearchFixedAssetsReturnsTheViewFields()
        {
            Db.Clear("FixedAsset", "ViewDefField");
            // View 1 lists AssetCode and a name that is no column; view 2 lists SerialNumber and
            // PurchaseDate. Both @p0 values take Min.
            Db.Exec("INSERT INTO FixedAsset VALUES (0, '', 'S', 1, 1, @p0, @p0, 0, 1, 0); INSERT INTO ViewDefField " +
                    "(ViewDefID, FieldName) VALUES (1, 'AssetCode'), (1, 'NoSuchColumn'), (2, 'SerialNumber'), (2, 'PurchaseDate')", Min);
            Db.Save(Asset("a", bought: D(2)), Asset("off", active: false), Asset("sold", sold: D(1)), Asset("gone", deleted: true));

            // After the view ID the flags choose active, inactive and sold assets; with only
            // active chosen, the sold asset drops out.
            var a = _fa.SearchFixedAssets(1, true, false, false).Single();
            // Only the view's fields and the ID are filled, so SerialNumber stays null, and the
            // unknown field name causes no error.
            Assert.True(a.AssetID > 0 && a.AssetCode == "a" && a.SerialNumber == null);
            // With all flags on, a, off and sold come back, but not the deleted asset or the ID 0
            // asset.
            Assert.Equal(3, _fa.SearchFixedAssets(1, true, true, true).Count);
            Assert.Equal("off", _fa.SearchFixedAssets(1, false, true, true).Single().AssetCode);
            // With neither active nor inactive chosen, the sold flag alone returns nothing,
            // because the sold asset is active.
            Assert.Empty(_fa.SearchFixedAssets(1, false, false, true));
            var s = _fa.SearchFixedAssets(2, true, false, false).Single();
            Assert.Equal("S" + D(2), s.SerialNumber + s.PurchaseDate);
        }

        [Fact]
        public void AssetQueries()
        {
            Db.Clear("FixedAsset");
            Db.Exec("INSERT INTO FixedAsset VALUES (0, '', 'S', 1, 1, @p0, @p0, 0, 1, 0)", Min);
            var gone = Asset("gone", deleted: true);
            Db.Save(Asset("a"), Asset("b", type: 2, loc: 2), Asset("sold", sold: D(1)), Asset("off", active: false), gone);

            Assert.Equal("b", _fa.GetFixedAssetByAssetCode("b").AssetCode);
            // Lookup by code skips a deleted asset, but lookup by ID on the next line still finds
            // it.
            Assert.Null(_fa.GetFixedAssetByAssetCode("gone"));
            Assert.Equal("gone", _fa.GetFixedAssetByAssetID(gone.AssetID).AssetCode);
            // False leaves out the sold, inactive, deleted and ID 0 assets; true adds the sold one
            // back.
            Assert.Equal("a,b", Codes(_fa.GetFixedAssets(false)));
            Assert.Equal("a,b,sold", Codes(_fa.GetFixedAssets(true)));
            Assert.Equal("sold", Codes(_fa.GetFixedAssets(new List<ICriterion> { Restrictions.Gt("SoldDate", Min) })));
            // Location 1 also holds sold, off and gone, yet only a is expected, so sold, inactive
            // and deleted assets drop out here as well.
            Assert.Equal("a", Codes(_fa.GetFixedAssetsByLocation(new DOFixedAssetLocation { FixedAssetLocationID = 1 })));
            Assert.Equal("b", Codes(_fa.GetFixedAssetsByType(new DOFixedAssetType { FixedAssetTypeID = 2 })));
        }

        [Fact]
        public void DepreciationsAndAssetDepreciations()
        {
            Db.Clear("LookupExternal", "AssetDepreciation");
            DOLookupExternal on = Lk(1, system: true), off = Lk(2, false);
            Db.Save(on, off, Lk(3), new DOLookupExternal { Collection = 8, IsActive = true }, new DOLookupExternal { Collection = 7, IsDeleted = true },
                    new DOAssetDepreciation { Depreciation = on }, new DOAssetDepreciation { Depreciation = on, IsDeleted = true },
                    new DOAssetDepreciation { Depreciation = off });

            // Collection 7 holds three rows that are not deleted; with both flags true all three
            // come back, and the collection 8 row does not.
            Assert.Equal(3, _fa.GetDepreciations(7, true, true).Count);
            // Active only gives sequences 3 then 1, and that order is part of the check.
            Assert.Equal(new[] { 3, 1 }, _fa.GetDepreciations(7, true, false).Select(l => l.Sequence));
            Assert.Equal(2, _fa.GetDepreciations(7, false, true).Single().Sequence);
            Assert.Empty(_fa.GetDepreciations(7, false, false));
            // Of the two asset depreciations on the system lookup, the deleted one is left out.
            Assert.Single(_fa.GetAssetDepreciationsByID(on.LookupID));
        }

        [Fact]
        public void TransactionQueries()
        {
            Db.Clear("FixedAssetTransaction");
            // The audit numbers identify the rows: 1 is a Purchase with lookup 0 on day 5, 3 uses
            // lookup 5, 4 is a Disposal, 5 falls on day 20, the two 6 rows are inactive and
            // deleted, and 7 belongs to asset 2.
            Db.Save(Tran(0, 5, 1, Purchase), Tran(4, 15, 2), Tran(5, 10, 3), Tran(4, 10, 4, Disposal), Tran(4, 20, 5),
                    Tran(4, 10, 6, active: false), Tran(4, 10, 6, deleted: true), Tran(4, 10, 7, asset: 2));
            string Audits(List<DOFixedAssetTransaction> l) => string.Join("", l.Select(t => t.AuditNum).OrderBy(a => a));

            // Both audit 6 rows drop out, so inactive and deleted rows are filtered as well as the
            // predicate.
            Assert.Equal("12345", Audits(_fa.GetFixedAssetTransactions(t => t.EntityID == 1)));
            // Asset 1, lookup 4, days 1 to 15 gives 1 and 2: day 15 is inside the range, and audit
            // 1 is kept despite lookup 0, while audit 4 on lookup 4 at day 10 is not.
            Assert.Equal("12", Audits(_fa.GetFixedAssetTransactions(1, 4, D(1), D(15))));
            Assert.Equal("235", Audits(_fa.GetFixedAssetTransactionsByType(Depreciation, 1)));
            Assert.Equal(2, _fa.GetFixedAssetTransactionsByAuditNum(6).Count);
            // Every type counts here, so Disposal 4 joins 1 to 3, while day 20 stays out.
            Assert.Equal("1234", Audits(_fa.GetFixedAssetTransactionsAll(1, D(1), D(15))));
            Assert.Equal("24", Audits(_fa.GetFixedAssetTransactionsByDepreciationAndAsset(4, 1, D(1), D(15))));
            Assert.Equal("247", Audits(_fa.GetFixedAssetTransactionsByDepreciation(4, D(1), D(15))));
        }

        [Fact]
        public void JournalsAndExportsWhereExportZeroIsExportZero()
        {
            Db.Clear("FixedAssetJournal", "FixedAssetJournalExport");
            Db.Exec("INSERT INTO FixedAssetJournal VALUES (0, 1, 0); INSERT INTO FixedAssetJournalExport VALUES (0)");
            Db.Save(new DOFixedAssetJournal { AuditNum = 1 }, new DOFixedAssetJournal { AuditNum = 1, ExportID = 2 },
                    new DOFixedAssetJournal { AuditNum = 2, ExportID = 2 }, new DOFixedAssetJournalExport());

            // The count of three takes in the ID 0 journal, so this query does not skip it.
            Assert.Equal(3, _fa.GetFixedAssetJournalsByAuditNum(1).Count);
            Assert.Equal(2, _fa.GetFixedAssetJournals(2).Count);
            // Export 0 is matched as a value: only the saved journal without an export comes back,
            // not the ID 0 row.
            Assert.True(_fa.GetFixedAssetJournals(0).Single().JournalID > 0);
            Assert.Single(_fa.GetJournalExports());
        }

        [Fact]
        public void LabelsApplyEachGivenFilter()
        {
            Db.Clear("FixedAsset");
            // A10 is inactive, A3 is sold and at location 2, and A4 is deleted; the serial range S
            // to T and the code range A to B hold every asset.
            Db.Save(Asset("A1", "S1", bought: D(5)), Asset("A2", "S2", type: 2, bought: D(10)), Asset("A10", "S10", bought: D(10), active: false),
                    Asset("A3", "S3", loc: 2, bought: D(20), sold: D(21)), Asset("A4", "S4", deleted: true));
            string L(DateTime from, DateTime to, int type, int loc, bool sold) => Codes(_fa.GetFixedAssetLabels("S", "T", "A", "B", from, to, type, loc, sold));

            Assert.Equal("A1,A10,A2,A3", L(Min, Min, 0, 0, true));
            // With the start at Min no date filter applies even though the end is D(6), so A2 and
            // A10, bought on day 10, stay and only the sold A3 drops.
            Assert.Equal("A1,A10,A2", L(Min, D(6), 0, 0, false));
            // Starting at day 10 with type 1 at location 1 keeps only A10, dropping A1 (bought on
            // day 5) and A2 (type 2).
            Assert.Equal("A10", L(D(10), Min, 1, 1, true));
            Assert.Equal("A1", L(D(1), D(6), 0, 0, true));
            // The ranges compare as strings: S10 to S2 holds S10 and S2, A2 to A9 holds A2 and A3
            // but not A10, so only A2 is inside both.
            Assert.Equal("A2", Codes(_fa.GetFixedAssetLabels("S10", "S2", "A2", "A9", Min, Min, 0, 0, true)));
        }

        [Fact]
        public void ReconciliationQueries()
        {
            Db.Clear("FixedAssetReconciliation", "FixedAssetRecUser", "FixedAssetRecAsset");
            Db.Exec("INSERT INTO FixedAssetReconciliation VALUES (0, @p0)", Min);
            // done is committed; rec keeps Min and is the reconciliation the queries below ask
            // about.
            DOFixedAssetReconciliation done = new() { CommittedDate = D(1) }, rec = new() { CommittedDate = Min };
            DOStaffMember staff = new() { StaffCode = "s" };
            DOFixedAssetLocation l1 = new(), l2 = new();
            DOFixedAsset a1 = Asset("a1"), a2 = Asset("a2"), a3 = Asset("a3");
            DOFixedAssetRecUser U(DOFixedAssetLocation l, bool active = true, DOFixedAssetReconciliation r = null) =>
                new() { Reconciliation = r ?? rec, FixedAssetLocation = l, StaffMember = staff, IsActive = active };
            DOFixedAssetRecAsset A(DOFixedAssetLocation l, DOFixedAsset a, bool deleted = false, DOFixedAssetReconciliation r = null) =>
                new() { Reconciliation = r ?? rec, EnteredLocation = l, FixedAsset = a, IsActive = true, IsDeleted = deleted };
            var r2 = A(l2, a2);
            Db.Save(done, rec, staff, l1, l2, a1, a2, a3, r2, A(l1, a3, true), A(l1, a1), A(l1, a1, r: done),
                    U(l2, false), U(l1), U(l1, r: done));

            Assert.Equal(Min, _fa.GetCurrentReconciliation().CommittedDate);
            // The rec user at location 2 is inactive, yet this lookup still returns it.
            Assert.False(_fa.GetCurrentRecUser(rec, staff, l2).IsActive);
            // Enrolled users need an active row on this reconciliation, so the inactive one and
            // the one on done drop out.
            Assert.Equal("s", _fa.GetEnrolledRecUsers(rec).Single().StaffMember.StaffCode);
            // At l1, a3's deleted row and a1's row on done drop out, leaving a1.
            Assert.Equal("a1", _fa.GetRecAssetsByLoc(rec, l1).Single().FixedAsset.AssetCode);
            Assert.Equal(2, _fa.GetRecAssetsByRec(rec).Count);
            Assert.True(_fa.GetRecAssetByFixedAssetandRec(rec, a3).IsDeleted);
            Assert.Equal(a2.AssetID, _fa.GetFixedAssetRecAssetByID(r2.FixedAssetRecAssetID).FixedAsset.AssetID);
        }

        [Fact]
        public void SetFixedAssetCanAdjustStatusFlagsEveryAsset()
        {
            Db.Clear("FixedAsset");
            Db.Save(Asset("a"), Asset("b", deleted: true));

            _fa.SetFixedAssetCanAdjustStatus();

            // Every asset is flagged, the deleted one included, so the count is 2.
            Assert.Equal(2L, Convert.ToInt64(Db.Exec("SELECT COUNT(*) FROM FixedAsset WHERE HasFinYearRollover = 1")));
        }
    }
}
