/*
 * Row of the container load tracking list: number, tag, attention reason, line attention details,
 * booking and container data, shipper, forwarder, dates, ports, warehouse, linked purchase orders,
 * vendors, items and brands, status, cost totals, email state, selection and quantities.
 * OpenUserTasks and LineAttentionDetails start as empty lists; the other lists start null. Qty is
 * computed on read from AllocatedQty and AvailableQty.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.ContainerLoadOrder;
public class ContainerLoadTrackingListItemModel : NumberDto, IBaseListItemModel, IOpenUserTasksDto, ILineAttentionListTarget
{
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();
    public int OpenUserTasksCount { get; set; }
    public long? TagId { get; set; }
    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }
    public long? AttentionNeededReasonId { get; set; }
    public string AttentionNeededReasonDescription { get; set; }
    public AttentionNeededReasonDto AttentionNeededReason { get; set; }

    public DateTime? AttentionNeededCreatedDate { get; set; }

    public string AttentionNeededUserName { get; set; }
    
    /// <summary>
    /// Starts empty. HasLineAttentionNeeded is set on its own and is not computed from this list,
    /// so the two can disagree.
    /// </summary>
    public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();
    public bool HasLineAttentionNeeded { get; set; }
    public string Booking { get; set; }
    public string ContainerNumber { get; set; }
    public string ContainerSize { get; set; }
    public NameDto Shipper { get; set; }
    public NameDto Forwarder { get; set; }
    public DateTime? EstimateDepartureDate { get; set; }
    public DateTime? ScheduledDeliveryDate { get; set; }
    public DateTime? VesselArrivalDate { get; set; }
    public string ExportPort { get; set; }
    public string ImportPort { get; set; }
    public string Warehouse { get; set; }
    public IList<NameDto> PurchaseOrders { get; set; }
    public IList<NameDto> Vendors { get; set; }
    public IList<NameDto> Items { get; set; }
    public IList<NameDto> Brands { get; set; }
    public ContainerLoadOrderStatus Status { get; set; }
    public decimal TotalLandedCost { get; set; }
    public decimal TotalCogs { get; set; }
    public decimal TotalCost { get; set; }
    public DateTime? LastEmailDate { get; set; }
    public DateTime? EmailScheduleDate { get; set; }
    public bool IsFailedEmail { get; set; }
    public bool Selected { get; set; }
    public decimal? AllocatedQty { get; set; }
    public decimal? AvailableQty { get; set; }
    /// <summary>
    /// Null only when both parts are null; otherwise a missing part counts as 0. Example: Allocated
    /// 5 and Available null gives 5; 5 and 3 gives 8; both null gives null. It is get-only, so
    /// Newtonsoft writes it but never reads it back.
    /// </summary>
    public decimal? Qty => AllocatedQty is null && AvailableQty is null ? null : AllocatedQty.GetValueOrDefault() + AvailableQty.GetValueOrDefault();
}
