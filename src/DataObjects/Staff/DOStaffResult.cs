namespace Mellelix.DataObjects.Staff
{
    public class DOStaffResult
    {
        public virtual int StaffMemberID { get; set; }
        public virtual string StaffCode { get; set; }
    }
}
