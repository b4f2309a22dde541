/*
 * Receives suggest purchase order settings through the async Apply and exposes a settable
 * SuggestStockMode.
 */
using System.Threading.Tasks;
using OMS.Domain.Models.PurchaseOrders;
using OMS.ViewModels.Core.SuggestStock;

namespace OMS.ViewModels.Core.SuggestStock;

public interface ISuggestPurchaseOrderSettingsConsumer
{
    SuggestStockMode SuggestStockMode { get; set; }

    Task Apply(SuggestPurchaseOrderSettingsModel model);
}
