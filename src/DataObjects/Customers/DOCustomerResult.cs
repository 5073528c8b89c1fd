/*
 * Customer result shape that, unlike DOCustomer, also carries the customer's contacts and delivery
 * addresses as sets.
 */
using System.Collections.Generic;

namespace Mellelix.DataObjects.Customers
{
    public class DOCustomerResult
    {
        public virtual int CustomerID { get; set; }
        public virtual string CustomerCode { get; set; }
        public virtual string CustomerIDNatural { get; set; }
        public virtual DOContactDetail ContactDetail { get; set; }
        /// <summary>
        /// No initializer, so this and DeliveryAddresses are null until assigned; an ISet holds no
        /// duplicate entries.
        /// </summary>
        public virtual ISet<DOCustomerContact> AssociatedCustomerContacts { get; set; }
        public virtual ISet<DOContactDetail> DeliveryAddresses { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
