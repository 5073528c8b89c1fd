/*
 * Template field keyed by a TemplateTypes value; it has IsDeleted but no IsActive flag.
 */
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Common
{
    public class DOTemplateField
    {
        public virtual int TemplateFieldID { get; set; }
        public virtual TemplateTypes TemplateType { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
