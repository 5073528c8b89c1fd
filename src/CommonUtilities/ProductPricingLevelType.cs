/*
 * Its only member is 1000, so an unset value 0 is not Normal.
 */
namespace Mellelix.CommonUtilities
{
    public enum ProductPricingLevelType
    {
        Normal = 1000
    }
}
