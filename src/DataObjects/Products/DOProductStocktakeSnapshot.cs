/*
 * Snapshot row for a product within a stocktake, linked by integer ProductStocktakeID and a
 * DOProduct object.
 */
namespace Mellelix.DataObjects.Products
{
    public class DOProductStocktakeSnapshot
    {
        public virtual int ProductStocktakeSnapshotID { get; set; }
        public virtual int ProductStocktakeID { get; set; }
        public virtual DOProduct ProductObject { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
