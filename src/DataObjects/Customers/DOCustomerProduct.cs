/*
 * Links a customer by ID to a DOProduct object, with the date, invoice number and selling units of
 * the last sale. SellingUnits is text, not a number.
 */
using System;
using Mellelix.DataObjects.Products;

namespace Mellelix.DataObjects.Customers
{
    public class DOCustomerProduct
    {
        public virtual int CustomerProductID { get; set; }
        public virtual int CustomerID { get; set; }
        public virtual DateTime LastSaleDate { get; set; }
        public virtual string InvoiceNumber { get; set; }
        public virtual string SellingUnits { get; set; }
        public virtual DOProduct ProductObject { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
