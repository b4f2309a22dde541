/*
 * Describes a ship order placed on a pallet, with its number from NumberDto, status, customer,
 * warehouse and pallet. SourceType is a BusinessObjectType that marks which kind of order
 * SourceOrderId refers to.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderPalletDto : NumberDto
{
    public ShipOrderStatus Status { get; set; }

    public long CustomerId { get; set; }

    public string? CustomerName { get; set; }

    public long WarehouseId { get; set; }

    public string? WarehouseName { get; set; }

    public long PalletId { get; set; }

    public string? PalletName { get; set; }

    public long SourceOrderId { get; set; }

    public string? SourceOrderNumber { get; set; }

    public BusinessObjectType SourceType { get; set; }
}
