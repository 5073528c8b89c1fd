/*
 * Label quantity record tagged with a MellelixEntity; an unset MellelixEntity is 0, which names no
 * member.
 */
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Common
{
    public class DOLabelQuantity
    {
        public virtual int LabelQuantityID { get; set; }
        public virtual MellelixEntity MellelixEntity { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
