namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models
{
    /// <summary>
    /// An amount as the point-of-sale add-item dialog shows it: the amount in the order's currency.
    /// A plain amount converts to it.
    /// </summary>
    public class Currency
    {
        public decimal OriginalAmount { get; set; }

        public static implicit operator Currency(decimal? amount) =>
            amount.HasValue ? new Currency { OriginalAmount = amount.Value } : null;
    }
}
