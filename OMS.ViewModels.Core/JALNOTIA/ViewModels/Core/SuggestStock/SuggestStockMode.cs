/*
 * Suggest stock modes, whose values run 0 to 6 and then 8, skipping 7.
 */
namespace OMS.ViewModels.Core.SuggestStock;

public enum SuggestStockMode
{
    Default,
    PurchaseOrder,
    TransferOrder,

    Vendor = 3,
    SingleProduct = 4,
    SuggestPurchaseOrder = 5,
    InitialThenAll = 6,
    PurchaseOrderRequest = 8,
}
