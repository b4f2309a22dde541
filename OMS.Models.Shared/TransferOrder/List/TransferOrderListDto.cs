/*
 * List row for a transfer order: number, statuses, request date, total, warehouses, item and unit,
 * linked requests, vendors, customers, sale orders, pallet and work order. Several lists have
 * JsonIgnore string counterparts, such as RequestIdsString, RequestNumbersString, CustomersJSON,
 * VendorNamesStr, SaleOrderIds and SaleOrderNumbers. Nothing here converts between a string and
 * its list, so the lists stay empty unless other code fills them.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.TransferOrder.List;

public class TransferOrderListDto : BaseDto, IBaseListItemModel, IUnitOfMeasured
{
    public string Number { get; set; }
    public TransferOrderStatus Status { get; set; }
    public TransferOrderSubStatus SubStatus { get; set; }
    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
    public DateTime RequestDate { get; set; }
    public decimal Total { get; set; }
    public long? WarehouseFromId { get; set; }
    public string WarehouseFrom { get; set; }
    public long? WarehouseToId { get; set; }
    public string WarehouseTo { get; set; }
    public IList<NameDto> SourceOrders { get; set; }
    public string ItemName { get; set; }
    public long? ItemId { get; set; }
    public long? ImageId {get; set; }
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public TransferRequestType TransferRequestType { get; set; }

    [JsonIgnore] public string RequestIdsString { get; set; }

    [JsonIgnore] public string RequestNumbersString { get; set; }

    /// <summary>
    /// The collections start empty rather than null, so a row with no links serializes as an empty
    /// array.
    /// </summary>
    public IList<long> RequestIds { get; set; } = new List<long>();

    public IList<string> RequestNumbers { get; set; } = new List<string>();

    public string Description { get; set; }
    public string RefNumber { get; set; }
    public TransferOrderReceiveStatus ReceiveStatus { get; set; }

    [JsonIgnore]
    public string CustomersJSON { get; set; }

    [JsonIgnore]
    public string VendorNamesStr { get; set; }

    public string CreatedBy { get; set; }

    public IList<NameDto> Vendors { get; set; } = new List<NameDto>();

    public IList<NameDto> Customers { get; set; } = new List<NameDto>();

    public PickedStatus PickedStatus { get; set; }

    public bool IsPartiallyInTransit { get; set; }

    public long? PalletId {get; set; }
    public string PalletNumber {get; set; }

    public IList<NameDto> SaleOrders { get; set; } = new List<NameDto>();

    [JsonIgnore]
    public string SaleOrderIds { get; set; }
    
    [JsonIgnore]
    public string SaleOrderNumbers { get; set; }
    
    public long? WorkOrderId { get; set; }
    public string WorkOrderNumber { get; set; }

    /// <summary>
    /// Returns Number, so string conversion shows the transfer order number, or null when unset.
    /// </summary>
    public override string ToString()
    {
        return Number;
    }
}
