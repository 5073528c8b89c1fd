/*
 * Lookup entry grouped by an integer Collection, with code, description and a Sequence number;
 * IsSystem is kept apart from the active and deleted flags. Products and fixed assets refer to it.
 */
namespace Mellelix.DataObjects
{
    public class DOLookupExternal
    {
        public virtual int LookupID { get; set; }
        public virtual int Collection { get; set; }
        public virtual string Code { get; set; }
        public virtual string Description { get; set; }
        public virtual int Sequence { get; set; }
        public virtual bool IsSystem { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
