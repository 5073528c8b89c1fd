/*
 * Keys for DOAuditChange.AuditKey, numbered from 1; default 0 names none.
 */
namespace Mellelix.CommonUtilities
{
    public enum AuditChangeEntityKey
    {
        Name = 1,
        Address = 2
    }
}
