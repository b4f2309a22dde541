/*
 * Edit view of a transfer order. It holds header fields, source and destination warehouses, the
 * creator, shipping zone, dates, several status values, notes and item lines. Each reference
 * appears both as a JsonIgnore id and as a nested DTO, so JSON carries only the nested objects
 * while code can still use the ids. The constructor starts Items and Notes as empty lists.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Models.Shared.TransferOrder.Edit;

public class TransferOrderDto : BaseDto, ITargetNotes
{
    /// <summary>
    /// The kind of transfer.
    /// </summary>
    public OMS.Shared.Common.Enums.TransferOrder.TransferType TransferType { get; set; }

    public TransferOrderDto()
    {
        Items = new List<TransferOrderItemDto>();
        Notes = new List<OrderNoteDto>();
    }

    public bool IsNew { get; set; }

    public string Number { get; set; }
    /// <summary>
    /// Declared virtual, unlike its neighbours, so a derived class can override it.
    /// </summary>
    public virtual string RefNumber { get; set; }
    public string Barcode { get; set; }
    public DateTime? RequestDate { get; set; }

    /// <summary>
    /// Hidden from JSON, so after deserialization it stays 0 unless code sets it, even when
    /// WarehouseFrom is present; the same holds for the other JsonIgnore ids.
    /// </summary>
    [JsonIgnore]
    public long WarehouseFromId { get; set; }
    public WarehouseDto WarehouseFrom { get; set; }

    [JsonIgnore]
    public long WarehouseToId { get; set; }
    public WarehouseDto WarehouseTo { get; set; }

    [JsonIgnore]
    public long? CreatedById { get; set; }
    public UserDto CreatedBy { get; set; }

    [JsonIgnore]
    public long? ShippingZoneId { get; set; }
    public NameDto ShippingZone { get; set; }

    public DateTime? ReceiveDate { get; set; }

    public TransferOrderStatus Status { get; set; }

    public TransferOrderSubStatus SubStatus { get; set; }
    public TransferOrderReceiveStatus ReceiveStatus { get; set; }
    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    public PickedStatus PickedStatus { get; set; }

    public bool HasOpenPickOrders { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }
    public IList<TransferOrderItemDto> Items { get; set; }

    public bool IsDeleted {get; set; }
}
