namespace OMS.Shared.Common.Enums.WorkOrder;

/// <summary>
/// The kind of label a work order's tickets print. Read by the code, not declared in the first
/// commit.
/// </summary>
public enum ProductionLabelType
{
    TicketLabel = 0,
    BillOfMaterialLabel = 1
}
