/*
 * Reads lookup and reference data through NHibernate: standard notes, external and internal lookup
 * values, countries and staff members by department. Each method opens its own session through the
 * inherited OpenSession, runs one query, materialises the result and disposes the session before
 * returning. No state is shared between calls, so the methods can be called in any order.
 * Criteria-based methods filter by property-name strings, while the LINQ-based ones build a query
 * and add the optional active filter and the ordering before it runs. Every list query excludes
 * rows flagged IsDeleted, but the lookups by ID do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;

namespace Mellelix.DataAccess
{
    /// <summary>
    /// DAO for Lookup objects
    /// </summary>
    public class DALookup : DABase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="connectionString">Connection to use.</param>
        public DALookup(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Get all standard notes for the specified system entity.
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <returns>All standard notes for the specified system entity, otherwise an empty list.</returns>
        public List<DONoteValue> GetStandardNotes(MellelixEntity entity)
        {
            // The session lives only for this call, so the returned objects come back after their
            // session has been disposed.
            using (ISession session = OpenSession())
            {
                // Property names such as "EntityID" are plain strings checked only at runtime, so
                // they must match the mapped property names exactly. The four restrictions are
                // joined with AND, so a note is returned only if it is active, not deleted, has
                // EntityID -1 and belongs to the given entity.
                IList<DONoteValue> notes = session.CreateCriteria(typeof(DONoteValue))
                                              .Add(Restrictions.Eq("IsActive", true))
                                              .Add(Restrictions.Eq("IsDeleted", false))
                                              .Add(Restrictions.Eq("EntityID", -1))
                                              .Add(Restrictions.Eq("Entity", entity)).List<DONoteValue>();
                // The cast needs the runtime object returned by List<T>() to be a List<T>;
                // otherwise it throws InvalidCastException. The same holds for the other casts in
                // this class.
                return (List<DONoteValue>)notes;
            }
        }

        /// <summary>
        /// Get all standard notes for the instance.
        /// </summary>
        /// <returns>All standard notes for Instance</returns>
        public List<DONoteValue> GetStandardNotes()
        {
            using (ISession session = OpenSession())
            {
                // This matches the overload above except that it has no Entity restriction, so it
                // returns active, undeleted notes with EntityID -1 for every entity.
                IList<DONoteValue> notes = session.CreateCriteria(typeof(DONoteValue))
                                              .Add(Restrictions.Eq("IsActive", true))
                                              .Add(Restrictions.Eq("IsDeleted", false))
                                              .Add(Restrictions.Eq("EntityID", -1))
                                              .List<DONoteValue>();
                return (List<DONoteValue>)notes;
            }
        }

        /// <summary>
        /// Get a standard note.
        /// </summary>
        /// <param name="noteValueID">Instance</param>
        /// <returns>Standard Note</returns>
        public DONoteValue GetStandardNote(int noteValueID)
        {
            using (ISession session = OpenSession())
            {
                // The only filter is the ID, so inactive or deleted notes are returned as well.
                // UniqueResult gives null when no row matches and throws if more than one row
                // matches.
                DONoteValue note = session.CreateCriteria(typeof(DONoteValue)).Add(Restrictions.Eq("NoteValueID", noteValueID)).UniqueResult<DONoteValue>();
                return note;
            }
        }

        /// <summary>
        /// Get the lookup values for the specified lookup collection.
        /// </summary>
        /// <param name="collectionID">Lookup collection ID.</param>
        /// <param name="includeInactive">Indicator for whether to include inactive records.</param>
        /// <returns>All lookup external values for the specified collection, otherwise an empty list.</returns>
        public List<DOLookupExternal> GetLookupExternals(int collectionID, bool includeInactive)
        {
            using (ISession session = OpenSession())
            {
                // The query is only composed here and does not run yet, so the optional Where and
                // the OrderBy below become part of the same SQL statement.
                var query = from lookup in session.Query<DOLookupExternal>()
                            where
                                (!lookup.IsDeleted) &&
                                (lookup.Collection == collectionID)
                            select lookup;

                // With includeInactive false, only rows with IsActive true remain; with true,
                // inactive but undeleted rows are included too.
                if (!includeInactive)
                    query = query.Where(x => x.IsActive == true);

                query = query.OrderBy(x => x.Sequence);

                // ToList runs the query, and it must do so inside the using block, while the
                // session is still open.
                return query.ToList();
            }
        }

        /// <summary>
        /// Same as the collection-specific overload but across all collections, so values from
        /// different collections are mixed in one list ordered by Sequence.
        /// </summary>
        public List<DOLookupExternal> GetLookupExternals(bool includeInactive)
        {
            using (ISession session = OpenSession())
            {
                var query = from lookup in session.Query<DOLookupExternal>()
                            where
                                (!lookup.IsDeleted)
                            select lookup;

                if (!includeInactive)
                    query = query.Where(x => x.IsActive == true);

                query = query.OrderBy(x => x.Sequence);

                return query.ToList();
            }
        }

        /// <summary>
        /// Get the lookup value for the specified lookup collection and description.
        /// </summary>
        /// <param name="collectionID">LookupCollection ID</param>
        /// <param name="description">Lookup Value Description</param>
        public DOLookupExternal GetLookupExternal(int collectionID, string description)
        {
            using (ISession session = OpenSession())
            {
                // Description is matched exactly through Restrictions.Eq. If two active, undeleted
                // values in the collection share a description, UniqueResult throws instead of
                // picking one.
                var criteria = session.CreateCriteria<DOLookupExternal>()
                           .Add(Restrictions.Eq("IsActive", true))
                           .Add(Restrictions.Eq("IsDeleted", false))
                           .Add(Restrictions.Eq("Collection", collectionID))
                           .Add(Restrictions.Eq("Description", description));

                return criteria.UniqueResult<DOLookupExternal>();
            }
        }

        /// <summary>
        /// Looks up by LookupID alone, so inactive and deleted values can be returned. The result
        /// is null when the ID is not found.
        /// </summary>
        public DOLookupExternal GetLookupExternalByID(int lookupExternalID)
        {
            using (ISession session = OpenSession())
            {
                var criteria = session.CreateCriteria<DOLookupExternal>()
                           .Add(Restrictions.Eq("LookupID", lookupExternalID));

                return criteria.UniqueResult<DOLookupExternal>();
            }
        }

        public DOLookupExternal GetLookupExternalByCode(LookupExternal lookupType, string code, bool includeInactive)
        {
            using (ISession session = OpenSession())
            {
                // The enum is cast to int to compare with the integer Collection column. Both
                // sides are upper-cased, so "abc" matches a stored "ABC".
                var query = from lookup in session.Query<DOLookupExternal>()
                            where
                                (!lookup.IsDeleted) &&
                                (lookup.Collection == (int)lookupType) &&
                                (lookup.Code.ToUpper() == code.ToUpper())
                            select lookup;

                if (!includeInactive)
                    query = query.Where(x => x.IsActive == true);

                query = query.OrderBy(x => x.Sequence);

                // Duplicate codes do not throw here. Because of the ordering, FirstOrDefault
                // returns the match with the lowest Sequence, or null when nothing matches.
                return query.FirstOrDefault();
            }
        }

        /// <summary>
        /// Get the lookup value for the specified lookup collection and description.
        /// </summary>
        /// <param name="collectionID">LookupCollection ID</param>
        /// <param name="description">Lookup Value Description</param>
        public DOLookupInternal GetLookupInternalByDescription(int collectionID, string description)
        {
            using (ISession session = OpenSession())
            {
                // This is the internal-lookup counterpart of GetLookupExternal: only active,
                // undeleted values are searched, and it throws if the description is not unique in
                // the collection.
                var criteria = session.CreateCriteria(typeof(DOLookupInternal))
                           .Add(Restrictions.Eq("IsActive", true))
                           .Add(Restrictions.Eq("IsDeleted", false))
                           .Add(Restrictions.Eq("Collection", collectionID))
                           .Add(Restrictions.Eq("Description", description));

                return criteria.UniqueResult<DOLookupInternal>();
            }
        }

        /// <summary>
        /// Get the lookup values for the specified lookup collection.
        /// </summary>
        /// <param name="collectionID">LookupCollection ID.</param>
        /// <returns>All information for the specified collection, otherwise an empty list.</returns>
        public List<DOLookupInternal> GetLookupInternal(int collectionID)
        {
            using (ISession session = OpenSession())
            {
                // No order is applied, so rows come back in whatever order the database returns
                // them. Inactive values cannot be included here.
                IList<DOLookupInternal> lookups = session.CreateCriteria(typeof(DOLookupInternal))
                                              .Add(Restrictions.Eq("IsActive", true))
                                              .Add(Restrictions.Eq("IsDeleted", false))
                                              .Add(Restrictions.Eq("Collection", collectionID))
                                              .List<DOLookupInternal>();
                return (List<DOLookupInternal>)lookups;
            }
        }

        public List<DOLookupInternal> GetLookupInternals(bool includeInactive)
        {
            using (ISession session = OpenSession())
            {
                // Unlike the external lookups, this list is ordered by Description rather than
                // Sequence, and it covers every collection.
                var query = from lookup in session.Query<DOLookupInternal>()
                            where
                                (!lookup.IsDeleted)
                            select lookup;

                if (!includeInactive)
                    query = query.Where(x => x.IsActive == true);

                query = query.OrderBy(x => x.Description);

                return query.ToList();
            }
        }

        /// <summary>
        /// Get all countries from the system.
        /// </summary>
        /// <returns>All country records, otherwise an empty list.</returns>
        public List<DOCountry> GetCountries()
        {
            using (ISession session = OpenSession())
            {
                // Besides the active and undeleted filters, the row with CountryID 0 is left out
                // by the negated Eq restriction.
                IList<DOCountry> countryList = session.CreateCriteria(typeof(DOCountry))
                                                      .Add(Restrictions.Eq("IsActive", true))
                                                      .Add(Restrictions.Eq("IsDeleted", false))
                                                      .Add(Restrictions.Not(Restrictions.Eq("CountryID", 0)))
                                                      .List<DOCountry>();
                return (List<DOCountry>)countryList;
            }
        }

        /// <summary>
        /// Get staff members by department ID.
        /// </summary>
        /// <param name="departmentID">Department ID</param>
        /// <returns>Staff members</returns>
        public List<DOStaffMember> GetStaffMembersByDepartmentID(int departmentID)
        {
            using (ISession session = OpenSession())
            {
                // Restrictions.Gt("StaffMemberID", 9) keeps only IDs of 10 and above, so a staff
                // member with ID 9 or lower is never returned, even if they are active and in the
                // department.
                IList<DOStaffMember> list = session.CreateCriteria(typeof(DOStaffMember))
                                              .Add(Restrictions.Eq("IsActive", true))
                                              .Add(Restrictions.Eq("IsDeleted", false))
                                              .Add(Restrictions.Eq("DepartmentID", departmentID))
                                              .Add(Restrictions.Gt("StaffMemberID", 9))
                                              .List<DOStaffMember>();
                return (List<DOStaffMember>)list;
            }
        }
    }
}
