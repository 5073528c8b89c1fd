/*
 * Fixed-asset transaction kinds, numbered from 1; default 0 names none.
 */
namespace Mellelix.CommonUtilities
{
    public enum AssetTransactionType
    {
        Purchase = 1,
        Depreciation = 2,
        Disposal = 3
    }
}
