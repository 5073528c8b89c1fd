/*
 * Security right record holding only an ID and active and deleted flags.
 */
namespace Mellelix.DataObjects
{
    public class DOSecurityRight
    {
        public virtual int SecurityRightID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
