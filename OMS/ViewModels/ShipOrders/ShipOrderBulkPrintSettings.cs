namespace OMS.ViewModels.ShipOrders;

/// <summary>
/// How the documents of a bulk ship order print come out.
/// </summary>
public class ShipOrderBulkPrintSettings
{
    /// <summary>
    /// The packing slip: zero copies leaves it out.
    /// </summary>
    public ShipOrderDocumentPrintSettings PackingSlip { get; } = new ShipOrderDocumentPrintSettings();
}

/// <summary>
/// How many copies of one document are printed.
/// </summary>
public class ShipOrderDocumentPrintSettings
{
    public int Copies { get; set; } = 1;
}
