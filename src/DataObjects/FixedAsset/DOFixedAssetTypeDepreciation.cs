/*
 * Links a fixed asset type, by integer ID, to a depreciation entry held as a DOLookupExternal
 * object.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetTypeDepreciation
    {
        public virtual int FixedAssetTypeDepreciationID { get; set; }
        public virtual int FixedAssetTypeID { get; set; }
        public virtual DOLookupExternal LookupExternalObject { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
