/*
 * Right granted to a security group, linked by integer SecurityGroupID, not by object.
 */
namespace Mellelix.DataObjects
{
    public class DOGroupRight
    {
        public virtual int GroupRightID { get; set; }
        public virtual int SecurityGroupID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
