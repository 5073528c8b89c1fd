/*
 * Field definition for import or export: FieldType picks Import or Export, IsRequired and
 * AllowDuplicates are per-field flags, and RoutineDataTypeID and CustomFieldID are bare integers,
 * 0 when unset.
 */
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.ImportExport
{
    public class DOImportExportField
    {
        public virtual int ImportExportFieldID { get; set; }
        public virtual ImportExportType FieldType { get; set; }
        public virtual int RoutineDataTypeID { get; set; }
        public virtual bool AllowDuplicates { get; set; }
        public virtual string FieldDisplayName { get; set; }
        public virtual bool IsRequired { get; set; }
        public virtual string ObjectPropertyName { get; set; }
        public virtual int CustomFieldID { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
