/*
 * Customer record keeping group, type, sales rep and marketing type as bare integer IDs, but its
 * contact data as a DOContactDetail object.
 */
namespace Mellelix.DataObjects.Customers
{
    public class DOCustomer
    {
        public virtual int CustomerID { get; set; }
        public virtual string CustomerCode { get; set; }
        public virtual string CustomerIDNatural { get; set; }
        public virtual int CustomerGroupID { get; set; }
        public virtual int CustomerTypeID { get; set; }
        public virtual int SalesRepID { get; set; }
        public virtual int MarketingTypeID { get; set; }
        /// <summary>
        /// Null until assigned; no instance is created by default.
        /// </summary>
        public virtual DOContactDetail ContactDetail { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
