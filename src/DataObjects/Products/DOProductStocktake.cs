/*
 * Stocktake record tied to one product location by integer ID.
 */
namespace Mellelix.DataObjects.Products
{
    public class DOProductStocktake
    {
        public virtual int ProductStocktakeID { get; set; }
        public virtual int ProductLocationID { get; set; }
    }
}
