/*
 * Security group record; group rights and user groups refer to its SecurityGroupID.
 */
namespace Mellelix.DataObjects
{
    public class DOSecurityGroup
    {
        public virtual int SecurityGroupID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
