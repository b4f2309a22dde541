namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

/// <summary>
/// The outcome of a Refrag return: the transaction it was paid back through and the points left.
/// </summary>
public class RefragResult
{
    public string TransactionId { get; set; }

    public decimal RemainingPoints { get; set; }
}
