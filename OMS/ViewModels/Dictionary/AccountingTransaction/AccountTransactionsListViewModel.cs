/*
 * Shows the transactions of one chart-of-account entry as a filterable, selectable list and
 * exports them to Excel. The account comes from the view parameters, or from an Id already on the
 * filter. Before each search, ApplySearchParams copies the filter properties and the account id
 * into the DepositFilter, and ExportExcel runs the same step so the file matches the current
 * criteria. MapModel builds each row as an item view model that points back to this one. Rows
 * report selection changes through OnItemSelectionChanged, which keeps SelectAll in step.
 * BulkSelect asks the deposit service for qualifying payments and selects the matching loaded
 * rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Common.Reports;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Filter;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.AccountingTransaction;

public class AccountTransactionsListViewModel : ListViewModel<AccountTransactionListItemDto, DepositFilter, AccountTransactionListItemViewModel>
{
    #region Protected Fields

    /// <summary>
    /// Returned as NoItemsMessage. It is not assigned in this class, so it stays null unless a
    /// derived class sets it.
    /// </summary>
    protected string PaymentsDepositedMessage;

    /// <summary>
    /// Holds the payments returned by the last BulkSelect call.
    /// </summary>
    protected IList<Models.Shared.Base.NameDescriptionDto> SelectedPayments;

    #endregion

    #region Private Fields

    private readonly CustomerService _customerService;
    private readonly WarehouseService _warehouseService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly DepositService _depositService;
    /// <summary>
    /// The account passed in through the view parameters. It supplies Name, Total and the fallback
    /// for Filter.Id.
    /// </summary>
    private ChartOfAccountListItemDto _model;
    private PaymentType? _paymentType;
    private DateRange _date;
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private string _checkNumber;
    private ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto> _warehouses;
    private List<Models.Shared.Warehouse.WarehouseDto> _selectedWarehouses;
    private decimal? _amountFrom;
    private decimal? _amountTo;
    private bool _selectAll;
    private string _documentNumber;
    private List<CreditCardTypes> _allCreditCardTypes;
    private CreditCardTypes? _selectedCreditCardType;

    #endregion
    /// <summary>
    /// Opens the document behind a row through the transaction navigation helper.
    /// </summary>
    public DelegateCommand OpenInvoiceCommand => this.GetCommand<DelegateCommand, Shared.Common.Models.INameModel>(() => OpenInvoiceCommand, OpenInvoice);
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => this.GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public SimpleAsyncDelegateCommand BulkSelectCommand => this.GetAsyncCommand<SimpleAsyncDelegateCommand>(() => BulkSelectCommand, BulkSelect);

    public SimpleAsyncDelegateCommand ExportExcelCommand => this.GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, ExportExcel);
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => this.GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public AccountTransactionsListViewModel(ViewParams viewParams,
        ISearchService<AccountTransactionListItemDto, DepositFilter> service,
        NavigationManager navigationManager,
        Messenger messenger,
        CustomerService customerService,
        WarehouseService warehouseService,
        ITransactionNavigationHelper transactionNavigationHelper,
        ReportDataSourceService reportService,
        DialogHelper dialogHelper,
        DepositService depositService)
        : base(viewParams, service, navigationManager, messenger)
    {
        _customerService = customerService;
        _warehouseService = warehouseService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _reportService = reportService;
        _dialogHelper = dialogHelper;
        _depositService = depositService;
    }

    /// <summary>
    /// The setter raises no change notification, so SearchCustomersByName raises it itself after
    /// replacing the collection.
    /// </summary>
    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => _customers = value; }
    
    public string Name => _model?.Name;
    /// <summary>
    /// This is the opened account's balance, not a sum of the listed rows.
    /// </summary>
    public decimal? Total => _model?.Balance;
    /// <summary>
    /// Setting it selects or deselects every loaded row; each row reports back through
    /// OnItemSelectionChanged, which recomputes the value.
    /// </summary>
    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            foreach (var item in Items.ToList())
            {
                item.SetSelected(value);
            }
        }
    }
    public PaymentType? PaymentType { get => _paymentType; set => SetProperty(ref _paymentType, value); }
    public DateRange Date { get => _date; set => SetProperty(ref _date, value); }
    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set => SetProperty(ref _selectedCustomer, value); }
    public string CheckNumber { get => _checkNumber; set => SetProperty(ref _checkNumber, value); }
    public ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(ref _warehouses, value); }
    public List<Models.Shared.Warehouse.WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set => SetProperty(ref _selectedWarehouses, value); }
    public string DocumentNumber { get => _documentNumber; set => SetProperty(ref _documentNumber, value); }
    public decimal? AmountFrom { get => _amountFrom; set => SetProperty(ref _amountFrom, value); }
    public decimal? AmountTo { get => _amountTo; set => SetProperty(ref _amountTo, value); }
    public List<CreditCardTypes> AllCreditCardTypes { get => _allCreditCardTypes; set => SetProperty(ref _allCreditCardTypes, value); }
    public CreditCardTypes? SelectedCreditCardType { get => _selectedCreditCardType; set => SetProperty(ref _selectedCreditCardType, value); }
    public override string NoItemsMessage => PaymentsDepositedMessage;

    public virtual void OnItemSelectionChanged(AccountTransactionListItemViewModel model)
    {
        // With no rows, All returns true, so SelectAll then reads as true. The field is written
        // directly and then announced, because going through the setter would push the value back
        // onto every row.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll, false, true);
    }

    protected override void InitViewParamsInternal()
    {
        // A missing entry, or one of another type (Make Deposit shares the parameter with other
        // screens), leaves _model null; Name and Total then read as null, and Filter.Id keeps
        // what Make Deposit's account pick set.
        _model = ViewParams.Get<ChartOfAccountListItemDto>("InputParameter");
        if (_model != null)
        {
            ViewParams.Remove("InputParameter");
        }
    }

    protected override IEnumerable<AccountTransactionListItemViewModel> MapSearchResultToItems(IEnumerable<AccountTransactionListItemDto> items)
    {
        // Select is lazy, so MapModel creates each row view model only when the sequence is
        // enumerated.
        return items.Select(MapModel);
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The base initialization is started here but awaited only at the end, so it runs
        // alongside the warehouse load. Its result is what this method returns.
        var result = base.InitializeInternal();
        await InitWarehouses();
        AllCreditCardTypes = new List<CreditCardTypes>
        {
            CreditCardTypes.Visa,
            CreditCardTypes.MasterCard,
            CreditCardTypes.AmericanExpress,
            CreditCardTypes.NYHCDiscover,
            CreditCardTypes.Fassian,
            CreditCardTypes.ArmenianCard
        };
        this.AttachEvents();
        CanLoad = true;
        // The filter is created fresh before InitFilterParams, so anything set on an earlier
        // filter is dropped.
        Filter = new DepositFilter();
        InitFilterParams();

        return await result;
    }

    protected virtual async Task<bool> InitWarehouses()
    {
        var items = await _warehouseService.GetAll(true);
        Warehouses = new ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto>(items);

        return true;
    }

    protected virtual AccountTransactionListItemViewModel MapModel(AccountTransactionListItemDto model)
    {
        // Each row is resolved from the container and given this view model as its parent and its
        // data. It is then initialized without waiting for that to finish.
        var item = DependencyLocatorBase.DependencyContainer.Resolve<AccountTransactionListItemViewModel>();
        item.ParentViewModel = this;
        item.Model = model;
        item.Initialize().Forget();
        // Rows added while every row is selected join the selection, so SelectAll stays true.
        if (SelectAll)
        {
            item.SetSelected(SelectAll);
        }

        return item;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // The ??= operator keeps an Id already on the filter and falls back to the opened account
        // only when none is set.
        Filter.Id ??= _model?.Id;
        Filter.DateFrom = _date?.StartDate;
        Filter.DateTo = _date?.EndDate;
        Filter.CustomerId = _selectedCustomer?.Id;
        Filter.PaymentType = _paymentType;
        Filter.CheckNumber = _checkNumber;
        Filter.AmountFrom = AmountFrom;
        Filter.AmountTo = AmountTo;
        Filter.DocumentNumber = DocumentNumber;
        // Warehouses without an Id are dropped. No selection gives null, while after ClearFilter
        // the list, and so the id list, is empty.
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CreditCardType = SelectedCreditCardType;
    }

    /// <summary>
    /// Filter.Id is not reset, so the account stays the same after the other criteria are cleared.
    /// </summary>
    protected override async Task ClearFilter()
    {
        PaymentType = null;
        SelectedCustomer = null;
        Date = null;
        CheckNumber = null;
        SelectedWarehouses = new List<Models.Shared.Warehouse.WarehouseDto>();
        AmountFrom = null;
        AmountTo = null;
        DocumentNumber = null;
        SelectedCreditCardType = null;

        await RefreshData();
    }
    
    protected async Task BulkSelect()
    {
        // Asks the service which payments qualify under the current date, amount and document
        // filters; the amount arguments are passed as _amountTo then _amountFrom. The account is
        // the one the screen was opened for, as the search sends it, else the one picked in Make Deposit.
        SelectedPayments = await _depositService.GetCheckPaymentsAndDepositsForDeposit(new SearchFilterModel { }, (Filter.Id ?? _model?.Id)!.Value, null, _date?.StartDate, _date?.EndDate, _amountTo, _amountFrom, _documentNumber);

        // Every row is deselected first, so only payments returned by this call end up selected.
        Items.ForEach(x => x.SetSelected(false, false));

        foreach (var payment in SelectedPayments)
        {
            // Payments are matched to rows by document id and the Payment type. A payment whose
            // row is not loaded is skipped.
            var viewModel = Items.FirstOrDefault(x => x.DocumentId == payment.Id && x.DocumentType == BusinessObjectType.Payment);
            if (viewModel != null)
            {
                viewModel.SetSelected(true);
            }
        }
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var items = await _customerService.SearchCustomersByName(filter);

        // A Skip of 0 marks a new search, which replaces the list; a later page is appended. The
        // return value tells the caller whether this page brought any items.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(items);
            RaisePropertyChanged(() => Customers);
        }
        else
        {
            Customers.AddRange(items);
        }

        return items.Any();
    }
    
    /// <summary>
    /// Does nothing in this class; derived classes can override it.
    /// </summary>
    public virtual void RecalculateTotal()
    {
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        // Uses the same paging as the customer search, searching by the name part of the filter.
        var items = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto>(items);
            RaisePropertyChanged(() => Warehouses);
        }
        else
        {
            Warehouses.AddRange(items);
        }

        return items.Any();
    }

    private void OpenInvoice(Shared.Common.Models.INameModel obj)
    {
        // A null row does nothing.
        if (obj == null)
        {
            return;
        }
        
        _transactionNavigationHelper.OpenTransaction(obj.BusinessObjectType, obj.Id);
    }

    private async Task ExportExcel()
    {
        // The filter properties are copied first, so the export uses what is on screen even if no
        // search has run since they changed.
        ApplySearchParams();
        var data = await _reportService.BuildTransactionsForDepositExcelReport(Filter);

        var saveFileDialog = new SaveFileDialog();
        // The default name is the account name, a dash and today's date as eight digits; with no
        // account name it starts with the dash.
        saveFileDialog.FileName = $"{Name}-{DateTime.Now.ToString("yyyyMMdd")}"; // Default file name
        saveFileDialog.DefaultExt = ".xlsx"; // Default file extension
        saveFileDialog.Filter = "Xlsx (.xlsx)|*.xlsx"; // Filter files by extension

        // Show save file dialog box
        var result = saveFileDialog.ShowDialog();

        // Process save file dialog box results
        if (result == true)
        {
            // Save document
            string filename = saveFileDialog.FileName;
            // FileMode.Create overwrites an existing file of that name. If the dialog is
            // cancelled, the report data is not written anywhere.
            await using (var fileStream = new FileStream(filename, FileMode.Create))
            {
                await data.CopyToAsync(fileStream);
            }
            var message = new MessageRequest(DialogType.Information, Shared.Resources.Resources.SuccessfullyFileSavedPath + filename);
            _dialogHelper.ShowMessageWindow(message);
        }
    }
}
