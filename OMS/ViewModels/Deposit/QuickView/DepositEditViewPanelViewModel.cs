/*
 * Drives the quick-view editor for one deposit. InitData loads the DepositModel, wraps each line
 * in a row view model that is resolved from the container and pointed back at this panel, and
 * totals the row amounts. Items is the working list of rows, and InitData and Save copy its row
 * models back into Model.Items. Editing Number starts an asynchronous uniqueness check whose
 * result feeds the ServerUniqueRule on Number. Save re-runs that check, asks before saving rows
 * that have a vendor and a negative amount, and calls the base save only after the service reports
 * success.
 */
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Locators;
using MireDex.Client.Commands;
using OMS.Domain.Models.Deposit;
using OMS.Domain.Models.Filter;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq.Expressions;
using OMS.Attributes;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Helpers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.Filter.ChartOfAccount;

namespace OMS.ViewModels.Deposit.QuickView;
public partial class DepositEditViewPanelViewModel : DetailedPanelViewModel<DepositModel>
{
    private readonly DepositService _depositService;
    private readonly ChartOfAccountService _chartOfAccountService;
    private readonly MessageDialog _messageDialog;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private ObservableRangeCollection<DepositEditItemViewPanelViewModel> _items;
    private decimal _totalAmount;
    private bool _selectAll;
    private ChartOfAccountShortInfoDto _selectedChartOfAccount;
    private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
    private bool _isNumberUnique;

    public DepositEditViewPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        DepositService depositService,
        ChartOfAccountService chartOfAccountService,
        MessageDialog messageDialog,
        ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _depositService = depositService;
        _chartOfAccountService = chartOfAccountService;
        _messageDialog = messageDialog;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #region commands

    /// <summary>
    /// Pages through bank accounts by name; each page either replaces or extends ChartOfAccounts.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchChartOfAccountByNameCommand, SearchChartOfAccountByName);
    public SimpleAsyncDelegateCommand DeleteCommand => GetAsyncCommand(() => DeleteCommand, Delete);
    public DelegateCommand DeleteDepositItemCommand => GetCommand(() => DeleteDepositItemCommand, DeleteDepositItem);
    public DelegateCommand EditLinkedTransactionsCommand => GetCommand(() => EditLinkedTransactionsCommand, EditLinkedTransactions, CanEditLinkedTransactions);

    #endregion

    #region collections

    public ObservableRangeCollection<DepositEditItemViewPanelViewModel> Items
    {
        get => _items;
        private set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
    {
        get => _chartOfAccounts;
        private set
        {
            _chartOfAccounts = value;
            RaisePropertyChanged(() => ChartOfAccounts);
        }
    }

    #endregion

    #region properties

    /// <summary>
    /// Stored on the model's ToChartOfAccount, so it reads null until a model is loaded;
    /// RequiredRule flags an empty choice.
    /// </summary>
    [RequiredRule]
    public ChartOfAccountShortInfoDto SelectedChartOfAccount
    {
        get => Model?.ToChartOfAccount;
        set => SetProperty(() => SelectedChartOfAccount, () => Model.ToChartOfAccount, Model, value);
    }

    /// <summary>
    /// Set by NumberUnique and read by the ServerUniqueRule on Number through IsUniqueProperty;
    /// false marks the number as taken.
    /// </summary>
    public bool IsNumberUnique
    {
        get => _isNumberUnique;
        private set
        {
            _isNumberUnique = value;
            RaisePropertyChanged(() => IsNumberUnique);
        }
    }

    [RequiredRule]
    [ServerUniqueRule(IsUniqueProperty = nameof(IsNumberUnique), Order = 1, ErrorMessage = "Number is not unique")]
    public string Number
    {
        get => Model?.Number;
        set
        {
            SetProperty(() => Number, () => Model.Number, Model, value);
            // Forget starts the check without awaiting it, so the setter returns before the server
            // answers, and Number is validated again when the check finishes.
            NumberUnique().Forget();
        }
    }
    public DateTime? DepositDate => Model?.DepositDate;
    public string TitleNumber { get; set; }
    public bool IsDeleted => Model?.IsDeleted ?? false;

    public decimal TotalAmount
    {
        get => _totalAmount;
        private set
        {
            _totalAmount = value;
            RaisePropertyChanged(() => TotalAmount);
        }
    }

    public bool SelectAll => _selectAll;

    #endregion

    #region methods

    public void UpdateTotalAmount()
    {
        // A null row amount counts as zero: rows of 10, null and -2.5 give a total of 7.5.
        TotalAmount = Items.Sum(x => x.Amount ?? 0);
    }

    #endregion

    #region overrides

    protected async override Task InitData(object param)
    {
        // The openers hand the deposit's id: the deposit is loaded by it and its rows are built from its lines.
        Model = param is long id ? await _depositService.LoadDepositModel(id) : param as DepositModel ?? Model;
        // A model with no lines yields an empty collection; each row gets this panel as its
        // parent, which its remove command depends on.
        Items = new ObservableRangeCollection<DepositEditItemViewPanelViewModel>((Model?.Items ?? new List<DepositItemModel>()).Select(x =>
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<DepositEditItemViewPanelViewModel>();
            item.Model = x;
            item.ParentViewModel = this;
            return item;
        }));
        UpdateTotalAmount();
        RaisePropertiesChanged();

        // Model.Items is rebuilt from the rows' models.
        Model.Items = Items.Select(x => x.Model).ToList();
    }

    protected async override Task Save()
    {
        // Refreshes IsNumberUnique and the validation of Number before any saving step.
        await NumberUnique();

        // Only rows that have a vendor and an amount below zero trigger the warning, because a
        // null amount does not match the pattern. Answering no leaves the deposit unsaved.
        if (Items.Any(x => x.Model.VendorId.HasValue && x.Amount is < 0m))
        {
            var result = await _messageDialog.ShowYesNoQuestion(Strings.SaveNegativeAmountWarning, Strings.Alert);
            if (!result)
                return;
        }
        // The rows as they stand after Remove and Delete deposit item are sent.
        Model.Items = Items.Select(x => x.Model).ToList();
        // base.Save runs only when the service returns true; a false result leaves the panel as it
        // is.
        if (await _depositService.Save(Model))
        {
            await base.Save();
        }
    }

    protected override void ClearDataInternal()
    {
        Items = null;
        TotalAmount = 0m;
    }

    /// <summary>
    /// With no id, GetValueOrDefault passes 0 to the service.
    /// </summary>
    protected async Task Delete()
    {
        if (await _messageDialog.ShowYesNoQuestion(Strings.DeleteVendorPayment))
        {
            await _depositService.Delete(Model.Id.GetValueOrDefault());
            return;
        }
    }

    #endregion

    #region privates

    /// <summary>
    /// A Skip of 0 starts a new list, and any later page is appended. For example, with Take 20, a
    /// call with Skip 20 adds the second twenty matches after the first twenty. The returned flag
    /// tells the caller whether this page had any results.
    /// </summary>
    private async Task<bool> SearchChartOfAccountByName(SearchFilterModel accountName)
    {
        var filter = new ChartOfAccountFilter
        {
            ChartOfAccountTypes = new List<DefaultChartOfAccountTypes> {DefaultChartOfAccountTypes.Bank},
            Name = accountName.Search,
            Skip = accountName.Skip,
            Take = accountName.Take,
        };
        var items = await _chartOfAccountService.SearchByNameWithoutTypeAsync(filter);
        if (filter.Skip == 0)
            ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(items);
        else
            ChartOfAccounts.AddRange(items);
        return items.Any();
    }

    /// <summary>
    /// Opens the deposit in its editor, where its linked transactions are changed.
    /// </summary>
    private void EditLinkedTransactions() => _transactionNavigationHelper.OpenTransaction(OMS.Shared.Common.Enums.BusinessObjectType.Deposit, Model?.Id);

    /// <summary>
    /// Needs a saved deposit, because without an id there is nothing to open.
    /// </summary>
    private bool CanEditLinkedTransactions() => Model?.Id != null && !IsDeleted;

    private void DeleteDepositItem()
    {
        // Removes only the first selected row, even when several rows are selected.
        Items.Remove(Items.FirstOrDefault(x => x.Selected));
        UpdateTotalAmount();
    }

    /// <summary>
    /// An empty number counts as unique, so only RequiredRule reports it. The server is asked only
    /// for a deposit that has an id; otherwise the previous IsNumberUnique value stands. Validate
    /// then re-evaluates the rules on Number with the current flag, and the commands are
    /// re-queried.
    /// </summary>
    private async Task NumberUnique()
    {
        if (string.IsNullOrEmpty(Number))
        {
            IsNumberUnique = true;
            Validate(() => Number);
            return;
        }

        if (Model.Id.HasValue)
        {
            IsNumberUnique = await _depositService.NumberUnique(Model.Id, Model.Number);
        }
        Validate(() => Number);
        RaiseCanExecuteChanged();
    }

    #endregion
}
