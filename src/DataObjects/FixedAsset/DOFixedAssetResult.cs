/*
 * Result shape with the same fields, names and types as DOFixedAsset, so values can be copied
 * member by member. Its dates are non-nullable and read DateTime.MinValue when unset.
 */
using System;

namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetResult
    {
        public virtual int AssetID { get; set; }
        public virtual string AssetCode { get; set; }
        public virtual string SerialNumber { get; set; }
        public virtual int AssetTypeID { get; set; }
        public virtual int AssetLocationID { get; set; }
        public virtual DateTime PurchaseDate { get; set; }
        public virtual DateTime SoldDate { get; set; }
        public virtual bool HasFinYearRollover { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
