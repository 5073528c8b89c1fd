/*
 * Promotion on a pricing level from DateFrom to DateTo; both dates are non-nullable, and nothing
 * here checks that DateFrom comes first.
 */
using System;

namespace Mellelix.DataObjects.Products
{
    public class DOProductPricingPromo
    {
        public virtual int ProductPricingPromoID { get; set; }
        public virtual DateTime DateFrom { get; set; }
        public virtual DateTime DateTo { get; set; }
        public virtual DOProductPricingLevel PricingLevelObjectResult { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
