/*
 * Custom report built on a parent DOReport, held as an object reference.
 */
namespace Mellelix.DataObjects.Reporting
{
    public class DOCustomReport
    {
        public virtual int CustomReportID { get; set; }
        public virtual DOReport ParentReport { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
