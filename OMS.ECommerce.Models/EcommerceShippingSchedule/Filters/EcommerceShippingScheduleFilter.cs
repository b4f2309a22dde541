/*
 * Collects the optional criteria for querying the shipping schedule. These are id lists, nullable
 * ranges for weight and dates, nullable single ids, text fields, and many bool flags paired as
 * options, such as label present, absent or partial. It builds on BaseFilter and adds a bucket and
 * a classification type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule.Filters;

public class EcommerceShippingScheduleFilter : BaseFilter
{
    /// <summary>
    /// Spelled "Chanel" in this and the status flag names; keep the spelling, since it is the
    /// property name.
    /// </summary>
    public IList<long> ChanelIds { get; set; }

    public bool WithNoChannels { get; set; }

    public bool ChanelStatusNew { get; set; }

    public bool ChanelStatusAcknowledged { get; set; }

    public bool ChanelStatusCanceled { get; set; }

    public bool InventoryStatusReadyToShip { get; set; }

    public bool InventoryStatusNotReadyToShip { get; set; }

    public bool InventoryStatusNotReserved { get; set; }

    public IList<long> Carriers { get; set; }

    public bool WithNoCarrier { get; set; }

    /// <summary>
    /// The weight range bounds; either one may be null.
    /// </summary>
    public decimal? WeightFrom { get; set; }

    public decimal? WeightTo { get; set; }

    public bool SingleItemOrders { get; set; }

    public bool MultipleQtyOrders { get; set; }

    public bool MultipleItemOrders { get; set; }

    public IList<long> ShippingTypeIds { get; set; }

    /// <summary>
    /// The order date range bounds; either one may be null.
    /// </summary>
    public DateTime? OrderDateFrom { get; set; }

    public DateTime? OrderDateTo { get; set; }

    /// <summary>
    /// The latest delivery date range bounds; either one may be null.
    /// </summary>
    public DateTime? LatestDeliveryDateFrom { get; set; }

    public DateTime? LatestDeliveryDateTo { get; set; }

    public long? ItemId { get; set; }

    public ECommerceShippingScheduleBucket Bucket { get; set; }

    public long? ItemPackageId { get; set; }

    public long? WarehouseId { get; set; }

    public bool MultiDeliveryStatus { get; set; }

    public bool HasLabel { get; set; }

    public bool HasNotLabel { get; set; }

    public bool HasPartialLabel { get; set; }

    public bool MyCountry { get; set; }

    public bool International { get; set; }

    public long? CustomerId { get; set; }

    public string CustomerPoNumber { get; set; }

    public long? CustomerTypeId { get; set; }

    public bool SinglePackage { get; set; }

    public bool MultiplyPackage { get; set; }

    public string SourceOrderNumber { get; set; }

    public string ShipOrderNumber { get; set; }

    public string TrackingNumber { get; set; }

    public AddressClassificationType ClassificationType { get; set; }

    public IList<long> CategoryIds { get; set; }

    /// <summary>
    /// A list of explicitly selected ids, separate from the criteria lists above.
    /// </summary>
    public IList<long> SelectedIds { get; set; }

    public long? SalesRepId { get; set; }

    public IList<ShipOrderItemPackageDeliveryStatus> DeliveryStatuses { get; set; }

    /// <summary>
    /// Named to ask that extra row details not be loaded.
    /// </summary>
    public bool DontLoadAdditionalInfo { get; set; }

    public string PaymentAccount { get; set; }

    public string ShipTo { get; set; }

    public bool ShowAllPackages { get; set; }

    public bool ShowOnlyHold { get; set; }
}
