/*
 * Right row tied to one user by UserID, where DOGroupRight ties rights to a security group.
 */
namespace Mellelix.DataObjects
{
    public class DOUserRight
    {
        public virtual int UserRightID { get; set; }
        public virtual int UserID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
