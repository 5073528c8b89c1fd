/*
 * Staff line of a fixed asset reconciliation, tying a reconciliation and a location to a
 * DOStaffMember; all three are object references, null until assigned.
 */
using Mellelix.DataObjects.Staff;

namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetRecUser
    {
        public virtual int FixedAssetRecUserID { get; set; }
        public virtual DOFixedAssetReconciliation Reconciliation { get; set; }
        public virtual DOFixedAssetLocation FixedAssetLocation { get; set; }
        public virtual DOStaffMember StaffMember { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
