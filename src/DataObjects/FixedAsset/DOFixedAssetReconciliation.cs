/*
 * Reconciliation header; unset CommittedDate reads DateTime.MinValue, not null.
 */
using System;

namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetReconciliation
    {
        public virtual int FixedAssetReconciliationID { get; set; }
        public virtual DateTime CommittedDate { get; set; }
    }
}
