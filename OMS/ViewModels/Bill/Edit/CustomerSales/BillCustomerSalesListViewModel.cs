/*
 * List view model for the customer sales sourced from one bill's inventory. It does not search on
 * init. Callers set BillId before loading, and they can cancel a pending search or clear the rows.
 * Each search result is wrapped in an item view model that is resolved from the container and
 * linked back to this list. The open command navigates to the sale order of the chosen row.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.RelatedDocuments;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Bill.Edit.CustomerSales;

public class BillCustomerSalesListViewModel : ListViewModel<BillInventorySourcedCustomerSaleDto, BillInventorySourcedCustomerSaleFilter, BillCustomerSaleItemViewModel>
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    public BillCustomerSalesListViewModel(
        ViewParams viewParams,
        ISearchService<BillInventorySourcedCustomerSaleDto, BillInventorySourcedCustomerSaleFilter> service,
        NavigationManager navigationManager,
        Messenger messenger,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(viewParams, service, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    /// <summary>
    /// Disables the automatic search on init, because BillId stays 0 until a caller sets it.
    /// </summary>
    public override bool AutoLoadOnInit => false;

    public AsyncDelegateCommand<BillCustomerSaleItemViewModel> OpenSaleOrderCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BillCustomerSaleItemViewModel>, BillCustomerSaleItemViewModel>(
            () => OpenSaleOrderCommand,
            OpenSaleOrder);

    public long BillId { get; set; }

    /// <summary>
    /// Turns off RefreshSearch and cancels the filter's search token. The null-conditionals make
    /// this a no-op when there is no filter or no token.
    /// </summary>
    public void CancelPendingSearch()
    {
        RefreshSearch = false;
        Filter?.GetSearchCancellationToken()?.Cancel();
    }

    public void ClearRows()
    {
        SelectedModel = null;
        Items?.Clear();
    }

    /// <summary>
    /// Copies the current BillId into the filter, so a search is limited to that bill.
    /// </summary>
    protected override void ApplySearchParams()
    {
        Filter.BillId = BillId;
    }

    protected override IEnumerable<BillCustomerSaleItemViewModel> MapSearchResultToItems(IEnumerable<BillInventorySourcedCustomerSaleDto> items)
    {
        List<BillCustomerSaleItemViewModel> result = [];

        foreach (BillInventorySourcedCustomerSaleDto billInventorySourcedCustomerSale in items)
        {
            // A new item view model is resolved for each row, so rows never share an instance.
            BillCustomerSaleItemViewModel itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<BillCustomerSaleItemViewModel>();
            itemViewModel.ParentViewModel = this;
            itemViewModel.Model = billInventorySourcedCustomerSale;
            result.Add(itemViewModel);
        }

        return result;
    }

    private async Task<bool> OpenSaleOrder(BillCustomerSaleItemViewModel item)
    {
        // A null row or a SaleOrderId of 0 means there is no sale order to open, so the method
        // returns false without navigating.
        if (item == null || item.SaleOrderId == 0)
        {
            return false;
        }

        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, item.SaleOrderId);

        return true;
    }
}
