/*
 * Work order edit tabs; the first five are implicitly zero to four, and ProductionFlow follows at
 * five.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.WorkOrder.ProductionLine.Enums
{
    public enum WorkOrderEditTabs
    {
        Info,
        Tickets,
        JournalEntry,
        BillOfMaterials,
        Notes,

        ProductionFlow = 5,
    }
}
