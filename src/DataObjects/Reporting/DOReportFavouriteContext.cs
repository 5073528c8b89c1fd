/*
 * Small report summary with ID, file name and display name only, no flags.
 */
namespace Mellelix.DataObjects.Reporting
{
    public class DOReportFavouriteContext
    {
        public virtual int ReportID { get; set; }
        public virtual string FileName { get; set; }
        public virtual string DisplayName { get; set; }
    }
}
