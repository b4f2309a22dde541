/*
 * One row of the held-orders dialog, with names and a hold reason already resolved to text.
 */
namespace OMS.ViewModels.ShipOrders.Dialogs.Models;

public class HeldOrderDisplayModel
{
    public string? SourceOrderName { get; set; }

    public string? ShipOrderName { get; set; }

    public string? CustomerDisplayName { get; set; }

    public string? ReasonText { get; set; }
}
