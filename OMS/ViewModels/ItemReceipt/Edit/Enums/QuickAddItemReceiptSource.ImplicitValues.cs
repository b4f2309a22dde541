namespace OMS.ViewModels.ItemReceipt.Edit.Enums
{
    public enum QuickAddItemReceiptSource
    {
        // Нормальный flow (manual или с кнопки PO)
        ManualOrPurchaseOrder,

        /// <summary>
        /// Quick add started from an assembly order.
        /// </summary>
        AssemblyOrder
    }
}
