/*
 * Describes one row of the e-commerce shipping schedule: order references, customer, items,
 * carrier, service and package details, statuses, tracking numbers, notes and email timing.
 * PackageDisplayInfo builds a package summary from Packages on first read and caches it in a
 * private field.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class EcommerceShippingScheduleItemDto : BaseDto, ITargetNotes
{
    /// <summary>
    /// Cache for PackageDisplayInfo; it stays null until a read finds at least one package.
    /// </summary>
    private string _packageDisplayInfo;

    public DateTime? Date { get; set; }

    public string CustomerName { get; set; }

    public long? CustomerId { get; set; }

    public string CustomerDisplayName { get; set; }

    public NameDto ShipOrder { get; set; }

    public NameDto SaleOrder { get; set; }

    public IList<NameDto> Items { get; set; }

    public int ItemsCount { get; set; }

    public long? ItemId { get; set; }

    public long? ItemImageId { get; set; }

    public string ItemDescription { get; set; }

    public decimal? Qty { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }

    public ECommerceChannelStoreType StoreType { get; set; }

    public long? ShippingTypeId { get; set; }

    public ShippingTypeDto ShippingType { get; set; }

    public CarrierDto Carrier { get; set; }

    public decimal? Weight { get; set; }

    public string Type { get; set; }

    public NameDto Country { get; set; }

    public string BuyerName { get; set; }

    public ShipOrderStatus? Status { get; set; }

    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    public IList<ShipOrderItemPackageDeliveryStatus> DeliveryStatuses { get; set; }

    public string ServiceType { get; set; }

    public IList<ShipOrderPackageInfo> Packages { get; set; }

    public string Note { get; set; }

    public NameDto Warehouse { get; set; }

    public bool HasLabel { get; set; }

    public string CustomerPO { get; set; }

    public string PaymentAccount { get; set; }

    public string ShipTo { get; set; }

    public bool CanCreateLabel { get; set; }

    /// <summary>
    /// Groups Packages by PackageItemId and joins the groups as "count name", separated by commas.
    /// The name is taken from the first package in each group. Two packages with id 5 named Box and
    /// one with id 7 named Pallet give "2 Box,1 Pallet". Once built, the text is not rebuilt when
    /// Packages changes. A null or empty list returns null and is tried again on the next read.
    /// </summary>
    public string PackageDisplayInfo
    {
        get
        {
            if (_packageDisplayInfo is null && !(Packages is null) && Packages.Count > 0)
            {
                var groups = Packages.GroupBy(x => x.PackageItemId);
                _packageDisplayInfo = string.Join(",", groups.Select(x => $"{x.Count()} {x.First().Name}"));
            }

            return _packageDisplayInfo;
        }
    }

    /// <summary>
    /// Single value, held alongside the TrackingNumbers list.
    /// </summary>
    public string TrackingNumber { get; set; }

    public IList<string> TrackingNumbers { get; set; }

    public IList<string> SKUs { get; set; }

    public IList<string> ExternalIds { get; set; }

    public bool IsReadyToPick { get; set; }

    public AddressClassificationType AddressClassificationType { get; set; }

    public IList<NameDescriptionDto> Categories { get; set; }

    public bool HasNotPickedItems { get; set; }

    public IList<NameDto> UOMs { get; set; }

    public bool HoldOrder { get; set; }

    public DateTime? LastEmailDate { get; set; }

    public DateTime? EmailScheduleDate { get; set; }

    public bool IsFailedEmail { get; set; }

    public string ShipWarehouseName { get; set; }
}
