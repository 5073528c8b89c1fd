/*
 * Result shape for a serial number with its product as a DOProduct object, without stock row or
 * status.
 */
namespace Mellelix.DataObjects.Products
{
    public class DOProductStockSerialResult
    {
        public virtual int ProductStockSerialID { get; set; }
        public virtual string SerialNumber { get; set; }
        public virtual DOProduct ProductReferenceObject { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
