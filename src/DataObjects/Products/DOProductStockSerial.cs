/*
 * Serial-numbered stock item with its status and its DOProductStock row; an unset SerialStatus is
 * 0, neither InStock nor Sold.
 */
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Products
{
    public class DOProductStockSerial
    {
        public virtual int ProductStockSerialID { get; set; }
        public virtual string SerialNumber { get; set; }
        public virtual ProductSerialStatus SerialStatus { get; set; }
        public virtual DOProductStock ProductStockObject { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
