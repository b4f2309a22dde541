/*
 * Work order edit tabs, explicitly numbered zero to four.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.WorkOrder.ProductionLine.Enums
{
    public enum WorkOrderEditTabs
    {
        Info = 0,
        Tickets = 1,
        JournalEntry = 2,
        BillOfMaterials = 3,
        Notes = 4
    }
}
