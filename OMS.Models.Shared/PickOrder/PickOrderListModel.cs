/*
 * Holds one row of a pick order list: dates, warehouse, customers, ship orders with their
 * statuses, types and fulfillment info, pickers, checkers, zones, brands and categories. It also
 * carries totals for quantity, pallets and cases, progress line counts, attention details, and the
 * sub-status and verification status. It has no behaviour; every value is assigned from outside.
 * Only ShipOrderStatuses, FulfillmentInfos and LineAttentionDetails start as empty lists. The
 * other lists, such as CustomerNames, ShipOrders, Pickers and Zones, stay null until assigned.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common.Enums.PickOrder;

namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderListModel : NumberDto
    {
        public DateTime Date { get; set; }

        public DateTime? ShipDate { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        public DateTime? AwaitingVerificationDateTime { get; set; }

        public DateTime? ActualPickDate { get; set; }

        public long WarehouseId { get; set; }

        public string Warehouse { get; set; }

        /// <summary>
        /// Unlike PickOrderItemDto.CustomerNames, this has no initializer, so it is null until
        /// assigned.
        /// </summary>
        public IList<NameDto> CustomerNames { get; set; }

        public string CustomerDisplayNames { get; set; }

        public IList<ShipOrderCarrierDto> ShipOrders { get; set; }

        /// <summary>
        /// Initialized to an empty list, so callers can add to it without a null check.
        /// </summary>
        public IList<OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus> ShipOrderStatuses { get; set; } = new List<OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus>();

        public IList<ShipOrderFulfillmentModel> FulfillmentInfos { get; set; } = new List<ShipOrderFulfillmentModel>();

        public IList<NameDto> Pickers { get; set; }

        public IList<NameDto> Checkers { get; set; }

        public PickOrderCaseLooseType CaseLooseType { get; set; }

        public string Memo { get; set; }

        public IList<NameDto> Zones { get; set; }

        public IList<NameDescriptionDto> Brands { get; set; }

        public IList<NameDescriptionDto> Categories { get; set; }

        public bool IsFullyScanned { get; set; }

        public IList<OMS.Shared.Common.Enums.ShipOrders.ShipOrderType> ShipOrderTypes { get; set; }

        public int ItemsQty { get; set; }

        public decimal TotalPallets { get; set; }

        public decimal TotalQty { get; set; }

        public decimal? TotalLocationTagBoxes { get; set; }

        public decimal TotalCases { get; set; }

        public string PackageDisplayInfo { get; set; }

        public string CarrierName { get; set; }

        public decimal PickOrderTotalQty { get; set; }

        public decimal PickOrderItemsQty { get; set; }

        public decimal ShoTotalQty { get; set; }

        public decimal ShoQtyPicked { get; set; }

        /// <summary>
        /// TotalLineCount, PickerPickedLineCount and CheckerVerifiedLineCount are plain integers.
        /// Nothing here keeps the two progress counts at or below the total.
        /// </summary>
        public int TotalLineCount { get; set; }

        public int PickerPickedLineCount { get; set; }

        public int CheckerVerifiedLineCount { get; set; }

        public bool IsProgressLoaded { get; set; }

        public bool Printed { get; set; }

        public bool AttentionNeeded { get; set; }

        public string AttentionNeededMemo { get; set; }

        public string AttentionNeededByUserName { get; set; }

        public DateTime? AttentionNeededDate { get; set; }

        /// <summary>
        /// Starts empty. HasLineAttentionNeeded and LineAttentionSummary are separate settable
        /// values and are not computed from this list.
        /// </summary>
        public IList<Models.Shared.PickOrder.PickOrderItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<Models.Shared.PickOrder.PickOrderItemAttentionLineModel>();

        public bool HasLineAttentionNeeded { get; set; }

        public string LineAttentionSummary { get; set; }

        public bool IsSplitted { get; set; }

        public bool IsQcRequired { get; set; }

        public Enums.PickOrderSubStatus SubStatus { get; set; }

        public Enums.PickOrderVerificationStatus VerificationStatus { get; set; }

        public string CheckerDisplayStatusText { get; set; }
    }
}
