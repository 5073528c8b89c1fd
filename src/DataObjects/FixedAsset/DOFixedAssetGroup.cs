/*
 * Named group for fixed assets with active and deleted flags; GroupName is free text.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetGroup
    {
        public virtual int FixedAssetGroupID { get; set; }
        public virtual string GroupName { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
