/*
 * Shared base for schedule list screens: it copies the date range, the shipping-zone checkboxes,
 * the order number, the customer and the customer PO into the typed filter, and reloads the zone
 * list from the schedule service after every initialize, refresh and filter clear.
 * ApplySearchParams runs before LoadZonesInfo, so the zones come back for the current filter, and
 * zone selection is carried over by Id. Customer lookup is paged into the Customers list, and
 * orders open through the transaction navigation helper. Derived classes supply the selection
 * handling.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using OMS.Schedule.Common.Models;
using OMS.Schedule.Common.Models.Enums;
using OMS.Schedule.Common.Models.Filters;
using OMS.Schedule.Common.Models.ShippingZone;
using OMS.Schedule.Common.Services.Base;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Schedule.Common.SchedulingPanel;
using System.Collections.ObjectModel;

namespace OMS.Schedule.Common.ViewModels;

public abstract partial class ScheduleBaseListViewModel<TModel, TFilter, TListItemModel> : ListViewModel<TModel, TFilter, TListItemModel>,
    IScheduleListViewModel<TListItemModel>, IScheduleListViewModel
    where TModel : IIdModel
    where TFilter : BaseScheduleFilterModel
    where TListItemModel : IBaseSelectableScheduleListItemModel
{
    #region Commands

    /// <summary>
    /// Enabled only for a non-null NameDto that has an Id; running it opens that transaction by its
    /// business object type.
    /// </summary>
    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder, CanOpenOrder);
    /// <summary>
    ///     Search customers by name
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel>? SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName, null);

    #endregion

    #region Private fields

    private readonly CustomerService _customerService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private ObservableCollection<ScheduleZoneViewModel> _shippingZones;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private DateRange _dateRange;
    private CustomerShortDto? _customer;
    /// <summary>
    /// When false, ApplySearchParams clears both filter dates, whatever DateRange holds.
    /// </summary>
    protected bool _showDateRange;
    protected string _orderNumber;
    /// <summary>
    /// Filled by derived view models from the schedule service.
    /// </summary>
    private ScheduleDaysCounter _counter;
    private string? _customerPo;

    #endregion

    #region Public Properties

    public bool ShowDateRange { get => _showDateRange; set => SetProperty(() => ShowDateRange, ref _showDateRange, value); }
    public string OrderNumber { get => _orderNumber; set => SetProperty(() => OrderNumber, ref _orderNumber, value); }
    /// <summary>
    /// RefreshAdditionalFilters replaces this collection as a whole rather than editing it in
    /// place.
    /// </summary>
    public ObservableCollection<ScheduleZoneViewModel> ShippingZones { get => _shippingZones; set => SetProperty(() => ShippingZones, ref _shippingZones, value); }
    public DateRange DateRange { get => _dateRange; set => SetProperty(() => DateRange, ref _dateRange, value); }
    public CustomerShortDto? Customer { get => _customer; set => SetProperty(() => Customer, ref _customer, value); }
    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => SetProperty(() => Customers, ref _customers, value); }
    public string? CustomerPO { get => _customerPo; set => SetProperty(() => CustomerPO, ref _customerPo, value); }

    public ScheduleDaysCounter Counter { get => _counter; set => SetProperty(() => Counter, ref _counter, value); }

    #endregion

    public abstract void SelectionChanged(TListItemModel model);

    public abstract void MarkSelectedAsRead();

    /// <summary>
    /// The service goes to the base list and is also kept as ScheduleService for zone and counter
    /// loading.
    /// </summary>
    protected ScheduleBaseListViewModel(MireDex.Client.Utils.ViewParams viewParams, IScheduleService<TModel, TFilter> service,
        NavigationManager navigationManager, Messenger messenger, CustomerService customerService,
        MessageDialog messageDialog, ITransactionNavigationHelper transactionNavigationHelper)
        : base(viewParams, service, navigationManager, messenger)
    {
        ScheduleService = service;
        MessageDialog = messageDialog;
        _customerService = customerService;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    /// <summary>
    /// Zones are reloaded after the base refresh, so they match the same filter.
    /// </summary>
    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        await base.RefreshDataInternal(externalRefresh);
        await RefreshAdditionalFilters();
    }

    protected IScheduleService<TModel, TFilter> ScheduleService { get; }

    protected MessageDialog MessageDialog { get; }

    /// <summary>
    /// The base result is returned unchanged; zone loading does not affect it.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();
        await RefreshAdditionalFilters();
        return result;
    }

    /// <summary>
    /// Example: ShowDateRange false with a range set still gives StartDate and EndDate null. A null
    /// ShippingZones gives ZoneIds null, an empty one gives an empty list, and each selected zone
    /// must carry an Id, or reading Value throws InvalidOperationException.
    /// </summary>
    protected override void ApplySearchParams()
    {
        if (ShowDateRange)
        {
            Filter.StartDate = DateRange.StartDate;
            Filter.EndDate = DateRange.EndDate;
        }
        else
        {
            Filter.EndDate = Filter.StartDate = null;
        }

        Filter.ZoneIds = ShippingZones
            ?.Where(x => x.Selected)
            .Select(x=>x.Model.Id!.Value)
            .ToList();

        Filter.OrderNumber = OrderNumber;
        Filter.CustomerId = Customer?.Id;
        Filter.CustomerPO = CustomerPO;
    }

    /// <summary>
    /// Example: zones 3 and 7 are selected and the service now returns 3 and 5; the new list has 3
    /// selected and 5 cleared, and 7 is gone. The filter, including the current zone ids, is
    /// applied before loading.
    /// </summary>
    protected virtual async Task RefreshAdditionalFilters()
    {
        ApplySearchParams();

        if (ShippingZones == null)
        {
            // Gives the selection query below a collection to read on the first call.
            ShippingZones = new();
        }

        var currentSelectedZones = ShippingZones
            .Where(x => x.Selected)
            .Select(x => x.Model.Id)
            .ToList();

        var shippingZones = (await ScheduleService.LoadZonesInfo(Filter))
            .Select(x => new ScheduleZoneViewModel(x) { ParentViewModel = this }).ToList();

        foreach (var currentSelectedZoneId in currentSelectedZones)
        {
            shippingZones
                .FirstOrDefault(x => x.Model.Id == currentSelectedZoneId)
                ?.SetSelection(true);
        }

        ShippingZones = new(shippingZones);
    }

    /// <summary>
    /// Fields are cleared first, so the search and the zone reload both see an empty filter, and
    /// the zone list is emptied before they run.
    /// </summary>
    protected override async Task ClearFilter()
    {
        ShowDateRange = false;
        DateRange = null;
        OrderNumber = null;
        Customer = null;
        CustomerPO = null;
        ShippingZones.Clear();

        await Search(true);
        await RefreshAdditionalFilters();
    }

    /// <summary>
    /// Sets the field like SetProperty and, when the value changed, starts a new search without
    /// awaiting it.
    /// </summary>
    protected bool SetPropertyWithSearch<T>(System.Linq.Expressions.Expression<Func<T>> property, ref T field, T value)
    {
        if (!SetProperty(property, ref field, value))
        {
            return false;
        }

        // Forget lets the search run in the background; the setter returns before results arrive.
        Search().Forget();
        return true;
    }

    /// <summary>
    /// Skip 0 starts a new list and later pages append: a first page of 20 then a page of 5 at Skip
    /// 20 leaves 25 customers.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var customers = await _customerService
            .SearchCustomersByName(filter);

        if (filter.Skip == 0)
        {
            Customers = new(customers);
        }
        else
        {
            Customers.AddRange(customers);
        }

        return customers.Any();
    }

    private void OpenOrder(NameDto model)
    {
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

    /// <summary>
    /// A null model or one without an Id disables the command.
    /// </summary>
    private bool CanOpenOrder(NameDto? model)
    {
        if (model == null)
            return false;

        return model.Id.HasValue;
    }
}
