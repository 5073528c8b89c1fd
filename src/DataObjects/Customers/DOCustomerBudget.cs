/*
 * Budget row keyed by customer ID and the start date of a financial year.
 */
using System;

namespace Mellelix.DataObjects.Customers
{
    public class DOCustomerBudget
    {
        public virtual int CustomerBudgetID { get; set; }
        public virtual int CustomerID { get; set; }
        public virtual DateTime FinancialYearStart { get; set; }
    }
}
