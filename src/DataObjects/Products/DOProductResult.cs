/*
 * Flat product result that, unlike DOProduct, keeps type, group and subgroup as integer IDs and
 * carries no barcode, pricing or stock lists.
 */
namespace Mellelix.DataObjects.Products
{
    public class DOProductResult
    {
        public virtual int ProductID { get; set; }
        public virtual string ProductCode { get; set; }
        public virtual string Description { get; set; }
        public virtual int ProductTypeID { get; set; }
        public virtual int ProductGroupID { get; set; }
        public virtual int ProductSubGroupID { get; set; }
        public virtual bool TrackQuantities { get; set; }
        public virtual bool StopAllSales { get; set; }
        public virtual bool IsSystem { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
