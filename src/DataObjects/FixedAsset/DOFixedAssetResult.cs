namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetResult
    {
        public virtual int AssetID { get; set; }
        public virtual string AssetCode { get; set; }
        public virtual string SerialNumber { get; set; }
    }
}
