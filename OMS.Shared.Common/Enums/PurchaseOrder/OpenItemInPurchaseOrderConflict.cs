using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder;

/// <summary>
/// What a new purchase order line takes its empty fields from when the item is already open in
/// the purchase order: the first default setting of the module, the default settings whose filters
/// match, or the line of the same item as it stands.
/// </summary>
public enum OpenItemInPurchaseOrderConflict
{
    [Description("Add New Item With The First Setting")]
    AddNewItemWithTheFirstSetting = 0,
    [Description("Use Default Setting Items")]
    UseDefaultSettingItems = 1,
    [Description("Use The Same Item In PO")]
    UseTheSameItemInPo = 2,
}
