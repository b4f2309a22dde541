/*
 * Adjustment sync modes; only Replace and AddOrDeduct carry display names, the other two are
 * marked Ignore.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Item
{
    public enum SyncAdjustmentQBType
    {
        [Name("Replace Qty")]
        Replace = 0,
        [Name("Deduct/Add")]
        AddOrDeduct = 1,

        [Ignore]
        Edited = 2,
        [Ignore]
        OnRemainingQty = 3,
    }
}
