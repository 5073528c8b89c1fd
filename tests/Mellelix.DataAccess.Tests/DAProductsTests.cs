/*
 * Checks DAProducts' plain and paged searches and its pricing, promotion, label, transaction,
 * serial and stocktake queries against the test database. The constructor clears every product
 * table before each test. Helpers build unsaved rows with chosen flags, and R and Pf turn one
 * narrowed range into the full set of from/to pairs the range queries take. Range saves products
 * A, B and C, which differ in type, group, sub-group and barcode. Ranges holds the codes each
 * narrowed range should leave and is shared by the promotion and label tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Products;
using Xunit;

namespace Mellelix.DataAccess.Tests
{
    public class DAProductsTests
    {
        /// <summary>
        /// This is the open upper end of each range; every code and description used here sorts
        /// below it.
        /// </summary>
        const string Z = "ZZZZZZZZZZZZZZZ";
        /// <summary>
        /// D0 to D1 is the window around D that the promotion and audit queries use.
        /// </summary>
        static readonly DateTime D = new DateTime(2024, 1, 1), D0 = D.AddDays(-1), D1 = D.AddDays(1);
        readonly DAProducts _da = new DAProducts(Db.ConnectionString);
        /// <summary>
        /// Receives the total match count through the paged searches' out parameter.
        /// </summary>
        long _n;
        /// <summary>
        /// Range sets this to the ID of lookup T for the product-type filters.
        /// </summary>
        int _type;

        /// <summary>
        /// For example, R(1, "2") narrows only the barcode pair: A's barcode 111 sorts below "2"
        /// and C has none, leaving B.
        /// </summary>
        static readonly (string[], string)[] Ranges =
            { (R(), "A,B,C"), (R(0, "B"), "B,C"), (R(0, "", "A"), "A"), (R(1, "2"), "B"), (R(2, "GB"), "B,C"), (R(3, "SB", "SB"), "B") };

        public DAProductsTests() => Db.Clear(new[] { "", "Barcode", "PricingLevel", "PricingPromo", "Location", "LocationBin", "Stock", "StockSerial",
            "Stocktake", "StocktakeSnapshot", "StocktakeAudit", "Transaction" }.Select(t => "Product" + t).Append("LookupExternal").Append("ViewDefField").ToArray());

        static DOLookupExternal L(string code)
        {
            var l = new DOLookupExternal { Code = code, Description = code };
            Db.Save(l);
            return l;
        }

        static DOProduct P(string code, DOLookupExternal t = null, DOLookupExternal g = null, DOLookupExternal s = null,
            bool active = true, bool deleted = false, bool system = false, string desc = null) =>
            new DOProduct { ProductCode = code, Description = desc, ProductTypeID = t?.LookupID ?? 0, ProductGroupObject = g,
                ProductSubGroupObject = s, IsActive = active, IsDeleted = deleted, IsSystem = system };

        static void Zero(int id = 0) => Db.Exec("INSERT INTO Product VALUES (0, 'K0', 'red', @p0, @p0, @p0, 1, 0, 0, 1, 0)", id);

        static DOProductStock Stock(int p, int l) => new DOProductStock { ProductID = p, ProductLocationID = l };
        static DOProductBarcode B(DOProduct p, string code, bool active = true, bool deleted = false) =>
            new DOProductBarcode { ProductID = p.ProductID, Barcode = code, IsActive = active, IsDeleted = deleted };

        static DOProductStockSerial Sn(DOProductStock s, string n, ProductSerialStatus st = ProductSerialStatus.InStock, bool active = true, bool deleted = false) =>
            new DOProductStockSerial { ProductStockObject = s, SerialNumber = n, SerialStatus = st, IsActive = active, IsDeleted = deleted };

        /// <summary>
        /// The default type 1000 is the one the Normal criterion keeps in the pricing-level test,
        /// and type 1 is the one it drops.
        /// </summary>
        static DOProductPricingLevel Lv(DOProduct p, int id = 5, int type = 1000) =>
            new DOProductPricingLevel { ProductObject = p, LookupExternalID = id, PricingLevelType = (ProductPricingLevelType)type };

        /// <summary>
        /// DateTo is always D, so Pp(l, 2) starts two days after it ends.
        /// </summary>
        static DOProductPricingPromo Pp(DOProductPricingLevel l, int from = 0, bool active = true, bool deleted = false) =>
            new DOProductPricingPromo { PricingLevelObjectResult = l, DateFrom = D.AddDays(from), DateTo = D, IsActive = active, IsDeleted = deleted };

        static string J<T>(IEnumerable<T> xs, Func<T, object> f) => string.Join(",", xs.Select(f));
        static string Codes(IEnumerable<DOProduct> ps) => Db.Sorted(ps, p => p.ProductCode);

        // Ranges code, barcode, group, sub-group (stocktake: code, group, sub-group, bin): blank to z but range i.
        static string[] R(int i = 0, string from = "", string to = null, string z = Z)
        {
            // R(2, "GB") gives ["", Z, "", Z, "GB", Z, "", Z], so only the group pair is narrowed.
            var r = new[] { "", z, "", z, "", z, "", z };
            r[2 * i] = from;
            r[2 * i + 1] = to ?? z;
            return r;
        }

        // A: type T, group GA, sub-group SA, barcode 111. B: type 0, GB, SB, 222. C: T, GB, SA, no barcode. Descriptions z, y, x.
        DOProduct[] Range()
        {
            DOLookupExternal t = L("T"), sa = L("SA"), gb = L("GB");
            _type = t.LookupID;
            var ps = new[] { P("A", t, L("GA"), sa, desc: "z"), P("B", null, gb, L("SB"), desc: "y"), P("C", t, gb, sa, desc: "x") };
            Db.Save(ps);
            // The barcodes are saved after the products because they take the product IDs set by
            // the save.
            Db.Save(B(ps[0], "111"), B(ps[1], "222"));
            return ps;
        }

        /// <summary>
        /// Results are sorted by the product of each promotion's level, so a product with two
        /// matching promotions appears twice.
        /// </summary>
        string Promos(string[] r, int type = 0, bool inactive = false) => Db.Sorted(_da.GetProductPromotionsForPromotionDateUpdate(r[0], r[1], r[2], r[3],
            r[4], r[5], r[6], r[7], D0, D1, D0, D1, type, 5, inactive, D, D), p => p.PricingLevelObjectResult.ProductObject.ProductCode);

        string Labels(string[] r, int type = 0, int level = 0, bool inactive = false) =>
            Codes(_da.GetProductLabels(r[0], r[1], r[2], r[3], r[4], r[5], r[6], r[7], type, level, inactive, null));

        static DOProductStocktakeBatchPrefs Pf(int i = 0, string from = "", string to = null, int type = 0)
        {
            // Stocktake prefs use the same layout, with bin as the fourth pair and ZZZZZ as the
            // open end.
            var r = R(i, from, to, "ZZZZZ");
            return new DOProductStocktakeBatchPrefs { ProdCodeFrom = r[0], ProdCodeTo = r[1], ProdGroupFrom = r[2], ProdGroupTo = r[3],
                ProdSubGroupFrom = r[4], ProdSubGroupTo = r[5], BinLocationFrom = r[6], BinLocationTo = r[7], ProductTypeID = type };
        }

        [Fact]
        public void SearchProductsReturnsTheViewFieldsByActiveFlags()
        {
            Db.Exec("INSERT INTO ViewDefField (ViewDefID, FieldName) VALUES (1, 'ProductCode'), (1, 'NoSuchField'), (2, 'Description'), (2, 'TrackQuantities'), (2, 'ProductGroupID')");
            var a = P("A", desc: "a");
            a.TrackQuantities = true;
            Db.Save(a, P("B", active: false), P("C", deleted: true));
            Zero();
            string search(int v, bool act, bool inact) => Db.Sorted(_da.SearchProducts(v, act, inact), r => r.ProductCode + r.Description);

            Assert.Equal(a.ProductID, _da.SearchProducts(1, true, false).Single().ProductID);
            // Only view fields are filled, so view 1 gives the code alone and view 2 the
            // description "a" alone; inactive only, both flags and neither give B, A,B and
            // nothing, and the deleted C and the ID 0 row do not appear.
            Assert.Equal(new[] { "A", "B", "A,B", "", "a" },
                new[] { search(1, true, false), search(1, false, true), search(1, true, true), search(1, false, false), search(2, true, false) });
            Assert.True(_da.SearchProducts(2, true, false).Single().TrackQuantities);
        }

        IList<DOProduct> Paged(string filter, bool act = true, bool inact = false, LookupGridType grid = LookupGridType.Products, int size = 9) =>
            _da.SearchProductsPaged(act, inact, filter, 0, size, out _n, grid);

        [Fact]
        public void SearchProductsPagedMatchesEveryWordByFlagsAndGridType()
        {
            var l = new[] { L("T1"), L("G1"), L("S1"), L("T2"), L("G2"), L("S2") };
            DOProduct k(string c, bool a = true, bool d = false, bool s = false, string desc = null) => P(c, l[0], l[1], l[2], a, d, s, desc);
            var ps = new[] { k("K1", desc: "Red widget 12"), P("K2", l[3], l[4], l[5], desc: "Blue"), k("K3", false, desc: "red"), k("K4", d: true), k("K5", s: true) };
            ps[0].TrackQuantities = ps[1].StopAllSales = true;
            Db.Save(ps);
            Zero(l[0].LookupID);

            // Words match in any field regardless of case: "red 12" finds K1 by description, and
            // BLUE, k2, t2, g2 and s2 find K2 by description, code, type, group and sub-group.
            Assert.Equal("K1", Codes(Paged("red 12")));
            foreach (var word in new[] { "BLUE", "k2", "t2", "g2", "s2" })
                Assert.Equal("K2", Codes(Paged(word)));
            // A page of one still reports a total of 2, K1 and K2; K3, K4, K5 and K0 are inactive,
            // deleted, system or ID 0.
            Assert.Single(Paged("K", size: 1));
            Assert.Equal(2, _n);
            // A blank filter acts as no filter, both flags off still gives the active rows, and
            // both stock grids keep only K1, the product with TrackQuantities set.
            Assert.Equal(new[] { "K3", "K1,K2,K3", "K1,K2", "K1", "K1" }, new[] { Codes(Paged(" ", false, true)), Codes(Paged(null, true, true)),
                Codes(Paged(null, false, false)), Codes(Paged(null, grid: LookupGridType.StockSerialised)), Codes(Paged(null, grid: LookupGridType.Stock)) });
        }

        [Fact]
        public void SearchProductBarcodesPagedFiltersLiveBarcodesByProductCode()
        {
            var ps = new[] { P("B"), P("A"), P("S", system: true) };
            Db.Save(ps);
            // The last barcode belongs to an unsaved product, so its ProductID is 0, the product
            // Zero puts in.
            Db.Save(B(ps[0], "9001"), B(ps[1], "9002"), B(ps[1], "8003", false), B(ps[1], "9004", deleted: true), B(ps[2], "9005"), B(new DOProduct(), "9006"));
            Zero();
            string find(bool act, bool inact, string f) => J(_da.SearchProductBarcodesPaged(act, inact, f, 0, 9, out _n), b => b.Barcode);

            // Results come in product code order, A's 9002 before B's 9001; the barcodes of the
            // system product and of the ID 0 product are left out.
            Assert.Equal("9002,9001", find(true, false, "90"));
            Assert.Equal(2, _n);
            Assert.Equal("8003", find(false, true, null));
            Assert.Equal("9001", find(true, true, "90 01"));
        }

        [Fact]
        public void SearchProductSerialsPagedGivesEachSerialOnce()
        {
            var ps = new[] { P("A"), P("B"), P("S", system: true) };
            Db.Save(ps);
            Db.Save(B(ps[0], "111"), B(ps[0], "112"), B(ps[1], "222"));
            var st = ps.Select(p => Stock(p.ProductID, 1)).ToArray();
            Db.Save(st);
            Db.Save(Sn(st[1], "SN3"), Sn(st[0], "SN2"), Sn(st[0], "SN1"), Sn(st[0], "SN4", deleted: true), Sn(st[2], "SN5"), Sn(st[0], "SN6", active: false));
            string find(string f, bool inact) => J(_da.SearchProductSerialsPaged(!inact, inact, f, 0, 9, out _n), x => x.SerialNumber);

            // "112" gives A's SN1 and SN2; "22 sn3" matches part of B's barcode and the serial
            // regardless of case; "111 SN3" matches no single serial; and a blank filter with
            // inactive only gives SN6.
            Assert.Equal(new[] { "SN1,SN2,SN3", "SN1,SN2", "SN3", "", "SN6" },
                new[] { find(null, false), find("112", false), find("22 sn3", false), find("111 SN3", false), find(" ", true) });
        }

        [Fact]
        public void GetProductBarcodesReturnsTheProductsUndeletedBarcodes()
        {
            var ps = new[] { P("A"), P("B") };
            Db.Save(ps);
            Db.Save(B(ps[0], "1"), B(ps[0], "2", false), B(ps[0], "3", deleted: true), B(ps[1], "4"));

            Assert.Equal("1", Db.Sorted(_da.GetProductBarcodes(ps[0].ProductID, false), b => b.Barcode));
            // Deleted barcodes are always left out, and true adds the inactive one.
            Assert.Equal("1,2", Db.Sorted(_da.GetProductBarcodes(ps[0].ProductID, true), b => b.Barcode));
        }

        [Fact]
        public void GetProductPricingLevelsAndsTheCriteria()
        {
            Db.Save(Lv(null), Lv(null, 6), Lv(null, 5, 1));

            var criteria = new List<Expression<Func<DOProductPricingLevel, bool>>>();
            // An empty list applies no filter, and every added expression must hold.
            Assert.Equal(3, _da.GetProductPricingLevels(criteria).Count);
            criteria.Add(x => x.LookupExternalID == 5);
            criteria.Add(x => x.PricingLevelType == ProductPricingLevelType.Normal);
            Assert.Equal(ProductPricingLevelType.Normal, _da.GetProductPricingLevels(criteria).Single().PricingLevelType);
        }

        static DOProductTransaction Tr(int day, int from, int to, bool posted = false, bool active = true, bool deleted = false) =>
            new DOProductTransaction { TransactionDate = D.AddDays(day), LocationFromID = from, LocationToID = to,
                PostedDate = posted ? D : GlobalConstants.MinimumDate, IsActive = active, IsDeleted = deleted };

        [Fact]
        public void GetProductSavedTransactionsFiltersByFlagsLocationAndPostedDate()
        {
            Db.Save(Tr(1, 1, 2), Tr(2, 2, 1), Tr(3, 1, 2, true), Tr(4, 1, 2, active: false), Tr(5, 1, 2, deleted: true));
            string get(int loc, bool from, bool min, bool act = true, bool del = false) =>
                Db.Sorted(_da.GetProductSavedTransactions(act, del, loc, from, min), t => (t.TransactionDate - D).Days);

            // Location 0 gives days 1 to 3 with no posted-date filter; at location 1, from picks
            // LocationFromID over LocationToID and min drops the posted day 3; act false gives
            // only inactive day 4, and del true only deleted day 5.
            Assert.Equal(new[] { "1,2,3", "1,3", "2", "1", "4", "5" }, new[] { get(0, true, true), get(1, true, false),
                get(1, false, false), get(1, true, true), get(0, true, true, false), get(0, true, true, del: true) });
        }

        [Fact]
        public void StockSerialsAreFoundByNumberAndProductOrUnusedAtALocation()
        {
            var st = new[] { Stock(1, 1), Stock(1, 2), Stock(2, 1) };
            Db.Save(st);
            var x = Sn(st[0], "X");
            Db.Save(x, Sn(st[1], "Y"), Sn(st[2], "X"), Sn(st[0], "Z1", ProductSerialStatus.Sold), Sn(st[0], "Z2", active: false), Sn(st[0], "Z3", deleted: true));

            // Serial X exists for products 1 and 2, and the product ID picks the row on st[0].
            Assert.Equal(x.ProductStockSerialID, _da.GetProductStockSerialBySerialNumberAndProductID("X", 1).ProductStockSerialID);
            Assert.Null(_da.GetProductStockSerialBySerialNumberAndProductID("Y", 2));
            using (var session = _da.OpenSession())
                Assert.True(session.Contains(_da.GetProductStockSerialBySerialNumberAndProductID("Y", 1, session))
                    && _da.GetProductStockSerialBySerialNumberAndProductID("X", 3, session) == null);
            // The first argument is the location: location 2 for product 1 gives Y, and the sold,
            // inactive and deleted serials at location 1 do not count as unused.
            Assert.Equal("X Y", J(_da.GetProductStockSerialUnused(1, 1), s => s.SerialNumber) + " " + J(_da.GetProductStockSerialUnused(2, 1), s => s.SerialNumber));
        }

        [Fact]
        public void PromotionsForDateUpdateFollowLevelDatesRangesAndType()
        {
            var ps = Range().Append(P("X", deleted: true)).ToArray();
            Db.Save(ps[3]);
            var lv = ps.Select(p => Lv(p)).Append(Lv(ps[0], 6)).Append(Lv(ps[0], 5, 1)).ToArray();
            Db.Save(lv);
            // A also gets inactive, deleted and later-starting promotions, plus levels on lookup 6
            // and of type 1, and the default call returns none of these.
            Db.Save(lv.Select(l => Pp(l)).Append(Pp(lv[0], active: false)).Append(Pp(lv[0], deleted: true)).Append(Pp(lv[0], 2)).ToArray());

            foreach (var (r, want) in Ranges)
                Assert.Equal(want, Promos(r));
            // Inactive adds A's inactive promotion, so A appears twice; type -1 keeps B, the
            // product with no type, and the T type keeps A and C.
            Assert.Equal(new[] { "A,A,B,C", "B", "A,C" }, new[] { Promos(R(), inactive: true), Promos(R(), -1), Promos(R(), _type) });
        }

        [Fact]
        public void ProductsUpdatedByPromotionDateUpdateFollowLevelDatesAndRanges()
        {
            // D: deleted promotion, E: level not Normal, F: inactive promotion, G: inactive product.
            var ps = Range().Concat(new[] { P("D"), P("E"), P("F"), P("G", active: false) }).ToArray();
            Db.Save(ps.Skip(3).ToArray());
            var lv = new[] { Lv(ps[0]), Lv(ps[1]), Lv(ps[2], 6), Lv(ps[3]), Lv(ps[4], 5, 1), Lv(ps[5]), Lv(ps[6]) };
            Db.Save(lv);
            Db.Save(Pp(lv[0]), Pp(lv[1], 2), Pp(lv[2]), Pp(lv[3], deleted: true), Pp(lv[4]), Pp(lv[5], active: false), Pp(lv[6]));
            string updated(string[] r, int type = 0, bool inactive = false) => Codes(_da.GetProductsUpdatedByPromotionDateUpdate(r[0], r[1], r[2], r[3],
                r[4], r[5], r[6], r[7], D0, D1, D0, D1, type, 5, inactive, D, D));

            // G's product is inactive yet is returned, B's promotion starts after the window, and
            // C, D and E drop out; inactive adds F.
            Assert.Equal(new[] { "A,G", "G", "A", "A,F,G" }, new[] { updated(R()), updated(R(0, "B")), updated(R(), _type), updated(R(), inactive: true) });
            // For the same data, the updated products match the promotion list's product codes.
            Assert.Equal(new[] { Promos(R()), Promos(R(), inactive: true) }, new[] { updated(R()), updated(R(), inactive: true) });
        }

        [Fact]
        public void GetProductLabelsFollowRangesTypeAndPricingLevel()
        {
            var ps = Range();
            Db.Save(Lv(ps[0]), Lv(ps[1]), Lv(ps[2], 6), P("D", active: false), P("E", deleted: true));
            Zero();

            foreach (var (r, want) in Ranges)
                Assert.Equal(want, Labels(r));
            // Level 5 drops C, whose level uses lookup 6; inactive adds D; -1 and _type select as
            // in the promotion test; E and the ID 0 row do not appear.
            Assert.Equal(new[] { "A,B", "A,B,C,D", "B", "A,C" }, new[] { Labels(R(), level: 5), Labels(R(), inactive: true), Labels(R(), -1), Labels(R(), _type) });
            // Sorting by ProductCode gives A,B,C and by Description gives C,B,A, because the
            // descriptions are z, y and x.
            Assert.Equal("A,B,C C,B,A", string.Join(" ", new[] { "ProductCode", "Description" }.Select(by =>
                J(_da.GetProductLabels("", Z, "", Z, "", Z, "", Z, 0, 0, false, by), p => p.ProductCode))));
        }

        [Fact]
        public void GetProductsCountCountsOneFlagCombination()
        {
            Db.Save(P("A"), P("B"), P("C", active: false), P("D", deleted: true));
            Func<bool, bool, int> count = _da.GetProductsCount;

            // The flags pick one IsActive and IsDeleted combination: active undeleted 2, inactive
            // undeleted 1, active deleted 1, inactive deleted 0.
            Assert.Equal(new[] { 2, 1, 1, 0 }, new[] { count(true, false), count(false, false), count(true, true), count(false, true) });
        }

        [Fact]
        public void StocktakeSnapshotsFollowPrefsAndBinsAtItsLocation()
        {
            var ps = Range();
            var bin = L("B1");
            var locs = new[] { bin, bin }.Select(b => new DOProductLocation { BinLocations = new List<DOLookupExternal> { b } }).ToArray();
            Db.Save(locs);
            var st = new DOProductStocktake { ProductLocationID = locs[0].ProductLocationID };
            Db.Save(st, Stock(ps[0].ProductID, locs[0].ProductLocationID), Stock(ps[1].ProductID, locs[1].ProductLocationID));
            // With k from 0 to 4, k / 4 puts A, B, C and a deleted A on this stocktake and the
            // last A on the next ID.
            Db.Save(ps.Append(ps[0]).Append(ps[0]).Select((p, k) =>
                new DOProductStocktakeSnapshot { ProductStocktakeID = st.ProductStocktakeID + k / 4, ProductObject = p, IsDeleted = k == 3 }).ToArray());
            string get(DOProductStocktakeBatchPrefs p) => Db.Sorted(_da.GetProductStocktakeSnapshotsByStocktakeIDAndPrefs(st, p), x => x.ProductObject.ProductCode);

            // Bin B1 keeps only A, whose stock is at the stocktake's location, since B's stock is
            // at the other location; the open default ranges still keep C, which has no stock row.
            Assert.Equal(new[] { "A,B,C", "A", "", "B", "B,C", "B,C", "B" }, new[] { get(Pf()), get(Pf(3, "B1", "B1")), get(Pf(3, "B2")),
                get(Pf(2, "SB", "SB")), get(Pf(1, "GB")), get(Pf(0, "B")), get(Pf(type: -1)) });
        }

        [Fact]
        public void StocktakeAuditsFollowDatesLocationAndPrefs()
        {
            var ps = Range();
            var st = new[] { new DOProductStocktake { ProductLocationID = 1 }, new DOProductStocktake { ProductLocationID = 2 } };
            Db.Save(st);
            DOProductStocktakeAudit au(int s, int p, int day, bool del = false) =>
                new DOProductStocktakeAudit { ProductStocktakeObject = st[s], ProductObject = ps[p], ClosedDate = D.AddDays(day), IsDeleted = del };
            Db.Save(au(0, 0, 0), au(1, 1, 1), au(0, 2, -1), au(0, 1, 2), au(0, 1, 0, true));
            string get(DOProductStocktakeBatchPrefs p, int loc) =>
                Db.Sorted(_da.GetProductStocktakeAuditsByDateAndReportParameters(p, loc, D0, D1), x => x.ProductObject.ProductCode);

            // Location 0 takes every location and both ends of the window count, giving A, B and
            // C; location 1 gives A and C; B on day 2 and the deleted B are left out.
            Assert.Equal(new[] { "A,B,C", "A,C", "B", "B,C", "B" }, new[] { get(Pf(), 0), get(Pf(), 1), get(Pf(2, "SB"), 0), get(Pf(1, "GB"), 0), get(Pf(type: -1), 0) });
        }
    }
}
