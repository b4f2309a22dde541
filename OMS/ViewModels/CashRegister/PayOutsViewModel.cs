/*
 * Edit form for a cash register pay-out: a register, a chart-of-accounts entry, a vendor or
 * customer, an amount and a reason, shown with the register's current cash balance. For a new
 * record, InitializeInternal fills defaults from the logged user's open register and default
 * warehouse. For an existing record it only loads the vendor name. Choosing a register starts a
 * balance lookup, and a new lookup cancels the previous one through the shared
 * CancellationTokenSource. The three search commands page their results: a filter with Skip 0
 * replaces the list, and later pages append to it. Save stores the pay-out, closes the window,
 * then offers to email or print receipts built from the form's values.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.CashRegister.Domain.Models;
using OMS.CashRegister.Services;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.CashRegister;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Dictionaries.VendorType;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Constants;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OMS.Helpers.Report;

namespace OMS.ViewModels.CashRegister;

public class PayOutsViewModel : EditViewModel<PayOutModel>
{
    /// <summary>
    /// Holds the one balance lookup in progress, shared by Cancel and UpdateBalanceAsync; it is
    /// null when no lookup is running.
    /// </summary>
    protected CancellationTokenSource? CancellationTokenSource;
    private readonly ChartOfAccountService _chartOfAccountService;
    private readonly CashRegisterService _cashRegisterService;
    private readonly CashDrawerManager _cashDrawerManager;
    private readonly VendorService _vendorService;
    private readonly ReportsPrintService _reportsPrintService;
    private readonly CustomerService _customerService;
    private readonly WarehouseService _warehouseService;
    private readonly ChartOfAccountService _accountService;
    private ObservableRangeCollection<CashRegisterDto> _cashRegisters;
    private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
    private ObservableRangeCollection<CustomerWithTypeShortInfoModel> _vendorsAndCustomers;
    /// <summary>
    /// The cash total of the selected register, or 0 when no register is chosen.
    /// </summary>
    private decimal _balance;
    private string? _suppliersPanelName;

    public PayOutsViewModel(ChartOfAccountService chartOfAccountService, CashRegisterService cashRegisterService, IValidationManager validationManager, ViewParams viewParams, Messenger messenger, NavigationManager navigationManager, CashDrawerManager cashDrawerManager, VendorService vendorService, ReportsPrintService reportsPrintService, CustomerService customerService, WarehouseService warehouseService, ChartOfAccountService accountService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _chartOfAccountService = chartOfAccountService;
        _cashRegisterService = cashRegisterService;
        _cashDrawerManager = cashDrawerManager;
        _vendorService = vendorService;
        _reportsPrintService = reportsPrintService;
        _customerService = customerService;
        _warehouseService = warehouseService;
        _accountService = accountService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
        => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchCashRegisterAccountsCommand
        => GetAsyncCommand(() => SearchCashRegisterAccountsCommand, SearchCashRegisterAccounts);

    public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand
        => GetAsyncCommand(() => SearchChartOfAccountsCommand, SearchChartOfAccounts);

    public ObservableRangeCollection<CashRegisterDto> CashRegisters
    {
        get => _cashRegisters;
        set
        {
            _cashRegisters = value;
            RaisePropertyChanged(() => CashRegisters);
        }
    }

    public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
    {
        get => _chartOfAccounts;
        set
        {
            _chartOfAccounts = value;
            RaisePropertyChanged(() => ChartOfAccounts);
        }
    }

    public ObservableRangeCollection<CustomerWithTypeShortInfoModel> VendorsAndCustomers
    {
        get => _vendorsAndCustomers;
        set
        {
            _vendorsAndCustomers = value;
            RaisePropertyChanged(() => VendorsAndCustomers);
        }
    }

    [RequiredRule]
    public CustomerWithTypeShortInfoModel? SelectedVendorOrCustomer
    {
        get => Model.Customer;
        set => SetProperty(() => SelectedVendorOrCustomer, () => Model.Customer, Model, value);
    }

    [RequiredRule]
    public CashRegisterDto? CashRegister
    {
        get => Model.CashRegister;
        set
        {
            SetProperty(() => CashRegister, () => Model.CashRegister, Model, value);
            // The balance lookup is started but not awaited, so the setter returns before Balance
            // changes.
            UpdateBalanceAsync(value?.Id).Forget();
        }
    }

    [RequiredRule]
    public ChartOfAccountShortInfoDto? ChartOfAccount
    {
        get => Model.ChartOfAccount;
        set => SetProperty(() => ChartOfAccount, () => Model.ChartOfAccount, Model, value);
    }

    public string? SuppliersPanelName
    {
        get => _suppliersPanelName;
        set
        {
            _suppliersPanelName = value;
            RaisePropertyChanged(() => SuppliersPanelName);
        }
    }

    public decimal Balance
    {
        get => _balance;
        set
        {
            _balance = value;
            RaisePropertyChanged(() => Balance);
        }
    }

    [RequiredRule]
    [NumericMinValueRule(MinValue = 0.01, Order = 1)]
    public decimal? Amount { get => Model.Amount; set => SetProperty(() => Amount, () => Model.Amount, Model, value); }

    [RequiredRule]
    public string Reason { get => Model.Reason; set => SetProperty(() => Reason, () => Model.Reason, Model, value); }

    public async Task Cancel()
    {
        // Only a source not yet cancelled is cancelled; with no source this just leaves the field
        // null.
        if (CancellationTokenSource is { IsCancellationRequested: false })
        {
            await CancellationTokenSource.CancelAsync();
        }

        CancellationTokenSource = null;
    }

    private async Task<bool> SearchCashRegisterAccounts(SearchFilterModel filter)
    {
        IList<CashRegisterDto> items = await _cashRegisterService.SearchOpenCashRegisters(filter);

        // Skip 0 marks a first page, which replaces the list. Any later page appends, which relies
        // on a first page having created the collection. The result tells the caller whether this
        // page returned anything.
        if (filter.Skip == 0L)
        {
            CashRegisters = new ObservableRangeCollection<CashRegisterDto>(items);
        }
        else
        {
            CashRegisters.AddRange(items);
        }

        return items.Any();
    }

    private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
    {
        // The same first-page/append pattern as the register search, over chart-of-accounts names.
        IList<ChartOfAccountShortInfoDto> items = await _chartOfAccountService.SearchByName(filter, false);

        if (filter.Skip == 0L)
        {
            ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(items);
        }
        else
        {
            ChartOfAccounts.AddRange(items);
        }

        return items.Any();
    }

    private async Task UpdateBalanceAsync(long? id)
    {
        if (id.HasValue)
        {
            try
            {
                // Cancelling first means a lookup for a previously chosen register cannot finish
                // later and overwrite Balance for the new one.
                await Cancel();

                CancellationTokenSource = new CancellationTokenSource();

                var dto = await _cashRegisterService.ViewClosed(id.Value, null, CancellationTokenSource);
                Balance = dto.CashTotal;
            }
            finally
            {
                // The reference is cleared when the lookup ends, whether it returned or threw. An
                // exception still propagates to the caller.
                CancellationTokenSource = null;
            }
        }
        else
        {
            Balance = 0;
        }

        // Once the balance is known, Amount is re-validated and property and command notifications
        // are raised again.
        Validate(() => Amount);
        RaisePropertyChanged();
        RaiseCanExecuteChanged();
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The model must exist before HasId is checked and before default values are written into
        // it.
        InitModel();
        if (!HasId)
        {
            Model.CashRegisterPayOut = new PayOutsCashRegisterPayOutModel();
            Model.VendorPayOut = new PayOutsVendorPayoutModel();
            Model.Date = OmsEnvironment.Today;

            List<CashRegisterDto> cashRegisters = await _cashRegisterService.AllOpen();
            var warehouse = (await _warehouseService.GetDefaultByUser());
            IList<ChartOfAccountShortInfoDto> chartOfAccounts = await _accountService.SearchByVendorType((long) VendorTypeEnumDto.PayOutTo);

            CashRegisterDto? loggedCashRegister = await _cashRegisterService.LoadLoggedUserCashRegister();
            // Preselects the open register whose Id matches the logged user's register. If there
            // is no match or no logged register, Find returns null. The setter also starts a
            // balance lookup.
            CashRegister = cashRegisters.Find(item => item.Id == loggedCashRegister?.Id);
            // The warehouse's check account type is copied to the model, and the account list
            // below is filtered to that same type.
            Model.CheckingAccountType = warehouse.Account.CheckAccountType;
            // The default account is the first one returned for the PayOutTo vendor type.
            ChartOfAccount = chartOfAccounts.FirstOrDefault();
            CashRegisters = new ObservableRangeCollection<CashRegisterDto>(cashRegisters);
            // The selectable list comes from a second PayOutTo query, keeping only accounts whose
            // CheckAccountType equals the warehouse account's.
            ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(
                    (await _accountService.SearchByVendorType((long)VendorTypeEnumDto.PayOutTo)).Where(x => x.CheckAccountType == warehouse.Account.CheckAccountType));
        }
        else
        {
            // An existing record is expected to have VendorPayOut and its VendorId; the
            // null-forgiving operators throw otherwise.
            VendorListDto? vendor = await _vendorService.LoadById(Model.VendorPayOut!.VendorId!.Value);

            SuppliersPanelName = vendor?.Name;
        }

        // The balance is awaited here for the current register, which gives 0 when none is chosen,
        // before base initialization runs.
        await _cashDrawerManager.Load();
        await UpdateBalanceAsync(CashRegister?.Id);
        return await base.InitializeInternal();
    }

    /// <summary>
    /// Stores the pay-out; base.Save closes the window only when the server reports it saved.
    /// </summary>
    protected override Task<bool> SaveModelAsync(BaseChildControl window)
    {
        return _cashRegisterService.SavePayout(Model);
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Receipts are offered only when the base save succeeded and the MDI window closed.
        bool saved = await base.Save(window);

        if (saved && await CloseMdi(window))
        {
            // The configured receipt count for pay-outs chooses the dialog. With 0, the user picks
            // email or print. Otherwise the user confirms, and that many copies print.
            int printCount = OmsEnvironment.GetReceiptCount(CashRegisterTransactionType.PayOut);
            // The receipt is printed from the form's values: the save answers no id to load it by.
            var payOut = new PayOutDto
            {
                CashRegister = CashRegister?.Name,
                WarehouseId = CashRegister?.WarehouseId,
                ChartOfAccount = ChartOfAccount?.Name,
                Owner = SelectedVendorOrCustomer?.Name,
                OwnerId = SelectedVendorOrCustomer?.Id,
                OwnerType = SelectedVendorOrCustomer?.Type ?? default,
                Balance = Balance,
                Amount = Amount,
                Reason = Reason
            };

            if (printCount == 0)
            {
                // Yes (Email) closes the window with an Email result. No (Print) prints one copy
                // without awaiting it. Cancel closes the window with a Cancel result. The dialog's
                // own result is discarded.
                _ = new SelectableMessageBox("«Cash fund - Pay out»" + DialogConstants.QUESTION_PRINT_RECEIPT)
                {
                    HeaderText = DialogConstants.TITLE_PRINT,
                    HasButton = true,
                    YesContent = DialogConstants.BUTTON_EMAIL,
                    NoContent = DialogConstants.BUTTON_PRINT,
                    CancelVisible = true,
                    YesCommand = ModalResultCommand(ModalResult.Email, window),
                    NoCommand = new DelegateCommand(() => _reportsPrintService.PrintPayOutReport(window, payOut).Forget()),
                    CancelCommand = ModalResultCommand(ModalResult.Cancel, window)
                }.ShowDialog();
            }
            else
            {
                // With a count of 2 the message reads "2  copies of receipt will print."; with 1
                // it says "copy".
                bool printed = await new SelectableMessageBox($"{printCount} "
                                                              + (printCount == 1 ? " copy of receipt " : " copies of receipt ") + "will print.\r\n"
                                                              + "Click OK to print the receipt or cancel to cancel it.")
                {
                    HeaderText = DialogConstants.TITLE_PRINT,
                    CancelVisible = true,
                    YesContent = OmsEnvironment.IsEnglish ? DialogConstants.BUTTON_OK : DialogConstants.BUTTON_YES,
                    NoVisible = false
                }.ShowDialog();

                if (printed)
                {
                    // Copies print one after another, each awaited before the next.
                    for (var i = 0; i < printCount; i++)
                    {
                        await _reportsPrintService.PrintPayOutReport(window, payOut);
                    }
                }
            }

            // True after a successful save and close, even if the user declined to print.
            return true;
        }


            // Reached when the save failed or the window did not close.
            return false;
    }

    /// <summary>
    /// A command that closes the given window with the given result.
    /// </summary>
    private DelegateCommand ModalResultCommand(ModalResult result, BaseChildControl window)
        => new DelegateCommand(() => NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter { IsCancel = result == ModalResult.Cancel, Result = result }));

    /// <summary>
    /// Vendors and customers are searched together, each with its type, using the same
    /// first-page/append paging as the other searches.
    /// </summary>
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        IList<CustomerWithTypeShortInfoModel> items = await _customerService.SearchCustomersWithTypes(filter);

        if (filter.Skip == 0L)
        {
            VendorsAndCustomers = new ObservableRangeCollection<CustomerWithTypeShortInfoModel>(items);
        }
        else
        {
            VendorsAndCustomers.AddRange(items);
        }

        return items.Any();
    }


}
