/*
 * Fixed asset type with a description and a GL code held as a DOLookupExternal object.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetType
    {
        public virtual int FixedAssetTypeID { get; set; }
        public virtual string Description { get; set; }
        public virtual DOLookupExternal FixedAssetTypeGLCode { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
