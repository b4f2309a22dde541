namespace OMS.Shared.Common.Enums.WorkOrder;

/// <summary>
/// The kind of label a work order's tickets print.
/// </summary>
public enum ProductionLabelType
{
    TicketLabel = 0,
    BillOfMaterialLabel = 1
}
