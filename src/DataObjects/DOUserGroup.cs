/*
 * Join row placing a user in a security group, both held as integer IDs, not objects.
 */
namespace Mellelix.DataObjects
{
    public class DOUserGroup
    {
        public virtual int UserGroupID { get; set; }
        public virtual int UserID { get; set; }
        public virtual int SecurityGroupID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
