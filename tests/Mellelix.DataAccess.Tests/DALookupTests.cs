/*
 * Checks DALookup's queries for standard notes, external and internal lookups, countries and staff
 * against the test database. Each test clears one table, puts in rows that differ in one flag or
 * key, and compares the returned IDs, in order, with the expected rows.
 */
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Xunit;

namespace Mellelix.DataAccess.Tests
{
    public class DALookupTests
    {
        private readonly DALookup _lookup = new DALookup(Db.ConnectionString);

        /// <summary>
        /// Takes the first property reflection lists for T and casts it to int, so each object's
        /// first property must be its int ID; the arrays keep result order.
        /// </summary>
        private static int[] Ids<T>(IEnumerable<T> rows) => rows.Select(r => (int)typeof(T).GetProperties()[0].GetValue(r)).ToArray();

        private static DONoteValue Note(int entityID, MellelixEntity entity, bool active = true, bool deleted = false) =>
            new DONoteValue { EntityID = entityID, Entity = entity, IsActive = active, IsDeleted = deleted };

        private static DOLookupExternal Ext(int collection, string code, string description, int sequence, bool active = true, bool deleted = false) =>
            new DOLookupExternal { Collection = collection, Code = code, Description = description, Sequence = sequence, IsActive = active, IsDeleted = deleted };

        private static DOLookupInternal Int(int collection, string description, bool active = true, bool deleted = false) =>
            new DOLookupInternal { Collection = collection, Description = description, IsActive = active, IsDeleted = deleted };

        [Fact]
        public void StandardNotesAreTheActiveUndeletedNotesOfNoRecord()
        {
            Db.Clear("NoteValue");
            // An entity ID of -1 marks a note that belongs to no record; n[2] has a real record
            // ID.
            var n = new[] { Note(-1, MellelixEntity.Customer), Note(-1, MellelixEntity.Product), Note(5, MellelixEntity.Customer),
                            Note(-1, MellelixEntity.Customer, active: false), Note(-1, MellelixEntity.Customer, deleted: true) };
            Db.Save(n);

            // Only n[0] is an active, undeleted Customer note of no record; with no entity given,
            // the Product note joins it.
            Assert.Equal(Ids(new[] { n[0] }), Ids(_lookup.GetStandardNotes(MellelixEntity.Customer)));
            Assert.Equal(Ids(new[] { n[0], n[1] }), Ids(_lookup.GetStandardNotes()));
            // By ID, inactive and deleted notes are still returned, and an unknown ID gives null.
            Assert.Equal(n[3].NoteValueID, _lookup.GetStandardNote(n[3].NoteValueID).NoteValueID);
            Assert.Equal(n[4].NoteValueID, _lookup.GetStandardNote(n[4].NoteValueID).NoteValueID);
            Assert.Null(_lookup.GetStandardNote(-5));
        }

        [Fact]
        public void ExternalLookupsKeepUndeletedRowsInSequenceOrder()
        {
            Db.Clear("LookupExternal");
            int g = (int)LookupExternal.ProductGroup;
            // The sequences differ from the save order, so the expected ID order shows sorting by
            // Sequence.
            var l = new[] { Ext(g, "B", "Beta", 2), Ext(g, "A", "Alpha", 1), Ext(g, "a", "Gamma", 0, active: false),
                            Ext(g, "D", "Delta", 3, deleted: true), Ext((int)LookupExternal.ProductType, "A", "Alpha", -1) };
            Db.Save(l);

            Assert.Equal(Ids(new[] { l[1], l[0] }), Ids(_lookup.GetLookupExternals(g, false)));
            Assert.Equal(Ids(new[] { l[2], l[1], l[0] }), Ids(_lookup.GetLookupExternals(g, true)));
            // With no collection given, the ProductType row at sequence -1 sorts first across all
            // collections.
            Assert.Equal(Ids(new[] { l[4], l[1], l[0] }), Ids(_lookup.GetLookupExternals(false)));
            Assert.Equal(Ids(new[] { l[4], l[2], l[1], l[0] }), Ids(_lookup.GetLookupExternals(true)));
            Assert.Equal(l[1].LookupID, _lookup.GetLookupExternal(g, "Alpha").LookupID);
            // By description, inactive and deleted rows give null.
            Assert.Null(_lookup.GetLookupExternal(g, "Gamma"));
            Assert.Null(_lookup.GetLookupExternal(g, "Delta"));
            Assert.Equal(l[3].LookupID, _lookup.GetLookupExternalByID(l[3].LookupID).LookupID);
            Assert.Null(_lookup.GetLookupExternalByID(-5));
            // Code "a" with inactive rows excluded matches the active "A", so codes match
            // regardless of case; with inactive rows included, "A" returns the inactive "a" row
            // instead.
            Assert.Equal(l[1].LookupID, _lookup.GetLookupExternalByCode(LookupExternal.ProductGroup, "a", false).LookupID);
            Assert.Equal(l[2].LookupID, _lookup.GetLookupExternalByCode(LookupExternal.ProductGroup, "A", true).LookupID);
            // Deleted rows stay out even when inactive ones are allowed, and the collection must
            // match.
            Assert.Null(_lookup.GetLookupExternalByCode(LookupExternal.ProductGroup, "D", true));
            Assert.Null(_lookup.GetLookupExternalByCode(LookupExternal.ProductSubGroup, "A", true));
        }

        [Fact]
        public void InternalLookupsKeepUndeletedRowsByDescription()
        {
            Db.Clear("LookupInternal");
            var i = new[] { Int(1, "Beta"), Int(1, "Alpha"), Int(1, "Gamma", active: false), Int(1, "Delta", deleted: true), Int(2, "Epsilon") };
            Db.Save(i);

            Assert.Equal(i[1].LookupInternalID, _lookup.GetLookupInternalByDescription(1, "Alpha").LookupInternalID);
            Assert.Null(_lookup.GetLookupInternalByDescription(1, "Gamma"));
            Assert.Null(_lookup.GetLookupInternalByDescription(1, "Delta"));
            Assert.Null(_lookup.GetLookupInternalByDescription(2, "Alpha"));
            // For one collection Beta comes before Alpha, in save order, while the lists over all
            // collections sort by description.
            Assert.Equal(Ids(new[] { i[0], i[1] }), Ids(_lookup.GetLookupInternal(1)));
            Assert.Equal(Ids(new[] { i[1], i[0], i[4] }), Ids(_lookup.GetLookupInternals(false)));
            Assert.Equal(Ids(new[] { i[1], i[0], i[4], i[2] }), Ids(_lookup.GetLookupInternals(true)));
        }

        [Fact]
        public void GetCountriesKeepsActiveUndeletedCountriesOtherThanZero()
        {
            Db.Clear("Country");
            // ID 0 is active and undeleted yet is expected to be left out, like the inactive 2 and
            // the deleted 3.
            Db.Exec("INSERT INTO Country (CountryID, IsActive, IsDeleted) VALUES (0,1,0),(1,1,0),(2,0,0),(3,1,1)");

            Assert.Equal(new[] { 1 }, Ids(_lookup.GetCountries()));
        }

        [Fact]
        public void GetStaffMembersByDepartmentIDKeepsActiveUndeletedStaffAboveNine()
        {
            Db.Clear("StaffMember");
            // Only IDs above 9 count, so the active 9 is left out along with the inactive, deleted
            // and other-department rows, leaving 10.
            Db.Exec("INSERT INTO StaffMember (StaffMemberID, StaffCode, UserID, DepartmentID, IsActive, IsDeleted) VALUES " +
                    "(9,'a',0,1,1,0),(10,'b',0,1,1,0),(11,'c',0,1,0,0),(12,'d',0,1,1,1),(13,'e',0,2,1,0)");

            Assert.Equal(new[] { 10 }, Ids(_lookup.GetStaffMembersByDepartmentID(1)));
        }
    }
}
