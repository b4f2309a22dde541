/*
 * Input for one transfer request: item, source warehouse, optional destination, quantity, optional
 * unit of measure and optional pallet.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Interfaces;


namespace OMS.Models.Shared.TransferOrder.Contracts;

public class CreateTransferRequestContract
{
    public long ItemId { get; set; }

    public long WarehouseFromId { get; set; }

    public long? WarehouseToId { get; set; }

    public decimal Qty { get; set; }

    public long? UnitOfMeasureId { get; set; }

    public long? PalletId {get; set; }
}
