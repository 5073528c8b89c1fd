/*
 * Pricing level for one product, with a lookup ID, a ProductPricingLevelType and a back reference
 * to its DOProduct. PricingPromotions has no initializer, so it starts null.
 */
using System.Collections.Generic;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Products
{
    public class DOProductPricingLevel
    {
        public virtual int ProductPricingLevelID { get; set; }
        public virtual int LookupExternalID { get; set; }
        public virtual ProductPricingLevelType PricingLevelType { get; set; }
        public virtual DOProduct ProductObject { get; set; }
        public virtual IList<DOProductPricingPromo> PricingPromotions { get; set; }
    }
}
