/*
 * Lists the items a customer has bought before, inside the point-of-sale customer edit dialog, so
 * the user can pick some and send them back to that dialog as new order lines. The sold-count and
 * date-range filters are loaded from company settings before the base list initialization runs.
 * Each search copies those values into the filter through ApplySearchParams, and each result row
 * is wrapped in its own item view model. AddItem sends back the single selected row and AddToOrder
 * sends back every checked row, both through the parent dialog. The rows are turned into
 * order-line models first, with a quantity of 1 used when none was entered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using OMS.Core.Providers;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Customer;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CustomerEditDialog;

public class PointOfSaleCustomerEditDialogPopularItemsViewModel : ListViewModel<Domain.Models.Customer.CustomerLastSoldModel, OMS.Models.Shared.Filter.Customer.CustomerLastSoldFilter, PointOfSaleCustomerEditDialogPopularItemsItemViewModel>
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly CompanySettingsProvider _companySettingsProvider;

    /// <summary>
    /// The parent dialog is held through a weak reference, so this child does not keep it alive,
    /// and ParentViewModel returns null once the target is gone.
    /// </summary>
    private WeakReferenceEx<PointOfSaleCustomerEditDialogViewModel> _parentViewModel;

    private long? _customerId;
    private string _name;

    private Shared.Common.Enums.SoldCount _soldCount;
    private Shared.Common.DateRange.DateRange _dateRange;

    public PointOfSaleCustomerEditDialogPopularItemsViewModel(MireDex.Client.Utils.ViewParams viewParams, CustomerService service, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper, CompanySettingsProvider companySettingsProvider) : base(viewParams, service, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _companySettingsProvider = companySettingsProvider;
    }

    public MireDex.Client.Commands.DelegateCommand OpenTransactionCommand => GetCommand<MireDex.Client.Commands.DelegateCommand, NameDto>(() => OpenTransactionCommand, OpenTransaction);
    public MireDex.Client.Commands.DelegateCommand AddItemCommand => GetCommand(() => AddItemCommand, AddItem);
    public MireDex.Client.Commands.DelegateCommand AddToOrderCommand => GetCommand(() => AddToOrderCommand, AddToOrder, CanAddToOrder);

    public PointOfSaleCustomerEditDialogViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleCustomerEditDialogViewModel>(value);
    }

    public long? CustomerId => _customerId;
    public string Name => _name;

    public Shared.Common.Enums.SoldCount SoldCount => _soldCount;

    public Shared.Common.DateRange.DateRange DateRange => _dateRange;

    /// <summary>
    /// Re-raises CanExecuteChanged so that AddToOrderCommand runs CanAddToOrder again after rows
    /// are checked or unchecked.
    /// </summary>
    public void SelectionChanged()
    {
        RaiseCanExecuteChanged();
    }

    public async Task RefreshFilters()
    {
        var companySetting = await _companySettingsProvider.Get();

        // A company setting of SoldCount.Default is turned into OnePlus, and any other value is
        // used as is.
        _soldCount = companySetting.PopularItemsPanelDefaultSoldCount == Shared.Common.Enums.SoldCount.Default
            ? Shared.Common.Enums.SoldCount.OnePlus
            : companySetting.PopularItemsPanelDefaultSoldCount;
        // Both ends of the range come from the same configured option, so the range always matches
        // a single preset.
        var dateFrom = companySetting.PopularItemsPanelDefaultDateRangeOption.GetDateFrom();
        var dateTo = companySetting.PopularItemsPanelDefaultDateRangeOption.GetDateTo();
        _dateRange = new Shared.Common.DateRange.DateRange(dateFrom, dateTo);
        RaisePropertyChanged(() => DateRange);
        RaisePropertyChanged(() => SoldCount);
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Filters are loaded first so that they are set before the base initialization runs.
        await RefreshFilters();
        await base.InitializeInternal();
        return true;
    }

    protected override IEnumerable<PointOfSaleCustomerEditDialogPopularItemsItemViewModel> MapSearchResultToItems(IEnumerable<Domain.Models.Customer.CustomerLastSoldModel> items)
    {
        // Select is deferred, so each enumeration of the result resolves and sets up a fresh set
        // of item view models.
        return items.Select(x =>
        {
            var viewModel = DependencyLocatorBase.Resolve<PointOfSaleCustomerEditDialogPopularItemsItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.Model = x;
            // Initialize is started but not awaited, so the item is returned and may be shown
            // before its initialization finishes.
            _ = viewModel.Initialize();
            return viewModel;
        });
    }

    protected override void ApplySearchParams()
    {
        // A missing customer id is sent as 0.
        Filter.CustomerId = CustomerId.GetValueOrDefault();
        // The enum value is sent as its underlying integer count.
        Filter.Times = (int)SoldCount;
        Filter.DateFrom = DateRange?.StartDate;
        Filter.DateTo = DateRange?.EndDate;
        Filter.Name = Name;

        // These three flags are set to true on every search, whatever the user has chosen.
        Filter.ViewSaleOrders = true;
        Filter.GroupRate = true;
        Filter.ShowInReviewInvoices = true;
    }

    protected override async Task ClearFilter()
    {
        // Only the name is cleared. The sold count and date range keep their current values for
        // the new search.
        _name = null;
        RaisePropertyChanged(nameof(Name));
        await Search();
    }

    private void OpenTransaction(NameDto item)
    {
        _transactionNavigationHelper.OpenTransaction(item.BusinessObjectType, item.Id, null);
    }

    private void AddItem()
    {
        int quantity = 1;
        // If the entered quantity is null or not positive it is replaced with 1 and written back
        // to the row. For example, 0 becomes 1 and 3 stays 3.
        if (SelectedModel.QtyToOrder is null || SelectedModel.QtyToOrder <= 0)
        {
            SelectedModel.QtyToOrder = quantity;
        }

        var itemModel = new Domain.Models.SaleOrders.ShortAddSaleOrderItemModel
        {
            Item = SelectedModel.Model.Item ,
            Ordered = SelectedModel.QtyToOrder,
            Rate = SelectedModel.Rate,
            PriceLevelType = SelectedModel.PriceLevelType,
            UnitOfMeasure = SelectedModel.UnitOfMeasure,
        };
        // Hands the single line to the parent dialog, which closes with it.
        ParentViewModel.CloseDialogWithPopularItem(itemModel);
    }

    private void AddToOrder()
    {
        int quantity = 1;
        // Checked rows are collected here, which is separate from SelectedModel used by AddItem.
        var selectedItem = Items.Where(x => x.Selected).ToList();
        var selectedItemModels = new List<Domain.Models.SaleOrders.ShortAddSaleOrderItemModel>();
        foreach (PointOfSaleCustomerEditDialogPopularItemsItemViewModel item in selectedItem)
        {
            if (item.QtyToOrder is null || item.QtyToOrder <= 0)
            {
                item.QtyToOrder = quantity;
            }
            var itemModel = new Domain.Models.SaleOrders.ShortAddSaleOrderItemModel
            {
                Item = item.Model.Item,
                Ordered = item.QtyToOrder,
                Rate = item.Rate,
                PriceLevelType = item.PriceLevelType,
                UnitOfMeasure = item.UnitOfMeasure,
            };
            selectedItemModels.Add(itemModel);
        }

        // The parent dialog is closed only when at least one row was checked. Otherwise nothing
        // happens.
        if (selectedItemModels.Any())
        {
            ParentViewModel.CloseDialogWithPopularItems(selectedItemModels);
        }
    }
    private bool CanAddToOrder()
    {
        // Needs at least one checked row, and no row in the whole list, checked or not, may have
        // errors.
        return Items.Any(x => x.Selected) && Items.All(x => !x.HasErrors && !x.HasUnhandledErrors);
    }
}
