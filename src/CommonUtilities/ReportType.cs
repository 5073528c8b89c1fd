namespace Mellelix.CommonUtilities
{
    /// <summary>
    /// Report kinds for DOReport.ReportType, numbered from 1; 0 names none.
    /// </summary>
    public enum ReportType
    {
        Customers = 1,
        Products = 2
    }
}
