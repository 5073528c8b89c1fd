/*
 * Audit row for one product within a stocktake, both held as objects; ClosedDate reads
 * DateTime.MinValue until set.
 */
using System;

namespace Mellelix.DataObjects.Products
{
    public class DOProductStocktakeAudit
    {
        public virtual int ProductStocktakeAuditID { get; set; }
        public virtual DateTime ClosedDate { get; set; }
        public virtual DOProduct ProductObject { get; set; }
        public virtual DOProductStocktake ProductStocktakeObject { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
