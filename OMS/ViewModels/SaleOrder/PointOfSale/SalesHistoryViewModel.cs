using OMS.Models.Shared.Item;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// What the sales history dialog of a point-of-sale line lists and hands back: the earlier sales,
/// the button chosen, the price level and the earlier sale picked, and whether zero price levels
/// may be picked.
/// </summary>
public class SalesHistoryViewModel
{
    public OrderItemSelectStatuses Status { get; set; }

    public PriceLevelRateViewModel SelectedPriceLevelRate { get; set; }

    public ItemSaleHistoryDto SelectedSalesHistory { get; set; }

    /// <summary>
    /// The earlier sales of the line's item that the opener loaded, for the dialog to list.
    /// </summary>
    public IList<ItemSaleHistoryDto> SalesHistory { get; set; }

    public bool CompanySettingsAllowZeroPriceLevel { get; set; }
}
