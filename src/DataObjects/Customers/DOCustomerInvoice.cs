/*
 * Customer invoice with number, reference and title, carrying its dated transaction data in a
 * DOProductTransaction object. IsPending and IsHeld are separate flags, so both can be true
 * together.
 */
using Mellelix.DataObjects.Products;

namespace Mellelix.DataObjects.Customers
{
    public class DOCustomerInvoice
    {
        public virtual int InvoiceID { get; set; }
        public virtual int CustomerID { get; set; }
        public virtual string Name { get; set; }
        public virtual string InvoiceNumber { get; set; }
        public virtual string Reference { get; set; }
        public virtual string Title { get; set; }
        public virtual bool IsPending { get; set; }
        public virtual bool IsHeld { get; set; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public virtual DOProductTransaction ProductTransactionObject { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
