namespace OMS.Models.Shared.TransferOrder.Contracts;

/// <summary>
/// Seed values for a new transfer order. Both are optional.
/// </summary>
public class InitNewTransferOrderModel
{
    public long? ItemId { get; set; }
    public long? WarehouseFromId { get; set; }
}
