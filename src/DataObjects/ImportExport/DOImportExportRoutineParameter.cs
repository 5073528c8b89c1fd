/*
 * Parameter row belonging to one import or export routine through the integer
 * ImportExportRoutineID.
 */
namespace Mellelix.DataObjects.ImportExport
{
    public class DOImportExportRoutineParameter
    {
        public virtual int ImportExportRoutineParameterID { get; set; }
        public virtual int ImportExportRoutineID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
