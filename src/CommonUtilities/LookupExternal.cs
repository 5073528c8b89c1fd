/*
 * Numbered 1 to 4, so a default 0 matches no member.
 */
namespace Mellelix.CommonUtilities
{
    public enum LookupExternal
    {
        ProductType = 1,
        ProductGroup = 2,
        ProductSubGroup = 3,
        BinLocation = 4
    }
}
