/*
 * Range filters for a stocktake batch: each From and To pair bounds product code, group, subgroup
 * or bin location, all as strings, plus one ProductTypeID. It has no ID property of its own.
 */
namespace Mellelix.DataObjects.Products
{
    public class DOProductStocktakeBatchPrefs
    {
        public virtual string ProdCodeFrom { get; set; }
        public virtual string ProdCodeTo { get; set; }
        public virtual string ProdGroupFrom { get; set; }
        public virtual string ProdGroupTo { get; set; }
        public virtual string ProdSubGroupFrom { get; set; }
        public virtual string ProdSubGroupTo { get; set; }
        public virtual string BinLocationFrom { get; set; }
        public virtual string BinLocationTo { get; set; }
        public virtual int ProductTypeID { get; set; }
    }
}
