/*
 * Implicit values from 0, so an unset value means Saved; All is 4.
 */
namespace Mellelix.CommonUtilities
{
    public enum InvoiceStatusType
    {
        Saved,
        Invoiced,
        Held,
        Backorders,
        All
    }
}
