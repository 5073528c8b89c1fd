/*
 * Links a customer, by ID, to a DOContactDetail object holding the contact's details.
 */
namespace Mellelix.DataObjects.Customers
{
    public class DOCustomerContact
    {
        public virtual int CustomerContactID { get; set; }
        public virtual int CustomerID { get; set; }
        public virtual DOContactDetail ContactDetailObject { get; set; }
    }
}
