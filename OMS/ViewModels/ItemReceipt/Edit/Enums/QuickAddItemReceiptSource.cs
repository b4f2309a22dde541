namespace OMS.ViewModels.ItemReceipt.Edit.Enums;

/// <summary>
/// Identifies whether the quick-add item row belongs to a manual/PO receipt
/// or to an assembly receipt. Assembly receipts must not expose vendor,
/// account, or tax controls in the quick-add drawer.
/// </summary>
public enum QuickAddItemReceiptSource
{
    /// <summary>
    /// Zero is the default, so an unset source counts as a manual or PO receipt.
    /// </summary>
    ManualOrPurchaseOrder = 0,
    AssemblyOrder = 1
}
