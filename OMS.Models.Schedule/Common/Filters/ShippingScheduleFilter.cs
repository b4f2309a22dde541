/*
 * Criteria for querying the shipping schedule. It inherits the base schedule filter and adds ship
 * order, route, reference and tracking numbers, id lists for brands, categories, labels, carriers,
 * vendors and more, and many boolean switches. Each date range is a pair of nullable bounds, and
 * either bound can be set on its own. Several members carry [JsonIgnore], so Json.NET does not
 * read them and a JSON request cannot set them; they hold their defaults unless code assigns them.
 */
using Newtonsoft.Json;
using OMS.Models.Schedule.Common.Base.Filters;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common.Filters
{
    public class ShippingScheduleFilter : ScheduleFilterBase
    {
        /// <summary>
        /// Bucket data is required to get the default sorting for production and ready to ship tabs
        /// </summary>
        public ShipOrderSchedulingBucket Bucket { get; set; }
        /// <summary>
        /// This plain auto-property overrides the virtual base property. Reads and writes through a
        /// ScheduleFilterBase reference still reach this property's storage by virtual dispatch.
        /// </summary>
        public override string OrderNumber { get; set; }
        public string ShipOrderNumber { get; set; }
        public string RouteNumber { get; set; }

        /// <summary>
        /// This list counterpart to ShipOrderNumber is hidden from JSON, so it cannot come from the
        /// request.
        /// </summary>
        [JsonIgnore]
        public IList<string> ShipOrderNumbers { get; set; }
        public long? ItemId { get; set; }
        public long? TruckTypeId { get; set; }
        public long? DriverId { get; set; }
        public long? PaymentTermId { get; set; }
        public bool OnlyNoTruck { get; set; }
        public IList<long> Brands { get; set; }
        public IList<long> Categories { get; set; }
        public IList<long> PickerIds { get; set; }
        public IList<PickedStatus> PickedStatuses { get; set; }
        public IList<QcSubStatus> QcSubStatuses { get; set; }
        /// <summary>
        /// A single nullable hold reason, separate from the AccountStatuses list further down.
        /// </summary>
        public OrderHoldOnReason? HoldOnReason { get; set; }
        public DateTime? SoDateFrom { get; set; }
        public DateTime? SoDateTo { get; set; }
        public DateTime? ShipDateFrom { get; set; }
        public DateTime? ShipDateTo { get; set; }
        public DateTime? RequestedShipDateFrom { get; set; }
        public DateTime? RequestedShipDateTo { get; set; }

        public IList<long> LabelIds { get; set; }
        /// <summary>
        /// NoLabels is a flag set beside the LabelIds list; this class does not relate the two.
        /// </summary>
        public bool NoLabels { get; set; }
        public IList<long> TagIds { get; set; }

        public IList<long> AttentionNeededReasonIds { get; set; }
        /// <summary>
        /// AttentionNeededOnly and NoAttentionNeededOnly are independent flags, and nothing in this
        /// class stops both from being true.
        /// </summary>
        public bool AttentionNeededOnly { get; set; }
        public bool NoAttentionNeededOnly { get; set; }
        public IList<long> SkippedIds { get; set; }

        public IList<long> SaleOrderIds { get; set; }

        public long? CustomerTypeId { get; set; }
        public long? WarehouseId { get; set; }

        public DateTime? PickupDateFrom { get; set; }
        public DateTime? PickupDateTo { get; set; }

        public bool AttentionOnly { get; set; }
        public bool PickOrderAttentionOnly { get; set; }
        public bool OnlyNotReserved { get; set; }
        public bool GroupByZone { get; set; }

        /// <summary>
        /// When set, an order shipped without pallets counts as two pallet spaces in the report.
        /// </summary>
        public bool AdjustSpacesFor2Pallets { get; set; }
        public bool ShowItems { get; set; }

        public string RefNumber { get; set; }
        public string PickupNumber { get; set; }
        public string TrackingNumber { get; set; }

        /// <summary>
        /// UserId is hidden from JSON, so a request cannot supply it. ViewAll next to it is an
        /// ordinary bindable flag.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }
        public bool ViewAll { get; set; }

        public bool ChargeCC { get; set; }
        public IList<CompanySize> CompanySizes { get; set; }
        public bool WithoutCompanySize { get; set; }
        public bool HasParentSalesOrder { get; set; }
        public bool HasNoParent { get; set; }
		public bool ExcludeChannels { get; set; }
        public bool ShowFirstSoShipOrder { get; set; }
        public IList<SaleOrderInventoryStatus> InventoryStatuses { get; set; }

        public IList<OrderHoldOnReason> AccountStatuses { get; set; }
        /// <summary>
        /// This holds one OrderHoldOnReason value rather than a list. It is hidden from JSON, so
        /// unlike AccountStatuses it is not taken from the request.
        /// </summary>
        [JsonIgnore]
        public OrderHoldOnReason MergedAccountStatuses { get; set; }

        public IList<long> Ids { get; set; }

        public IList<long> Carriers { get; set; }
        /// <summary>
        /// WithNoCarrier is a flag separate from the Carriers id list. ScacCodes and WithNoScacCode
        /// are paired the same way.
        /// </summary>
        public bool WithNoCarrier { get; set; }

        public IList<long> ScacCodes { get; set; }
        public bool WithNoScacCode { get; set; }

        /// <summary>
        /// Printed and NotPrinted are independent flags, as are HasLabel, HasNotLabel and
        /// HasPartialLabel below.
        /// </summary>
        public bool Printed { get; set; }
        public bool NotPrinted { get; set; }

        public bool DontLoadAdditionalInfo { get; set; }

        public long? SalesRepId { get; set; }

        public bool HasLabel { get; set; }
        public bool HasNotLabel { get; set; }
        public bool HasPartialLabel { get; set; }

        public string ShipTo { get; set; }

        public string PalletNumber { get; set; }
        public bool IncludeClosedInAllTab { get; set; }
        /// <summary>
        /// UtcOffSet is hidden from JSON and, as an int, is zero unless code assigns it.
        /// </summary>
        [JsonIgnore]
        public int UtcOffSet { get; set; }
        public bool HasNoRoute { get; set; }
        public bool OnlyOpen { get; set; }
        /// <summary>
        /// HoldOrder and UnholdOrder are independent flags. The ForTabAll pair below repeats them
        /// as two more separate flags.
        /// </summary>
        public bool HoldOrder { get; set; }
        public bool UnholdOrder { get; set; }
        
        public bool HoldOrderForTabAll { get; set; }
        public bool UnholdOrderForTabAll { get; set; }
        public IList<long> VendorIds { get; set; }

        public IList<ShipOrderStatus> ShipOrderStatuses { get; set; }

        /// <summary>
		/// If true we get the «Created units» form ShipOrder.ExtraData on other cases we get items qty   
		/// </summary>
		[JsonIgnore]
        public bool CountCreatedUnitsOnly { get; set; }

        public bool IncludePickupDocuments { get; set; }
        public bool IncludeDropOffDocuments { get; set; }
        /// <summary>
        /// Only for FilterShipOrders where IncludePickupDocuments or IncludeDropOffDocuments is equal to True
        /// </summary>
        public IList<RoutePickupStage> RoutePickupStages { get; set; }

        /// <summary>
        /// Ids of shipOrders which belong to document stops are requested
        /// </summary>
        public IList<IdTypeModel> DocumentIds { get; set; }
    }
}
