/*
 * Members have implicit values, so an unset value means TransactionDate (0).
 */
namespace Mellelix.CommonUtilities
{
    public enum BackorderOrderBy
    {
        TransactionDate,
        InvoiceNumber
    }
}
