/*
 * Models one row of the e-commerce shipping schedule, joining a sale order with its ship order,
 * customer, carrier, warehouse, destination, notes and status flags. It implements ITargetNotes
 * through Notes. Items travel packed in ItemsInfoStr as semicolon-separated "id,qty" pairs.
 * GetItemInfo unpacks them into QtyModel entries, and GetItemIds unpacks them into distinct ids.
 * Both methods parse the string again on each call.
 */
using System.Globalization;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.ECommerce.Models;

public class EcommerceShippingScheduleItemModel : BaseDto, ITargetNotes
{
    public string? SaleOrderNumber { get; set; }

    public DateTime? Date { get; set; }

    public long? ShipOrderId { get; set; }

    public string? ShipOrderNumber { get; set; }

    public long? CustomerId { get; set; }

    public string? CustomerName { get; set; }

    public string? CustomerDisplayName { get; set; }

    public decimal? Qty { get; set; }

    public int ItemsCount { get; set; }
    
    public int? ShipOrderStatus { get; set; }

    public string? BuyerName { get; set; }
    /// <summary>
    /// Packed form "itemId,qty;itemId,qty", for example "10,2;11,1.5", which only GetItemInfo and
    /// GetItemIds read.
    /// </summary>
    public string? ItemsInfoStr { get; set; }
    public string? Description { get; set; }

    public long? CarrierId { get; set; }

    public string? CarrierName { get; set; }

    public CarrierType CarrierType { get; set; }
    
    public ECommerceChannelStoreType StoreType { get; set; }

    public long? CountryId { get; set; }

    public string? CountryName { get; set; }

    public long? ShippingTypeId { get; set; }

    public decimal? Weight { get; set; }
    public string? ServiceType { get; set; }
    public IList<OrderNoteDto>? Notes { get; set; }

    public long? WarehouseId { get; set; }

    public string? WarehouseName { get; set; }

    public string? CustomerPO { get; set; }

    public string? SKUStr { get; set; }

    public string? ExternalIdsStr { get; set; }

    public bool IsReadyToPick { get; set; }

    public AddressClassificationType AddressClassificationType { get; set; }

    public string? Categories { get; set; }

    public ShipOrderType ShipOrderType { get; set; }

    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    public bool HasNotPickedItems { get; set; }

    public string? UOMStr { get; set; }

    public string? PaymentAccount { get; set; }

    public string? ShipTo { get; set; }

    public string? DeliveryStatuses { get; set; }

    public bool HoldOrder { get; set; }

    public DateTime? LastEmailDate { get; set; }

    public DateTime? EmailScheduleDate { get; set; }
    
    public bool IsFailedEmail { get; set; }
    
    public string? ShipWarehouseName { get; set; }

    /// <summary>
    /// Returns one QtyModel per pair, in order, and keeps repeated ids as separate entries:
    /// "10,2;11,1.5;10,1" gives (10,2), (11,1.5) and (10,1).
    /// </summary>
    public IList<QtyModel> GetItemInfo()
    {
        var result = new List<QtyModel>();

        if (!string.IsNullOrEmpty(ItemsInfoStr))
        {
            // A trailing ";" or a pair without a comma throws here, because long.Parse gets an
            // empty string or row[1] is out of range. Quantities are parsed with the invariant
            // culture, so "1.5" is read the same under any server culture.
            foreach (var model in ItemsInfoStr.Split(";"))
            {
                // row[0] is the item id and row[1] the quantity; any further comma-separated parts
                // are ignored.
                var row = model.Split(",");
                result.Add(
                    new QtyModel
                    {
                        Id = long.Parse(row[0]),
                        Qty = decimal.Parse(row[1], CultureInfo.InvariantCulture)
                    }
                );
            }
        }

        // A null or empty ItemsInfoStr yields an empty list, never null.
        return result;
    }

    /// <summary>
    /// Returns each item id once, in first-seen order: "10,2;11,3;10,1" gives [10, 11].
    /// </summary>
    public IList<long> GetItemIds()
    {
        var result = new List<long>();

        if (!string.IsNullOrEmpty(ItemsInfoStr))
        {
            foreach (var model in ItemsInfoStr.Split(";"))
            {
                var row = model.Split(",");
                // Only row[0] is read here, so an entry without a comma still parses, unlike in
                // GetItemInfo.
                result.Add(long.Parse(row[0]));
            }
        }

        return result.Distinct().ToList();
    }

}
