/*
 * Journal row holding an audit number and an ExportID as plain integers.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetJournal
    {
        public virtual int JournalID { get; set; }
        public virtual int AuditNum { get; set; }
        public virtual int ExportID { get; set; }
    }
}
