/*
 * Tests DACustomers' queries for customers, budgets, balances, quotes, invoices, backorders,
 * product lines and labels. Helper methods save customers with contact details, quotes and
 * invoices with their product transactions, and products with groups and barcodes. They fill code
 * and text fields with short derived values, so a filter word can target a single row. Each test
 * mixes the expected rows with inactive, deleted or zero-ID rows and with rows outside the ranges,
 * then compares the codes or names returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Products;
using Xunit;

namespace Mellelix.DataAccess.Tests
{
    public class DACustomersTests
    {
        /// <summary>
        /// Default upper bound of the customer-code range in the label test, above every code used.
        /// </summary>
        private const string Z = "ZZZZZZZZZZZZZZZ";
        /// <summary>
        /// Base date from which the ranges and offsets are measured.
        /// </summary>
        private static readonly DateTime D = new DateTime(2023, 7, 1);
        private readonly DACustomers _da = new DACustomers(Db.ConnectionString);

        public DACustomersTests()
        {
            Db.Clear("Customer", "CustomerContact", "CustomerDeliveryAddress", "CustomerBudget", "CustomerBalance", "CustomerQuote",
                "CustomerInvoice", "CustomerProduct", "ContactDetail", "ProductTransaction", "Product", "ProductBarcode", "LookupExternal");
        }

        private static DOCustomer Cust(string code, bool act = true, bool del = false, int n = 1, int type = 1)
        {
            // n sets the natural ID, group, sales rep and marketing type at once, so one number
            // places a customer in every range. The contact's last name is the code followed by
            // son, as in Ason.
            var c = new DOCustomer { CustomerCode = code, CustomerIDNatural = n.ToString(), CustomerGroupID = n, SalesRepID = n, MarketingTypeID = n,
                CustomerTypeID = type, IsActive = act, IsDeleted = del, ContactDetail = new DOContactDetail { LastName = code + "son" } };
            // The contact detail is saved before the customer that refers to it.
            Db.Save(c.ContactDetail, c);
            return c;
        }

        /// <summary>
        /// Sets the key of the matching rows to 0, which checks that the lists skip rows with ID 0.
        /// </summary>
        private static void ID0(string table, string id, string where) => Db.Exec($"UPDATE {table} SET {id} = 0 WHERE {where}");

        private static DOProductTransaction Tran(DateTime d)
        {
            var t = new DOProductTransaction { TransactionDate = d, PostedDate = d };
            Db.Save(t);
            return t;
        }

        /// <summary>
        /// Quote number, order number and reference are the name prefixed with Q, O and R, which
        /// gives filter words such as qa or ob.
        /// </summary>
        private static DOCustomerQuote Quote(string n, DateTime d, int status = 1, bool act = true, bool del = false) =>
            new DOCustomerQuote { Name = n, QuoteNumber = "Q" + n, OrderNumber = "O" + n, Reference = "R" + n, QuoteStatusID = status,
                IsActive = act, IsDeleted = del, ProductTransactionObject = Tran(d) };

        /// <summary>
        /// Invoice number, reference and title use the N, R and T prefixes, and the customer
        /// defaults to 1 and the date to D.
        /// </summary>
        private static DOCustomerInvoice Inv(string n, bool pending, bool held, int cust = 1, DateTime? d = null, bool act = true, bool del = false) =>
            new DOCustomerInvoice { CustomerID = cust, Name = n, InvoiceNumber = "N" + n, Reference = "R" + n, Title = "T" + n,
                IsPending = pending, IsHeld = held, IsActive = act, IsDeleted = del, ProductTransactionObject = Tran(d ?? D) };

        private static DOProduct Product(string n, params string[] barcodes)
        {
            var p = new DOProduct { ProductCode = "P" + n, Description = "Item" + n, ProductGroupObject = new DOLookupExternal { Code = "G" + n } };
            // The group and the product are saved before the barcodes, which take the product's
            // ID.
            Db.Save(p.ProductGroupObject, p);
            Db.Save(barcodes.Select(b => new DOProductBarcode { ProductID = p.ProductID, Barcode = b }).ToArray());
            return p;
        }

        /// <summary>
        /// Selling units are U followed by the invoice number, as in U#2.
        /// </summary>
        private static DOCustomerProduct Line(DOProduct p, string inv, DateTime d, int cust = 1, bool act = true, bool del = false) =>
            new DOCustomerProduct { ProductObject = p, InvoiceNumber = inv, SellingUnits = "U" + inv, LastSaleDate = d, CustomerID = cust, IsActive = act, IsDeleted = del };

        [Fact]
        public void GetCustomersByRangesListsUndeletedCustomersWithContacts()
        {
            // D is deleted, N loses its contact detail and Z gets ID 0, so only A is expected.
            Cust("A"); Cust("D", del: true); Cust("N"); Cust("Z");
            Db.Exec("UPDATE Customer SET ContactDetailID = NULL WHERE CustomerCode = 'N'");
            ID0("Customer", "CustomerID", "CustomerCode = 'Z'");

            Assert.Equal("A", Db.Sorted(_da.GetCustomersByRanges(true, true, 0, 0, null, null, 0, 0, 0), c => c.CustomerCode));
        }

        [Fact]
        public void CustomersByRangesFollowTheFlagsAndSetRangesUpTo100()
        {
            var a = Cust("A"); var b = Cust("B", false, n: 2, type: 2); var c = Cust("C", n: 3);
            // Local wrapper whose defaults mean no range and both flags on.
            string R(bool act = true, bool inact = true, int idF = 0, int idT = 0, string cF = null, string cT = null, int gF = 0, int gT = 0, int t = 0) =>
                Db.Sorted(_da.GetCustomersByRanges(act, inact, idF, idT, cF, cT, gF, gT, t), x => x.CustomerCode);

            // The flags select active and inactive customers, and with both off the active
            // customers A and C still come back.
            Assert.Equal(new[] { "A,B,C", "B", "A,C", "A,C" }, new[] { R(), R(act: false), R(inact: false), R(false, false) });
            // A range applies when its lower bound is set, so the last call, which gives only
            // upper bounds, returns all three.
            Assert.Equal(new[] { "B,C", "B,C", "B,C", "A,C", "A,B,C" },
                new[] { R(idF: b.CustomerID, idT: c.CustomerID), R(cF: "B", cT: "C"), R(gF: 2, gT: 3), R(t: 1), R(idT: a.CustomerID, cT: "A", gT: 1) });

            // Adds 100 customers, so 103 would match, but the result stops at 100.
            Db.Exec("INSERT INTO Customer SELECT NULL, seq, '', 0, 0, 0, 0, @p0, 1, 0 FROM seq_1_to_100", a.ContactDetail.ContactDetailID);
            Assert.Equal(100, _da.GetCustomersByRanges(true, true, 0, 0, null, null, 0, 0, 0).Count);
        }

        [Fact]
        public void GetCustomersPagedFindsACustomerOnce()
        {
            var a = Cust("A");
            var cds = new[] { "Bob", "Bill", "Home", "Work" }.Select(n => new DOContactDetail { FirstName = n }).ToArray();
            Db.Save(cds);
            Db.Save(new DOCustomerContact { CustomerID = a.CustomerID, ContactDetailObject = cds[0] },
                    new DOCustomerContact { CustomerID = a.CustomerID, ContactDetailObject = cds[1] });
            Db.Exec("INSERT INTO CustomerDeliveryAddress (CustomerID, ContactDetailID) VALUES (@p0, @p1), (@p0, @p2)",
                    a.CustomerID, cds[2].ContactDetailID, cds[3].ContactDetailID);

            // Every word must match somewhere, regardless of case. ASON is A's contact last name
            // and bob is a contact's first name, yet A is listed once although it has two
            // contacts.
            Assert.Equal("A", Db.Sorted(_da.GetCustomersPaged(true, false, "ASON bob", 0, 10, out _), c => c.CustomerCode));
            var found = _da.GetCustomersPaged(true, false, null, 0, 10, out _).Single();
            // The customer found carries both of its contacts and both delivery addresses.
            Assert.Equal("Bill,Bob Home,Work", Db.Sorted(found.AssociatedCustomerContacts, c => c.ContactDetailObject.FirstName) + " " +
                Db.Sorted(found.DeliveryAddresses, d => d.FirstName));
        }

        [Fact]
        public void CustomersPagedNeedEveryWordAndFollowTheFlags()
        {
            Cust("A"); Cust("B", false, n: 2); Cust("C", del: true); Cust("Z");
            ID0("Customer", "CustomerID", "CustomerCode = 'Z'");
            string P(string f, bool act = true, bool inact = true) => Db.Sorted(_da.GetCustomersPaged(act, inact, f, 0, 10, out _), c => c.CustomerCode);

            // A blank filter acts like no filter, and with inactive off only A remains. The
            // deleted C and the ID-0 Z do not appear.
            Assert.Equal(new[] { "A,B", "B", "A" }, new[] { P(null), P(" ", act: false), P(null, inact: false) });
            // 2 picks out B, and both a and ason match A. ason and bson fit no single customer, so
            // nothing is returned.
            Assert.Equal(new[] { "B", "A", "" }, new[] { P("2"), P("a ason"), P("ason bson") });
        }

        [Fact]
        public void GetCustomerByCustomerCodeNeedsOneMatch()
        {
            Cust("A"); Cust("B"); Cust("B");

            Assert.Equal("Ason", _da.GetCustomerByCustomerCode("A").ContactDetail.LastName);
            Assert.Null(_da.GetCustomerByCustomerCode("X"));
            // Two customers with code B make the single-result lookup throw.
            Assert.Throws<NHibernate.NonUniqueResultException>(() => _da.GetCustomerByCustomerCode("B"));
        }

        [Fact]
        public void GetCustomerBudgetMatchesCustomerAndExactYear()
        {
            Db.Save(new DOCustomerBudget { CustomerID = 1, FinancialYearStart = D }, new DOCustomerBudget { CustomerID = 2, FinancialYearStart = D.AddHours(1) });

            Assert.Equal(1, _da.GetCustomerBudget(D, 1).CustomerID);
            // The year start must match exactly, time included, and must belong to the same
            // customer.
            Assert.Null(_da.GetCustomerBudget(D.AddHours(1), 1));
            Assert.Null(_da.GetCustomerBudget(D, 2));
        }

        [Fact]
        public void CustomerBalancesTakeTheYearOrDaysBeforeInEitherSession()
        {
            DOCustomerBalance B(int days, int branch = 1, int cust = 1, bool act = true, bool del = false) =>
                new DOCustomerBalance { CustomerID = cust, BranchID = branch, Year = D.AddDays(days), IsActive = act, IsDeleted = del };
            // Customer 1 has branch 1 rows on 2023-07-01, 2024-06-30, 2024-07-01 and 2023-06-29,
            // and branch 2 rows on 2023-07-02 and 2023-06-30. The 2023-06-28 rows are inactive,
            // deleted or for customer 2. Because 2024 is a leap year, 365 days after D is 30 June.
            Db.Save(B(365), B(0), B(366), B(1, 2), B(-1, 2), B(-2), B(-3, act: false), B(-3, del: true), B(-3, cust: 2), B(-4));
            // The 2023-06-27 balance gets ID 0 and is expected in no result.
            ID0("CustomerBalance", "CustomerBalanceID", "Year = '2023-06-27'");
            string Y(IEnumerable<DOCustomerBalance> l) => string.Join(",", l.Select(b => b.Year.ToString("yyMMdd")));

            using (var own = _da.OpenSession())
            {
                // Each query runs once without a session and once in the caller's session.
                foreach (var s in new[] { null, own })
                {
                    // The year runs from D to 2024-06-30 inclusive, and 2024-07-01 begins the next
                    // year.
                    Assert.Equal("230701,240630", Y(_da.GetCustomerBalancesByYear(1, 1, D, s)));
                    // Prior years end before the date itself, so 2023-07-01 is left out although
                    // it is earlier than noon that day.
                    Assert.Equal("230629", Y(_da.GetCustomerBalancesPriorYears(1, 1, D.AddHours(12), s)));
                    // Without a branch, the earlier rows of both branches come back.
                    Assert.Equal("230629,230630", Y(_da.GetCustomerBalancesPriorYears(1, D.AddHours(12), s).OrderBy(b => b.Year)));
                }
                // The queries leave the caller's session open.
                Assert.True(own.IsOpen);
            }
        }

        [Fact]
        public void GetCustomerQuotesPagedByQuoteStatusIDFollowsStatusRangeAndFilter()
        {
            // a falls on D, b a day later and l an hour past the end of the range. c is deleted, z
            // gets ID 0, and n has no product transaction.
            Db.Save(Quote("a", D), Quote("b", D.AddDays(1), 2, false), Quote("c", D, del: true), Quote("z", D), Quote("l", D.AddDays(1).AddHours(1)),
                    new DOCustomerQuote { Name = "n", QuoteStatusID = 1, IsActive = true });
            ID0("CustomerQuote", "QuoteID", "Name = 'z'");
            string Q(string f, int status = 0, bool act = true, bool inact = true) =>
                Db.Sorted(_da.GetCustomerQuotesPagedByQuoteStatusID(act, inact, f, 0, 10, out _, status, D, D.AddDays(1)), q => q.Name);

            // Status 0 keeps every status, and a and b are the only quotes that remain.
            Assert.Equal(new[] { "a,b", "b", "a", "b" }, new[] { Q(null), Q(null, act: false), Q(null, inact: false), Q(null, 2) });
            // Words match the quote number, reference or order number regardless of case, and all
            // words must fit the same quote.
            Assert.Equal(new[] { "a", "b", "" }, new[] { Q("QA RA"), Q("ob"), Q("qa ob") });
        }

        [Fact]
        public void GetCustomerInvoicesPagedListsTheRange()
        {
            Db.Save(Inv("a", false, false), Inv("b", false, false, 2), Inv("c", false, false, d: D.AddDays(3)));

            // b belongs to customer 2 and c is dated after the range.
            Assert.Equal("a", Db.Sorted(_da.GetCustomerInvoicesPaged(1, true, false, null, 0, 10, out _, D, D.AddDays(1), InvoiceStatusType.All), i => i.Name));
        }

        [Fact]
        public void CustomerInvoicesFollowStatusFlagsAndFilter()
        {
            // For customer 1, s is pending, i is neither, h is pending and held, and p is held. o
            // belongs to customer 2, x is deleted, y is inactive and z gets ID 0.
            Db.Save(Inv("s", true, false), Inv("i", false, false), Inv("h", true, true), Inv("p", false, true), Inv("o", true, false, 2),
                    Inv("x", true, false, del: true), Inv("y", true, false, act: false), Inv("z", true, false));
            ID0("CustomerInvoice", "InvoiceID", "Name = 'z'");
            string I(InvoiceStatusType st = InvoiceStatusType.All, int cust = 1, string f = null, bool inact = false) =>
                Db.Sorted(_da.GetCustomerInvoicesPaged(cust, !inact, inact, f, 0, 10, out _, D, D, st), i => i.Name);

            // Each status value, in declaration order, selects a different mix of the pending and
            // held flags, and the last keeps all four.
            Assert.Equal(new[] { "s", "i,p", "h,p", "h,p,s", "h,i,p,s" }, Enum.GetValues<InvoiceStatusType>().Select(st => I(st)));
            // Customer 0 adds o from customer 2, and inactive only gives y. TP and np match p's
            // title and number, and rs matches s's reference.
            Assert.Equal(new[] { "h,i,o,p,s", "y", "p", "s" }, new[] { I(cust: 0), I(inact: true), I(f: "TP np"), I(f: "rs") });
        }

        [Fact]
        public void GetCustomerBackorderResultsListsPendingInvoices()
        {
            var h = Inv("h", true, true, d: D.AddDays(1));
            Db.Save(h, Inv("i", false, false));

            // h is pending and held and is dated on the last day of the range, while i is not
            // pending and is left out.
            var r = Assert.Single(_da.GetCustomerBackorderResults(1, D, D.AddDays(1), true, true, BackorderOrderBy.TransactionDate, OrderByDirection.Ascending));
            Assert.Equal((h.InvoiceID, "Nh", 1, "h", D.AddDays(1), true), (r.InvoiceID, r.InvoiceNumber, r.CustomerID, r.Name, r.TransactionDate, r.IsHeld));
        }

        [Fact]
        public void CustomerBackordersFollowHeldFlagsAndOrder()
        {
            // Between D and D plus 4 days, customer 1 has b held and a unheld. o belongs to
            // customer 2, x is deleted, y is inactive, and l is dated after the range.
            Db.Save(Inv("b", true, true, d: D.AddDays(1)), Inv("a", true, false, d: D.AddDays(2)), Inv("o", true, false, 2, D.AddDays(3)),
                    Inv("x", true, false, del: true), Inv("y", true, false, act: false), Inv("l", true, false, d: D.AddDays(5)));
            string B(int cust = 1, bool held = true, bool unheld = true, BackorderOrderBy by = 0, OrderByDirection dir = 0) =>
                string.Join(",", _da.GetCustomerBackorderResults(cust, D, D.AddDays(4), held, unheld, by, dir).Select(r => r.Name));

            var (num, desc) = (BackorderOrderBy.InvoiceNumber, OrderByDirection.Descending);
            // The zero values order by transaction date ascending, b before a. Invoice-number
            // order puts Na before Nb, and customer 0 brings in o.
            Assert.Equal(new[] { "b,a", "a,b", "a,b,o", "o,b,a" }, new[] { B(), B(dir: desc), B(0, by: num), B(0, by: num, dir: desc) });
            // The held and unheld flags each admit their own invoices, and with both off nothing
            // is returned.
            Assert.Equal(new[] { "b", "a", "" }, new[] { B(unheld: false), B(held: false), B(held: false, unheld: false) });
        }

        [Fact]
        public void GetCustomerProductsPagedListsLinesToTheEndOfDateTo()
        {
            var p = Product("1", "111", "222");
            // Line a is dated 23:00 on the last day and is still included, so the range reaches
            // the end of that day. c lies past it and d belongs to customer 2.
            Db.Save(Line(p, "a", D.AddDays(1).AddHours(23)), Line(p, "b", D), Line(p, "c", D.AddDays(3)), Line(p, "d", D, 2));

            Assert.Equal("a,b", Db.Sorted(_da.GetCustomerProductsPaged(1, D, D.AddDays(1), null, 0, 10, out _), l => l.InvoiceNumber));
        }

        [Fact]
        public void CustomerProductsFollowFilterAndFlags()
        {
            var p = Product("1", "111", "222"); var q = Product("2");
            Db.Save(Line(p, "#1", D), Line(q, "#2", D), Line(p, "#3", D, del: true), Line(p, "#4", D, act: false));
            string F(string f) => Db.Sorted(_da.GetCustomerProductsPaged(1, D, D, f, 0, 10, out _), l => l.InvoiceNumber);

            // The filter matches invoice number, selling units, description, product code, group
            // code or barcode regardless of case, and every word must fit, so 222 with u# leaves
            // only #1.
            Assert.Equal(new[] { "#1,#2", "#1", "#2", "#2", "#1", "#2", "#1" },
                new[] { F(null), F("#1"), F("u#2"), F("ITEM2"), F("p1"), F("g2"), F("222 u#") });
        }

        [Fact]
        public void GetCustomerLabelsListsUndeletedCustomersInTheSetRanges()
        {
            Cust("A"); Cust("B", n: 2, type: 2); Cust("C", false, n: 3, type: 2); Cust("D", del: true); Cust("Z");
            ID0("Customer", "CustomerID", "CustomerCode = 'Z'");
            // The defaults span every code and natural number, with no group, rep, marketing or
            // type limit, and include inactive customers.
            string L(string cF = "", string cT = Z, string nF = "", string nT = "999999999", int gF = 0, int gT = 0, int rF = 0, int rT = 0, int m = 0, int t = 0, bool inact = true) =>
                Db.Sorted(_da.GetCustomerLabels(cF, cT, nF, nT, gF, gT, rF, rT, m, t, inact), c => c.CustomerCode);

            // C is inactive, D is deleted and Z has ID 0, and each call narrows a single range or
            // flag.
            Assert.Equal(new[] { "A,B,C", "A,B", "B,C", "A,B", "B,C", "A,B", "B", "B,C" },
                new[] { L(), L(inact: false), L("B"), L(cT: "B"), L(nF: "2", nT: "3"), L(rF: 1, rT: 2), L(m: 2), L(t: 2) });
            // A group or rep range with only one end set is not applied. The natural-number bounds
            // 0 to 1, and 2 up to the default top, still return all three.
            Assert.Equal(new[] { "B,C", "A,B,C", "A,B,C", "A,B,C", "A,B,C" }, new[] { L(gF: 2, gT: 3), L(gF: 2), L(rT: 1), L(nF: "0", nT: "1"), L(nF: "2") });
        }
    }
}
