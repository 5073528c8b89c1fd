/*
 * Note value attached to any record by the pair EntityID and Entity; EntityID alone is ambiguous
 * across entity kinds.
 */
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects
{
    public class DONoteValue
    {
        public virtual int NoteValueID { get; set; }
        public virtual int EntityID { get; set; }
        public virtual MellelixEntity Entity { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
