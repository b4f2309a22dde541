using System.Threading.Tasks;
using JALNOTIA.Domain.Models.PurchaseOrders;
using JALNOTIA.ViewModels.Core.SuggestStock;

namespace JALNOTIA.ViewModels.Core.SuggestStock;

/// <summary>
/// A screen that takes purchase order suggestion settings and applies them in the mode it holds.
/// </summary>
public interface ISuggestPurchaseOrderSettingsConsumer
{
    SuggestStockMode SuggestStockMode { get; set; }

    Task Apply(SuggestPurchaseOrderSettingsModel model);
}
