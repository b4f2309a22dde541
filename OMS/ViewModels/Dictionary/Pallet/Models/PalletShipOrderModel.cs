using OMS.Models.Shared.Base;

namespace OMS.ViewModels.Dictionary.Pallet.Models;

/// <summary>
/// Represents a model for ship order used in pallet operations.
/// </summary>
public class PalletShipOrderModel : NameDto
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PalletShipOrderModel"/> class.
    /// </summary>
    public PalletShipOrderModel()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PalletShipOrderModel"/> class
    /// using an existing model.
    /// </summary>
    /// <param name="copy">The model to copy.</param>
    public PalletShipOrderModel(NameDto copy)
    {
        // Copies the NameDto fields one by one; InitialOrder is not in NameDto and stays false.
        Id = copy.Id;
        Name = copy.Name;
        ExtendedName = copy.ExtendedName;
        BusinessObjectId = copy.BusinessObjectId;
        BusinessObjectType = copy.BusinessObjectType;
        RowsCount = copy.RowsCount;
    }

    /// <summary>
    /// Extra flag that a plain NameDto cannot hold.
    /// </summary>
    public bool InitialOrder { get; set; }

    /// <summary>
    /// The ship order the entry stands for.
    /// </summary>
    public long? ShipOrderId { get; set; }

    /// <summary>
    /// The cart the order is picked into; empty when it has none.
    /// </summary>
    public long? CartId { get; set; }
}
