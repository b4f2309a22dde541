/*
 * Holds one purchase order row for list views: header dates and numbers, money totals, vendor,
 * state fields, hold reason, warehouse, linked brands, categories, customers, documents, container
 * load orders, notes, open user tasks, email state, tag, attention-needed data and route links.
 * ReceiptStatus is read from the query-filled ReceiptStatusValue: a value above zero is cast to
 * ItemReceiptStatus, while null, zero or a negative value gives null. The interfaces on the class
 * let shared code read the brand, category, note, open-task and line-attention parts without
 * knowing the concrete type.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.PurchaseOrder
{
    public class PurchaseOrderListItemDto : Base.BaseDto, IPurchaseOrderListItemDto, IIdModel, IBrandRelation, ICategoryRelation, ITargetNotes,
        IOpenUserTasksDto, Dictionaries.AttentionNeededReason.ILineAttentionListTarget
    {
        public string PONumber { get; set; }

        public int OpenUserTasksCount { get; set; }

        public DateTime? PODate { get; set; }

        public DateTime? ExpectedDate { get; set; }

        public DateTime? CancelDate { get; set; }

        public decimal Amount { get; set; }

        public decimal PaidAmount { get; set; }

        public decimal OpenBalance { get; set; }

        public decimal OpenDepositBalance { get; set; }

        public string VendorPONumber { get; set; }

        public long VendorId { get; set; }

        public string VendorName { get; set; }

        public bool IsDropShip { get; set; }

        /// <summary>
        /// Status, Bucket and SubStatus are three separate enum fields, each set on its own;
        /// nothing in this class keeps them in step.
        /// </summary>
        public PurchaseOrderStatus Status { get; set; }

        public PurchaseOrderBucket Bucket { get; set; }

        public PurchaseOrderSubStatus SubStatus { get; set; }

        public OrderHoldOnReason HoldOnReason { get; set; }

        public string? ShippingAddress { get; set; }

        public string? ManualHoldOnReasonText { get; set; }

        public long NonServiceItemsCount { get; set; }

        public List<Dictionaries.Brand.BrandDto> Brands { get; set; }

        public List<Base.NameDescriptionDto> Categories { get; set; }

        /// <summary>
        /// Starts as an empty list, so a row that never loads tasks reads as empty rather than
        /// null; OpenUserTasksCount is a separate number and is not updated from this list.
        /// </summary>
        public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();

        public IList<NameDto> LinkedDocuments { get; set; }

        public IList<NameDto> Customers { get; set; }

        /// <summary>
        ///     For cached value only
        /// </summary>
        public ItemReceiptStatus? ReceiptStatus =>
            ReceiptStatusValue > 0 ? (ItemReceiptStatus)ReceiptStatusValue.Value : null;

        /// <summary>
        ///     For query only
        /// </summary>
        public int? ReceiptStatusValue { get; set; }

        public bool Consignment { get; set; }

        public bool HaveCurrency { get; set; }

        public DateTime? EmailedDate { get; set; }

        public DateTime? EmailScheduleDate { get; set; }

        public bool IsFailedEmail { get; set; }

        public long WarehouseId { get; set; }

        public string WarehouseName { get; set; }

        public IList<NameSltDto> ContainerLoadOrders { get; set; }

        public string UserName { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public DateTime? EstTimeOfArrival { get; set; }

        public DraftItemReceiptShortInfo? DraftItemReceiptShortInfo { get; set; }

        public decimal OrderedQty { get; set; }

        public decimal ReceiveQty { get; set; }

        public decimal ReceiveAmount { get; set; }

        public bool HasValidationErrors { get; set; }

        /// <summary>
        /// Nullable unlike OrderedQty and ReceiveQty, so a row can leave these item quantities
        /// unset.
        /// </summary>
        public decimal? ItemOrderQty { get; set; }

        public decimal? ItemNotAllocatedQty { get; set; }

        public CostChangeIndicator CostChangeIndicator { get; set; }

        public long? TagId { get; set; }

        public string? TagName { get; set; }

        public string? TagColor { get; set; }

        public string? TagHighlightColor { get; set; }

        public long? AttentionNeededReasonId { get; set; }

        public string? AttentionNeededReasonDescription { get; set; }

        public AttentionNeededReasonDto AttentionNeededReason { get; set; }

        public DateTime? AttentionNeededCreatedDate { get; set; }

        public string? AttentionNeededUserName { get; set; }

        public long? CreatedFromShippingRouteId { get; set; }

        public string? CreatedFromShippingRouteNumber { get; set; }

        public long? RouteId { get; set; }

        public string? RouteNumber { get; set; }

        /// <summary>
        /// Also starts empty; HasLineAttentionNeeded is a separate flag and is not derived from
        /// this list here.
        /// </summary>
        public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();

        public bool HasLineAttentionNeeded { get; set; }

        public override string ToString()
        {
            // Returns only the PO number, which is null when PONumber was never set.
            return PONumber;
        }
    }
}
