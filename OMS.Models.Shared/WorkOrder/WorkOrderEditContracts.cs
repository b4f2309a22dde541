using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.WorkOrder;

/// <summary>
/// Asks the server for a new work order of a type, optionally copied from a production line
/// request.
/// </summary>
public class WorkOrderGetForAddModel
{
    public WorkOrderType WorkOrderType { get; set; }

    public long? CopyFromProductionLineRequestId { get; set; }
}

/// <summary>
/// Reopens a work order into the given status.
/// </summary>
public class ReOpenWorkOrderModel
{
    public long Id { get; set; }

    public ReOpenWorkOrderStatus Status { get; set; }
}

/// <summary>
/// A change of a work order ticket: its status, when one is given, and what was produced on it
/// (lot, pallet and SSCC codes, bag, case and half-case quantities, pallets, weight and dates).
/// </summary>
public class ChangeWorkOrderTicketStatusIn
{
    public long? Id { get; set; }
    public long ItemId { get; set; }
    public long? LotId { get; set; }
    public string PalletCode { get; set; }
    public string SscCode { get; set; }
    public decimal ScannedLabelQty { get; set; }
    public decimal? BagQty { get; set; }
    public decimal? CasesQty { get; set; }
    public decimal? HalfCasesQty { get; set; }
    public DateTime? LabelExpirationDate { get; set; }
    public int PalletsQty { get; set; }
    public DateTime? StartedAt { get; set; }
    public WorkOrderTicketStatus? Status { get; set; }
    public decimal ProductionWeight { get; set; }
    public DateTime? ProductionDate { get; set; }
}
