/*
 * Flat row for a customer backorder listing, pairing an invoice's ID and number with the
 * customer's ID and name, plus a held flag.
 */
using System;

namespace Mellelix.DataObjects.Customers
{
    public class DOCustomerBackorderResult
    {
        public virtual int InvoiceID { get; set; }
        public virtual string InvoiceNumber { get; set; }
        public virtual int CustomerID { get; set; }
        public virtual string Name { get; set; }
        public virtual DateTime TransactionDate { get; set; }
        public virtual bool IsHeld { get; set; }
    }
}
