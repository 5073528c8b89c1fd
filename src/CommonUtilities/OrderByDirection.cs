/*
 * Implicit values, so an unset direction means Ascending (0).
 */
namespace Mellelix.CommonUtilities
{
    public enum OrderByDirection
    {
        Ascending,
        Descending
    }
}
