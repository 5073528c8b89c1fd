/*
 * Numbered 1 to 3, so a default 0 matches no member.
 */
namespace Mellelix.CommonUtilities
{
    public enum LookupGridType
    {
        Products = 1,
        Stock = 2,
        StockSerialised = 3
    }
}
