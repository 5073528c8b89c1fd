/*
 * Product transaction between the locations LocationFromID and LocationToID, with a transaction
 * date and a posted date, both non-nullable DateTime.
 */
using System;

namespace Mellelix.DataObjects.Products
{
    public class DOProductTransaction
    {
        public virtual int ProductTransactionID { get; set; }
        public virtual DateTime TransactionDate { get; set; }
        public virtual int LocationFromID { get; set; }
        public virtual int LocationToID { get; set; }
        public virtual DateTime PostedDate { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
