/*
 * Customer quote with quote, order and reference numbers as strings and a status held only as an
 * integer QuoteStatusID. Its transaction data sits in a DOProductTransaction object, null until
 * assigned.
 */
using Mellelix.DataObjects.Products;

namespace Mellelix.DataObjects.Customers
{
    public class DOCustomerQuote
    {
        public virtual int QuoteID { get; set; }
        public virtual int QuoteStatusID { get; set; }
        public virtual string Name { get; set; }
        public virtual string QuoteNumber { get; set; }
        public virtual string OrderNumber { get; set; }
        public virtual string Reference { get; set; }
        public virtual DOProductTransaction ProductTransactionObject { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
