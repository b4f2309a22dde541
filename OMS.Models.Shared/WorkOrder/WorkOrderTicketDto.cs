/*
 * A production ticket of a work order. It carries quantities, status, schedule and priority,
 * tasks, assigned user and station, linked item receipts, estimates, quantity logs, and the lot,
 * pallet and case data read for label printing. Item receipts arrive as two comma-separated
 * strings that are not serialized. MapItemReceiptInfo pairs them into ItemReceipts, which stays
 * null until that method runs.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ManualTask;
using OMS.Models.Shared.User;
using OMS.Models.Shared.WorkOrder.Logs;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.WorkOrder;

public class WorkOrderTicketDto : NameDto
{
    public long? WorkOrderProductionFlowId { get; set; }
    public decimal Qty { get; set; }
    public decimal? ReceiveQty { get; set; }
    public WorkOrderTicketStatus Status { get; set; }
    public string PerformerName { get; set; }
    public DateTime ScheduleDate { get; set; }
    public int Priority { get; set; }
    public IList<WorkOrderTaskDto> Tasks { get; set; }
    public long? ProductionLineSchedulingId { get; set; }
    /// <summary>
    /// Comma-separated receipt ids, paired by position with the numbers in ItemReceiptNumbers.
    /// </summary>
    [JsonIgnore]
    public string ItemReceiptIds { get; set; }
    [JsonIgnore]
    public string ItemReceiptNumbers { get; set; }
    public IList<NameDto> ItemReceipts { get; set; }
    public bool CanCreateItemReceipt { get; set; }
    /// <summary>
    /// NeedReceive starts as true, so a ticket built without setting it, or deserialized without
    /// the field, counts as needing receipt.
    /// </summary>
    public bool NeedReceive { get; set; } = true;
    public bool HasDraftReceipt { get; set; }
    public string LotNumber { get; set; }
    public bool ForcePalletNumberClose { get; set; }
    public decimal? WorkOrderUnitOfMeasureCoef { get; set; }

    /// <summary>
    /// Внутренний ID пользователя
    /// </summary>
    [JsonIgnore]
    public long? AssignedUserId { get; set; }
    public UserListItemDto AssignedUser { get; set; }
    /// <summary>
    /// The JSON carries the WorkOrderStation object, not its id.
    /// </summary>
    [JsonIgnore]
    public long? WorkOrderStationId { get; set; }
    public NameDescriptionDto WorkOrderStation { get; set; }
    public long? WorkOrderId { get; set; }
    public string Description { get; set; }
    public int Order { get; set; }
    public WorkOrderTicketProgressInfo ProgressInfo { get; set; }
    public int? EstimatedDays { get; set; }
    public int? EstimatedHours { get; set; }
    public long? EstimatedMinutes { get; set; }
    public bool CanCompleteTicket { get; set; }
    public bool CanChangeStatus { get; set; }
    public DateTime? DueDate { get; set; }
    public string PrinterName { get; set; }

    /// <summary>
    /// The ticket's quantity logs, when the server sends them with the ticket.
    /// </summary>
    public IList<Logs.WorkOrderTicketLogDto> Logs { get; set; }

    // Read by the work order editor's label printing: what was produced on the ticket.
    public NameDto Lot { get; set; }
    public string PalletCode { get; set; }
    public string SscCode { get; set; }
    public decimal? NonModifiedBagQty { get; set; }
    public decimal? NonModifiedCaseQty { get; set; }
    public decimal? NonModifiedHalfCaseQty { get; set; }
    public DateTime? LabelExpirationDate { get; set; }
    public IList<NameDto> Pallets { get; set; }
    public decimal? ProductionWeight { get; set; }
    public DateTime? ProductionDate { get; set; }

    /// <summary>
    /// Returns the ticket's Name, which may be null.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Метод маппит ItemReceiptIds, ItemReceiptNumbers в ItemReceipts
    /// </summary>
    public void MapItemReceiptInfo()
    {
        // The list is reset first, so calling the method again rebuilds it instead of adding to
        // it. The list is left empty when either string is null or empty.
        ItemReceipts = new List<NameDto>();

        if (!string.IsNullOrEmpty(ItemReceiptIds) && !string.IsNullOrEmpty(ItemReceiptNumbers))
        {
            // Each piece goes through Convert.ToInt64, so an empty or non-numeric piece, such as
            // the middle one in "12,,13", makes the method throw.
            var itemReceiptIds = ItemReceiptIds.Split(',').Select(x => Convert.ToInt64(x)).ToList();
            var itemReceiptNumbers = ItemReceiptNumbers.Split(',').ToList();

            // Ids and numbers are paired by index, so nothing is mapped when the counts differ.
            // For example, ids "5,7" with numbers "R1" leave the list empty.
            if (itemReceiptIds.Count == itemReceiptNumbers.Count)
                for (var i = 0; i < itemReceiptIds.Count; i++)
                {
                    // A repeated id keeps only its first number: ids "5,5" with numbers "R1,R2"
                    // give one receipt, id 5 named R1. Each receipt is tagged as an ItemReceipt
                    // business object.
                    if (ItemReceipts.All(x => x.Id != itemReceiptIds[i]))
                        ItemReceipts.Add(new NameDto { Id = itemReceiptIds[i], Name = itemReceiptNumbers[i], BusinessObjectType = OMS.Shared.Common.Enums.BusinessObjectType.ItemReceipt });
                }
        }
    }
}
