/*
 * Reads product-related records through NHibernate: products, barcodes, stock serials, pricing
 * levels and promotions, transactions, stocktake snapshots and audits. Each method except one
 * overload opens its own session from the DABase base class, builds a query, materialises the
 * results and disposes the session before returning. Queries use named SQL, LINQ or the Criteria
 * API, and most combine the same pieces: soft-delete and active flags, excluding the product with
 * ProductID 0, joined aliases and optional code ranges. The three paged searches hand their built
 * criteria to the base class's GetByCriteria, which applies the page index and size and reports
 * the total page count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Products;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using NHibernate.Transform;
using Restrict = NHibernate.Criterion.Restrictions;


namespace Mellelix.DataAccess {
    /// <summary>
    /// Shares the connection string and the OpenSession and GetByCriteria helpers with DABase; it
    /// holds no state of its own beyond what the base constructor keeps.
    /// </summary>
    public class DAProducts : DABase {
        #region Constructors
        /// <summary>
        /// The connection string is passed straight to DABase, which every OpenSession call below
        /// depends on.
        /// </summary>
        public DAProducts(string connectionString) : base(connectionString) { }
        #endregion

        #region Methods
        #region SPs
        public List<DOProductResult> SearchProducts(int viewDefID, bool includeActive, bool includeInactive) {
            //Make sure only products matching the ViewDefID

            using (ISession session = OpenSession()) {
                // Runs the mapped named query "ProductSearch" and binds the three parameters by
                // name, so the names here must match those declared in the mapping.
                IQuery query = session.GetNamedQuery("ProductSearch");
                query.SetParameter("ViewDefID", viewDefID);
                query.SetParameter("IncludeActive", includeActive);
                query.SetParameter("IncludeInactive", includeInactive);
                // Maps each result column onto the DOProductResult property with the same alias,
                // so the query's column aliases and the class's property names must line up.
                query.SetResultTransformer(new AliasToBeanResultTransformer(typeof(DOProductResult)));
                List<DOProductResult> results = (List<DOProductResult>)query.List<DOProductResult>();
                return results;
            }
        }
        #endregion
        #region Queries
        /// <summary>
        /// Searches the products paged.
        /// </summary>
        /// <param name="includeActive">if set to <c>true</c> [include active].</param>
        /// <param name="includeInactive">if set to <c>true</c> [include inactive].</param>
        /// <param name="filter">The filter.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="totalPageCount">The total page count.</param>
        /// <param name="lookupGridType">What type of lookup</param>        
        /// <returns></returns>
        public IList<DOProduct> SearchProductsPaged(bool includeActive, bool includeInactive,
            string filter, int pageIndex, int pageSize, out long totalPageCount, LookupGridType lookupGridType) {
            // Active flags combine as follows: includeInactive false gives only IsActive = true,
            // whatever includeActive is; includeActive false with includeInactive true gives only
            // IsActive = false; both true adds no active filter.
            using (ISession session = OpenSession()) {
                ICriteria criteria = session.CreateCriteria(typeof(DOProduct));
                NHibernate.Criterion.ICriterion activeCriteria = null;
                if (!includeInactive) {
                    activeCriteria = Restrict.Eq("IsActive", true);
                }
                if (activeCriteria != null) { criteria.Add(activeCriteria); }

                if (!includeActive) {
                    if (includeInactive) {
                        criteria.Add(Restrict.Eq("IsActive", false));
                    }
                }
                // Soft-deleted and system products are always left out, and so is the row with
                // ProductID 0, whatever the caller passes.
                criteria.Add(Restrict.Eq("IsDeleted", false));
                criteria.Add(Restrict.Eq("IsSystem", false));

                criteria.Add(Restrict.Not(Restrict.Eq("ProductID", 0)));

                //Filter
                criteria.CreateAlias("ProductTypeObject", "type");
                criteria.CreateAlias("ProductGroupObject", "group");
                criteria.CreateAlias("ProductSubGroupObject", "subgroup");
                // StockSerialised keeps only products that track quantities, Stock keeps only
                // products not stopped for sale, and any other lookup type adds neither rule.
                if (lookupGridType == LookupGridType.StockSerialised) {
                    criteria.Add(Restrict.Eq("TrackQuantities", true));
                }
                else if (lookupGridType == LookupGridType.Stock) {
                    criteria.Add(Restrict.Eq("StopAllSales", false));
                }

                if (!String.IsNullOrWhiteSpace(filter)) {
                    // Each space-separated phrase must match at least one field, and every phrase
                    // must match. For example, "abc 12" needs "abc" somewhere in the description,
                    // code, type, group or subgroup code, and also "12" somewhere in those fields.
                    // Matching is a case-insensitive substring test.
                    string[] filterSplit = filter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string phrase in filterSplit) {
                        criteria.Add(
                            Restrict.Disjunction()
                                .Add(Restrict.Like("Description", phrase, MatchMode.Anywhere).IgnoreCase())
                                .Add(Restrict.Like("ProductCode", phrase, MatchMode.Anywhere).IgnoreCase())
                                .Add(Restrict.Like("type.Code", phrase, MatchMode.Anywhere).IgnoreCase())
                                .Add(Restrict.Like("group.Code", phrase, MatchMode.Anywhere).IgnoreCase())
                                .Add(Restrict.Like("subgroup.Code", phrase, MatchMode.Anywhere).IgnoreCase()));
                    }
                    
                }
                // Paging and the total page count come from the base class; the session stays open
                // until it returns because the call sits inside the using block.
                IList<DOProduct> doList = GetByCriteria<DOProduct>(criteria, pageIndex, pageSize, out totalPageCount);
                return doList;
            }
        }
        /// <summary>
        /// Uses the same active-flag rules as SearchProductsPaged, but applied to the barcode's own
        /// IsActive, not the product's.
        /// </summary>
        public IList<DOProductBarcode> SearchProductBarcodesPaged(bool includeActive, bool includeInactive,
            string filter, int pageIndex, int pageSize, out long totalPageCount) {
            using (ISession session = OpenSession()) {
                ICriteria criteria = session.CreateCriteria(typeof(DOProductBarcode));

                //Add a restriction for the parent of the child object, only bring back non system products

                NHibernate.Criterion.ICriterion activeCriteria = null;
                if (!includeInactive) {
                    activeCriteria = Restrict.Eq("IsActive", true);
                }
                if (activeCriteria != null) { criteria.Add(activeCriteria); }

                if (!includeActive) {
                    if (includeInactive) {
                        criteria.Add(Restrict.Eq("IsActive", false));
                    }
                }
                // The joined product must not be a system product and must not have ProductID 0;
                // results come back in product code order.
                criteria.Add(Restrict.Eq("IsDeleted", false))
                .CreateAlias("ProductObject", "product")
                .Add(Restrict.Not(Restrict.Eq("product.ProductID", 0)))
                .Add(Restrict.Eq("product.IsSystem", false))
                .AddOrder(Order.Asc("product.ProductCode"));

                // Every space-separated phrase must appear somewhere in the barcode text, ignoring
                // case; "12 34" keeps barcodes containing both "12" and "34".
                if (!String.IsNullOrWhiteSpace(filter)) {
                    string[] filterSplit = filter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string phrase in filterSplit) {
                        criteria.Add(
                            Restrict.Disjunction()
                                .Add(Restrict.Like("Barcode", phrase, MatchMode.Anywhere).IgnoreCase())
                        );
                    }

                }
                IList<DOProductBarcode> doList = GetByCriteria<DOProductBarcode>(criteria, pageIndex, pageSize, out totalPageCount);
                return doList;
            }
        }
        /// <summary>
        /// Searches stock serial results joined to their product; the active-flag rules match the
        /// other paged searches and apply to the serial row's IsActive.
        /// </summary>
        public IList<DOProductStockSerialResult> SearchProductSerialsPaged(bool includeActive, bool includeInactive,
            string filter, int pageIndex, int pageSize, out long totalPageCount) {
            using (ISession session = OpenSession()) {
                ICriteria criteria = session.CreateCriteria(typeof(DOProductStockSerialResult));

                //Add a restriction for the parent of the child object, only bring back non system products

                NHibernate.Criterion.ICriterion activeCriteria = null;
                if (!includeInactive) {
                    activeCriteria = Restrict.Eq("IsActive", true);
                }
                if (activeCriteria != null) { criteria.Add(activeCriteria); }

                if (!includeActive) {
                    if (includeInactive) {
                        criteria.Add(Restrict.Eq("IsActive", false));
                    }
                }
                // Barcodes are joined with a left outer join, so serials whose product has no
                // barcode are still returned when no filter phrase is given.
                criteria.Add(Restrict.Eq("IsDeleted", false))
                .CreateAlias("ProductReferenceObject", "product")
                .Add(Restrict.Eq("product.IsSystem", false))
                .Add(Restrict.Not(Restrict.Eq("product.ProductID", 0)))
                .CreateAlias("product.Barcodes", "barcode",NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                .AddOrder(Order.Asc("product.ProductCode"))
                .AddOrder(Order.Asc("SerialNumber"));

                
                // Each phrase must match either one of the product's barcodes or the serial
                // number, ignoring case.
                if (!String.IsNullOrWhiteSpace(filter)) {
                    string[] filterSplit = filter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string phrase in filterSplit) {
                        criteria.Add(
                            Restrict.Disjunction()
                                .Add(Restrict.Like("barcode.Barcode", phrase, MatchMode.Anywhere).IgnoreCase())
                                .Add(Restrict.Like("SerialNumber", phrase, MatchMode.Anywhere).IgnoreCase())
                        );
                    }

                }
                // The barcode join can return one row per barcode for the same serial, and this
                // transformer collapses rows that share the same root entity into one object.
                criteria.SetResultTransformer(new NHibernate.Transform.DistinctRootEntityResultTransformer());
                IList<DOProductStockSerialResult> doList = GetByCriteria<DOProductStockSerialResult>(criteria, pageIndex, pageSize, out totalPageCount);
                return doList;
            }
        }
        /// <summary>
        /// Returns the non-deleted barcodes of one product; with includeInactive false, only active
        /// barcodes are returned.
        /// </summary>
        public List<DOProductBarcode> GetProductBarcodes(int productID, bool includeInactive) {


            // The extra conditions are built first as expression trees so that they can be
            // appended as Where clauses once the session exists.
            List<Expression<Func<DOProductBarcode, bool>>> criteria = new List<Expression<Func<DOProductBarcode, bool>>>();

            if (!includeInactive) {
                criteria.Add((x) => x.IsActive == true);
            }

            
            
            using (ISession session = OpenSession()) {
                IQueryable<DOProductBarcode> query = session.Query<DOProductBarcode>();
                // Successive Where calls are joined with AND in the generated SQL, so every extra
                // expression narrows this base filter.
                query = query.Where(barCode => barCode.IsDeleted == false && barCode.ProductID == productID);
                foreach (Expression<Func<DOProductBarcode, bool>> searchCriteria in criteria) {
                    query = query.Where(searchCriteria);
                }
                return query.ToList<DOProductBarcode>();
            }


        }
        /// <summary>
        /// Every expression in criteria is applied as an AND condition; an empty list returns every
        /// pricing level row, and the list itself must not be null because it is enumerated.
        /// </summary>
        public List<DOProductPricingLevel> GetProductPricingLevels(List<Expression<Func<DOProductPricingLevel, bool>>> criteria) {

            using (ISession session = OpenSession()) {
                // The Select is an identity projection and leaves the query the same shape as the
                // plain Query call.
                IQueryable<DOProductPricingLevel> query = session.Query<DOProductPricingLevel>().Select(item => item);
                foreach (Expression<Func<DOProductPricingLevel, bool>> searchCriteria in criteria) {
                    query = query.Where(searchCriteria);
                }
                return query.ToList<DOProductPricingLevel>();
            }
            
         
        }
        /// <summary>
        /// Returns saved transactions acording to params
        /// </summary>
        /// <param name="isActive"></param>
        /// <param name="isDeleted"></param>
        /// <param name="locationID"></param>
        /// <param name="isLocationFrom"></param>
        /// <param name="isMinPostedDate"></param>
        /// <returns></returns>
        public List<DOProductTransaction> GetProductSavedTransactions(bool isActive, bool isDeleted, int locationID, bool isLocationFrom, bool isMinPostedDate) {

            // Filters transactions on the exact IsActive and IsDeleted values passed, so (true,
            // false) gives active, undeleted rows.
            using (ISession session = OpenSession()) {
                IQueryable<DOProductTransaction> query = session.Query<DOProductTransaction>();
                query = query.Where(items => items.IsActive == isActive && items.IsDeleted == isDeleted);

                // A locationID of 0 skips every location rule, and it also skips the posted-date
                // rule, since that test sits inside this branch.
                if (locationID != 0) {
                    // isLocationFrom picks which side of the movement is matched: true tests
                    // LocationFromID and false tests LocationToID.
                    if (isLocationFrom) {
                        query = query.Where(x => x.LocationFromID == locationID);
                    }
                    else {
                        query = query.Where(x => x.LocationToID == locationID);

                    }
                    if (isMinPostedDate) {//Only "Minimum" dates
                        // Keeps only rows whose PostedDate equals GlobalConstants.MinimumDate
                        // exactly.
                        query = query.Where(x => x.PostedDate == GlobalConstants.MinimumDate);
                    }
                }




                return query.ToList<DOProductTransaction>();
            }

            
        }

        /// <summary>
        /// Runs on a session the caller supplies and does not dispose it, so the caller owns that
        /// session and its lifetime. FirstOrDefault gives null when no serial matches.
        /// </summary>
        public DOProductStockSerial GetProductStockSerialBySerialNumberAndProductID(string serialNumber, int productID, ISession session) {
            List<DOProductStockSerial> results = session.Query<DOProductStockSerial>()
                .Where(serials => serials.SerialNumber == serialNumber && serials.ProductStockObject.ProductID == productID)
                .ToList<DOProductStockSerial>();
            return results.FirstOrDefault();
        }
        /// <summary>
        /// Same lookup as the overload above, but it opens and disposes its own session; the result
        /// is null when nothing matches.
        /// </summary>
        public DOProductStockSerial GetProductStockSerialBySerialNumberAndProductID(string serialNumber, int productID) {
            

            using (ISession session = OpenSession()) {
                List<DOProductStockSerial> results = session.Query<DOProductStockSerial>()
                    .Where(serials => serials.SerialNumber == serialNumber && serials.ProductStockObject.ProductID == productID)
                    .ToList<DOProductStockSerial>();

                return results.FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns active, undeleted serials with InStock status for one product at one product
        /// location, joined through the serial's stock record.
        /// </summary>
        public List<DOProductStockSerial> GetProductStockSerialUnused(int productLocationID, int productID) {
            using (ISession session = OpenSession()) {
                IList<DOProductStockSerial> results = session.CreateCriteria(typeof(DOProductStockSerial))
                    .Add(Restrict.Eq("IsActive", true))
                    .Add(Restrict.Eq("IsDeleted", false))
                    .Add(Restrict.Eq("SerialStatus", ProductSerialStatus.InStock))
                    .CreateAlias("ProductStockObject", "stock")
                    .Add(Restrict.Eq("stock.ProductID", productID))
                    .Add(Restrict.Eq("stock.ProductLocationID", productLocationID))
                    .List<DOProductStockSerial>();

                // Copies the NHibernate list into a new List so the declared return type is met.
                return results.ToList();
            }
        }

        #region Product Promotions for Update Promotion Date
        ///<summary>
        ///As each of the parameters is optional a check is done if it is String.Empty/not selected then it is just not added to the criteria.
        ///When the combo box is selected as all the that parameter does not need to be checke as the Query returns all values for that parameter 
        ///in the database
        ///</summary> 
       
        public List<DOProductPricingPromo> GetProductPromotionsForPromotionDateUpdate(string productCodeFrom, string productCodeTo, string barcodeFrom,
            string barcodeTo, string productGroupFrom, string productGroupTo, string productSubGroupFrom, string productSubGroupTo,
            DateTime currentFromDateFrom, DateTime currentFromDateTo, DateTime currentToDateFrom, DateTime currentToDateTo, int productTypeID,
            int pricingLevelLookupID, bool includeInactive, DateTime newDateFrom, DateTime newDateTo) {


            using (ISession session = OpenSession()) {
                // Base filter: undeleted promotions on a Normal pricing level whose
                // LookupExternalID equals pricingLevelLookupID, for undeleted products other than
                // ProductID 0. Both current date windows use BETWEEN, which includes both ends.
                ICriteria criteria = session.CreateCriteria(typeof(DOProductPricingPromo))
                    .Add(Restrict.Eq("IsDeleted", false))
                    .CreateAlias("PricingLevelObjectResult", "pl")
                    .Add(Restrict.Eq("pl.LookupExternalID", pricingLevelLookupID))
                    .Add(Restrict.Eq("pl.PricingLevelType", ProductPricingLevelType.Normal)) //int   1000
                    .CreateAlias("pl.ProductObject", "product")
                    .Add(Restrict.Not(Restrict.Eq("product.ProductID", 0)))
                    .Add(Restrict.Eq("product.IsDeleted", false))
                    .Add(Restrict.Between("DateFrom", currentFromDateFrom, currentFromDateTo))
                    .Add(Restrict.Between("DateTo", currentToDateFrom, currentToDateTo));

                // Each range is skipped only when the From value is blank and the To value
                // contains the run of Z's. Otherwise the pair is applied as an inclusive BETWEEN.
                // When From is blank the To string must not be null, because Contains is then
                // called on it.
                if (!(String.IsNullOrWhiteSpace(productCodeFrom)) || !(productCodeTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                    criteria.Add(Restrict.Between("product.ProductCode", productCodeFrom, productCodeTo));
                }
                if (!(String.IsNullOrWhiteSpace(barcodeFrom)) || !(barcodeTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                    // The barcode alias is an inner join, so once a barcode range applies,
                    // products with no barcode in that range drop out.
                    criteria.CreateAlias("product.Barcodes", "b")
                        .Add(Restrict.Between("b.Barcode", barcodeFrom, barcodeTo));
                }
                if (!(String.IsNullOrWhiteSpace(productGroupFrom)) || !(productGroupTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                    criteria.CreateAlias("product.ProductGroupObject", "g")
                        .Add(Restrict.Between("g.Code", productGroupFrom, productGroupTo));
                }
                if (!(String.IsNullOrWhiteSpace(productSubGroupFrom)) || !(productSubGroupTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                    criteria.CreateAlias("product.ProductSubGroupObject", "sg")
                        .Add(Restrict.Between("sg.Code", productSubGroupFrom, productSubGroupTo));
                }
                // productTypeID above 0 selects that type, -1 selects products with type 0, and 0
                // or any other negative value leaves type unfiltered.
                if (productTypeID > 0) {
                    criteria.Add(Restrict.Eq("product.ProductTypeID", productTypeID));
                }
                else if (productTypeID == -1) {
                    criteria.Add(Restrict.Eq("product.ProductTypeID", 0));
                }
                // includeInactive false keeps only active promotions, tested on the promotion row
                // itself.
                if (!includeInactive) {
                    criteria.Add(Restrict.Eq("IsActive", true));
                }

                IList<DOProductPricingPromo> promotions = criteria.List<DOProductPricingPromo>();

                return promotions as List<DOProductPricingPromo>;
                
                   
            }
        }
        /// <summary>
        /// Restrictions must be recreated as the SearchProductsPaged uses an entirely different query then ProductPromotions
        ///</summary> 
        public List<DOProduct> GetProductsUpdatedByPromotionDateUpdate(string productCodeFrom, string productCodeTo, string barcodeFrom,
            string barcodeTo, string productGroupFrom, string productGroupTo, string productSubGroupFrom, string productSubGroupTo,
            DateTime currentFromDateFrom, DateTime currentFromDateTo, DateTime currentToDateFrom, DateTime currentToDateTo, int productTypeID,
            int pricingLevelLookupID, bool includeInactive, DateTime newDateFrom, DateTime newDateTo) {
             
               using (ISession session = OpenSession()) {
                   // Builds the product-side counterpart of
                   // GetProductPromotionsForPromotionDateUpdate: it starts from DOProduct, joins
                   // pricing levels and their promotions, and repeats the same range, type and
                   // date rules against those aliases.
                   ICriteria criteria = session.CreateCriteria(typeof(DOProduct))
                       .Add(Restrict.Eq("IsDeleted", false))
                   .Add(Restrict.Not(Restrict.Eq("ProductID", 0)))
                    .CreateAlias("PricingLevels", "pl")
                    .SetFetchMode("pl", FetchMode.Join)
                    .Add(Restrict.Eq("pl.LookupExternalID", pricingLevelLookupID))
                    .Add(Restrict.Eq("pl.PricingLevelType", ProductPricingLevelType.Normal))
                     .CreateAlias("pl.PricingPromotions", "pp")
                     .Add(Restrict.Eq("pp.IsDeleted", false))
                     .Add(Restrict.Between("pp.DateFrom", currentFromDateFrom, currentFromDateTo))
                     .Add(Restrict.Between("pp.DateTo", currentToDateFrom, currentToDateTo));

                   // Ranges follow the same rule as in the promotion query: skipped only when From
                   // is blank and To contains the Z run, and otherwise applied as inclusive
                   // BETWEEN on the product's own properties.
                   if (!(String.IsNullOrWhiteSpace(productCodeFrom)) || !(productCodeTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                       criteria.Add(Restrict.Between("ProductCode", productCodeFrom, productCodeTo));
                   }
                   if (!(String.IsNullOrWhiteSpace(barcodeFrom)) || !(barcodeTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                       criteria.CreateAlias("Barcodes", "b")
                           .Add(Restrict.Between("b.Barcode", barcodeFrom, barcodeTo));
                   }
                   if (!(String.IsNullOrWhiteSpace(productGroupFrom)) || !(productGroupTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                       criteria.CreateAlias("ProductGroupObject", "g")
                           .Add(Restrict.Between("g.Code", productGroupFrom, productGroupTo));
                   }
                   if (!(String.IsNullOrWhiteSpace(productSubGroupFrom)) || !(productSubGroupTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                       criteria.CreateAlias("ProductSubGroupObject", "sg")
                           .Add(Restrict.Between("sg.Code", productSubGroupFrom, productSubGroupTo));
                   }
                   if (productTypeID > 0) {
                       criteria.Add(Restrict.Eq("ProductTypeID", productTypeID));
                   }
                   else if (productTypeID == -1) {
                       criteria.Add(Restrict.Eq("ProductTypeID", 0));
                   }
                   // Here includeInactive tests the promotion's IsActive through the "pp" alias,
                   // not the product's IsActive.
                   if (!includeInactive) {
                       criteria.Add(Restrict.Eq("pp.IsActive", true));
                   }

                   List<DOProduct> products = criteria.List<DOProduct>() as List<DOProduct>;

                   return products;
               
            }
        }
       
        #endregion
        #region Product Labels
        /// <summary>
        /// Selects undeleted products other than ProductID 0 for labels; a pricingLevelLookupID of
        /// 0 skips the pricing-level join, and any other value keeps only products having a pricing
        /// level with that LookupExternalID.
        /// </summary>
        public List<DOProduct> GetProductLabels(string productCodeFrom, string productCodeTo, string barcodeFrom, string barcodeTo, string productGroupFrom,
           string productGroupTo, string productSubGroupFrom, string productSubGroupTo, int productTypeID, int pricingLevelLookupID, bool includeInactive, string orderBy) {

            using (ISession session = OpenSession()) {
                ICriteria criteria = session.CreateCriteria(typeof(DOProduct))
                    .Add(Restrict.Eq("IsDeleted", false))
                    .Add(Restrict.Not(Restrict.Eq("ProductID", 0)));

                if (pricingLevelLookupID != 0) {
                    criteria.CreateAlias("PricingLevels", "pl").Add(Restrict.Eq("pl.LookupExternalID",
                        pricingLevelLookupID));
                }
                // Code, barcode, group and subgroup ranges use the same skip rule as the promotion
                // queries, with inner-joined aliases for barcode, group and subgroup.
                if (!(String.IsNullOrWhiteSpace(productCodeFrom)) || !(productCodeTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                    criteria.Add(Restrict.Between("ProductCode", productCodeFrom, productCodeTo));
                }
                if (!(String.IsNullOrWhiteSpace(barcodeFrom)) || !(barcodeTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                    criteria.CreateAlias("Barcodes", "b")
                        .Add(Restrict.Between("b.Barcode", barcodeFrom, barcodeTo));
                }
                if (!(String.IsNullOrWhiteSpace(productGroupFrom)) || !(productGroupTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                    criteria.CreateAlias("ProductGroupObject", "g")
                        .Add(Restrict.Between("g.Code", productGroupFrom, productGroupTo));
                }
                if (!(String.IsNullOrWhiteSpace(productSubGroupFrom)) || !(productSubGroupTo.Contains("ZZZZZZZZZZZZZZZ"))) {
                    criteria.CreateAlias("ProductSubGroupObject", "sg")
                        .Add(Restrict.Between("sg.Code", productSubGroupFrom, productSubGroupTo));
                }
                // Type rules match the promotion queries: above 0 filters that type, -1 filters
                // type 0, and anything else adds nothing.
                if (productTypeID > 0) {
                    criteria.Add(Restrict.Eq("ProductTypeID", productTypeID));
                }
                else if (productTypeID == -1) {
                    criteria.Add(Restrict.Eq("ProductTypeID", 0));
                }
                if (!includeInactive) {
                    criteria.Add(Restrict.Eq("IsActive", true));
                }
                // orderBy is passed unchanged as a property path to an ascending order, so it must
                // name a mapped DOProduct property; a blank value leaves the database order.
                if (!String.IsNullOrWhiteSpace(orderBy)) {
                    criteria.AddOrder(Order.Asc(orderBy));
                }

                return (List<DOProduct>)criteria.List<DOProduct>();
            }
        }
        #endregion 
        #endregion

        #region Product Form Queries
        /// <summary>
        /// Counts products whose IsActive and IsDeleted equal the two flags exactly, so (true,
        /// false) counts active, undeleted products and (false, false) counts only inactive,
        /// undeleted ones.
        /// </summary>
        public int GetProductsCount(bool showActive, bool showDeleted) {
            using (ISession session = OpenSession()) {
                ICriteria criteria = session.CreateCriteria<DOProduct>()
                .SetProjection(NHibernate.Criterion.Projections.Count("ProductID"))
                    .Add(Restrict.Eq("IsActive", showActive))
                    .Add(Restrict.Eq("IsDeleted", showDeleted));
                // The count projection yields a single scalar row, read here as an int.
                int count = criteria.UniqueResult<int>();
                return count;
            }
        }
        #endregion
        #endregion
        #region Product StockTake Queries

        /// <summary>
        /// Returns list of stocktake document snapshots
        /// </summary>
        /// <param name="stocktake"></param>
        /// <param name="prefs"></param>
        /// <returns></returns>
        public List<DOProductStocktakeSnapshot> GetProductStocktakeSnapshotsByStocktakeIDAndPrefs
            (DOProductStocktake stocktake, DOProductStocktakeBatchPrefs prefs) {
            using (ISession session = OpenSession()) {
                // Takes the undeleted snapshots of the given stocktake, joined to their product so
                // that the preference ranges can test product fields.
                ICriteria criteria = session.CreateCriteria(typeof(DOProductStocktakeSnapshot))
                    .Add(Restrict.Eq("IsDeleted", false))
                    .Add(Restrict.Eq("ProductStocktakeID", stocktake.ProductStocktakeID))
                    .CreateAlias("ProductObject", "product");

                // Product code, group and subgroup ranges are skipped only when From is blank and
                // To contains the shorter Z run used by the stocktake preferences; otherwise they
                // are applied as inclusive BETWEEN.
                if (!(String.IsNullOrWhiteSpace(prefs.ProdCodeFrom)) || !(prefs.ProdCodeTo.Contains("ZZZZZ"))) {
                    criteria.Add(Restrict.Between("product.ProductCode", prefs.ProdCodeFrom, prefs.ProdCodeTo));
                }

                if (!(String.IsNullOrWhiteSpace(prefs.ProdGroupFrom)) || !(prefs.ProdGroupTo.Contains("ZZZZZ"))) {
                    criteria.CreateAlias("product.ProductGroupObject", "g")
                        .Add(Restrict.Between("g.Code", prefs.ProdGroupFrom, prefs.ProdGroupTo));
                }

                if (!(String.IsNullOrWhiteSpace(prefs.ProdSubGroupFrom)) || !(prefs.ProdSubGroupTo.Contains("ZZZZZ"))) {
                    criteria.CreateAlias("product.ProductSubGroupObject", "sg")
                        .Add(Restrict.Between("sg.Code", prefs.ProdSubGroupFrom, prefs.ProdSubGroupTo));
                }

                // Because && binds tighter than ||, this applies when BinLocationFrom is
                // non-blank, or when BinLocationTo is non-blank and lacks the Z run. For example,
                // a blank From with To "A10" applies the range, and a blank From with a blank To
                // skips it.
                if (!(String.IsNullOrWhiteSpace(prefs.BinLocationFrom)) || !String.IsNullOrWhiteSpace(prefs.BinLocationTo) &&
                    !prefs.BinLocationTo.Contains("ZZZZZ")) {
                    // The balance join is limited to the stocktake's own product location, and bin
                    // locations are then reached through that location and matched on Description.
                    criteria.CreateAlias("product.Balances", "balance").Add(Restrict.Eq("balance.ProductLocationID",
                        stocktake.ProductLocationID));
                    criteria.CreateAlias("balance.ProductLocationObject", "location");
                    criteria.CreateAlias("location.BinLocations", "blocs")
                        .Add(Restrict.Between("blocs.Description", prefs.BinLocationFrom, prefs.BinLocationTo));
                }
                // prefs.ProductTypeID follows the same rule as the other queries: above 0 filters
                // that type, -1 filters type 0, and anything else adds nothing.
                if (prefs.ProductTypeID > 0) {
                    criteria.Add(Restrict.Eq("product.ProductTypeID", prefs.ProductTypeID));
                }
                else if (prefs.ProductTypeID == -1) {
                    criteria.Add(Restrict.Eq("product.ProductTypeID", 0));
                }

                return criteria.List<DOProductStocktakeSnapshot>() as List<DOProductStocktakeSnapshot>;
            }
        }

        /// <summary>
        /// Returns undeleted stocktake audits whose ClosedDate falls within the inclusive date
        /// window, joined to both the product and the stocktake.
        /// </summary>
        public List<DOProductStocktakeAudit> GetProductStocktakeAuditsByDateAndReportParameters(DOProductStocktakeBatchPrefs prefs,
            int productLocationID, DateTime transDateFrom, DateTime transDateTo) {

            using (ISession session = OpenSession()) {
                ICriteria criteria = session.CreateCriteria(typeof(DOProductStocktakeAudit))
                    .Add(Restrict.Eq("IsDeleted", false))
                    .Add(Restrict.Between("ClosedDate", transDateFrom, transDateTo))
                    .CreateAlias("ProductObject", "product")
                    .CreateAlias("ProductStocktakeObject", "stocktake");
                // A productLocationID of 0 takes audits from every location; any other value keeps
                // only stocktakes at that location.
                if (productLocationID != 0) {
                    criteria.Add(Restrict.Eq("stocktake.ProductLocationID", productLocationID));
                }

                // The code, group, subgroup and type preference rules are the same as in the
                // snapshot query, except that there is no bin-location range.
                if (!(String.IsNullOrWhiteSpace(prefs.ProdCodeFrom)) || !(prefs.ProdCodeTo.Contains("ZZZZZ"))) {
                    criteria.Add(Restrict.Between("product.ProductCode", prefs.ProdCodeFrom, prefs.ProdCodeTo));
                }
                if (!(String.IsNullOrWhiteSpace(prefs.ProdGroupFrom)) || !(prefs.ProdGroupTo.Contains("ZZZZZ"))) {
                    criteria.CreateAlias("product.ProductGroupObject", "g")
                        .Add(Restrict.Between("g.Code", prefs.ProdGroupFrom, prefs.ProdGroupTo));
                }
                if (!(String.IsNullOrWhiteSpace(prefs.ProdSubGroupFrom)) || !(prefs.ProdSubGroupTo.Contains("ZZZZZ"))) {
                    criteria.CreateAlias("product.ProductSubGroupObject", "sg")
                        .Add(Restrict.Between("sg.Code", prefs.ProdSubGroupFrom, prefs.ProdSubGroupTo));
                }

                if (prefs.ProductTypeID > 0) {
                    criteria.Add(Restrict.Eq("product.ProductTypeID", prefs.ProductTypeID));
                }
                else if (prefs.ProductTypeID == -1) {
                    criteria.Add(Restrict.Eq("product.ProductTypeID", 0));
                }

                return criteria.List<DOProductStocktakeAudit>() as List<DOProductStocktakeAudit>;
            }
        }
        #endregion
    }
}
