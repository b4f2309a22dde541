using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder;

/// <summary>
/// One order unit a ship order ships: the lines of one source order and customer PO, with the
/// sold-to they are for.
/// </summary>
public class ShipOrderUnit
{
    /// <summary>
    /// Joins the ship order number and the source order number in a split order number
    /// ("SHO-100/SO-200").
    /// </summary>
    public const string SplitDelimiter = "/";

    public long ShipOrderId { get; set; }

    public string ShipOrderNumber { get; set; }

    public long? OrderId { get; set; }

    public string OrderNumber { get; set; }

    public string CustomerPurchaseOrderNumber { get; set; }

    public NameDto SoldTo { get; set; }

    /// <summary>
    /// The barcode (Code 128) of the unit: its ship order and source order numbers without the
    /// delimiter.
    /// </summary>
    public string GetBarcode125()
    {
        return $"{ShipOrderNumber}{OrderNumber}";
    }
}
