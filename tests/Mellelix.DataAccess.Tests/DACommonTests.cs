/*
 * Tests DACommon's lookups for notes, e-mails, reports, parameter sets, custom reports, labels and
 * template fields. Only a few of the set-up rows should pass the active, undeleted, entity or type
 * filters, and some tests include a row with ID 0 that the queries must skip. SaveReports builds
 * the shared report fixture for the favourite-report and report tests.
 */
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Reporting;
using Xunit;
using static Mellelix.CommonUtilities.MellelixEntity;
using static Mellelix.CommonUtilities.ReportType;

namespace Mellelix.DataAccess.Tests
{
    public class DACommonTests
    {
        private readonly DACommon _common = new DACommon(Db.ConnectionString);

        /// <summary>
        /// DisplayName is the file name followed by !, so assertions can tell the two fields apart.
        /// </summary>
        private static DOReport Rep(string file, ReportType type, int order = 0, bool a = true, bool d = false) =>
            new DOReport { FileName = file, DisplayName = file + "!", ReportType = type, DisplayOrder = order, IsActive = a, IsDeleted = d };

        private static DOParameterSet Set(DOReport r, int user, bool a = true, bool d = false) =>
            new DOParameterSet { ReportID = r.ReportID, UserID = user, IsActive = a, IsDeleted = d };

        private static DOReport[] SaveReports()
        {
            Db.Clear("Report", "ParameterSet");
            DOReport[] r = { Rep("one", Customers, 3), Rep("two", Customers, 2), Rep("three", Customers, 1), Rep("p", Products), Rep("off", Customers, a: false), Rep("gone", Customers, d: true) };
            // Reports are saved before the parameter sets because Set reads each report's
            // ReportID.
            Db.Save(r);
            // User 7's active, undeleted sets number 1 on one, 2 on two and 1 on three; user 8 has
            // 2 on one.
            Db.Save(Set(r[0], 7), Set(r[0], 8), Set(r[0], 8), Set(r[0], 8, false), Set(r[0], 8, true, true), Set(r[1], 7), Set(r[1], 7), Set(r[1], 8),
                    Set(r[2], 7), Set(r[2], 7, false), Set(r[2], 7, true, true), Set(r[3], 7), Set(r[4], 7), Set(r[5], 7));
            return r;
        }

        [Fact]
        public void GetNoteValuesTakesTheEntitysNotes()
        {
            Db.Clear("NoteValue");
            Db.Exec("INSERT INTO NoteValue (EntityID, Entity, IsActive, IsDeleted) VALUES (4, @p0, 1, 0), (4, @p1, 1, 0), (5, @p0, 1, 0), (4, @p0, 0, 0), (4, @p0, 1, 1)", Product, Customer);

            Assert.Equal(Product, _common.GetNoteValues(4, Product).Single().Entity);
        }

        [Fact]
        public void GetEmailsTakesUnsentAndPurgeOldSentMail()
        {
            Db.Clear("Email");
            // @p0 is GlobalConstants.MinimumDate, which marks the four unsent mails, one of which
            // has ID 0. Two sent mails are dated 1 January and 1 February 2024.
            Db.Exec("INSERT INTO Email VALUES (0, @p0, 1, 0), (NULL, @p0, 1, 0), (NULL, @p0, 0, 0), (NULL, @p0, 1, 1), (NULL, '2024-01-01', 1, 0), (NULL, '2024-02-01', 1, 0)",
                    GlobalConstants.MinimumDate);

            // Only the active, undeleted unsent mail with a non-zero ID is returned.
            Assert.NotEqual(0, _common.GetEmails().Single().EmailID);
            // Mail sent on the cutoff day is not purged and unsent mail is not included, which
            // leaves the 1 January row.
            Assert.Equal(1, _common.GetEmailsToPurge(new System.DateTime(2024, 2, 1)).Single().SentDate.Month);
            Db.Exec("UPDATE Email SET SentDate = '2024-01-01' WHERE EmailID = 0");
            // With a 2 February cutoff both sent rows qualify. The ID-0 row, now dated 1 January,
            // is still left out, giving 2.
            Assert.Equal(2, _common.GetEmailsToPurge(new System.DateTime(2024, 2, 2)).Count);
        }

        [Fact]
        public void GetFavouriteReportsPutsMostUsedFirst()
        {
            var r = SaveReports();
            var top = _common.GetFavouriteReports((int)Customers, 7, 2);

            // two leads with 2 uses by user 7, while one and three tie at 1 and one is expected
            // second.
            Assert.Equal(new[] { (r[1].ReportID, "two", "two!"), (r[0].ReportID, "one", "one!") }, top.Select(f => (f.ReportID, f.FileName, f.DisplayName)));
            // Asking for 10 still gives 3, because p is a product report and off and gone are
            // inactive or deleted.
            Assert.Equal(3, _common.GetFavouriteReports((int)Customers, 7, 10).Count);
        }

        [Fact]
        public void GetReportsAndParameterSetsTakeActiveRows()
        {
            var r = SaveReports();
            // Active, undeleted reports come back in DisplayOrder, from 0 to 3.
            Assert.Equal(new[] { "p", "three", "two", "one" }, _common.GetReports().Select(x => x.FileName));
            Assert.Equal("p", _common.GetReports(Products).Single().FileName);
            var two = _common.GetReportByFileName("two");
            Assert.Equal((r[1].ReportID, "two!", Customers), (two.ReportID, two.DisplayName, two.ReportType));
            Assert.Null(_common.GetReportByFileName("off"));
            Assert.Equal(2, _common.GetReportParameterSets(r[0], 8).ParameterSets.Count);
        }

        [Fact]
        public void GetCustomReportsFilterOnTheParent()
        {
            var r = SaveReports();
            Db.Clear("CustomReport");
            Db.Exec("INSERT INTO CustomReport (ParentReportID, IsActive, IsDeleted) VALUES (@p0, 1, 0), (@p1, 1, 0), (NULL, 1, 0), (@p0, 0, 0), (@p0, 1, 1)", r[0].ReportID, r[3].ReportID);

            // Only the active, undeleted custom report whose parent is a customer report matches,
            // and its parent report is loaded with it.
            Assert.Equal("one", _common.GetCustomReports(Customers).Single().ParentReport.FileName);
        }

        [Fact]
        public void GetLabelsAndTemplateFieldsTakeTheRowsOfTheirKind()
        {
            Db.Clear("LabelQuantity", "TemplateField");
            Db.Exec("INSERT INTO LabelQuantity VALUES (NULL, @p0, 1, 0), (NULL, @p1, 1, 0), (NULL, @p0, 0, 0), (NULL, @p0, 1, 1);" +
                    "INSERT INTO TemplateField VALUES (0, @p2, 0), (NULL, @p2, 0), (NULL, @p3, 0), (NULL, @p2, 1)", Product, Customer, TemplateTypes.Email, TemplateTypes.Label);

            Assert.True(_common.GetLabelsByMellelixEntity(Product).Single().IsActive);
            // The ID-0 row and the deleted row are skipped, which leaves one Email template field.
            Assert.NotEqual(0, _common.GetTemplateFieldsByTemplateType(TemplateTypes.Email).Single().TemplateFieldID);
        }
    }
}
