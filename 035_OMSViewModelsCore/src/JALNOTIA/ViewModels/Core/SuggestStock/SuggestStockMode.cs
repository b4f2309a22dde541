namespace OMS.ViewModels.Core.SuggestStock;

/// <summary>
/// Selects which kind of order stock suggestions are built for; Default is the value zero.
/// </summary>
public enum SuggestStockMode
{
    Default,
    PurchaseOrder,
    TransferOrder
}
