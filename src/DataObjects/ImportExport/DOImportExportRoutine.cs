/*
 * Import or export routine; an unset RoutineType is 0, which is neither Import nor Export.
 */
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.ImportExport
{
    public class DOImportExportRoutine
    {
        public virtual int ImportExportRoutineID { get; set; }
        public virtual ImportExportType RoutineType { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
