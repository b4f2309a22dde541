/*
 * Lets a user pick existing unapplied credits of a customer or vendor and apply amounts from them
 * toward a payment held by a chain of parent view models. ReloadData loads the credits through the
 * customer or vendor payment service and wraps each in a FreePaymentViewModel resolved from the
 * container. It exposes them through a filtered collection view, whose visible selected rows drive
 * OpenBalance and CreditAmount. Apply snapshots the selected amounts into _savedAmounts, and later
 * calls use that snapshot to tell committed credit from newly chosen credit. Many members read up
 * the parent chain, so ParentViewModel must be set before loading or applying.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Payment;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.Navigation;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace OMS.ViewModels.Payments.SaleOrderPayments;
using Dictionary = OMS.Resources.Dictionary;

public class CreditPaymentsViewModel : ValidationViewModel, ICreditPaymentsViewModel
{
    private readonly PaymentService _paymentService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly BillPaymentService _billPaymentService;
    private readonly ChartOfAccountService _chartOfAccountService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private WeakReferenceEx<IPaymentViewModel> _parentViewModel;
    /// <summary>
    /// Maps a credit id to the amount committed by the last Apply or SaveAmountOnInit; null means
    /// nothing is committed, and ReloadData and Clear reset it to null.
    /// </summary>
    private Dictionary<long, decimal> _savedAmounts;
    private ObservableRangeCollection<IFreePaymentViewModel> _items;
    private IFreePaymentViewModel _selectedItem;
    private decimal? _amountApplied;
    private ChartOfAccountShortInfoDto _vendorBankChartOfAccount;
    private ObservableRangeCollection<ChartOfAccountShortInfoDto> _vendorBankChartOfAccounts;
    private string _number;
    private DateRange _dateRange;
    private string _memo;
    private decimal? _amountFrom;
    private decimal? _amountTo;
    private ICollectionView _itemsView;
    private DateTime? _date;
    private bool _selectAll;
    private bool _showReferenceNumberColumn;
    private bool _isConfirmationPopupOpened;
    private string _appliedMemo;

    public CreditPaymentsViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        PaymentService paymentService,
        NavigationExplorer navigationExplorer,
        BillPaymentService billPaymentService,
        ChartOfAccountService chartOfAccountService,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _paymentService = paymentService;
        _navigationExplorer = navigationExplorer;
        _billPaymentService = billPaymentService;
        _chartOfAccountService = chartOfAccountService;
        _transactionNavigationHelper = transactionNavigationHelper;

        Items = new ObservableRangeCollection<IFreePaymentViewModel>();
    }

    /// <summary>
    /// Enabled only while CanApply holds; on success the dialog is closed with a true result.
    /// </summary>
    public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply, CanApply);

    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => OpenOrderCommand, OpenOrder);

    public DelegateCommand ShowOpenBalanceCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ShowOpenBalanceCommand, ShowOpenBalance);

    public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorBankChartOfAccountsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorBankChartOfAccountsCommand, SearchVendorBankChartOfAccounts);

    public IPaymentViewModel ParentViewModel
    {
        // Yields null when no parent has been assigned.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IPaymentViewModel>(value);
    }

    public bool SelectAll
    {
        get => _selectAll;
        // Writes Selected on every item in Items, including rows hidden by the filter, whereas
        // CheckSelection updates only the backing field without touching items.
        set
        {
            _selectAll = value;

            foreach (var item in Items)
            {
                item.Selected = value;
            }

            RaisePropertyChanged(() => SelectAll);
        }
    }

    /// <summary>
    /// Summed over ItemsView, so rows hidden by the current filter are excluded; it is 0 before
    /// ReloadData has created the view.
    /// </summary>
    public decimal OpenBalance => ItemsView?.OfType<IFreePaymentViewModel>().Sum(x => x.OpenBalance) ?? 0;

    /// <summary>
    /// Only selected rows visible through the filter count, e.g. two visible selected rows applying
    /// 40 and 25 give 65, while a hidden selected row adds nothing.
    /// </summary>
    public decimal CreditAmount => ItemsView?.OfType<IFreePaymentViewModel>().Where(x => x.Selected).Sum(x => x.AppliedAmount) ?? 0;

    /// <summary>
    /// The top-level payment's Total less this parent's TotalCredit and RealCash; all three parent
    /// levels must be set for this to evaluate.
    /// </summary>
    public decimal OrderTotal => ParentViewModel.ParentViewModel.ParentViewModel.Total - ParentViewModel.TotalCredit - ParentViewModel.RealCash;

    /// <summary>
    /// Checks only credit added since the last commit against the grandparent's
    /// UnAppliedCreditAmount; with no parent the limit is 0, so any positive new amount is invalid.
    /// </summary>
    public bool AmountValid => GetNewApplyedAmount() <= (ParentViewModel?.ParentViewModel?.UnAppliedCreditAmount ?? 0);

    public string Number
    {
        get => _number;
        set
        {
            _number = value;
            RaisePropertyChanged(() => Number);
        }
    }

    public DateRange DateRange
    {
        get => _dateRange;
        set
        {
            _dateRange = value;
            RaisePropertyChanged(() => DateRange);
        }
    }

    public DateTime? Date
    {
        get => _date;
        set
        {
            _date = value;
            RaisePropertyChanged(() => Date);
        }
    }

    public string Memo
    {
        get => _memo;
        set
        {
            _memo = value;
            RaisePropertyChanged(() => Memo);
        }
    }

    public decimal? AmountFrom
    {
        get => _amountFrom;
        set
        {
            _amountFrom = value;
            RaisePropertyChanged(() => AmountFrom);
        }
    }

    public decimal? AmountTo
    {
        get => _amountTo;
        set
        {
            _amountTo = value;
            RaisePropertyChanged(() => AmountTo);
        }
    }

    public ICollectionView ItemsView
    {
        get => _itemsView;
        set
        {
            _itemsView = value;
            RaisePropertyChanged(() => ItemsView);
        }
    }

    /// <summary>
    /// Required unless the parent's WithoutVendorChartOfAccount is true; CanApply separately
    /// demands an account when the grandparent's user type is Vendor.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = "ParentViewModel.WithoutVendorChartOfAccount")]
    public ChartOfAccountShortInfoDto VendorBankChartOfAccount
    {
        get => _vendorBankChartOfAccount;
        set => SetProperty(() => VendorBankChartOfAccount, ref _vendorBankChartOfAccount, value);
    }

    public ObservableRangeCollection<ChartOfAccountShortInfoDto> VendorBankChartOfAccounts
    {
        get => _vendorBankChartOfAccounts;
        set
        {
            _vendorBankChartOfAccounts = value;
            RaisePropertyChanged(() => VendorBankChartOfAccounts);
        }
    }

    public decimal? AmountApplied
    {
        get => _amountApplied;
        set
        {
            _amountApplied = value;
            RaisePropertyChanged(() => AmountApplied);
        }
    }

    public string AppliedMemo
    {
        get => _appliedMemo;
        set
        {
            _appliedMemo = value;
            RaisePropertyChanged(() => AppliedMemo);
        }
    }

    public ObservableRangeCollection<IFreePaymentViewModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public IFreePaymentViewModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            _selectedItem = value;
            RaisePropertyChanged(() => SelectedItem);
        }
    }

    /// <summary>
    /// Recorded by ReloadData only when an owner id is given; OpenOrder uses this and OwnerId to
    /// choose and open the credit's transaction.
    /// </summary>
    public UserType UserType { get; set; }

    public long? OwnerId { get; set; }

    public bool ShowReferenceNumberColumn
    {
        get => _showReferenceNumberColumn;
        set
        {
            _showReferenceNumberColumn = value;
            RaisePropertyChanged(() => ShowReferenceNumberColumn);
        }
    }

    public bool IsConfirmationPopupOpened
    {
        get => _isConfirmationPopupOpened;
        set
        {
            _isConfirmationPopupOpened = value;
            RaisePropertyChanged(() => IsConfirmationPopupOpened);
        }
    }

    /// <summary>
    /// Set to true by Apply and not cleared anywhere in this class.
    /// </summary>
    public bool HasChanges { get; set; }

    public bool CanValidateCustomer { get; set; }

    public async Task ReloadData(long? ownerId, UserType userType, bool isAnonymous = false)
    {
        // Cleared even when ownerId is null, which leaves the list empty and ItemsView as it was.
        Items.Clear();

        if (ownerId.HasValue)
        {
            IList<AppliedCreditPaymentModel> creditPayments = null;
            UserType = userType;
            OwnerId = ownerId;

            // Anonymous owners get an empty list with no service call; a user type that is neither
            // Customer nor Vendor leaves creditPayments null and adds no rows, though the view is
            // still rebuilt.
            if (isAnonymous)
            {
                creditPayments = new List<AppliedCreditPaymentModel>();
            }
            else if (userType == UserType.Customer)
            {
                // The top-level payment's PaymentId goes to the service; the Customer branch
                // tolerates missing parents, while the Vendor branch below needs the full chain.
                creditPayments = await _paymentService.LoadFreePayments(ownerId.Value, ParentViewModel?.ParentViewModel?.ParentViewModel?.PaymentId);
            }
            else if (userType == UserType.Vendor)
            {
                creditPayments = await _billPaymentService.LoadFreePayments(ownerId.Value, ParentViewModel.ParentViewModel.ParentViewModel.PaymentId);
            }

            // The reference-number column appears only if at least one loaded credit has a
            // non-blank ReferenceNumber.
            ShowReferenceNumberColumn = creditPayments?.Any(x => !string.IsNullOrWhiteSpace(x.ReferenceNumber)) ?? false;

            if (creditPayments != null)
            {
                var vms = new List<FreePaymentViewModel>();

                foreach (var model in creditPayments)
                {
                    // Each row gets its model and this view model as parent before Initialize
                    // runs.
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<FreePaymentViewModel>();

                    vm.Model = model;
                    vm.ParentViewModel = this;

                    vms.Add(vm);
                }

                // Initializations run concurrently, and the rows are added together only after
                // every Initialize has completed.
                await Task.WhenAll(vms.Select(vm => vm.Initialize()));

                Items.AddRange(vms);
            }

            // The default view over Items is shared with any other binding to the same collection;
            // assigning Filter makes ItemsFilter decide visibility.
            ItemsView = CollectionViewSource.GetDefaultView(Items);

            ItemsView.Filter = ItemsFilter;
        }

        // Freshly loaded credits start with nothing committed, so the next TryAutoApply may
        // distribute automatically.
        _savedAmounts = null;

        Validate(() => VendorBankChartOfAccount);
        RaisePropertiesChanged();
        ParentViewModel?.RaisePropertiesChanged();
    }

    /// <summary>
    /// A row passes only if every set filter matches: Number and Memo are case-insensitive
    /// substring tests, AmountFrom and AmountTo bound the model's AppliedAmount inclusively, and
    /// Date compares calendar day only. For example, Number "ab" keeps a row numbered "XAB-1", and
    /// AmountFrom 10 with AmountTo 10 keeps only rows of exactly 10. Objects that are not rows are
    /// rejected.
    /// </summary>
    public bool ItemsFilter(object obj)
    {
        var viewModel = obj as IFreePaymentViewModel;

        if (viewModel != null)
        {
            var numberFilter = Number?.ToUpperInvariant();
            var memoFilter = Memo?.ToUpperInvariant();

            // A row with a null Number fails once a number filter is set; the memo test below
            // behaves the same way.
            if (string.IsNullOrEmpty(numberFilter) || (viewModel.Number != null && viewModel.Number.ToUpperInvariant().Contains(numberFilter)))
            {
                if (string.IsNullOrEmpty(memoFilter) || (viewModel.Model.Memo != null && viewModel.Model.Memo.ToUpperInvariant().Contains(memoFilter)))
                {
                    if (!AmountFrom.HasValue || viewModel.Model.AppliedAmount >= AmountFrom.Value)
                    {
                        if (!AmountTo.HasValue || viewModel.Model.AppliedAmount <= AmountTo.Value)
                        {
                            if (!Date.HasValue || viewModel.Model.Date.Date == Date.Value.Date)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Backing fields are cleared directly so that each property raises no notification of its own;
    /// a single RaisePropertiesChanged then updates the bindings, and the refresh is started
    /// without awaiting it.
    /// </summary>
    private void ClearFilter()
    {
        _number = null;
        _memo = null;
        _dateRange = null;
        _amountTo = null;
        _amountFrom = null;
        _date = null;

        RaisePropertiesChanged();

        RefreshData().Forget();
    }

    /// <summary>
    /// Re-runs ItemsFilter, clears every selection through SelectAll, and re-announces the two
    /// view-based totals because they are computed rather than stored.
    /// </summary>
    protected override Task RefreshDataInternal(bool externalRefresh = false)
    {
        ItemsView?.Refresh();

        SelectAll = false;

        RaisePropertyChanged(() => CreditAmount, false, true);
        RaisePropertyChanged(() => OpenBalance, false, true);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Restores committed selections after a reload; ids no longer in Items are skipped, and
    /// selection goes through SetSelection rather than the Selected setter.
    /// </summary>
    public void ApplySavedAmounts()
    {
        if (_savedAmounts == null)
        {
            return;
        }

        foreach (var savedAmount in _savedAmounts)
        {
            var item = Items.FirstOrDefault(x => x.Model.Id == savedAmount.Key);

            if (item != null)
            {
                item.SetSelection(true);
                item.AppliedAmount = savedAmount.Value;
            }
        }
    }

    /// <summary>
    /// Distributes amount only when nothing has been committed; once _savedAmounts has entries the
    /// existing choice is kept and only AmountValid is re-announced. A zero or negative amount
    /// changes no row.
    /// </summary>
    public void TryAutoApply(decimal amount)
    {
        if (_savedAmounts != null && _savedAmounts.Count > 0)
        {
            RaisePropertyChanged(() => AmountValid, false, true);

            return;
        }

        if (_savedAmounts == null || _savedAmounts.Count == 0)
        {
            if (amount > 0)
            {
                ApplyNewAmount(amount);
            }

        }

        RaisePropertyChanged(() => AmountValid, false, true);
    }

    /// <summary>
    /// Performs the same restore as ApplySavedAmounts but through the Selected setter; First throws
    /// if a committed id is missing from Items.
    /// </summary>
    public void Reset()
    {
        if (_savedAmounts != null)
        {
            foreach (var id in _savedAmounts.Keys)
            {
                var item = Items.First(x => x.Model.Id == id);

                item.Selected = true;
                item.AppliedAmount = _savedAmounts[id];
            }
        }
    }

    /// <summary>
    /// Trims committed credit when the allowed credit drops below AmountApplied, removing the
    /// excess from saved entries in the dictionary's enumeration order. Example: AmountApplied 120
    /// and creditAmount 70 give an excess of 50; with saved amounts 30, 40, 50, the first is
    /// deselected and dropped (excess 20), the second is cut to 20 (excess 0), and the third stays
    /// at 50. It returns early when nothing is applied, nothing is saved, or creditAmount already
    /// covers AmountApplied.
    /// </summary>
    public void DecreaseApplyedAmount(decimal creditAmount)
    {
        if (AmountApplied == null || AmountApplied == 0)
        {
            return;
        }

        if (_savedAmounts == null)
        {
            return;
        }

        if (creditAmount >= AmountApplied.Value)
        {
            return;
        }

        decimal overrunAmount = AmountApplied.Value - creditAmount;
        var newAmounts = new Dictionary<long, decimal>();

        foreach (var item in _savedAmounts)
        {
            var vm = Items.FirstOrDefault(x => x.Model.Id == item.Key);

            if (overrunAmount == 0)
            {
                newAmounts.Add(item.Key, item.Value);
            }
            else if (item.Value <= overrunAmount)
            {
                overrunAmount -= item.Value;

                // Fully consumed entries are deselected and left out of newAmounts, so they stop
                // counting as committed.
                vm.Selected = false;
            }
            else
            {
                decimal difference = item.Value - overrunAmount;

                vm.AppliedAmount = difference;

                newAmounts.Add(item.Key, difference);

                overrunAmount = 0;
            }
        }

        _savedAmounts = newAmounts;

        // Recomputed from the visible selected rows rather than summed from newAmounts.
        AmountApplied = CreditAmount;

        ParentViewModel.UpdateAppliedCredits(false);
    }

    public void CheckSelection()
    {
        // All over an empty Items is true, so SelectAll reads as checked when there are no rows.
        _selectAll = Items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll, false, true);
    }

    /// <summary>
    /// Forgets committed amounts and the memo and zeroes every row, so a later TryAutoApply can
    /// distribute again.
    /// </summary>
    public void Clear()
    {
        _savedAmounts = null;
        AmountApplied = null;
        AppliedMemo = null;

        foreach (var item in Items)
        {
            item.Selected = false;
            item.AppliedAmount = 0;
        }
    }

    /// <summary>
    /// Sums the selected positive amounts of rows whose id is not committed; e.g. committed {7: 50}
    /// with selected rows 7 at 50 and 9 at 30 gives 30. It scans all of Items, not only the
    /// filtered view.
    /// </summary>
    public decimal GetNewApplyedAmount()
    {
        return Items
            .Where(x => x.Selected && x.AppliedAmount > 0 && (_savedAmounts == null || !_savedAmounts.ContainsKey(x.Model.Id.Value)))
            .ToList()
            .Sum(x => x.AppliedAmount);
    }

    /// <summary>
    /// Commits the current selection without the dialog, memo and parent updates of Apply; for a
    /// repeated id the first entry wins.
    /// </summary>
    public void SaveAmountOnInit()
    {
        _savedAmounts = new Dictionary<long, decimal>();

        foreach (var item in Items.Where(x => x.Selected && x.AppliedAmount > 0))
        {
            if (!_savedAmounts.ContainsKey(item.Model.Id.Value))
            {
                _savedAmounts.Add(item.Model.Id.Value, item.AppliedAmount);
            }
        }
    }

    private void Apply(BaseDialogContent dialog)
    {
        // When enabled, any selected credit whose CustomerId differs from the grandparent's
        // OwnerId needs confirmation; answering No aborts with nothing committed.
        if (CanValidateCustomer)
        {
            if (Items
                .Where(x => x.Selected)
                .ToList()
                .Any(x => x.Model.CustomerId != ParentViewModel.ParentViewModel.OwnerId))
            {
                // The flag stays raised while the blocking message box is shown and is cleared on
                // both outcomes.
                IsConfirmationPopupOpened = true;

                if (MessageBox.Show(Dictionary.m_PleaseNoteYouAreApplyingCreditFromParentChildCustomer,
                        "SquidERP",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.DefaultDesktopOnly) == MessageBoxResult.No)
                {
                    IsConfirmationPopupOpened = false;

                    return;
                }
            }
        }

        IsConfirmationPopupOpened = false;

        // Takes CreditAmount, which counts only visible rows, while the snapshot below takes every
        // selected row with a positive amount, hidden ones included.
        AmountApplied = CreditAmount;

        _savedAmounts = new Dictionary<long, decimal>();

        foreach (var item in Items.Where(x => x.Selected && x.AppliedAmount > 0))
        {
            // The memo is stamped on each committed row.
            item.AppliedMemo = AppliedMemo;

            if (!_savedAmounts.ContainsKey(item.Model.Id.Value))
            {
                _savedAmounts.Add(item.Model.Id.Value, item.AppliedAmount);
            }
        }

        HasChanges = true;

        // The payment panel is hidden and the parent refreshes its applied credits and total only
        // after the snapshot is in place.
        ParentViewModel.ParentViewModel.HidePaymentPanel();

        ParentViewModel.RaisePropertiesChanged();
        ParentViewModel.UpdateAppliedCredits(false);
        ParentViewModel.UpdateTotal(true);

        dialog?.DialogContainer.SetResult(true);
    }

    /// <summary>
    /// Requires every row to be free of errors, new credit within the unapplied limit, and a bank
    /// account when the grandparent's user type is Vendor.
    /// </summary>
    private bool CanApply(BaseDialogContent dialog)
    {
        return
            Items.All(x => !x.HasErrors) &&
             AmountValid &&
             (ParentViewModel.ParentViewModel.UserType != UserType.Vendor || VendorBankChartOfAccount != null);
    }

    /// <summary>
    /// Closes the dialog with a null result together with the related point-of-sale accept-payment
    /// window. It then passes the grandparent's OwnerId to the invoices view through ViewParams
    /// before navigating there.
    /// </summary>
    private void ShowOpenBalance(BaseDialogContent dialog)
    {
        ParentViewModel.ParentViewModel.HidePaymentPanel();

        if (dialog != null)
        {
            dialog.DialogContainer.SetResult(null);
            dialog.DialogContainer.CloseRelatedWindow(typeof(UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosAcceptPaymentDialog));
        }

        ViewParams["OpenInvoiceCustomerId"] = ParentViewModel.ParentViewModel.OwnerId;

        _navigationExplorer.ShowInvoices();
    }

    /// <summary>
    /// Fills rows in Items order, each up to its OpenBalance, until amount runs out, and deselects
    /// the rest. Example: 150 over balances 100, 80, 50 applies 100 and 50 and deselects the third.
    /// Any amount beyond the total open balance is left unassigned.
    /// </summary>
    private void ApplyNewAmount(decimal amount)
    {
        foreach (var item in Items)
        {
            if (amount <= 0)
            {
                item.Selected = false;
            }
            else
            {
                if (amount <= item.OpenBalance)
                {
                    item.Selected = true;
                    item.AppliedAmount = amount;
                    amount = 0;
                }
                else
                {
                    item.Selected = true;
                    item.AppliedAmount = item.OpenBalance;
                    amount = amount - item.OpenBalance;
                }
            }
        }
    }

    /// <summary>
    /// Searches bank-type accounts by name one page at a time; a Skip of 0 starts a new list and
    /// later pages are appended to it. It always returns true.
    /// </summary>
    private async Task<bool> SearchVendorBankChartOfAccounts(SearchFilterModel filter)
    {
        var data = await _chartOfAccountService.SearchByNameWithTypes(new ChartOfAccountFilter
        {
            Name = filter.Search,
            Types = new List<DefaultAccountTypes>()
            {
                DefaultAccountTypes.Bank
            },
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip == 0)
        {
            VendorBankChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(data);
        }
        else
        {
            VendorBankChartOfAccounts.AddRange(data);
        }

        return true;
    }

    /// <summary>
    /// Requires SelectedItem to be set. A credit with no source opens as a customer or vendor
    /// payment, chosen by UserType; one sourced from an invoice or credit memo opens that source.
    /// Any other source type opens nothing, though the dialog is still closed.
    /// </summary>
    private void OpenOrder(BaseDialogContent dialog)
    {
        var model = SelectedItem.Model;

        ParentViewModel.ParentViewModel.HidePaymentPanel();

        if (!model.SourceType.HasValue)
        {
            _transactionNavigationHelper.OpenTransaction(UserType == UserType.Customer ? BusinessObjectType.Payment : BusinessObjectType.VendorPayment, model.Id, OwnerId);
        }
        else if (model.SourceType == BusinessObjectType.Invoice || model.SourceType == BusinessObjectType.CreditMemo)
        {
            _transactionNavigationHelper.OpenTransaction(model.SourceType.Value, model.SourceId);
        }

        if (dialog != null)
        {
            dialog.DialogContainer.SetResult(null);
            dialog.DialogContainer.CloseRelatedWindow(typeof(UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosAcceptPaymentDialog));
        }
    }
}
