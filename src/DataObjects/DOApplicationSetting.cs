/*
 * Application setting identified by an ID and a string Constant, with active and deleted flags.
 */
namespace Mellelix.DataObjects
{
    public class DOApplicationSetting
    {
        public virtual int ApplicationSettingID { get; set; }
        public virtual string Constant { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
