/*
 * Builds and runs NHibernate queries for customers and their related quotes, invoices, products,
 * budgets, balances and backorders, returning lists or single objects. Most methods open a
 * session, build an ICriteria from optional arguments, and pass it to the inherited GetByCriteria
 * with page arguments that also report a total through an out parameter. In those arguments a
 * zero, blank or whitespace value usually means no restriction. Free-text filters are split into
 * words, and each word must match at least one searched column. The three balance methods use LINQ
 * instead and take an optional session from the caller: with null they open and dispose their own,
 * otherwise they reuse the caller's and leave it open. Every method materialises its results
 * before its own session is disposed, so the SQL runs while the session is still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.DataObjects.Customers;
using NHibernate;
using NHibernate.Criterion;
using Mellelix.DataObjects;
using NHibernate.Transform;
using NHibernate.Linq;
using Mellelix.CommonUtilities;

namespace Mellelix.DataAccess
{
    /// <summary>
    /// Read-only data access for customer-related entities; the class holds no fields, so all state
    /// lives in the session each call opens or borrows.
    /// </summary>
    public class DACustomers : DABase
    {
        /// <summary>
        /// The connection string is only forwarded to the base class; nothing here stores it.
        /// </summary>
        public DACustomers(String connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Returns customers matching any mix of ID, code and group ranges plus an optional type. A
        /// zero start ID, blank start code, zero start group or zero type skips that filter, and
        /// only the start value is tested. Each range uses Between, which is inclusive at both
        /// ends, so IDs 10 to 20 take both 10 and 20.
        /// </summary>
        public List<DOCustomer> GetCustomersByRanges(
            bool includeActive, 
            bool includeInactive, 
            int customerIDFrom,
            int customerIDTo,
            string customerCodeFrom,
            string customerCodeTo,
            int customerGroupFrom,
            int customerGroupTo,
            int customerType)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOCustomer));
                ICriterion activeCriterion = null;
                // The two flags combine like this: (true,false) and (false,false) both keep
                // IsActive = true here; (true,true) adds no activity filter; (false,true) skips
                // this and keeps only IsActive = false below.
                if (!includeInactive)
                {
                    activeCriterion = Restrictions.Eq("IsActive", true);
                }
                if (activeCriterion != null)
                {
                    criteria.Add(activeCriterion);
                }
                if (!includeActive && includeInactive)
                {
                    criteria.Add(Restrictions.Eq("IsActive", false));
                }

                if (customerIDFrom != 0)
                {
                    criteria.Add(Restrictions.Between("CustomerID", customerIDFrom, customerIDTo));
                }
                if (!string.IsNullOrEmpty(customerCodeFrom))
                {
                    criteria.Add(Restrictions.Between("CustomerCode", customerCodeFrom, customerCodeTo));
                }
                if (customerGroupFrom != 0)
                {
                    criteria.Add(Restrictions.Between("CustomerGroupID", customerGroupFrom, customerGroupTo));
                }

                if (customerType != 0)
                {
                    criteria.Add(Restrictions.Eq("CustomerTypeID", customerType));
                }

                criteria.Add(Restrictions.Eq("IsDeleted", false));
                // Soft-deleted rows and the row with CustomerID 0 are always left out, whatever
                // the other arguments say.
                criteria.Add(Restrictions.Not(Restrictions.Eq("CustomerID", 0)));
                // CreateAlias defaults to an inner join, so a customer without a ContactDetail is
                // not returned even though no restriction here uses the alias.
                criteria.CreateAlias("ContactDetail", "cd");
                long totalPageCount;
                // The page index and size are fixed at 0 and 100, and the reported total is
                // discarded, so callers have no way to ask for a later page.
                IList<DOCustomer> customers = this.GetByCriteria<DOCustomer>(criteria, 0, 100, out totalPageCount);
                return customers.ToList();
            }
        }

        /// <summary>
        /// Free-text customer search. It applies the same active flags and exclusions as
        /// GetCustomersByRanges, then ANDs one OR-group per filter word. Each group covers the
        /// customer's own code fields, its contact detail and the names of its associated contacts.
        /// GetByCriteria applies pageIndex and pageSize and fills totalPageCount.
        /// </summary>
        public List<DOCustomerResult> GetCustomersPaged(
            bool includeActive,
            bool includeInactive,
            string filter,
            int pageIndex,
            int pageSize,
            out long totalPageCount)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOCustomerResult));
                ICriterion activeCriterion = null;
                if (!includeInactive)
                {
                    activeCriterion = Restrictions.Eq("IsActive", true);
                }
                if (activeCriterion != null)
                {
                    criteria.Add(activeCriterion);
                }
                if (!includeActive && includeInactive)
                {
                    criteria.Add(Restrictions.Eq("IsActive", false));
                }
                criteria.Add(Restrictions.Eq("IsDeleted", false));
                criteria.Add(Restrictions.Not(Restrictions.Eq("CustomerID", 0)));
                //join the required tables
                criteria.CreateAlias("ContactDetail", "cd");
				// Left outer joins keep customers that have no associated contacts, or whose
				// associated contacts lack a contact detail; an inner join here would drop them
				// from every search, filtered or not.
				criteria.CreateAlias("AssociatedCustomerContacts", "ac", NHibernate.SqlCommand.JoinType.LeftOuterJoin);
				criteria.CreateAlias("ac.ContactDetailObject", "acd", NHibernate.SqlCommand.JoinType.LeftOuterJoin);
                
                //add the search criterion
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    //Split the filter
                    string[] filters = filter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Each word adds its own disjunction and the criteria ANDs them, so "smith
                    // 3000" needs "smith" in some column and "3000" in some column, not
                    // necessarily the same one. Matching is a case-insensitive substring test
                    // (LIKE %word%). Only spaces split words, so a tab stays inside a word.
                    foreach (string filterWord in filters)
                    {
                        criteria.Add(
                            Restrictions.Disjunction()
                            .Add(Restrictions.Like("CustomerIDNatural", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("CustomerCode", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.FirstName", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.LastName", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.CompanyName", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.PreferredName", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.Address1", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.StreetNumber", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.Address2", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.Suburb", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.City", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.PostCode", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.PhoneHome", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.PhoneHomeMobile", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.PhoneBusiness", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.PhoneBusinessMobile", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.EmailPersonal", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.EmailBusiness", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("cd.Fax", filterWord, MatchMode.Anywhere).IgnoreCase())                           
                            .Add(Restrictions.Like("acd.FirstName", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("acd.LastName", filterWord, MatchMode.Anywhere).IgnoreCase())
                            );
                    }
                }
                //set the fetch mode - to execute the sql as a single statement.
                criteria.SetFetchMode("AssociatedCustomerContacts", FetchMode.Join);
                // Join-fetching a second collection multiplies the rows per customer; for example,
                // 2 associated contacts and 3 delivery addresses give 6 rows for one customer.
                criteria.SetFetchMode("DeliveryAddresses", FetchMode.Join);
                // DistinctRootEntity folds the repeated joined rows back into one DOCustomerResult
                // per customer after the SQL returns.
                criteria.SetResultTransformer(Transformers.DistinctRootEntity);
                IList<DOCustomerResult> customers = this.GetByCriteria<DOCustomerResult>(criteria, pageIndex, pageSize, out totalPageCount);
                return customers.ToList();
            }
        }

        /// <summary>
        /// Finds one customer by exact code with no deleted or active filter. UniqueResult returns
        /// null when nothing matches and throws when more than one row does, so each code is
        /// expected to identify a single customer.
        /// </summary>
        public DOCustomer GetCustomerByCustomerCode(string customerCode)
        {
            using (ISession session = OpenSession())
            {
                ICriteria customerCriteria = session.CreateCriteria<DOCustomer>()
                    .Add(Restrictions.Eq("CustomerCode", customerCode));
                DOCustomer customer = customerCriteria.UniqueResult<DOCustomer>();
                return customer;
            }
        }

        /// <summary>
        /// Fetches the budget whose FinancialYearStart equals financialYear exactly, time part
        /// included, for one customer. It returns null when none matches and throws when several
        /// do.
        /// </summary>
        public DOCustomerBudget GetCustomerBudget(DateTime financialYear, int customerID)
        {
            using (ISession session = OpenSession())
            {
                ICriteria customerBudgetCriteria = session.CreateCriteria<DOCustomerBudget>()
                    .Add(Restrictions.Eq("FinancialYearStart", financialYear))
                    .Add(Restrictions.Eq("CustomerID", customerID));
                DOCustomerBudget customerBudget = customerBudgetCriteria.UniqueResult<DOCustomerBudget>();
                return customerBudget;
            }
        }

        /// <summary>
        /// Returns a customer's active, undeleted balances for one branch in the year starting at
        /// balanceForYear, oldest first. The window is half-open: it runs from balanceForYear up to
        /// but not including the same moment a year later, so a balance stamped exactly on the next
        /// anniversary belongs to the following year. Pass a session to run inside an existing unit
        /// of work, or null to have one opened and disposed here.
        /// </summary>
        public List<DOCustomerBalance> GetCustomerBalancesByYear(int customerID, int branchID, DateTime balanceForYear, ISession session)
        {
            bool newSession = (session == null);
            if (newSession)
            {
                // The new session is assigned to the parameter itself and is disposed when this
                // using block ends.
                using (session = OpenSession())
                {
                    var balances = from balance in session.Query<DOCustomerBalance>()
                                orderby balance.Year ascending
                                where balance.IsDeleted == false
                                && balance.IsActive == true
                                && balance.CustomerBalanceID != default(int)
                                && balance.CustomerID == customerID
                                && balance.BranchID == branchID
                                    && balance.Year >= balanceForYear
                                    && balance.Year < balanceForYear.AddYears(1)
                                select balance;
                    // ToList runs the deferred LINQ query now; returning the query unexecuted
                    // would leave it to run after the session is disposed.
                    return balances.ToList();
                }

            }
            else
            {
                // A caller-supplied session is used as is and not disposed, so its owner keeps
                // control of its lifetime and any open transaction.
                var balances = from balance in session.Query<DOCustomerBalance>()
                               orderby balance.Year ascending
                               where balance.IsDeleted == false
                               && balance.IsActive == true
                               && balance.CustomerBalanceID != default(int)
                               && balance.CustomerID == customerID
                               && balance.BranchID == branchID
                                && balance.Year >= balanceForYear
                                && balance.Year < balanceForYear.AddYears(1)
                               select balance;
                return balances.ToList();
            }
        }

        /// <summary>
        /// Returns active, undeleted balances for one customer and branch dated before startYear,
        /// with no ordering. Comparing only the Date parts ignores the time of day, so a balance on
        /// the start day itself is excluded whatever its time.
        /// </summary>
        public List<DOCustomerBalance> GetCustomerBalancesPriorYears(int customerID, int branchID, DateTime startYear, ISession session)
        {
            bool newSession = (session == null);
            if (newSession)
            {
                using (session = OpenSession())
                {
                    var balances = from balance in session.Query<DOCustomerBalance>()
                                   where balance.IsDeleted == false
                                   && balance.IsActive == true
                                   && balance.CustomerBalanceID != default(int)
                                   && balance.CustomerID == customerID
                                   && balance.BranchID == branchID
                                   && balance.Year.Date < startYear.Date
                                   select balance;
                    // The query must be materialised here, before the owned session closes.
                    return balances.ToList();
                }

            }
            else
            {
                var balances = from balance in session.Query<DOCustomerBalance>()
                               where balance.IsDeleted == false
                               && balance.IsActive == true
                               && balance.CustomerBalanceID != default(int)
                               && balance.CustomerID == customerID
                               && balance.BranchID == branchID
                                && balance.Year.Date < startYear.Date
                               select balance;
                return balances.ToList();
            }
        }

        /// <summary>
        /// Same as the branch overload, but covers every branch of the customer. The session rule
        /// is the same: null opens and disposes one, and a passed session is left open.
        /// </summary>
        public List<DOCustomerBalance> GetCustomerBalancesPriorYears(int customerID, DateTime startYear, ISession session)
        {
            bool newSession = (session == null);
            if (newSession)
            {
                using (session = OpenSession())
                {
                    var balances = from balance in session.Query<DOCustomerBalance>()
                                   where balance.IsDeleted == false
                                   && balance.IsActive == true
                                   && balance.CustomerBalanceID != default(int)
                                   && balance.CustomerID == customerID
                                   && balance.Year.Date < startYear.Date
                                   select balance;
                    return balances.ToList();
                }

            }
            else
            {
                var balances = from balance in session.Query<DOCustomerBalance>()
                               where balance.IsDeleted == false
                               && balance.IsActive == true
                               && balance.CustomerBalanceID != default(int)
                               && balance.CustomerID == customerID
                                && balance.Year.Date < startYear.Date
                               select balance;
                return balances.ToList();
            }
        }

        /// <summary>
        /// Pages customer quotes whose transaction date lies within the two dates inclusive,
        /// optionally limited to one status. It uses the same active flags, deleted filter and
        /// per-word search as the customer search. Here the search covers name, quote number, order
        /// number and reference, and the row with QuoteID 0 is excluded.
        /// </summary>
        public List<DOCustomerQuote> GetCustomerQuotesPagedByQuoteStatusID(
            bool includeActive,
            bool includeInactive,
            string filter,
            int pageIndex,
            int pageSize,
            out long totalPageCount,
            int quoteStatusID,
            DateTime quoteDateFrom,
            DateTime quoteDateTo)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOCustomerQuote));
                ICriterion activeCriterion = null;
                if (!includeInactive)
                {
                    activeCriterion = Restrictions.Eq("IsActive", true);
                }
                if (activeCriterion != null)
                {
                    criteria.Add(activeCriterion);
                }
                if (!includeActive && includeInactive)
                {
                    criteria.Add(Restrictions.Eq("IsActive", false));
                }
                criteria.Add(Restrictions.Eq("IsDeleted", false));
                criteria.Add(Restrictions.Not(Restrictions.Eq("QuoteID", 0)));
                // The inner join drops quotes without a product transaction. The date range is
                // always applied, and no argument value turns it off.
                criteria.CreateAlias("ProductTransactionObject", "tran");
                criteria.Add(Restrictions.Between("tran.TransactionDate", quoteDateFrom, quoteDateTo));

                // A status of 0 means any status.
                if (quoteStatusID != 0)
                {
                    criteria.Add(Restrictions.Eq("QuoteStatusID", quoteStatusID));
                }
                
                //add the search criterion
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    //Split the filter
                    string[] filters = filter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // There is one OR-group per word, ANDed together, so every word must appear in
                    // at least one of the four columns.
                    foreach (string filterWord in filters)
                    {
                        criteria.Add(
                            Restrictions.Disjunction()
                            .Add(Restrictions.Like("Name", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("QuoteNumber", filterWord, MatchMode.Anywhere).IgnoreCase())
							.Add(Restrictions.Like("OrderNumber", filterWord, MatchMode.Anywhere).IgnoreCase())
							.Add(Restrictions.Like("Reference", filterWord, MatchMode.Anywhere).IgnoreCase())
                            );
                    }
                }
                
               
                // pageIndex and pageSize are passed to GetByCriteria unchanged, and it fills
                // totalPageCount.
                IList<DOCustomerQuote> customerQuotes = this.GetByCriteria<DOCustomerQuote>(criteria, pageIndex, pageSize, out totalPageCount);
                return customerQuotes.ToList();
            }
        }

        /// <summary>
        /// Pages invoices for one customer, or for all customers when customerID is 0, within an
        /// inclusive transaction date range. Results are narrowed by status and by the same
        /// per-word search, here over name, invoice number, reference and title. The same active
        /// flags apply, and the row with InvoiceID 0 is excluded.
        /// </summary>
        public List<DOCustomerInvoice> GetCustomerInvoicesPaged(
            int customerID,
            bool includeActive,
            bool includeInactive,
            string filter,
            int pageIndex, 
            int pageSize, 
            out long totalPageCount,
            DateTime dateFrom,
            DateTime dateTo,
            InvoiceStatusType status)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOCustomerInvoice));
                ICriterion activeCriterion = null;
                if (!includeInactive)
                {
                    activeCriterion = Restrictions.Eq("IsActive", true);
                }
                if (activeCriterion != null)
                {
                    criteria.Add(activeCriterion);
                }
                if (!includeActive && includeInactive)
                {
                    criteria.Add(Restrictions.Eq("IsActive", false));
                }
                if (customerID != 0)
                {
                    criteria.Add(Restrictions.Eq("CustomerID", customerID));
                }
                criteria.Add(Restrictions.Eq("IsDeleted", false));
                criteria.Add(Restrictions.Not(Restrictions.Eq("InvoiceID", 0)));
                criteria.CreateAlias("ProductTransactionObject", "tran");
                criteria.Add(Restrictions.Between("tran.TransactionDate", dateFrom, dateTo));

                // Status maps onto two flags: Saved is pending and not held; Invoiced is not
                // pending; Held is held whatever its pending flag; Backorders is pending or held;
                // All adds nothing. For example, an invoice that is both pending and held appears
                // under Held and Backorders but not Saved. Any value outside these cases adds no
                // status filter.
                switch (status)
                {
                    case InvoiceStatusType.Saved:
                        criteria.Add(Restrictions.Eq("IsPending", true))
                            .Add(Restrictions.Eq("IsHeld", false));
                        break;
                    case InvoiceStatusType.Invoiced:
                        criteria.Add(Restrictions.Eq("IsPending", false));
                        break;
                    case InvoiceStatusType.Held:
                        criteria.Add(Restrictions.Eq("IsHeld", true));                      
                        break;
                    case InvoiceStatusType.Backorders:
                        criteria.Add(Restrictions.Or(Restrictions.Eq("IsPending", true), Restrictions.Eq("IsHeld", true)));
                        break;
                    case InvoiceStatusType.All:
                        break;
                }

               

                //add the search criterion
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    //Split the filter
                    string[] filters = filter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Each word must match name, invoice number, reference or title,
                    // case-insensitively and anywhere in the text.
                    foreach (string filterWord in filters)
                    {
                        criteria.Add(
                            Restrictions.Disjunction()
                            .Add(Restrictions.Like("Name", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("InvoiceNumber", filterWord, MatchMode.Anywhere).IgnoreCase())
							.Add(Restrictions.Like("Reference", filterWord, MatchMode.Anywhere).IgnoreCase())
							.Add(Restrictions.Like("Title", filterWord, MatchMode.Anywhere).IgnoreCase())
                            );
                    }
                }

                IList<DOCustomerInvoice> customerInvoices = this.GetByCriteria<DOCustomerInvoice>(criteria, pageIndex, pageSize, out totalPageCount);
                return customerInvoices.ToList();
            }
        }
        
        /// <summary>
        /// Runs the mapped named query GetCustomerBackorders with every argument bound by name,
        /// including the two enums that choose the sort column and direction. All filtering and
        /// ordering happens inside that query; this method adds none.
        /// </summary>
        public List<DOCustomerBackorderResult> GetCustomerBackorderResults(int customerID, DateTime dateFrom, DateTime dateTo, bool includeHeld, bool includeUnheld, BackorderOrderBy orderBy, OrderByDirection direction)
        {
            using (ISession session = OpenSession())
            {
                IQuery query = session.GetNamedQuery("GetCustomerBackorders");

                query.SetParameter("CustomerID", customerID);
                query.SetParameter("DateFrom", dateFrom);
                query.SetParameter("DateTo", dateTo);
                query.SetParameter("IncludeHeld", includeHeld);
                query.SetParameter("IncludeUnheld", includeUnheld);
                query.SetParameter("OrderBy", orderBy);
                query.SetParameter("OrderByDirection", direction);

                // AliasToBeanResultTransformer copies each returned column into the
                // DOCustomerBackorderResult property of the same alias name, so every alias needs
                // a matching settable property.
                query.SetResultTransformer(new AliasToBeanResultTransformer(typeof(DOCustomerBackorderResult)));

                List<DOCustomerBackorderResult> results = query.List<DOCustomerBackorderResult>() as List<DOCustomerBackorderResult>;

                return results;
            }
        }

        /// <summary>
        /// Pages a customer's active, undeleted product sales whose LastSaleDate falls in the
        /// range. The search covers invoice number, selling units, product description and code,
        /// product group code and barcodes.
        /// </summary>
        public List<DOCustomerProduct> GetCustomerProductsPaged(
            int customerID,
            DateTime dateFrom,
            DateTime dateTo,
            string filter,
            int pageIndex,
            int pageSize,
            out long totalPageCount)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOCustomerProduct));
                criteria.Add(Restrictions.Eq("IsDeleted", false));
                criteria.Add(Restrictions.Eq("IsActive", true));
                criteria.Add(Restrictions.Eq("CustomerID", customerID));
                // Adding a day to dateTo lets sales made at any time on the dateTo day match when
                // dateTo is a midnight value. Because Between is inclusive, a sale stamped exactly
                // at midnight on the following day also matches.
                criteria.Add(Restrictions.Between("LastSaleDate", dateFrom, dateTo.AddDays(1)));
                // The product and product-group aliases are inner joins, so rows without either
                // are dropped. Barcodes use a left join so products with no barcode remain.
                criteria.CreateAlias("ProductObject", "product");
                criteria.CreateAlias("product.ProductGroupObject", "productGroupObject");
                criteria.CreateAlias("product.Barcodes", "barcode", NHibernate.SqlCommand.JoinType.LeftOuterJoin);
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    //Split the filter
                    string[] filters = filter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string filterWord in filters)
                    {
                        // A fresh disjunction is needed for each word; reusing one would merge all
                        // the words into a single OR-group.
                        Disjunction disjunction = Restrictions.Disjunction();

                            criteria.Add(
                            disjunction
                            .Add(Restrictions.Like("InvoiceNumber", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("SellingUnits", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("product.Description", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("product.ProductCode", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("productGroupObject.Code", filterWord, MatchMode.Anywhere).IgnoreCase())
                            .Add(Restrictions.Like("barcode.Barcode", filterWord, MatchMode.Anywhere).IgnoreCase())
                            );
                    }
                }
                // A product with several barcodes yields one joined row per barcode;
                // DistinctRootEntity collapses those into one DOCustomerProduct each.
                criteria.SetResultTransformer(Transformers.DistinctRootEntity);
                IList<DOCustomerProduct> customerProducts = this.GetByCriteria<DOCustomerProduct>(criteria, pageIndex, pageSize, out totalPageCount);
                return customerProducts.ToList();
            }
        }

        /// <summary>
        /// Selects customers by optional ranges of code, natural ID, group and sales rep, plus
        /// marketing type and customer type. There is no paging, so the full matching list is
        /// returned.
        /// </summary>
        public List<DOCustomer> GetCustomerLabels(
            string customerCodeFrom,
            string customerCodeTo,
            string customerIDNaturalFrom,
            string customerIDNaturalTo,
            int customerGroupFromID,
            int customerGroupToID,
            int salesRepIDFrom,
            int salesRepIDTo,
            int marketingTypeID,
            int customerTypeID,
            bool includeInactive)
        {
            using (ISession session = OpenSession())
            {
                var customerCriteria = session.CreateCriteria(typeof(DOCustomer));

                // Deleted customers and CustomerID 0 are always excluded. The natural ID range
                // that follows applies only when its start is non-blank and not "0" and its end
                // does not contain the run of nines. Once the first two tests pass,
                // customerIDNaturalTo is read, so it must be non-null then.
                customerCriteria
                    .Add(Restrictions.Eq("IsDeleted", false))
                    .Add(Restrictions.Not(Restrictions.Eq("CustomerID", 0)));

                // Should I use the customer natural
                if (!string.IsNullOrWhiteSpace(customerIDNaturalFrom)
                        && customerIDNaturalFrom != "0"
                        && !customerIDNaturalTo.Contains("999999999"))
                    customerCriteria.Add(Restrictions.Between("CustomerIDNatural", customerIDNaturalFrom, customerIDNaturalTo));

                // The code range applies when the start is non-blank, or when the end lacks the
                // run of Zs. For example, a start of "" with an end of "M" gives Between "" and
                // "M". When the start is blank, customerCodeTo is read, so it must be non-null
                // then.
                if (!string.IsNullOrWhiteSpace(customerCodeFrom)
                        || !customerCodeTo.Contains("ZZZZZZZZZZZZZZZ"))
                    customerCriteria.Add(Restrictions.Between("CustomerCode", customerCodeFrom, customerCodeTo));

                // Group and sales rep ranges need both ends nonzero; a single nonzero end is
                // ignored.
                if (customerGroupFromID != 0
                    && customerGroupToID != 0)
                    customerCriteria.Add(Restrictions.Between("CustomerGroupID", customerGroupFromID, customerGroupToID));

                if (salesRepIDFrom != 0 
                    && salesRepIDTo != 0)
                    customerCriteria.Add(Restrictions.Between("SalesRepID", salesRepIDFrom, salesRepIDTo));

                if (marketingTypeID != 0)
                    customerCriteria.Add(Restrictions.Eq("MarketingTypeID", marketingTypeID));

                if (customerTypeID != 0)
                    customerCriteria.Add(Restrictions.Eq("CustomerTypeID", customerTypeID));

                // With includeInactive true, active and inactive customers are returned alike;
                // this method has no inactive-only option.
                if (!includeInactive)
                    customerCriteria.Add(Restrictions.Eq("IsActive", true));

                // List runs the query while the session is still open and returns every matching
                // row.
                return customerCriteria.List<DOCustomer>() as List<DOCustomer>;
            }
        }



    }
}
