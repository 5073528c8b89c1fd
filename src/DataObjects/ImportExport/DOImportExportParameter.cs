/*
 * Parameter definition tied to a routine data type by integer RoutineDataTypeID, with active and
 * deleted flags.
 */
namespace Mellelix.DataObjects.ImportExport
{
    public class DOImportExportParameter
    {
        public virtual int ImportExportParameterID { get; set; }
        public virtual int RoutineDataTypeID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
