/*
 * Stock row for a product at a location, holding the location both as an ID and as an object.
 */
namespace Mellelix.DataObjects.Products
{
    public class DOProductStock
    {
        public virtual int ProductStockID { get; set; }
        public virtual int ProductID { get; set; }
        public virtual int ProductLocationID { get; set; }
        public virtual DOProductLocation ProductLocationObject { get; set; }
    }
}
