/*
 * Fixed asset transaction with an EntityID, an AssetTransactionType, a lookup ID and an audit
 * number. An unset TransactionType is 0, which names no AssetTransactionType member.
 */
using System;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.FixedAsset
{
    public class DOFixedAssetTransaction
    {
        public virtual int FixedAssetTransactionID { get; set; }
        public virtual int EntityID { get; set; }
        public virtual AssetTransactionType TransactionType { get; set; }
        public virtual int LookupExternalID { get; set; }
        public virtual DateTime TransactionDate { get; set; }
        public virtual int AuditNum { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsDeleted { get; set; }
    }
}
