/*
 * User account record; staff, preferences, rights and user groups refer to its UserID.
 */
namespace Mellelix.DataObjects
{
    public class DOUser
    {
        public virtual int UserID { get; set; }
        public virtual string Username { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
