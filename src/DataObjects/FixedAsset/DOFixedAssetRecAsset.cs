/*
 * Asset line of a fixed asset reconciliation, linking the reconciliation, the asset and its
 * entered location as object references, each null until assigned.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetRecAsset
    {
        public virtual int FixedAssetRecAssetID { get; set; }
        public virtual DOFixedAssetReconciliation Reconciliation { get; set; }
        public virtual DOFixedAssetLocation EnteredLocation { get; set; }
        public virtual DOFixedAsset FixedAsset { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
