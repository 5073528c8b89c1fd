/*
 * Product location whose bin locations are a list of lookups, null until assigned.
 */
using System.Collections.Generic;

namespace Mellelix.DataObjects.Products
{
    public class DOProductLocation
    {
        public virtual int ProductLocationID { get; set; }
        public virtual IList<DOLookupExternal> BinLocations { get; set; }
    }
}
