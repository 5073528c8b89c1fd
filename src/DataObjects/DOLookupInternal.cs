/*
 * Lookup entry grouped by an integer Collection; unlike DOLookupExternal it has no code, sequence
 * or IsSystem.
 */
namespace Mellelix.DataObjects
{
    public class DOLookupInternal
    {
        public virtual int LookupInternalID { get; set; }
        public virtual int Collection { get; set; }
        public virtual string Description { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
