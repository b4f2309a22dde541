/*
 * Shows a sale order history list and an invoice history list, both filtered by the same brand,
 * customer and offer group values. InitData pushes the filters into the order list and refreshes
 * or initializes it. Only then does it do the same for the invoice list, so the two load one after
 * the other. DestroyInternal destroys both lists and clears their references.
 */
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.DetailedPanels.Models;

namespace OMS.ViewModels.SaleOrder.DetailedPanels;

public class SoHistoryListDetailedPanelViewModel(
    IValidationManager validationManager,
    ViewParams viewParams,
    NavigationManager navigationManager,
    Messenger messenger,
    SoHistoryListViewModel soHistoryListViewModel,
    InvoiceHistoryListViewModel invoiceHistoryListViewModel)
    : DetailedPanelViewModel<SoHistoryListDetailedPanelModel>(validationManager, viewParams, navigationManager,
        messenger)
{
    public SoHistoryListViewModel SaleOrderHistoryListViewModel { get; private set; } = soHistoryListViewModel;

    public InvoiceHistoryListViewModel InvoiceHistoryListViewModel { get; private set; } = invoiceHistoryListViewModel;

    /// <summary>
    /// Being async void, the caller cannot await the load, and exceptions after the first await are
    /// not returned to it. A null param clears all three filters.
    /// </summary>
    protected override async void InitData(SoHistoryListDetailedPanelModel param)
    {
        SaleOrderHistoryListViewModel.SelectedBrandIds = param?.BrandIds;
        SaleOrderHistoryListViewModel.SelectedCustomerIds = param?.CustomerIds;
        SaleOrderHistoryListViewModel.InventoryOfferGroupId = param?.InventoryOfferGroupId;
        // An initialized list is refreshed with the new filters; otherwise it is initialized.
        if (SaleOrderHistoryListViewModel.IsInitialized)
            await SaleOrderHistoryListViewModel.RefreshData();
        else
            await SaleOrderHistoryListViewModel.Initialize();

        // The panel may have been destroyed while the order list was loading.
        if (InvoiceHistoryListViewModel == null)
            return;
        InvoiceHistoryListViewModel.SelectedBrandIds = param?.BrandIds;
        InvoiceHistoryListViewModel.SelectedCustomerIds = param?.CustomerIds;
        InvoiceHistoryListViewModel.InventoryOfferGroupId = param?.InventoryOfferGroupId;
        if (InvoiceHistoryListViewModel.IsInitialized)
            await InvoiceHistoryListViewModel.RefreshData();
        else
            await InvoiceHistoryListViewModel.Initialize();
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (SaleOrderHistoryListViewModel != null)
        {
            SaleOrderHistoryListViewModel.Destroy();
            SaleOrderHistoryListViewModel = null;
        }
        // Clearing this reference is what stops a pending InitData before it touches the invoice
        // list.
        if (InvoiceHistoryListViewModel != null)
        {
            InvoiceHistoryListViewModel.Destroy();
            InvoiceHistoryListViewModel = null;
        }
    }
}
