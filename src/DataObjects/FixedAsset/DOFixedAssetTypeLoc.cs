/*
 * Join row pairing a fixed asset type with a fixed asset location, both by integer ID.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetTypeLoc
    {
        public virtual int FixedAssetTypeLocID { get; set; }
        public virtual int FixedAssetTypeID { get; set; }
        public virtual int FixedAssetLocationID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
