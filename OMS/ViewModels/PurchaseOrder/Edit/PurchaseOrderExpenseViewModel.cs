/*
 * View model for one expense row of a purchase order. It edits the row's chart-of-account, amount,
 * memo and PDF flag, and calls back into the parent PurchaseOrderViewModel that it holds weakly.
 * Edits routed through SetProperty mark the parent changed, amount edits make the parent recompute
 * its total, and selection changes are reported to it. Choosing an account loads the matching
 * vendor expense, turns a placeholder row into a real one (the parent then appends a new
 * placeholder), and copies the landed-cost flag. Account search pages results into
 * ChartOfAccounts, and the calculator dialog converts between amount and percent of the parent's
 * items total.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.VendorExpense;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PurchaseOrder.Edit.Dialogs.Models;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public class PurchaseOrderExpenseViewModel : EditViewModel<PurchaseOrderExpenseModel>, ISelectableItemViewModel
    {
        private readonly ChartOfAccountProvider _chartOfAccountProvider;
        private readonly VendorExpenseService _vendorExpenseService;
        private readonly NavigationExplorer _navigationExplorer;

        /// <summary>
        /// Held through WeakReferenceEx. The getter yields null when nothing was assigned, yet
        /// Amount, SetProperty and account selection dereference the parent without a check, so it
        /// must be set before they run.
        /// </summary>
        private WeakReferenceEx<PurchaseOrderViewModel> _parentViewModel;

        public PurchaseOrderExpenseViewModel(IValidationManager validationManager,
                                      ViewParams viewParams,
                                      NavigationManager navigationManager,
                                      Messenger messenger,
                                      ChartOfAccountProvider chartOfAccountProvider,
                                      NavigationExplorer navigationExplorer,
                                        VendorExpenseService vendorExpenseService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _chartOfAccountProvider = chartOfAccountProvider;
            _navigationExplorer = navigationExplorer;
            _vendorExpenseService = vendorExpenseService;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchAccountByNameCommand =>
            GetAsyncCommand(() => SearchAccountByNameCommand, SearchAccountByNameAsync);
        public DelegateCommand OpenCalculatorCommand => GetCommand(() => OpenCalculatorCommand, OpenCalculator);

        public PurchaseOrderViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<PurchaseOrderViewModel>(value); }

        private bool _isEmptyItem;
        /// <summary>
        /// Marks the trailing placeholder row. InitExpense clears it through the field, so no
        /// change notification is raised at that point.
        /// </summary>
        public bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(() => IsEmptyItem); } }

        private bool _selected;
        public bool Selected => _selected;
        /// <summary>
        /// Selection logic changes selection through this setter, which stores the flag and then
        /// notifies the parent. Calling SetSelection directly changes only the flag.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set { SetSelection(value); SelectedInternal(); } }

        /// <summary>
        /// Kept between calculator openings. It is replaced only when it can be computed from
        /// Amount and the items total, or when the dialog returns a result.
        /// </summary>
        private decimal? _percent;

        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts => _chartOfAccounts;

        [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
        public ChartOfAccountShortInfoDto ChartOfAccount { get => Model.ChartOfAccount; set { if (SetProperty(() => ChartOfAccount, () => Model.ChartOfAccount, Model, value)) SetChartOfAccountInternal(value); } }

        [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
        public decimal? Amount { get => Model.Amount; set { SetProperty(() => Amount, () => Model.Amount, Model, value); ParentViewModel.UpdateTotal(); } }

        public bool CreateLandedCost => Model.CreateLandedCost;
        public bool ShowOnPdf { get => Model.ShowOnPdf; set { Model.ShowOnPdf = value; RaisePropertyChanged(() => ShowOnPdf); } }
        public string Memo { get => Model.Memo; set => SetProperty(() => Memo, () => Model.Memo, Model, value); }
        public IList<NameDto> Bills => Model.Bills;

        public override async Task Initialize()
        {
            // Rows that already have an Id or an account enable validation at once. A new blank
            // row waits until InitExpense runs on its first account choice.
            await InitializeInternal();

            if (Model.Id.HasValue || Model.ChartOfAccount != null)
            {
                InitValidationManager(false);
                ValidationManager.Enabled = DefaultValidationMode;
            }
        }

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        protected override void AttachEvents()
        {
            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        protected override void DestroyInternal()
        {
            ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);

            base.DestroyInternal();
        }

        protected override bool SetProperty(System.Linq.Expressions.Expression<System.Func<object>> firstExpression, System.Linq.Expressions.Expression<System.Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            // The parent is flagged before delegating, so every edit routed here marks the order
            // changed, even one that leaves the value as it was. The ShowOnPdf setter and
            // SetVendorExpense write to Model directly and skip this step.
            ParentViewModel.IsChanged = true;
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            return result;
        }

        private void InitExpense()
        {
            // Acts only on the placeholder row. The flag is cleared before the parent appends a
            // new empty expense, so a later account change on this row does not append again.
            if (IsEmptyItem)
            {
                InitValidationManager(false);
                ValidationManager.Enabled = DefaultValidationMode;

                _isEmptyItem = false;

                ParentViewModel.AddNewEmptyExpense();
                ParentViewModel.UpdateCounts();
            }
        }

        private void SetVendorExpense(VendorExpenseDto vendorExpense)
        {
            if (vendorExpense == null)
            {
                return;
            }

            // CreateLandedCost has no setter of its own, so the model is written directly and both
            // dependent properties are raised by hand.
            Model.CreateLandedCost = vendorExpense.CreateBill;

            RaisePropertyChanged(() => ChartOfAccount);
            RaisePropertyChanged(() => CreateLandedCost);
        }

        private async Task<bool> SearchAccountByNameAsync(SearchFilterModel filter)
        {
            var result = await _chartOfAccountProvider.SearchByName(filter);

            // A Skip of 0 is a first page: the collection is replaced and, because the field
            // object changed, ChartOfAccounts is raised. Later pages are appended to the existing
            // collection. The method returns false when a page comes back empty.
            if (filter.Skip == 0)
            {
                _chartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
                RaisePropertyChanged(() => ChartOfAccounts);
            }
            else
            {
                ChartOfAccounts.AddRange(result);
            }

            return result.Any();
        }

        private void OpenCalculator()
        {
            // Example: an Amount of 25 against an items total of 200 gives a percent of 12.5. When
            // Amount is null or the total is 0, the previous _percent is passed to the dialog
            // unchanged.
            if (Amount.HasValue && ParentViewModel.ItemsTotal != 0)
            {
                _percent = Amount.Value / ParentViewModel.ItemsTotal * 100;
            }

            // These ViewParams entries are the dialog's inputs. The result is read synchronously
            // from OutputResult.
            ViewParams["OrderTotal"] = ParentViewModel.ItemsTotal;
            ViewParams["Percent"] = _percent;
            ViewParams["Amount"] = Amount;
            var result = _navigationExplorer.ShowPurchaseOrderExpenseAmountDialog().OutputResult as CalculatePurchaseOrderExpenseAmountResult;

            // Nothing changes unless the dialog produced a
            // CalculatePurchaseOrderExpenseAmountResult. Assigning through Amount marks the parent
            // changed and updates its total.
            if (result is not null)
            {
                _percent = result.Percent;
                Amount = result.Amount;
            }
        }

        private void SelectedInternal()
        {
            ParentViewModel.SelectionExpenseChanged();
        }

        /// <summary>
        /// This method is async void, so it finishes after the ChartOfAccount setter has already
        /// returned. An account that is null or has no Id does nothing.
        /// </summary>
        private async void SetChartOfAccountInternal(ChartOfAccountShortInfoDto chartOfAccount)
        {
            if (chartOfAccount?.Id == null)
            {
                return;
            }

            // Only the first vendor expense for the account is used. A null or empty result gives
            // null, which SetVendorExpense ignores.
            var vendorExpense = (await _vendorExpenseService.LoadByChartOfAccountAsync(chartOfAccount.Id.Value))?.FirstOrDefault();

            // Runs before the totals update, so a placeholder row becomes real and the parent
            // counts include it.
            InitExpense();
            SetVendorExpense(vendorExpense);
            ParentViewModel.UpdateTotal();

            // The parent setting can only switch ShowOnPdf on; it never switches it off.
            if (ParentViewModel.DisplayExpensesOnPDF)
            {
                Model.ShowOnPdf = true;
                RaisePropertyChanged(() => ShowOnPdf);
            }
        }

        private void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            // Forwards this row's validation-group changes to the parent; null-conditional so it
            // works after the parent is gone.
            ParentViewModel?.GroupValidationStateChanged(sender, e);
        }
    }
}
