/*
 * Product record holding both ProductTypeID and a ProductTypeObject lookup, while group and
 * subgroup exist only as DOLookupExternal objects. Barcodes, pricing levels and stock balances are
 * lists with no initializer, so each is null, not empty, until assigned.
 */
using System.Collections.Generic;

namespace Mellelix.DataObjects.Products
{
    public class DOProduct
    {
        public virtual int ProductID { get; set; }
        public virtual string ProductCode { get; set; }
        public virtual string Description { get; set; }
        /// <summary>
        /// Nothing here keeps this in step with ProductTypeObject; both must be set.
        /// </summary>
        public virtual int ProductTypeID { get; set; }
        public virtual DOLookupExternal ProductTypeObject { get; set; }
        public virtual DOLookupExternal ProductGroupObject { get; set; }
        public virtual DOLookupExternal ProductSubGroupObject { get; set; }
        public virtual bool TrackQuantities { get; set; }
        public virtual bool StopAllSales { get; set; }
        public virtual bool IsSystem { get; set; }
        public virtual IList<DOProductBarcode> Barcodes { get; set; }
        public virtual IList<DOProductPricingLevel> PricingLevels { get; set; }
        public virtual IList<DOProductStock> Balances { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
