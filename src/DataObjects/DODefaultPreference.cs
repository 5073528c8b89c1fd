/*
 * Default preference record with only an ID and active and deleted flags.
 */
namespace Mellelix.DataObjects
{
    public class DODefaultPreference
    {
        public virtual int DefaultPreferenceID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
