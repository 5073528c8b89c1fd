/*
 * Audit row that points at a changed record by Entity plus EntityID, since one EntityID can belong
 * to a customer, product or staff member.
 */
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects
{
    public class DOAuditChange
    {
        public virtual int AuditChangeID { get; set; }
        public virtual MellelixEntity Entity { get; set; }
        public virtual int EntityID { get; set; }
        public virtual AuditChangeEntityKey AuditKey { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
