namespace Mellelix.CommonUtilities
{
    /// <summary>
    /// Stock serial statuses from 1; an unset status 0 names neither member.
    /// </summary>
    public enum ProductSerialStatus
    {
        InStock = 1,
        Sold = 2
    }
}
