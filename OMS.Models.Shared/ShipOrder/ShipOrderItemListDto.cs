/*
 * Describes one ship order item row for listings, with item, source order, customer, quantity,
 * unit of measure and status data. After the flat fields are filled, Map builds the NameDto links
 * ShipOrder and SourceOrder from the matching id and number pairs. Newtonsoft leaves the raw
 * UnitOfMeasureId and CartonCBMRuleId out of JSON, while their object forms are serialized.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderItemListDto : BaseDto, IUnitOfMeasured
{
    public long? ItemId { get; set; }

    public string? ItemName { get; set; }

    public ItemType ItemType { get; set; }

    public decimal? LandedCostAmount { get; set; }

    public string? ItemDescription { get; set; }

    public long? GroupId { get; set; }

    public long ShipOrderId { get; set; }

    public string ShipOrderNumber { get; set; } = null!;

    public NameDto? ShipOrder { get; set; }

    public long? SaleOrderId { get; set; }

    public string? SaleOrderNumber { get; set; }

    public long? TransferOrderId { get; set; }

    public string? TransferOrderNumber { get; set; }

    /// <summary>
    /// Starts null and stays null unless Map finds a transfer or sale order id, or a caller sets
    /// it.
    /// </summary>
    public NameDto SourceOrder { get; set; } = null!;

    public long CustomerId { get; set; }

    public string? CustomerPO { get; set; }

    public string? WarehouseName { get; set; }

    public string? CustomerName { get; set; }

    public DateTime? ActualShipDate { get; set; }

    public DateTime OrderDate { get; set; }

    public decimal ItemCost { get; set; }

    public decimal ItemAmount { get; set; }

    public decimal Qty { get; set; }

    public decimal ShippingAvailableQty { get; set; }

    public decimal ShippedQty { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasure.Models.UnitOfMeasureDto? UnitOfMeasure { get; set; }

    public decimal? CasePack { get; set; }

    public decimal? QtyCasePack { get; set; }

    [JsonIgnore]
    public long? CartonCBMRuleId { get; set; }

    public CartonCBMRuleDto? CartonCBMRule { get; set; }

    public ShipOrderStatus ShipOrderStatus { get; set; }

    public ShipOrderItemStatus ShipOrderItemStatus { get; set; }

    public SaleOrderItemStatus SaleOrderItemStatus { get; set; }

    /// <summary>
    /// True only when the item status is Created, Allocated or Ready; any other status gives false.
    /// </summary>
    public bool IsNotReadyToShip =>
        ShipOrderItemStatus is ShipOrderItemStatus.Created or ShipOrderItemStatus.Allocated or ShipOrderItemStatus.Ready;

    public int? Index { get; set; }

    public bool IsProcessed { get; set; }

    public bool IsVendorPickUpOrder { get; set; }

    public IList<NameDto> LinkedShipmentLoadOrders { get; set; } = null!;

    public decimal? TotalWeight { get; set; }

    public decimal? PickedQty { get; set; }

    /// <summary>
    /// Rebuilds ShipOrder on every call, but sets SourceOrder only when a source order id exists.
    /// </summary>
    public void Map()
    {
        // A transfer order takes precedence: with TransferOrderId 5 and SaleOrderId 9 both set,
        // SourceOrder points to transfer order 5 and the sale order is ignored.
        if (TransferOrderId != null)
        {
            SourceOrder = new NameDto()
            {
                Id = TransferOrderId,
                Name = TransferOrderNumber,
                BusinessObjectType = BusinessObjectType.TransferOrder
            };
        }
        else if (SaleOrderId != null)
        {
            // Reached only when TransferOrderId is null; if SaleOrderId is null too, SourceOrder
            // keeps whatever value it already had.
            SourceOrder = new NameDto()
            {
                Id = SaleOrderId,
                Name = SaleOrderNumber,
                BusinessObjectType = BusinessObjectType.SaleOrder
            };
        }

        ShipOrder = new NameDto()
        {
            Id = ShipOrderId,
            Name = ShipOrderNumber,
            BusinessObjectType = BusinessObjectType.ShipOrder
        };
    }

    /// <summary>
    /// Joins the number and item name with a space. A null ItemName gives "SO-100 " with a trailing
    /// space, because null concatenates as an empty string.
    /// </summary>
    public override string ToString()
    {
        return this.ShipOrderNumber + " " + this.ItemName;
    }
}
