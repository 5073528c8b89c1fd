/*
 * Result shape with the same fields, names and types as DOStaffMember, so values can be copied
 * member by member.
 */
namespace Mellelix.DataObjects.Staff
{
    public class DOStaffResult
    {
        public virtual int StaffMemberID { get; set; }
        public virtual string StaffCode { get; set; }
        public virtual int UserID { get; set; }
        public virtual int DepartmentID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
