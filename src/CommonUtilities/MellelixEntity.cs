/*
 * Entity kinds, numbered from 1, used with EntityID fields to identify records.
 */
namespace Mellelix.CommonUtilities
{
    public enum MellelixEntity
    {
        Customer = 1,
        Product = 2,
        StaffMember = 3
    }
}
