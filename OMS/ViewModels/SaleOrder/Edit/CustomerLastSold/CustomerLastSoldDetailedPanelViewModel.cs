/*
 * Edits a customer's last-sold ("popular") items inside a detail panel and hands the chosen rows
 * to whatever view model opened the panel. InitData copies the customer and flags from the input
 * model into the wrapped list view model, then refreshes the list or initializes it the first
 * time. CanSave allows saving only when at least one row is selected and every selected row
 * validates. Save turns the selected rows into ShortAddSaleOrderItemModel objects and passes them
 * on according to the parent's runtime type. ClearDataInternal resets the list between openings,
 * and DestroyInternal tears it down.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Customer;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.CustomerCredit.Edit;
using OMS.ViewModels.Customer;
using OMS.ViewModels.SaleOrder.Edit.Dialogs.SaleOrderSplitDistributeItems;

namespace OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;

///<summary>
/// Детальная панель раздела - Popular items
///</summary>
public class CustomerLastSoldDetailedPanelViewModel : DetailedPanelViewModel<CustomerLastSoldDetailedPanelInputModel>
{
    public CustomerLastSoldDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CustomerLastSoldListViewModel customerLastSoldListViewModel, CustomerService customerService, NavigationExplorer navigationExplorer)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        // The list is owned by this panel and gets the panel as its parent, so the list can reach
        // the panel that hosts it.
        CustomerLastSoldListViewModel = customerLastSoldListViewModel;
        CustomerLastSoldListViewModel.ParentViewModel = this;
        _customerService = customerService;
        _explorer = navigationExplorer;
    }
    
    /// <summary>
    /// Backing reference for ParentViewModel; the getter yields null while no parent has been set.
    /// </summary>
    private WeakReferenceEx<BaseViewModel> _parentViewModel;

    public BaseViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
    }

    /// <summary>
    /// Set only from the input model in InitData.
    /// </summary>
    public bool IsOrderEdit
    {
        get => _isOrderEdit;
        private set => _isOrderEdit = value;
    }

    private readonly NavigationExplorer _explorer;

    private readonly CustomerService _customerService;

    private bool _isOrderEdit;
    public CustomerLastSoldListViewModel CustomerLastSoldListViewModel { get; private set; }

    /// <summary>
    /// Действия по иницилизации данных до начала работы детальной панели
    /// </summary>
    /// <param name="param">Входные данные</param>
    protected override async void InitData(CustomerLastSoldDetailedPanelInputModel param)
    {
        // The type pattern matches only a non-null input. A null param skips the assignments, so
        // the list keeps the customer and flags from its previous use.
        switch(param)
        {
            case CustomerLastSoldDetailedPanelInputModel input:
            {
                CustomerLastSoldListViewModel.Customer = input.Customer;
                CustomerLastSoldListViewModel.IsNotGrouped = input.IsNotGrouped;
                IsOrderEdit = input.IsOrderEdit;
            }
                break;
        }

        // On a reopened panel the list is already initialized, so its filters are refreshed before
        // its data is reloaded and the select-all flag is reset afterwards. On the first opening,
        // Initialize is called instead.
        if (CustomerLastSoldListViewModel.IsInitialized)
        {
            await CustomerLastSoldListViewModel.RefreshFilters();
            await CustomerLastSoldListViewModel.RefreshData();
            CustomerLastSoldListViewModel.SelectedAll = false;
        }
        else
        {
            await CustomerLastSoldListViewModel.Initialize();
        }
    }

    /// <summary>
    /// Действия по очистке данных после окончания работы детальной панели
    /// </summary>
    protected override void ClearDataInternal()
    {
        // Resets the list for the next opening: the customer is dropped, the clear-filter command
        // is run and the rows are emptied (Items may be null).
        CustomerLastSoldListViewModel.Customer = null;
        CustomerLastSoldListViewModel.ClearFilterCommand.Execute(null);
        CustomerLastSoldListViewModel.Items?.Clear();
    }

    protected override void DestroyInternal()
    {
        // Base teardown runs first; then the list is destroyed and the reference dropped, after
        // which CanSave's null-conditional chain returns false.
        base.DestroyInternal();
        if (CustomerLastSoldListViewModel != null)
        {
            CustomerLastSoldListViewModel?.Destroy();
            CustomerLastSoldListViewModel = null;
        }
    }

    protected override bool CanSave()
    {
        // Example: with three rows of which two are selected and both validate Successful, the
        // base rule decides. With no selected rows, or a null list or Items, the result is false.
        var selectedItems = CustomerLastSoldListViewModel
            ?.Items
            ?.Where(x => x.Selected)
            .ToList();
        if (selectedItems is { Count: > 0 } && selectedItems.All(x => x.Validate() == ValidationResult.Successful))
        {
            return base.CanSave();    
        }

        return false;
    }
    
    protected override async Task Save()
    {
        // Each selected row becomes one short model: QtyToOrder goes into Ordered, and the item,
        // rate, price level and unit of measure are copied across.
        var selectedItems = CustomerLastSoldListViewModel.Items
            .Where(x => x.Selected
            ).Select(x => new ShortAddSaleOrderItemModel
            {
                Item = x.Model.Item,
                Ordered = x.QtyToOrder, 
                Rate = x.Rate,
                PriceLevelType = x.PriceLevelType,
                UnitOfMeasure = x.UnitOfMeasure
            }).ToList();
        
        // The checks are independent, and the parent's runtime type picks the receiver. If the
        // parent is none of these types or is null, the rows go nowhere and only base.Save runs.
        if (ParentViewModel is SaleOrderViewModel saleOrderViewModel)
        {
            await saleOrderViewModel.AddFromLastSold(selectedItems, true, false, false);
        }
        
        if (ParentViewModel is CustomerCreditViewModel customerCreditViewModel)
        {
            customerCreditViewModel.AddFromLastSold(selectedItems);
        }

        // A customer-list parent has no order to add to, so a new sale order is opened with the
        // selected rows.
        if (ParentViewModel is CustomerListViewModel customerListViewModel)
        {
            await CreateNewSaleOrderByPopularItems(selectedItems);
        }
        
        // The base save runs only after the rows have been handed to the parent.
        await base.Save();
    }

    /// <summary>
    /// Метод для формирования заказа
    /// </summary>
    /// <param name="selectedItems">Входные данные</param>
    private async Task CreateNewSaleOrderByPopularItems(List<ShortAddSaleOrderItemModel> selectedItems)
    {
        // A new sale order opens for the list's customer; it reads the customer and the popular
        // items from the view parameters and adds the items itself.
        ViewParams["Id"] = null;
        ViewParams["InputParameter"] = CustomerLastSoldListViewModel.Customer;
        ViewParams["PopularItems"] = selectedItems;

        _explorer.ShowSaleOrder();

        await Task.CompletedTask;
    }
}
