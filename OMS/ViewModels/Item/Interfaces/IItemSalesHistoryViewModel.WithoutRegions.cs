/*
 * Extends the invoice detailed panel parent with what an item history view needs. It holds the
 * selected history tab and a flag for narrowing to the current vendor. It also keeps four history
 * lists, covering sale prices for current and other customers and vendor prices for current and
 * other vendors.
 */
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.SubpanelViewModels;

namespace OMS.ViewModels.Item.Interfaces
{
    public interface IItemSalesHistoryViewModel : IInvoiceDetailedPanelParent
    {
        ItemHistoryTab SelectedTab { get; set; }
        
        bool ShowByCurrentVendor { get; set; }

        SalePriceHistoryListViewModel SalePriceHistoryOtherCustomerList { get; set; }
        SalePriceHistoryListViewModel SalePriceHistoryCurrentCustomerList { get; set; }
        ItemVendorPriceHistoryListViewModel ItemVendorPriceHistoryCurrentVendorList { get; set; }
        ItemVendorPriceHistoryListViewModel ItemVendorPriceHistoryOtherVendorList { get; set; }
    }
}
