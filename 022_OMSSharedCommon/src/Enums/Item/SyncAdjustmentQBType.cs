using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Item
{
    /// <summary>
    /// Name attribute supplies display text here, not Description, so readers must use the Name
    /// lookup.
    /// </summary>
    public enum SyncAdjustmentQBType
    {
        [Name("Replace Qty")]
        Replace = 0,
        [Name("Deduct/Add")]
        AddOrDeduct = 1,

        // Read by the code, not declared in the first commit: values continue after the highest.
        Edited = 2,
        OnRemainingQty = 3,
    }
}
