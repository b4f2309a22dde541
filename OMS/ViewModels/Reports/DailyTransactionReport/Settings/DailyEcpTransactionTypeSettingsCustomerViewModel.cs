/*
 * Edits the daily transaction type settings of ECP customers, either for the customer chosen in a
 * parent settings view model or as default settings. Save stamps every item setting and
 * chart-of-accounts setting with the customer, the ECP customer type and the parent's selected
 * item class, then sends them to the settings service in a single list and has the parent refresh.
 * The parent supplies the selected customer and item class and is told when Default changes.
 * CanSave allows saving when a customer is selected or Default is set.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Reports.DailyTransactionReport.Settings;

public partial class DailyEcpTransactionTypeSettingsCustomerViewModel : EditViewModel
{
    /// <summary>
    /// Read through Target; Save dereferences it directly, so ParentViewModel must be set before
    /// Save runs.
    /// </summary>
    private WeakReferenceEx<DailyEcpTransactionTypeSettingsViewModel> _parentViewModel;
    private CustomerShortDto _customer;
    private bool _default;
    private ObservableCollection<DailyTransactionTypeSettingItemViewModel> _settings;
    private ObservableCollection<DailyTransactionTypeSettingChartOfAccountViewModel> _chartOfAccountsSettings;
        
    private readonly DailyTransactionTypeSettingService _dailyTransactionTypeSettingService;
    private readonly MessageDialog _messageDialog;

    public DailyEcpTransactionTypeSettingsCustomerViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager, 
        Messenger messenger,
        DailyTransactionTypeSettingService dailyTransactionTypeSettingService,
        MessageDialog messageDialog) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _dailyTransactionTypeSettingService = dailyTransactionTypeSettingService;
        _messageDialog = messageDialog;
    }

    public DailyEcpTransactionTypeSettingsViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new(value);
    }

    public string CustomerName => Customer?.Name;

    public CustomerShortDto Customer
    {
        get => _customer;
        set
        {
            _customer = value;
            RaisePropertyChanged(() => Customer);
            // CustomerName is derived from Customer, so both are raised together.
            RaisePropertyChanged(() => CustomerName);
        }
    }

    public ItemClassDto ItemClass { get; set; } = null;
    public bool Default
    {
        get => _default;
        set => SetDefault(value);
    }

    private void SetDefault(bool value)
    {
        _default = value;
        RaisePropertyChanged(() => Default);
        // The parent's command state can depend on Default, so it is asked to re-evaluate.
        ParentViewModel?.RaiseCanExecuteChanged();
    }
    public ObservableCollection<DailyTransactionTypeSettingItemViewModel> Settings
    {
        get => _settings;
        set
        {
            _settings = value;
            RaisePropertyChanged(() => Settings);
        }
    }

    public ObservableCollection<DailyTransactionTypeSettingChartOfAccountViewModel> ChartOfAccountsSettings
    {
        get => _chartOfAccountsSettings;
        set
        {
            _chartOfAccountsSettings = value;
            RaisePropertyChanged(() => ChartOfAccountsSettings);
        }
    }
    

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // With no selected customer, saving is only allowed in default mode.
        if (_parentViewModel.Target.SelectedCustomer == null && !Default)
        {
            return false;
        }

        // Prevents a second save from starting while one is still running.
        if (IsDataLoading)
        {
            return false;
        }

        IsDataLoading = true;

        var customer = _parentViewModel.Target.SelectedCustomer;
        // Default wins over a selected customer: with Default on and customer X selected, the
        // settings are saved with a null customer; with Default off they are saved with X.
        if (Default && _parentViewModel.Target.SelectedCustomer != null)
        {
            customer = null;
        }

        // The projection changes the existing models in place, and ToList forces it to run, so the
        // models are stamped even if the warning below cancels the save.
        var list = Settings.Select(x =>
        {
            x.Model.Customer = customer;
            x.Model.CustomerType = CustomerType.Ecp;
            x.Model.ItemClass = ParentViewModel.SelectedItemClass;
            return x.Model;
        }).ToList();

        var accountModels = ChartOfAccountsSettings.Select(x =>
        {
            x.Model.Customer = customer;
            x.Model.CustomerType = CustomerType.Ecp;
            x.Model.ItemClass = ParentViewModel.SelectedItemClass;
            return x.Model;
        }).ToList();

        // The warning appears only when neither list has a selection; empty lists also count as
        // having none, because All is true for them.
        if (list.All(x => x.Item == null))
        {
            if (accountModels.All(x => x.ChartOfAccount == null))
            {
                _messageDialog.Show("Please select any items for save", MessageType.Warning);
                // This early return is outside the try/finally, so the flag is cleared here.
                IsDataLoading = false;
                return false;
            }
        }

        list = list.Concat(accountModels).ToList();

        try
        {
            await _dailyTransactionTypeSettingService.SaveList(list);
            // Refresh runs only if SaveList succeeds; the finally clears the loading flag even
            // when either call throws, and the exception still propagates.
            await _parentViewModel.Target.RefreshData();
        }
        finally
        {
            IsDataLoading = false;
        }
        return true;
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Null-safe, unlike Save, so it returns false when no parent is set and Default is off.
        return _parentViewModel?.Target?.SelectedCustomer != null || Default;
    }
}
