/*
 * Item history panel state on top of the invoice detailed panel parent: the selected tab, a
 * current-vendor switch, and sale and vendor price history lists, each split into current and
 * other counterparty.
 */
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.SubpanelViewModels;

namespace OMS.ViewModels.Item.Interfaces;

public interface IItemSalesHistoryViewModel : IInvoiceDetailedPanelParent
{
    #region SyncProperties

    ItemHistoryTab SelectedTab { get; set; }

    bool ShowByCurrentVendor { get; set; }

    SalePriceHistoryListViewModel SalePriceHistoryOtherCustomerList { get; set; }

    SalePriceHistoryListViewModel SalePriceHistoryCurrentCustomerList { get; set; }

    ItemVendorPriceHistoryListViewModel ItemVendorPriceHistoryCurrentVendorList { get; set; }

    ItemVendorPriceHistoryListViewModel ItemVendorPriceHistoryOtherVendorList { get; set; }

    #endregion
}
