/*
 * Staff budget row keyed by staff member ID and financial year start date.
 */
using System;

namespace Mellelix.DataObjects.Staff
{
    public class DOStaffMemberBudget
    {
        public virtual int StaffMemberBudgetID { get; set; }
        public virtual int StaffMemberID { get; set; }
        public virtual DateTime FinancialYearStart { get; set; }
    }
}
