/*
 * Export record for fixed asset journals, holding only its ID.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetJournalExport
    {
        public virtual int JournalExportID { get; set; }
    }
}
