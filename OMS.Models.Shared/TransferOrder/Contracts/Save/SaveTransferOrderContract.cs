/*
 * Save payload for a transfer order header, including warehouses, dates, status, shipping zone and
 * ship and receive flags, together with its notes and item lines.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Models.Shared.TransferOrder.Contracts.Save;

public class SaveTransferOrderContract : BaseDto, ITargetNotes
{
    /// <summary>
    /// Starts Notes and Items as empty lists, so a new contract can be filled without null checks.
    /// A JSON body that sends null for them still overwrites them with null.
    /// </summary>
    public SaveTransferOrderContract()
    {
        Notes = new List<OrderNoteDto>();
        Items = new List<SaveTransferOrderItemContract>();
    }

    public DateTime RequestDate { get; set; }
    public DateTime? ReceiveDate { get; set; }
    public long WarehouseFromId { get; set; }
    public long WarehouseToId { get; set; }
    public TransferOrderStatus Status { get; set; }
    public string RefNumber { get; set; }
    public long? ShippingZoneId { get; set; }
    public bool NeedShip { get; set; }
    public bool NeedReceive { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }
    public IList<SaveTransferOrderItemContract> Items { get; set; }
}
