/*
 * Event log entry with a creation time; unset CreatedDate reads DateTime.MinValue, not null.
 */
using System;

namespace Mellelix.DataObjects
{
    public class DOEventLog
    {
        public virtual int EventLogID { get; set; }
        public virtual DateTime CreatedDate { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
