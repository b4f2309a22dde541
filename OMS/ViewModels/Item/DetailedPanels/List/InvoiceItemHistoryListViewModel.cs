/*
 * Lists an item's sales history from the customer credit service. Rows are grouped by item into
 * detail rows followed by one summary row per item, and totals are loaded separately with the same
 * filter. InitializeInternal reads company settings, loads a preset customer if one is given, and
 * presets the date range before base initialization. ApplySearchParams then copies the selected
 * item, date range, customer, credit, attention flag and AltItemIds into the filter on every
 * search. A paged name search fills the customer list, and each row can open the transaction it
 * comes from.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.CustomerCredit;
using OMS.Models.Shared.Item;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.ViewModels.Item.DetailedPanels.List;

public partial class InvoiceItemHistoryListViewModel
    : ListViewModel<CustomerCreditSalesHistoryItemDto, CustomerCreditSalesHistoryFilter, InvoiceItemListHistoryModel>
{
    private DateRange _dateRange;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto? _selectedCustomer;
    private CustomerCreditSalesHistoryTotalsDto _totals;
    /// <summary>
    /// Company default range option; Undefined is replaced by ThisYear during initialization.
    /// </summary>
    private PopularItemsPanelDateRangeOptions _defaultDateRange;
    /// <summary>
    /// Company setting passed to both customer lookups, so the search results and the preset
    /// customer are loaded the same way.
    /// </summary>
    private bool _showCustomerDisplayName;
    private bool _onlyAttentions;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly CustomerService _customerService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    /// <summary>
    /// Used to load the sales history totals.
    /// </summary>
    private readonly CustomerCreditService _customerCreditService;

    public InvoiceItemHistoryListViewModel(
        ViewParams viewParams, CustomerCreditService service, NavigationManager navigationManager,
        Messenger messenger, CompanySettingsProvider companySettingsProvider, SearchItemViewModel searchItemViewModel,
        ITransactionNavigationHelper transactionNavigationHelper,
        CustomerService customerService, CustomerCreditService customerCreditService)
        : base(viewParams, service, navigationManager, messenger)
    {
        _companySettingsProvider = companySettingsProvider;
        SearchItemViewModel = searchItemViewModel;
        _transactionNavigationHelper = transactionNavigationHelper;
        _customerService = customerService;
        _customerCreditService = customerCreditService;
        SearchItemViewModel.ParentViewModel = this;
    }

    public DelegateCommand OpenOrderCommand =>
        GetCommand<DelegateCommand, InvoiceItemListHistoryModel>(() => OpenOrderCommand, OpenOrder);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchCustomersByNameCommand,
            SearchCustomersByName);

    /// <summary>
    /// Callers cannot set this; PresetDateRange and ClearFilter replace the backing field and raise
    /// the change themselves.
    /// </summary>
    public DateRange DateRange
    {
        get => _dateRange;
    }

    public SearchItemViewModel SearchItemViewModel { get; set; }

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set => SetProperty(() => Customers, ref _customers, value);
    }

    /// <summary>
    /// Changed only through UpdateCustomer, ClearFilter and ClearData, which write the backing
    /// field directly.
    /// </summary>
    public CustomerShortDto? SelectedCustomer
    {
        get => _selectedCustomer;
    }

    public bool OnlyAttentions
    {
        get => _onlyAttentions;
    }

    public CustomerCreditSalesHistoryTotalsDto Totals
    {
        get => _totals;
        set => SetProperty(() => Totals, ref _totals, value);
    }

    /// <summary>
    /// Customer to preselect; InitializeInternal reads it once.
    /// </summary>
    public long? CustomerId { get; set; }
    /// <summary>
    /// Passed on each search as CurrentCreditId.
    /// </summary>
    public long? CreditId { get; set; }

    public IList<long> AltItemIds { get; set; }

    #region Methods

    /// <summary>
    /// Reads _defaultDateRange, so it must run after settings are loaded, as InitializeInternal
    /// does.
    /// </summary>
    private void PresetDateRange()
    {
        var dateFrom = _defaultDateRange.GetDateFrom();
        var dateTo = _defaultDateRange.GetDateTo();
        _dateRange = new DateRange(dateFrom, dateTo);
        RaisePropertyChanged(() => DateRange);
    }

    /// <summary>
    /// A Skip of 0 marks a new search and replaces the list; any later page is appended. Returns
    /// false when a page comes back empty, so the caller knows there is nothing more to load.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var customers =
            await _customerService.SearchCustomersByName(filter, returnCustomerDisplayName: _showCustomerDisplayName);
        if (filter.Skip == 0)
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        else
            Customers.AddRange(customers);

        return customers.Any();
    }

    protected override async Task RefreshCounters()
    {
        await base.RefreshCounters();
        // Uses the same Filter as the list, so the totals follow the item, dates, customer and
        // attention flag of the current search.
        Totals = await _customerCreditService.LoadSalesHistoryTotals(Filter);
    }

    /// <summary>
    /// Overwrites every one of these fields on each search. ItemId and CustomerId become null when
    /// nothing is selected, and DateFrom and DateTo are null for an open range.
    /// </summary>
    protected override void ApplySearchParams()
    {
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id!;
        Filter.DateFrom = DateRange?.StartDate;
        Filter.DateTo = DateRange?.EndDate;
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.CurrentCreditId = CreditId;
        Filter.OnlyAttention = OnlyAttentions;
        Filter.AltItemIds = AltItemIds;
    }

    /// <summary>
    /// Resets the dates to an open range rather than the company default, clears the customer and
    /// the item, notifies the view, then searches again. CustomerId, CreditId and AltItemIds are
    /// left as they are.
    /// </summary>
    protected override async Task ClearFilter()
    {
        _dateRange = new DateRange(null, null);
        _selectedCustomer = null;
        SearchItemViewModel.Clear();
        SearchItemViewModel.RaisePropertyChanged(() => SearchItemViewModel.SelectedItem);
        RaisePropertyChanged(() => DateRange);
        RaisePropertyChanged(() => SelectedCustomer);
        await Search(true);
    }

    /// <summary>
    /// Each group yields its detail rows, with only the first flagged FirstItemInGroup, and then
    /// one summary row flagged LastItemInGroup that carries the totals. Example: the first page
    /// brings three rows of item 7 and produces first, plain, plain, summary. A next page with two
    /// more rows of item 7 produces two plain rows; the old summary is removed from Items and a new
    /// one is appended, so the summary stays last.
    /// </summary>
    protected override IEnumerable<InvoiceItemListHistoryModel> MapSearchResultToItems(
        IEnumerable<CustomerCreditSalesHistoryItemDto> items)
    {
        var dtos = new List<InvoiceItemListHistoryModel>();

        // Rows of one item whose key fields differ fall into separate groups, each with its own
        // summary row.
        var groups = items
            .GroupBy(x => new
            {
                x.ItemId, x.ItemName, x.ItemDescription, x.CreditTotal, x.InvoiceTotal, x.CurrentOrderRate,
                x.RateAttention, x.QtyAttention, x.CurrentOrderRatePerEach,
            }).ToList();

        foreach (var group in groups)
        {
            // A group starts a new block on the first page, or when no shown row has this item
            // yet; otherwise it continues a block loaded by an earlier page.
            var first = Filter.Skip == 0 || Items.All(x => x.ItemId != group.Key.ItemId);

            foreach (var item in group)
            {
                var dto = new InvoiceItemListHistoryModel
                {
                    Id = item.Id,
                    Name = item.Name,
                    CustomerName = item.CustomerName,
                    Amount = item.Amount,
                    Date = item.Date,
                    InvoiceItemId = item.InvoiceItemId,
                    ItemId = group.Key.ItemId,
                    ItemName = group.Key.ItemName,
                    ItemDescription = group.Key.ItemDescription,
                    Qty = item.Qty,
                    Rate = item.Rate,
                    UnitOfMeasure = item.UnitOfMeasure,
                    BusinessObjectType = item.BusinessObjectType,
                    FirstItemInGroup = first,
                    CreditTotal = group.Key.CreditTotal,
                    InvoiceTotal = group.Key.InvoiceTotal,
                    CurrentOrderRate = group.Key.CurrentOrderRate,
                    RateAttention = group.Key.RateAttention,
                    QtyAttention = group.Key.QtyAttention,
                    RatePerEach = item.RatePerEach,
                    CurrentOrderRatePerEach = group.Key.CurrentOrderRatePerEach,
                };

                dtos.Add(dto);

                first = false;
            }

            // The earlier summary for this item is removed because the new rows come after it; the
            // replacement summary is added below.
            var lastItemInGroup = Items.FirstOrDefault(x => x.ItemId == group.Key.ItemId && x.LastItemInGroup);
            if (lastItemInGroup != null)
                Items.Remove(lastItemInGroup);

            dtos.Add(new InvoiceItemListHistoryModel
            {
                ItemId = group.Key.ItemId,
                CreditTotal = group.Key.CreditTotal,
                InvoiceTotal = group.Key.InvoiceTotal,
                QtyAttention = group.Key.QtyAttention,
                RateAttention = group.Key.RateAttention,
                LastItemInGroup = true,
            });
        }

        return dtos;
    }

    /// <summary>
    /// Settings are loaded first because UpdateCustomer uses the display-name flag and
    /// PresetDateRange uses the default range. The range is set before base initialization runs.
    /// Always returns true.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var settings = await _companySettingsProvider.Get();
        _defaultDateRange = settings.PopularItemsPanelDefaultDateRangeOption;
        _showCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;

        if (CustomerId.HasValue)
            await UpdateCustomer(CustomerId.Value);

        if (_defaultDateRange == PopularItemsPanelDateRangeOptions.Undefined)
            _defaultDateRange = PopularItemsPanelDateRangeOptions.ThisYear;

        PresetDateRange();
        await base.InitializeInternal();
        return true;
    }

    #endregion

    public async Task<bool> UpdateCustomer(long customerId)
    {
        // Writes the backing field directly, since SelectedCustomer has no setter.
        _selectedCustomer = await _customerService.LoadById(customerId, _showCustomerDisplayName);
        RaisePropertyChanged(() => SelectedCustomer);

        return true;
    }

    public void ClearData()
    {
        // Clears the selected customer and the loaded rows without searching again.
        _selectedCustomer = null;
        Items.Clear();
    }

    /// <summary>
    /// Opens the transaction a history row comes from, by its own business object type.
    /// </summary>
    private void OpenOrder(InvoiceItemListHistoryModel model)
    {
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }
}
