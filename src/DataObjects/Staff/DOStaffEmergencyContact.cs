/*
 * Emergency contact row belonging to one staff member by integer StaffMemberID.
 */
namespace Mellelix.DataObjects.Staff
{
    public class DOStaffEmergencyContact
    {
        public virtual int StaffEmergencyContactID { get; set; }
        public virtual int StaffMemberID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
