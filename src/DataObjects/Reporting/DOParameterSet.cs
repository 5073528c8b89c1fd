/*
 * Parameter set tied to one report and one user, both by integer ID.
 */
namespace Mellelix.DataObjects.Reporting
{
    public class DOParameterSet
    {
        public virtual int ParameterSetID { get; set; }
        public virtual int ReportID { get; set; }
        public virtual int UserID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
