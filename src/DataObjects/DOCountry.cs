/*
 * Country record holding only an ID and active and deleted flags.
 */
namespace Mellelix.DataObjects
{
    public class DOCountry
    {
        public virtual int CountryID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
