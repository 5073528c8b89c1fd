/*
 * Barcode row that refers to its product twice, by ProductID and by ProductObject; each is set
 * separately and nothing here keeps them equal.
 */
namespace Mellelix.DataObjects.Products
{
    public class DOProductBarcode
    {
        public virtual int ProductBarcodeID { get; set; }
        public virtual int ProductID { get; set; }
        public virtual string Barcode { get; set; }
        public virtual DOProduct ProductObject { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
