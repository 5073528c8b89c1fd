/*
 * Licence record holding an ID plus active and deleted flags.
 */
namespace Mellelix.DataObjects
{
    public class DOLicence
    {
        public virtual int LicenceID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
