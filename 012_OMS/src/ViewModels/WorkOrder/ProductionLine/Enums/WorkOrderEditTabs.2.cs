using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.WorkOrder.ProductionLine.Enums
{
    /// <summary>
    /// Values follow declaration order, so inserting a tab renumbers every tab after it.
    /// </summary>
    public enum WorkOrderEditTabs
    {
        Info,
        Tickets,
        JournalEntry,
        BillOfMaterials,
        Notes,

        // Read by the code, not declared in the first commit: values continue after the highest.
        Information = Info,
        ProductionFlow = 5,
    }
}
