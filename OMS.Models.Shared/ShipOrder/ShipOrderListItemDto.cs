/*
 * Holds one row of the ship order list: numbers, dates, ship-to, bucket and status enums, and
 * hold-on data. It also covers customer and warehouse names, tags, and attention-needed details at
 * order, line and pick-order level. The rest is open user tasks, linked documents and invoices,
 * brands, categories, email state, and split and additional-ship flags. It implements
 * IBrandRelation, ICategoryRelation, IOpenUserTasksDto and ILineAttentionListTarget, so it can be
 * passed wherever those interfaces are expected. Apart from its initializers and ToString, it has
 * no logic.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderListItemDto : BaseDto, IBrandRelation, ICategoryRelation, IOpenUserTasksDto, ILineAttentionListTarget
{
    public int OpenUserTasksCount { get; set; }

    public long? TagId { get; set; }

    public string? TagName { get; set; }

    public string? TagColor { get; set; }

    public string? TagHighlightColor { get; set; }

    public long? AttentionNeededReasonId { get; set; }

    public string? AttentionNeededReasonDescription { get; set; }

    public AttentionNeededReasonDto? AttentionNeededReason { get; set; }

    public DateTime? AttentionNeededCreatedDate { get; set; }

    public string? AttentionNeededUserName { get; set; }

    public long? CreatedFromShippingRouteId { get; set; }

    public string? CreatedFromShippingRouteNumber { get; set; }

    public bool HasLineAttentionNeeded { get; set; }

    /// <summary>
    /// OpenUserTasks and LineAttentionDetails start as empty lists, so readers can enumerate them
    /// without a null check unless a caller assigns null.
    /// </summary>
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();

    public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();

    public string? SaleOrderNumber { get; set; }

    public string? ShipOrderNumber { get; set; }

    public DateTime? ShipmentDate { get; set; }

    public DateTime? ActualShipDate { get; set; }

    public string? ShipTo { get; set; }

    public ShipOrderBucket Bucket { get; set; }

    public ShipOrderStatus Status { get; set; }

    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    public PickedStatus PickedStatus { get; set; }

    public OrderHoldOnReason HoldOnReason { get; set; }

    public HoldOnStatus HoldOnStatus { get; set; }

    public string? CustomerName { get; set; }

    public string? CustomerDisplayName { get; set; }

    public long SaleOrderId { get; set; }

    public long CustomerId { get; set; }

    public string? ManualHoldOnReasonText { get; set; }

    public bool HoldOrder { get; set; }

    public string? WarehouseName { get; set; }

    /// <summary>
    /// LinkedDocuments and LinkedInvoices are nullable and have no initializer, so callers must
    /// check them for null.
    /// </summary>
    public IList<NameDto>? LinkedDocuments { get; set; }

    public IList<NameDto>? LinkedInvoices { get; set; }

    /// <summary>
    /// Brands and Categories start null even though their types are non-nullable, unlike the task
    /// and attention lists above.
    /// </summary>
    public List<BrandDto> Brands { get; set; } = null!;

    public List<Base.NameDescriptionDto> Categories { get; set; } = null!;

    public bool HasSignature { get; set; }

    public DateTime? LastEmailDate { get; set; }

    public DateTime? EmailScheduleDate { get; set; }

    public bool IsFailedEmail { get; set; }

    public long? OrderChecklistId { get; set; }

    public bool PickOrderAttentionNeeded { get; set; }

    public string? PickOrderAttentionMemo { get; set; }

    public string? PickOrderAttentionByUserName { get; set; }

    public DateTime? PickOrderAttentionDate { get; set; }

    public bool IsSplitted { get; set; }

    public bool AdditionalShip { get; set; }

    public DateTime? DateShipped { get; set; }

    public string? ShippedBy { get; set; }

    /// <summary>
    /// Returns ShipOrderNumber alone, so the result is null when no number was set.
    /// </summary>
    public override string ToString()
    {
        return this.ShipOrderNumber;
    }
}
