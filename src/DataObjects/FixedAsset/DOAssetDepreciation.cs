/*
 * Asset depreciation row whose depreciation entry is a DOLookupExternal object; it has only an
 * IsDeleted flag.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public class DOAssetDepreciation
    {
        public virtual int AssetDepreciationID { get; set; }
        public virtual DOLookupExternal Depreciation { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
