namespace OMS.Models.Shared.TransferOrder.Contracts;

/// <summary>
/// Seed values for a new transfer order. Both are optional.
/// </summary>
public class InitNewTransferOrderModel
{
    public long? ItemId { get; set; }
    public long? WarehouseFromId { get; set; }

    /// <summary>
    /// The new order is saved and made into sale order markers as soon as it is set up.
    /// </summary>
    public bool GenerateAsMarkersFinalStep { get; set; }
}
