/*
 * Shared contact and address record, referenced by customers, customer contacts and customer
 * result sets. Every field is a string, including street number and post code, so numeric-looking
 * values keep leading zeros and any letters. Four phone fields split home and business, each with
 * a mobile variant, and two emails split personal and business.
 */
namespace Mellelix.DataObjects
{
    public class DOContactDetail
    {
        public virtual int ContactDetailID { get; set; }
        public virtual string FirstName { get; set; }
        public virtual string LastName { get; set; }
        public virtual string CompanyName { get; set; }
        public virtual string PreferredName { get; set; }
        public virtual string Address1 { get; set; }
        public virtual string StreetNumber { get; set; }
        public virtual string Address2 { get; set; }
        public virtual string Suburb { get; set; }
        public virtual string City { get; set; }
        public virtual string PostCode { get; set; }
        public virtual string PhoneHome { get; set; }
        public virtual string PhoneHomeMobile { get; set; }
        public virtual string PhoneBusiness { get; set; }
        public virtual string PhoneBusinessMobile { get; set; }
        public virtual string EmailPersonal { get; set; }
        public virtual string EmailBusiness { get; set; }
        public virtual string Fax { get; set; }
    }
}
