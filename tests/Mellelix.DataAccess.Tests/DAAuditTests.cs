/*
 * Checks DAAudit's date-range query on the event log and its audit-change lookups by entity,
 * entity ID and key. Each query runs against rows mixed with inactive and deleted ones, which must
 * be left out.
 */
using System;
using System.Linq;
using Xunit;
using static Mellelix.CommonUtilities.AuditChangeEntityKey;
using static Mellelix.CommonUtilities.MellelixEntity;

namespace Mellelix.DataAccess.Tests
{
    public class DAAuditTests
    {
        private readonly DAAudit _audit = new DAAudit(Db.ConnectionString);

        [Fact]
        public void GetEventLogAllTakesTheInclusiveRange()
        {
            Db.Clear("EventLog");
            Db.Exec("INSERT INTO EventLog (CreatedDate, IsActive, IsDeleted) VALUES ('2024-01-01', 1, 0), ('2024-01-31', 1, 0), " +
                    "('2024-01-31 10:00', 1, 0), ('2023-12-31 23:59', 1, 0), ('2024-01-15', 0, 0), ('2024-01-15', 1, 1)");
            // Of the six rows, only 1 January and 31 January at midnight are expected. 31 January
            // at 10:00 lies past the end date as given, and 31 December is before the start.
            var days = _audit.GetEventLogAll(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)).Select(l => l.CreatedDate.Day);
            Assert.Equal(new[] { 1, 31 }, days.OrderBy(d => d));
        }

        [Fact]
        public void GetAuditChangesFilterByEntityAndKey()
        {
            Db.Clear("AuditChange");
            Db.Exec("INSERT INTO AuditChange (Entity, EntityID, AuditKey, IsActive, IsDeleted) VALUES (@p0, 5, @p1, 1, 0), (@p0, 5, @p2, 1, 0), " +
                    "(@p3, 5, @p1, 1, 0), (@p0, 6, @p1, 1, 0), (@p0, 5, @p1, 0, 0), (@p0, 5, @p1, 1, 1)", Customer, Name, Address, Product);

            // Only customer 5's active, undeleted Name and Address changes are counted.
            Assert.Equal(2, _audit.GetAuditChanges(Customer, 5).Count);
            Assert.Equal(Address, _audit.GetAuditChangesByKey(Customer, 5, Address).Single().AuditKey);
        }
    }
}
