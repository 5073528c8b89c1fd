/*
 * Preference row owned by one user through the integer UserID, with active and deleted flags.
 */
namespace Mellelix.DataObjects
{
    public class DOUserPreference
    {
        public virtual int UserPreferenceID { get; set; }
        public virtual int UserID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
