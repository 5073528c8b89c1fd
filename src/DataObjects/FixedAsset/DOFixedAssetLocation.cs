/*
 * Location for fixed assets with a description and a GL code held as a DOLookupExternal object,
 * null until assigned.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetLocation
    {
        public virtual int FixedAssetLocationID { get; set; }
        public virtual string Description { get; set; }
        public virtual DOLookupExternal FixedAssetLocationGLCode { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
