/*
 * Runs NHibernate queries for the fixed asset register: types, locations, type-location links,
 * groups, assets, depreciations, transactions, journals and reconciliation records. One method
 * also runs a bulk update. Each method opens its own session through OpenSession, builds a
 * Criteria, LINQ, named or HQL query, and materialises the results before the using block disposes
 * the session. No session or state is carried between calls, so callers can use the methods in any
 * order. Many queries skip soft-deleted rows through IsDeleted and the row whose key is 0, and
 * many also require IsActive. A date equal to GlobalConstants.MinimumDate stands for an unset
 * SoldDate, CommittedDate or purchase-date bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using NHibernate.Type;
using System.Data;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.CommonUtilities;
using log4net;

namespace Mellelix.DataAccess
{
    /// <summary>
    /// Database access class for functions used by the Fixed Asset Register
    /// </summary>
    public class DAFixedAsset : DABase
    {
        #region Constructors
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="connectionString">The database connection string to use</param>
        public DAFixedAsset(string connectionString) : base(connectionString) {}
        #endregion

        #region Fixed Asset Type
        /// <summary>
        /// Gets all FAR Types
        /// </summary>
        /// <param name="includeInactive">Whether to include inactive types</param>
        /// <returns>List of matching Fixed Asset Types</returns>
        public List<DOFixedAssetType> GetFixedAssetTypes(bool includeInactive)
        {
            // The session lives only for this call. LINQ queries run lazily, so ToList must be
            // called inside the using block, before the session is disposed.
            using (ISession session = OpenSession())
            {
                // Skips soft-deleted types and the type whose ID is 0, and sorts by the Sequence
                // of the linked GL code. The LINQ provider turns that ordering into a join on the
                // association.
                IQueryable<DOFixedAssetType> result = from type in session.Query<DOFixedAssetType>()
                             where type.IsDeleted == false
                             where type.FixedAssetTypeID != 0
                             orderby type.FixedAssetTypeGLCode.Sequence
                             select type;

                if (includeInactive == false)
                {
                    // The extra Where is added to the same IQueryable, so it still runs in SQL
                    // with the ordering above. With includeInactive true, inactive types are
                    // returned alongside active ones.
                    result = result.Where(x => x.IsActive == true);
                }

                return result.ToList<DOFixedAssetType>();

            }
        }
        #endregion

        #region Fixed Asset Depreciations
        /// <summary>
        /// Returns a list of fixed asset depreciations related to the given fixed asset type
        /// </summary>
        /// <param name="typeID">FAR Type to look up depreciations for</param>
        /// <returns>List of type depreciations</returns>
        public List<DOFixedAssetTypeDepreciation> GetFixedAssetTypeDepreciations(int typeID)
        {
            using (ISession session = OpenSession())
            {
                // Filters on the IsActive flag of the linked LookupExternalObject. A link row
                // whose lookup is inactive is dropped even though the link itself is not deleted.
                // No ordering is applied.
                var result = from type in session.Query<DOFixedAssetTypeDepreciation>()
                             where type.IsDeleted == false
                             where type.FixedAssetTypeID == typeID
                             where type.LookupExternalObject.IsActive
                             select type;

                return result.ToList<DOFixedAssetTypeDepreciation>();

            }
        }
        #endregion

        #region Fixed Asset Types
        /// <summary>
        /// Fetches an FAR Type by its user-supplied description
        /// </summary>
        /// <param name="description">Type Description to search for</param>
        /// <returns>Matching Type</returns>
        public DOFixedAssetType GetFixedAssetTypeByDescription(string description)
        {
            using (ISession session = OpenSession())
            {

                // Matches on Description alone, with no IsDeleted or IsActive restriction, so
                // deleted or inactive types with that description are also candidates.
                var criteria = session.CreateCriteria<DOFixedAssetType>()
                        .Add(Restrictions.Eq("Description", description));

                // UniqueResult returns null when nothing matches and throws
                // NonUniqueResultException when more than one row does.
                return criteria.UniqueResult<DOFixedAssetType>();

            }
        }
        /// <summary>
        /// Returns an FAR Type by its ID
        /// </summary>
        /// <param name="typeID">Type ID to search for</param>
        /// <returns>Matching Type</returns>
        public DOFixedAssetType GetFixedAssetTypeByID(int typeID)
        {
            using (ISession session = OpenSession())
            {

                // Looks up by key with no deleted or active check, so the row is returned whatever
                // its status, and ID 0 is not excluded.
                var criteria = session.CreateCriteria<DOFixedAssetType>()
                        .Add(Restrictions.Eq("FixedAssetTypeID", typeID));

                return criteria.UniqueResult<DOFixedAssetType>();

            }
        }
        #endregion

        #region Fixed Asset Locations
        /// <summary>
        /// Retrieves all FAR Locations
        /// </summary>
        /// <param name="includeInactive">Whether to also return inactive locations</param>
        /// <returns>List of matching locations</returns>
        public List<DOFixedAssetLocation> GetFixedAssetLocations(bool includeInactive)
        {
            using (ISession session = OpenSession())
            {
                // Same shape as GetFixedAssetTypes: skips deleted rows and key 0, and sorts by the
                // linked GL code's Sequence before the optional active filter is appended.
                IQueryable<DOFixedAssetLocation> result = from loc in session.Query<DOFixedAssetLocation>()
                             where loc.IsDeleted == false
                             where loc.FixedAssetLocationID != 0
                             orderby loc.FixedAssetLocationGLCode.Sequence
                             select loc;

                if (includeInactive == false)
                {
                    result = result.Where(x => x.IsActive == true);
                }

                return result.ToList<DOFixedAssetLocation>();

            }
        }
        /// <summary>
        /// Fetches an FAR Location by its user-supplied description
        /// </summary>
        /// <param name="description">Location Description to search for</param>
        /// <returns>Matching Location</returns>
        public DOFixedAssetLocation GetFixedAssetLocationByDescription(string description)
        {
            using (ISession session = OpenSession())
            {

                // As with types, deleted and inactive locations are not excluded, and a
                // description shared by two rows makes UniqueResult throw.
                var criteria = session.CreateCriteria<DOFixedAssetLocation>()
                        .Add(Restrictions.Eq("Description", description));

                return criteria.UniqueResult<DOFixedAssetLocation>();

            }
        }
        /// <summary>
        /// Returns an FAR Location by its ID
        /// </summary>
        /// <param name="locationID">Location ID to search for</param>
        /// <returns>Matching Location</returns>
        public DOFixedAssetLocation GetFixedAssetLocationByID(int locationID)
        {
            using (ISession session = OpenSession())
            {

                // No status filter, so a deleted or inactive location is still returned by its ID.
                var criteria = session.CreateCriteria<DOFixedAssetLocation>()
                        .Add(Restrictions.Eq("FixedAssetLocationID", locationID));

                return criteria.UniqueResult<DOFixedAssetLocation>();

            }
        }
        #endregion

        #region Fixed Asset Type Locations
        /// <summary>
        /// Retrieves all type to location relationships for a given type
        /// </summary>
        /// <param name="typeID">Type ID to retrieves all type locations for</param>
        /// <returns>List of matching relationships</returns>
        public List<DOFixedAssetTypeLoc> GetFixedAssetTypeLocations(int typeID)
        {
            using (ISession session = OpenSession())
            {

                // Active status is not checked here, so inactive links come back with active ones.
                // The Not(Eq(...,0)) drops the link row whose key is 0.
                IList<DOFixedAssetTypeLoc> list = session.CreateCriteria(typeof(DOFixedAssetTypeLoc))
                                                         .Add(Restrictions.Eq("IsDeleted", false))
                                                         .Add(Restrictions.Eq("FixedAssetTypeID", typeID))
                                                         .Add(Restrictions.Not(Restrictions.Eq("FixedAssetTypeLocID", 0)))
                                                         .List<DOFixedAssetTypeLoc>();

                // The direct cast succeeds only if the IList produced by List<T> is a List<T> at
                // runtime; otherwise it throws InvalidCastException. The other list-returning
                // methods below cast the same way.
                return (List<DOFixedAssetTypeLoc>)list;
            }
        }
        /// <summary>
        /// Retrieves a specific FAR Type Location relationship by type and location IDs
        /// </summary>
        /// <param name="typeID">The type ID to look up</param>
        /// <param name="locationID">The location ID to look up</param>
        /// <returns>The FAR Type Location Relationship (Null if not found)</returns>
        public DOFixedAssetTypeLoc GetFixedAssetTypeLocation(int typeID, int locationID)
        {
            using (ISession session = OpenSession())
            {

                // Unlike GetFixedAssetTypeLocations, this also requires IsActive, so an inactive
                // link for the pair reads as not found.
                var result = from typeLoc in session.Query<DOFixedAssetTypeLoc>()
                             where typeLoc.IsDeleted == false
                             where typeLoc.IsActive == true
                             where typeLoc.FixedAssetTypeLocID != 0
                             where typeLoc.FixedAssetTypeID == typeID
                             where typeLoc.FixedAssetLocationID == locationID
                             select typeLoc;

                // SingleOrDefault gives null when the pair has no active, undeleted link and
                // throws if it has more than one.
                return result.SingleOrDefault();

            }
        }
        
        /// <summary>
        /// Does the same as GetFixedAssetTypeLocations but keyed on the location instead of the
        /// type. Inactive links are included here too.
        /// </summary>
        public List<DOFixedAssetTypeLoc> GetFixedAssetTypeLocationsByLocationID(int locationID)
        {
            using (ISession session = OpenSession())
            {

                IList<DOFixedAssetTypeLoc> list = session.CreateCriteria(typeof(DOFixedAssetTypeLoc))
                                                         .Add(Restrictions.Eq("IsDeleted", false))
                                                         .Add(Restrictions.Eq("FixedAssetLocationID", locationID))
                                                         .Add(Restrictions.Not(Restrictions.Eq("FixedAssetTypeLocID", 0)))
                                                         .List<DOFixedAssetTypeLoc>();

                return (List<DOFixedAssetTypeLoc>)list;
            }
        }
        #endregion

        #region Fixed Asset Groups
        /// <summary>
        /// Retrieves all FAR Groups
        /// </summary>
        /// <returns>List of matching groups</returns>
        public List<DOFixedAssetGroup> GetFixedAssetGroups()
        {
            using (ISession session = OpenSession())
            {

                // Only active, undeleted groups, excluding key 0, with no ordering applied, so the
                // order is whatever the database returns.
                IList<DOFixedAssetGroup> list = session.CreateCriteria(typeof(DOFixedAssetGroup))
                                                       .Add(Restrictions.Eq("IsDeleted", false))
                                                       .Add(Restrictions.Eq("IsActive", true))
                                                       .Add(Restrictions.Not(Restrictions.Eq("FixedAssetGroupID", 0)))
                                                       .List<DOFixedAssetGroup>();

                return (List<DOFixedAssetGroup>)list;
            }
        }
        /// <summary>
        /// Fetches an FAR Group by its name
        /// </summary>
        /// <param name="name">Group Name to search for</param>
        /// <returns>Matching Group</returns>
        public DOFixedAssetGroup GetFixedAssetGroupByName(string name)
        {
            using (ISession session = OpenSession())
            {

                // Requires IsActive but not IsDeleted, so a deleted group still flagged active can
                // match. Two active groups with the same name make UniqueResult throw.
                var criteria = session.CreateCriteria<DOFixedAssetGroup>()
                                      .Add(Restrictions.Eq("GroupName", name))
                                      .Add(Restrictions.Eq("IsActive", true));

                return criteria.UniqueResult<DOFixedAssetGroup>();

            }
        }

        #endregion

        #region Fixed Assets
        /// <summary>
        /// Runs a search on assets using the given view def result fields and search parameters
        /// </summary>
        /// <param name="viewDefID">The ViewDef ID to retrieve result fields for</param>
        /// <param name="includeActive">Whether to include active assets</param>
        /// <param name="includeInactive">Whether to include inactive assets</param>
        /// <param name="includeSold">Whether to include assets marked as sold</param>
        /// <returns>List of assets (With Specified Result Fields)</returns>
        public List<DOFixedAssetResult> SearchFixedAssets(int viewDefID, bool includeActive, bool includeInactive, bool includeSold)
        {
            using (ISession session = OpenSession())
            {
                // Runs the named query FixedAssetSearch from the NHibernate mappings. Which
                // columns come back, and how the three include flags combine, is decided by that
                // query rather than here.
                IQuery query = session.GetNamedQuery("FixedAssetSearch");

                query.SetParameter("ViewDefID", viewDefID);
                query.SetParameter("IncludeActive", includeActive);
                query.SetParameter("IncludeInactive", includeInactive);
                query.SetParameter("IncludeSold", includeSold);
                // AliasToBean sets each DOFixedAssetResult property whose name matches a column
                // alias in the result. The aliases in the named query must therefore line up with
                // the property names, or the transform throws.
                query.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(DOFixedAssetResult)));

                // List<T> runs the query inside the session. The cast to List<T> has the same
                // runtime-type requirement as the other list methods.
                List<DOFixedAssetResult> result = (List<DOFixedAssetResult>)query.List<DOFixedAssetResult>();

                return result;
            }
        }
        /// <summary>
        /// Fetches the given Fixed Asset DO By Code
        /// </summary>
        /// <param name="code">Asset Code to Fetch</param>
        /// <returns>Matching Fixed Asset (Null if not found)</returns>
        public DOFixedAsset GetFixedAssetByAssetCode(string code)
        {
            using (ISession session = OpenSession())
            {

                // Skips soft-deleted assets, so a code that belongs to a deleted asset and a live
                // one finds only the live one. Two undeleted assets sharing a code make
                // UniqueResult throw.
                var criteria = session.CreateCriteria<DOFixedAsset>()
                                      .Add(Restrictions.Eq("AssetCode", code))
                                      .Add(Restrictions.Eq("IsDeleted", false));

                DOFixedAsset result = criteria.UniqueResult<DOFixedAsset>();

                return result;

            }
        }
        /// <summary>
        /// Fetches the given Fixed Asset DO By ID
        /// </summary>
        /// <param name="assetID">Asset ID to Fetch</param>
        /// <returns>Matching Fixed Asset (Null if not found)</returns>
        public DOFixedAsset GetFixedAssetByAssetID(int assetID)
        {
            using (ISession session = OpenSession())
            {

                // No IsDeleted check, so a deleted asset is still returned by its ID. Null comes
                // back when no row has that ID.
                var criteria = session.CreateCriteria<DOFixedAsset>()
                                      .Add(Restrictions.Eq("AssetID", assetID));

                DOFixedAsset result = criteria.UniqueResult<DOFixedAsset>();

                return result;

            }
        }
        #endregion

        #region Fixed Asset Depreciation
        /// <summary>
        /// Returns a list of all depreciation objects in the FAR
        /// </summary>
        /// <param name="collectionID">The ID of the depr. collection to return</param>
        /// <param name="includeActive">Whether to also return active Depreciations</param>
        /// <param name="includeInactive">Whether to also return inactive Depreciations</param>
        /// <returns>All Depreciations in the table</returns>
        public List<DOLookupExternal> GetDepreciations(int collectionID, bool includeActive, bool includeInactive)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOLookupExternal));

                // With includeActive false, only rows with IsActive false are kept.
                if (includeActive == false)
                {
                    criteria.Add(Restrictions.Eq("IsActive", false));
                }

                // With includeInactive false, only rows with IsActive true are kept. If both flags
                // are false, both restrictions are ANDed, no row can meet them, and the list is
                // empty. If both are true, status is not filtered at all.
                if (includeInactive == false)
                {
                    criteria.Add(Restrictions.Eq("IsActive", true));
                }

                // Limits the result to one Collection and sorts by IsSystem ascending, which puts
                // rows with IsSystem false before those with true. Order within each of the two
                // groups is not set.
                IList<DOLookupExternal> list = criteria.Add(Restrictions.Eq("IsDeleted", false))
                                                       .Add(Restrictions.Eq("Collection", collectionID))
                                                       .AddOrder(Order.Asc("IsSystem"))
                                                       .List<DOLookupExternal>();

                return (List<DOLookupExternal>)list;
            }
        }


        /// <summary>
        /// Returns a list of all assets with the given depreciation ID
        /// </summary>
        /// <param name="lookupExternalID">The deprecition ID to search for</param>
        /// <returns>matching asset depreciation</returns>
        public List<DOAssetDepreciation> GetAssetDepreciationsByID(int lookupExternalID)
        {
            using (ISession session = OpenSession())
            {
                // CreateAlias joins the Depreciation association under the alias depreciation, so
                // the restriction below can filter on that entity's LookupID.
                ICriteria criteria = session.CreateCriteria(typeof(DOAssetDepreciation))
                                            .CreateAlias("Depreciation", "depreciation");

                // Keeps undeleted asset-depreciation rows whose linked depreciation has the given
                // LookupID, excluding the row whose key is 0.
                IList<DOAssetDepreciation> list = criteria.Add(Restrictions.Eq("IsDeleted", false))
                                                          .Add(Restrictions.Eq("depreciation.LookupID", lookupExternalID))
                                                          .Add(Restrictions.Not(Restrictions.Eq("AssetDepreciationID", 0)))
                                                          .List<DOAssetDepreciation>();

                return (List<DOAssetDepreciation>)list;
            }
        }
        #endregion

        #region Fixed Asset Transactions
        /// <summary>
        /// Returns all FAR Transactions matching the given criteria
        /// </summary>
        /// <returns>Matching FAR Transactions</returns>
        public List<DOFixedAssetTransaction> GetFixedAssetTransactions(Expression<Func<DOFixedAssetTransaction, bool>> criteria)
        {
            using (ISession session = OpenSession())
            {
                // Fixed filters: only active, undeleted transactions are considered before the
                // caller's predicate is applied.
                var result = from tran in session.Query<DOFixedAssetTransaction>()
                             where tran.IsDeleted == false
                             where tran.IsActive == true
                             select tran;

                // The caller's expression is ANDed onto the query and translated by the NHibernate
                // LINQ provider. It may use only members and calls the provider can turn into SQL,
                // and a null expression fails in Where.
                result = result.Where(criteria);

                return result.ToList<DOFixedAssetTransaction>();
            }
        }

        public List<DOFixedAssetTransaction> GetFixedAssetTransactions(int assetID, int lookupDepreciationID, DateTime startDate, DateTime endDate)
        {
            using (ISession session = OpenSession())
            {
                // Keeps one asset's transactions dated from startDate to endDate inclusive and
                // leaves out disposals. It takes rows with LookupExternalID 0 as well as those for
                // the given depreciation. For lookupDepreciationID 5, rows with 0 or 5 are
                // returned. Both enums are cast to int, so the stored numeric values are compared.
                var result = from tran in session.Query<DOFixedAssetTransaction>()
                             where tran.IsDeleted == false
                             where tran.IsActive == true
                             where tran.EntityID == assetID && (int)tran.TransactionType != (int)AssetTransactionType.Disposal &&
                                    (tran.LookupExternalID == 0 || tran.LookupExternalID == lookupDepreciationID) &&
                                    (tran.TransactionDate >= startDate && tran.TransactionDate <= endDate)
                             select tran;
                
                return result.ToList<DOFixedAssetTransaction>();
            }
        }

        public List<DOFixedAssetTransaction> GetFixedAssetTransactionsByType(AssetTransactionType type, int assetID)
        {
            using (ISession session = OpenSession())
            {
                // TransactionType is compared against the enum value passed in. There is no date
                // filter, so the asset's transactions of that type from any date are returned.
                IList<DOFixedAssetTransaction> list = session.CreateCriteria(typeof(DOFixedAssetTransaction))
                                                             .Add(Restrictions.Eq("IsDeleted", false))
                                                             .Add(Restrictions.Eq("IsActive", true))
                                                             .Add(Restrictions.Eq("EntityID", assetID))
                                                             .Add(Restrictions.Eq("TransactionType", type))
                                                             .List<DOFixedAssetTransaction>();

                return (List<DOFixedAssetTransaction>)list;
            }
        }

        public List<DOFixedAssetTransaction> GetFixedAssetTransactionsByAuditNum(int auditNum)
        {
            using (ISession session = OpenSession())
            {
                // No IsDeleted or IsActive filter, so every transaction carrying the audit number
                // is returned, including deleted and inactive ones.
                IList<DOFixedAssetTransaction> list = session.CreateCriteria(typeof(DOFixedAssetTransaction))
                                                             .Add(Restrictions.Eq("AuditNum", auditNum))
                                                             .List<DOFixedAssetTransaction>();

                return (List<DOFixedAssetTransaction>)list;
            }
        }

        public List<DOFixedAssetJournal> GetFixedAssetJournalsByAuditNum(int auditNum)
        {
            using (ISession session = OpenSession())
            {
                // Likewise returns every journal with the audit number, whatever its status.
                IList<DOFixedAssetJournal> list = session.CreateCriteria(typeof(DOFixedAssetJournal))
                                                             .Add(Restrictions.Eq("AuditNum", auditNum))
                                                             .List<DOFixedAssetJournal>();

                return (List<DOFixedAssetJournal>)list;
            }
        }

        public List<DOFixedAssetTransaction> GetFixedAssetTransactionsAll(int assetID, DateTime startDate, DateTime endDate)
        {
            using (ISession session = OpenSession())
            {
                // Restrictions.Between is inclusive at both ends, so transactions dated exactly on
                // startDate or endDate are included. There is no type filter, so disposals appear,
                // unlike in the four-argument GetFixedAssetTransactions.
                IList<DOFixedAssetTransaction> list = session.CreateCriteria(typeof(DOFixedAssetTransaction))
                                                             .Add(Restrictions.Eq("IsDeleted", false))
                                                             .Add(Restrictions.Eq("IsActive", true))
                                                             .Add(Restrictions.Eq("EntityID", assetID))
                                                             .Add(Restrictions.Between("TransactionDate", startDate, endDate))
                                                             .List<DOFixedAssetTransaction>();

                return (List<DOFixedAssetTransaction>)list;
            }
        }

        public List<DOFixedAssetTransaction> GetFixedAssetTransactionsByDepreciationAndAsset(int lookupDepreciationID, int assetID, DateTime startDate, DateTime endDate)
        {
            using (ISession session = OpenSession())
            {
                // Like GetFixedAssetTransactionsAll but narrowed to one depreciation by exact
                // match. Rows with LookupExternalID 0 are not added in, as they are in the
                // four-argument overload.
                IList<DOFixedAssetTransaction> list = session.CreateCriteria(typeof(DOFixedAssetTransaction))
                                                             .Add(Restrictions.Eq("IsDeleted", false))
                                                             .Add(Restrictions.Eq("IsActive", true))
                                                             .Add(Restrictions.Eq("LookupExternalID", lookupDepreciationID))
                                                             .Add(Restrictions.Eq("EntityID", assetID))
                                                             .Add(Restrictions.Between("TransactionDate", startDate, endDate))
                                                             .List<DOFixedAssetTransaction>();

                return (List<DOFixedAssetTransaction>)list;
            }
        }

        public List<DOFixedAssetTransaction> GetFixedAssetTransactionsByDepreciation(int lookupDepreciationID, DateTime startDate, DateTime endDate)
        {
            using (ISession session = OpenSession())
            {
                // Returns the transactions of every asset for one depreciation within the
                // inclusive date range.
                IList<DOFixedAssetTransaction> list = session.CreateCriteria(typeof(DOFixedAssetTransaction))
                                                             .Add(Restrictions.Eq("IsDeleted", false))
                                                             .Add(Restrictions.Eq("IsActive", true))
                                                             .Add(Restrictions.Eq("LookupExternalID", lookupDepreciationID))
                                                             .Add(Restrictions.Between("TransactionDate", startDate, endDate))
                                                             .List<DOFixedAssetTransaction>();

                return (List<DOFixedAssetTransaction>)list;
            }
        }
        #endregion

        #region Fixed Asset Labels
        public List<DOFixedAsset> GetFixedAssets(bool includeSold)
        {
            using (ISession session = OpenSession())
            {
                // The criterion stays null when sold assets are wanted, and the null check below
                // then adds nothing.
                ICriterion criterion = null;
                if (includeSold == false)
                {
                    // A SoldDate equal to GlobalConstants.MinimumDate is how these queries
                    // recognise an unsold asset, so excluding sold assets means requiring that
                    // value.
                    criterion = Restrictions.Eq("SoldDate", GlobalConstants.MinimumDate);
                }
                
                ICriteria criteria = session.CreateCriteria(typeof(DOFixedAsset));
                
                if (criterion != null)
                {
                    criteria.Add(criterion);
                }
                
                // Applies the fixed filters to every call: undeleted, active, and not the asset
                // whose key is 0.
                IList<DOFixedAsset> list = criteria.Add(Restrictions.Eq("IsDeleted", false))
                                                   .Add(Restrictions.Eq("IsActive", true))
                                                   .Add(Restrictions.Not(Restrictions.Eq("AssetID", 0)))
                                                   .List<DOFixedAsset>();

                return (List<DOFixedAsset>)list;
            }
        }
        
        public List<DOFixedAsset> GetFixedAssets(List<ICriterion> criterions)
        {
            using (ISession session = OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(DOFixedAsset));
                
                // Each caller criterion is ANDed with the fixed filters below. An empty list
                // returns every active, undeleted asset, and a null list throws in the foreach.
                foreach (var criterion in criterions)
                {
                    criteria.Add(criterion);
                }

                IList<DOFixedAsset> list = criteria.Add(Restrictions.Eq("IsDeleted", false))
                                                   .Add(Restrictions.Eq("IsActive", true))
                                                   .Add(Restrictions.Not(Restrictions.Eq("AssetID", 0)))
                                                   .List<DOFixedAsset>();

                return (List<DOFixedAsset>)list;
            }
        }

        /// <summary>
        /// Builds a filtered asset list from a mix of optional and always-applied bounds.
        /// </summary>
        public List<DOFixedAsset> GetFixedAssetLabels(string serialNumberFrom, string serialNumberTo, string assetCodeFrom, string assetCodeTo, 
                                                      DateTime purchaseDateFrom, DateTime purchaseDateTo, int assetType, int assetLocation, bool includeSold)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOFixedAsset));

                // A value of 0 for assetType or assetLocation means no filter on that field.
                if (assetType != 0)
                {
                    criteria.Add(Restrictions.Eq("AssetTypeID", assetType));
                }               

                if (assetLocation != 0)
                {
                    criteria.Add(Restrictions.Eq("AssetLocationID", assetLocation));
                }
                
                if (includeSold == false)
                {
                    criteria.Add(Restrictions.Eq("SoldDate", GlobalConstants.MinimumDate));
                }

                // Makes the purchase-date range open-ended: a from date with no to date has its to
                // date widened to GlobalConstants.MaximumDate, so everything bought on or after
                // the from date matches.
                if (purchaseDateFrom != GlobalConstants.MinimumDate && purchaseDateTo == GlobalConstants.MinimumDate)
                {
                    purchaseDateTo = GlobalConstants.MaximumDate;
                }

                // The purchase-date filter applies only when the from date is set. When
                // purchaseDateFrom is MinimumDate, any to date is ignored. This check must come
                // after the widening step, which is what lets a lone from date pass it.
                if (purchaseDateFrom != GlobalConstants.MinimumDate && purchaseDateTo != GlobalConstants.MinimumDate)
                {
                    criteria.Add(Restrictions.Between("PurchaseDate", purchaseDateFrom, purchaseDateTo));
                }

                // The asset code and serial number ranges are always applied, inclusive, and
                // compared as strings in the database, so "A10" falls between "A1" and "A2". There
                // is no IsActive filter here, unlike GetFixedAssets.
                IList<DOFixedAsset> list = criteria.Add(Restrictions.Between("AssetCode", assetCodeFrom, assetCodeTo))
                                                   .Add(Restrictions.Between("SerialNumber", serialNumberFrom, serialNumberTo))
                                                   .Add(Restrictions.Not(Restrictions.Eq("AssetID", 0)))
                                                   .Add(Restrictions.Eq("IsDeleted", false))
                                                   .List<DOFixedAsset>();

                // The as cast returns null, instead of throwing, if the list is not a List<T> at
                // runtime.
                return list as List<DOFixedAsset>;
            }
        }
        #endregion

        #region Fixed Asset Journals
        public List<DOFixedAssetJournal> GetFixedAssetJournals(int exportID)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOFixedAssetJournal));

                // Both branches restrict ExportID to the value passed, since the else branch runs
                // only when exportID is 0. Passing 0 therefore returns the journals whose ExportID
                // is 0.
                if (exportID != 0)
                {
                    criteria.Add(Restrictions.Eq("ExportID", exportID));
                }
                else
                {
                    criteria.Add(Restrictions.Eq("ExportID", 0));
                }

                // Excludes the journal whose key is 0. There is no deleted or active filter and no
                // ordering.
                IList<DOFixedAssetJournal> list = criteria.Add(Restrictions.Not(Restrictions.Eq("JournalID", 0)))
                                                          .List<DOFixedAssetJournal>();

                return list as List<DOFixedAssetJournal>;
            }
        }

        public List<DOFixedAssetJournalExport> GetJournalExports()
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOFixedAssetJournalExport));

                // Returns every export except the one with key 0, with no status filter and no
                // ordering.
                IList<DOFixedAssetJournalExport> list = criteria.Add(Restrictions.Not(Restrictions.Eq("JournalExportID", 0)))
                                                                .List<DOFixedAssetJournalExport>();

                return list as List<DOFixedAssetJournalExport>;
            }
        }
        #endregion

        #region Fixed Asset Reconciliation
        public DOFixedAssetReconciliation GetCurrentReconciliation()
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOFixedAssetReconciliation));

                // The current reconciliation is the one whose CommittedDate is still MinimumDate.
                // The result is null if there is none, and UniqueResult throws if more than one is
                // uncommitted.
                ICriteria query = criteria.Add(Restrictions.Not(Restrictions.Eq("FixedAssetReconciliationID", 0)))
                                          .Add(Restrictions.Eq("CommittedDate", GlobalConstants.MinimumDate));

                return query.UniqueResult<DOFixedAssetReconciliation>(); 
            }
        }

        public DOFixedAssetRecUser GetCurrentRecUser(DOFixedAssetReconciliation rec, DOStaffMember staff, DOFixedAssetLocation loc)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOFixedAssetRecUser));

                // Restrictions on the entity-valued associations compare by the entities'
                // identifiers, so rec, loc and staff need persisted IDs. The row must match all
                // three, deleted and inactive rows are not excluded, and two rows for the same
                // trio make UniqueResult throw.
                ICriteria query = criteria.Add(Restrictions.Not(Restrictions.Eq("FixedAssetRecUserID", 0)))
                                          .Add(Restrictions.Eq("Reconciliation", rec))
                                          .Add(Restrictions.Eq("FixedAssetLocation", loc))
                                          .Add(Restrictions.Eq("StaffMember", staff));

                return query.UniqueResult<DOFixedAssetRecUser>();
            }
        }

        public List<DOFixedAssetRecUser> GetEnrolledRecUsers(DOFixedAssetReconciliation rec)
        {
            using (ISession session = OpenSession())
            {
                // Returns every active, undeleted user row linked to the reconciliation, across
                // all locations.
                IList<DOFixedAssetRecUser> list = session.CreateCriteria(typeof(DOFixedAssetRecUser))
                                                         .Add(Restrictions.Eq("IsDeleted", false))
                                                         .Add(Restrictions.Eq("IsActive", true))
                                                         .Add(Restrictions.Eq("Reconciliation", rec))
                                                         .List<DOFixedAssetRecUser>();

                return (List<DOFixedAssetRecUser>)list;
            }
        }

        public List<DOFixedAssetRecAsset> GetRecAssetsByLoc(DOFixedAssetReconciliation rec, DOFixedAssetLocation loc)
        {
            using (ISession session = OpenSession())
            {
                // Narrows the reconciliation's active, undeleted assets to those whose
                // EnteredLocation is loc.
                IList<DOFixedAssetRecAsset> list = session.CreateCriteria(typeof(DOFixedAssetRecAsset))
                                                          .Add(Restrictions.Not(Restrictions.Eq("FixedAssetRecAssetID", 0)))
                                                          .Add(Restrictions.Eq("IsDeleted", false))
                                                          .Add(Restrictions.Eq("IsActive", true))
                                                          .Add(Restrictions.Eq("Reconciliation", rec))
                                                          .Add(Restrictions.Eq("EnteredLocation", loc))
                                                          .List<DOFixedAssetRecAsset>();

                return (List<DOFixedAssetRecAsset>)list;
            }
        }

        public List<DOFixedAssetRecAsset> GetRecAssetsByRec(DOFixedAssetReconciliation rec)
        {
            using (ISession session = OpenSession())
            {
                // Same filters as GetRecAssetsByLoc without the location restriction, so it covers
                // every location in the reconciliation.
                IList<DOFixedAssetRecAsset> list = session.CreateCriteria(typeof(DOFixedAssetRecAsset))
                                                          .Add(Restrictions.Not(Restrictions.Eq("FixedAssetRecAssetID", 0)))
                                                          .Add(Restrictions.Eq("IsDeleted", false))
                                                          .Add(Restrictions.Eq("IsActive", true))
                                                          .Add(Restrictions.Eq("Reconciliation", rec))
                                                          .List<DOFixedAssetRecAsset>();

                return (List<DOFixedAssetRecAsset>)list;
            }
        }

        /// <summary>
        /// Gets the list of Fixed Assets for a FAR Location
        /// </summary>
        /// <param name="loc">Fixed Asset Location</param>
        /// <returns>List of Fixed Assets</returns>
        public List<DOFixedAsset> GetFixedAssetsByLocation(DOFixedAssetLocation loc)
        {
            using (ISession session = OpenSession())
            {
                // loc.FixedAssetLocationID is read while the criteria are built, so a null loc
                // throws NullReferenceException. Sold assets are excluded through the MinimumDate
                // SoldDate check.
                IList<DOFixedAsset> list = session.CreateCriteria(typeof(DOFixedAsset))
                                                  .Add(Restrictions.Not(Restrictions.Eq("AssetID", 0)))
                                                  .Add(Restrictions.Eq("IsDeleted", false))
                                                  .Add(Restrictions.Eq("IsActive", true))
                                                  .Add(Restrictions.Eq("AssetLocationID", loc.FixedAssetLocationID))
                                                  .Add(Restrictions.Eq("SoldDate", GlobalConstants.MinimumDate))
                                                  .List<DOFixedAsset>();

                return (List<DOFixedAsset>)list;
            }
        }

        /// <summary>
        /// Gets the list of Fixed Assets for a Fixed Asset Type
        /// </summary>
        /// <param name="type">Fixed Asset Type</param>
        /// <returns>List of Fixed Assets</returns>
        public List<DOFixedAsset> GetFixedAssetsByType(DOFixedAssetType type)
        {
            using (ISession session = OpenSession())
            {
                // Same as GetFixedAssetsByLocation but keyed on type.FixedAssetTypeID, which is
                // also read before the query runs.
                IList<DOFixedAsset> list = session.CreateCriteria(typeof(DOFixedAsset))
                                                  .Add(Restrictions.Not(Restrictions.Eq("AssetID", 0)))
                                                  .Add(Restrictions.Eq("IsDeleted", false))
                                                  .Add(Restrictions.Eq("IsActive", true))
                                                  .Add(Restrictions.Eq("AssetTypeID", type.FixedAssetTypeID))
                                                  .Add(Restrictions.Eq("SoldDate", GlobalConstants.MinimumDate))
                                                  .List<DOFixedAsset>();

                return (List<DOFixedAsset>)list;
            }
        }

        public DOFixedAssetRecAsset GetRecAssetByFixedAssetandRec(DOFixedAssetReconciliation rec, DOFixedAsset asset)
        {
            using (ISession session = OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(DOFixedAssetRecAsset));

                // Finds one asset's row in one reconciliation without checking deleted or active
                // flags. The result is null if there is none, and UniqueResult throws if there are
                // several.
                ICriteria query = criteria.Add(Restrictions.Not(Restrictions.Eq("FixedAssetRecAssetID", 0)))
                                          .Add(Restrictions.Eq("Reconciliation", rec))
                                          .Add(Restrictions.Eq("FixedAsset", asset));

                return query.UniqueResult<DOFixedAssetRecAsset>();
            }
        }
        
        public DOFixedAssetRecAsset GetFixedAssetRecAssetByID(int recAssetID)
        {
            using (ISession session = OpenSession())
            {

                // Looks up by key with no status filter. Null comes back when the ID does not
                // exist.
                var criteria = session.CreateCriteria<DOFixedAssetRecAsset>()
                                      .Add(Restrictions.Eq("FixedAssetRecAssetID", recAssetID));

                DOFixedAssetRecAsset result = criteria.UniqueResult<DOFixedAssetRecAsset>();


                return result;
            }
        }
        #endregion

        #region Dev Only

        public void SetFixedAssetCanAdjustStatus()
        {
            using (ISession session = OpenSession())
            {
                using (ITransaction transaction = session.BeginTransaction())
                {
                    // HQL bulk update with no where clause: it sets HasFinYearRollover to true on
                    // every DOFixedAsset row, including deleted and sold ones. A bulk HQL
                    // statement runs directly in the database, so entities already loaded in other
                    // sessions keep their old value.
                    session.CreateQuery("update DOFixedAsset fa set fa.HasFinYearRollover=:HasFinYearRollover")
                        .SetBoolean("HasFinYearRollover", true)
                        .ExecuteUpdate();

                    // If Commit is not reached, disposing the transaction rolls it back, so the
                    // update persists only when this line runs.
                    transaction.Commit();
                }
            }
        }
        #endregion
    }
}
