/*
 * Values for import/export field and routine types; default 0 names neither.
 */
namespace Mellelix.CommonUtilities
{
    public enum ImportExportType
    {
        Import = 1,
        Export = 2
    }
}
