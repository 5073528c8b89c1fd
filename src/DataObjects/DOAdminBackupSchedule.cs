/*
 * Backup schedule record with an IsSystem flag besides the usual IsActive and IsDeleted.
 */
namespace Mellelix.DataObjects
{
    public class DOAdminBackupSchedule
    {
        public virtual int AdminBackupScheduleID { get; set; }
        public virtual bool IsSystem { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
