/*
 * Report definition with file name, default title and footer, display name and DisplayOrder,
 * grouped by ReportType. ParameterSets is a concrete List, unlike the IList and ISet collections
 * elsewhere, and is null until assigned.
 */
using System.Collections.Generic;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Reporting
{
    public class DOReport
    {
        public virtual int ReportID { get; set; }
        public virtual string FileName { get; set; }
        public virtual string DefaultTitle { get; set; }
        public virtual string DisplayName { get; set; }
        public virtual string DefaultFooter { get; set; }
        public virtual ReportType ReportType { get; set; }
        public virtual int DisplayOrder { get; set; }
        public virtual List<DOParameterSet> ParameterSets { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
