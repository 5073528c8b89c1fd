/*
 * Balance row per customer and branch; Year is a DateTime, not an integer, and reads
 * DateTime.MinValue when unset.
 */
using System;

namespace Mellelix.DataObjects.Customers
{
    public class DOCustomerBalance
    {
        public virtual int CustomerBalanceID { get; set; }
        public virtual int CustomerID { get; set; }
        public virtual int BranchID { get; set; }
        public virtual DateTime Year { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
