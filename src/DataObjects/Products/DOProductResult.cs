namespace Mellelix.DataObjects.Products
{
    public class DOProductResult
    {
        public virtual int ProductID { get; set; }
        public virtual string ProductCode { get; set; }
        public virtual string Description { get; set; }
    }
}
