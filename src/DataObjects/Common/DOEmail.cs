/*
 * Email record with a send time; SentDate is non-nullable, so unset it reads DateTime.MinValue.
 */
using System;

namespace Mellelix.DataObjects.Common
{
    public class DOEmail
    {
        public virtual int EmailID { get; set; }
        public virtual DateTime SentDate { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
