/*
 * Holds one unpaid bill as a row in a bill payment list, with editable payment, credit and
 * write-off amounts over an UnpaidBillListItemModel. Ticking a row asks the parent list to place a
 * payment on it, and unticking clears its amounts through SetPayment. SetPayment treats zero as
 * null, validates, ticks a row that receives an amount, and then recomputes the write-off from the
 * open balance, capped by any early-payment discount. SetPayment, Selected and CalculateWriteOff
 * read ParentViewModel, so a parent should be assigned first. The explicit interface members write
 * fields or the model directly and raise change notifications, without running validation or
 * calling the parent.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Bill;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Core.Providers.UserTask;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Bill.List
{
    public partial class OpenBillListItemViewModel : EditViewModel<UnpaidBillListItemModel>, IOpenBillListItemViewModel, ISelectableChildViewModel<IOpenBillListViewModel>
    {
        #region Fields

        /// <summary>
        /// Loads the task count for the context menu and opens the task list for this bill.
        /// </summary>
        private readonly UserTaskProvider _userTaskProvider;

        /// <summary>
        /// Null means the bill has no payment; SetPayment and PaymentFocusOut turn a zero into
        /// null.
        /// </summary>
        private decimal? _payment;
        private bool _selected;
        private decimal? _creditAmount;
        private bool _isEnabled;
        private int _userTasksCount;

        private WeakReferenceEx<IOpenBillListViewModel> _parentViewModel;

        private DateTime? _lastSyncDate;

        private EntitySyncStatus _syncStatus;

        #endregion
        #region Constructors

        public OpenBillListItemViewModel(IValidationManager validationManager,
                                        ViewParams viewParams,
                                        Messenger messenger,
                                        NavigationManager navigationManager,
                                        UserTaskProvider userTaskProvider)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _userTaskProvider = userTaskProvider;
            // Rows start enabled; SetSelection will not tick a disabled row.
            _isEnabled = true;
        }

        #endregion
        #region Commands

        public DelegateCommand OpenLinkedDocumentQuickViewCommand
            => GetCommand(() => OpenLinkedDocumentQuickViewCommand, OpenLinkedDocumentQuickView);
        public DelegateCommand PaymentFocusOutCommand
            => GetCommand(() => PaymentFocusOutCommand, PaymentFocusOut);
        public DelegateCommand CopySuggestedPaymentCommand
            => GetCommand(() => CopySuggestedPaymentCommand, CopySuggestedPayment);
        public AsyncDelegateCommand<bool> ContextMenuOpeningCommand
            => GetAsyncCommand(() => ContextMenuOpeningCommand, ContextMenuOpening);
        /// <summary>
        /// Assumes the bill already has an Id, because the value is taken with a null-forgiving
        /// access.
        /// </summary>
        public ICommand OpenUserTasksCommand => GetCommand(() => OpenUserTasksCommand, 
            () => _userTaskProvider.OpenUserTasks(this.Id!.Value, this.Model.BillNumber, UserTaskEntityType.Bills));

        #endregion
        #region Properties

        public IOpenBillListViewModel ParentViewModel
        {
            // Returns null until a parent has been assigned.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IOpenBillListViewModel>(value);
        }

        /// <summary>
        /// Sets the tick flag without the enabled check, without changing amounts and without
        /// notifying the parent.
        /// </summary>
        public void SelectInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        public ObservableRangeCollection<OrderShortInfo> PurchaseOrders { get; set; }

        public long? Id => Model.Id;
        /// <summary>
        /// The interface setters write to the model without validation, while the public properties
        /// are read-only.
        /// </summary>
        long? IOpenBillListItemViewModel.Id { get => Model.Id; set => Model.Id = value; }
        public string ReferenceNumber => Model.ReferenceNumber;
        public string WarehouseName => Model.WarehouseName;
        public bool IsEnabled { get => _isEnabled; set { _isEnabled = value; RaisePropertyChanged(() => IsEnabled); } }
        public decimal PaidAmount => Model.PaidAmount;
        decimal IOpenBillListItemViewModel.PaidAmount { get => Model.PaidAmount; set => Model.PaidAmount = value; }
        public IList<NameModel> LinkedDocuments => Model.LinkedDocuments;
        public IList<NameDto> LinkedSlt => Model.LinkedSlt;
        public bool LandedCostNotFullyApplied => Model.LandedCostNotFullyApplied;
        public CostChangeIndicator CostChangeIndicator => Model.CostChangeIndicator;
        public bool RecurringOrder => Model.RecurringOrder;
        public bool IgnoreLandedCostNotFullyApplied => Model.IgnoreLandedCostNotFullyApplied;
        public decimal TotalAmount => Model.OriginalAmount;
        public string Memo { get => Model.Memo; set { Model.Memo = value; RaisePropertyChanged(() => Memo); } }
        public bool HaveCurrency => Model.HaveCurrency;
        public decimal? SuggestPurchaseOrderDepositAmount => Model.SuggestPurchaseOrderDepositAmount;

        /// <summary>
        /// False once an import reported errors for this row; the row's field errors are in Error.
        /// </summary>
        public new bool IsValid { get; set; } = true;

        public new ErrorsContext Error { get; set; }

        /// <summary>
        /// The part of the open balance that payment and credit leave uncovered, never below zero.
        /// For example, a balance of 500 with a payment of 300 and a credit of 50 gives 150; a
        /// payment of 600 gives 0.
        /// </summary>
        public decimal FreeWriteOffAmount => Payment.GetValueOrDefault() + CreditAmount.GetValueOrDefault() >= OpenBalance
            ? decimal.Zero
            : OpenBalance - (Payment.GetValueOrDefault() + CreditAmount.GetValueOrDefault());

        /// <summary>
        /// While today is on or before the discount date and the term has a discount, the cap is
        /// the smaller of that percentage of the total and the uncovered amount. For example, 2% of
        /// 1000 is 20, and min(20, 150) is 20. A null discount date compares false, so the term is
        /// not read.
        /// </summary>
        public decimal WriteOffAmountMaxValue => PaymentTermsDiscountDate >= DateTime.Today && Model.PaymentTerm.Discount != null
            ? Math.Min(TotalAmount * (Model.PaymentTerm.Discount.Value / 100), FreeWriteOffAmount)
            : FreeWriteOffAmount;

        /// <summary>
        /// The message quotes the same cap that the max-value rule checks against.
        /// </summary>
        public string WriteOffAmountError => "Discount can not be greater than " + string.Format(RoundConstants.TotalWithCurrencySymbolStringFormat, WriteOffAmountMaxValue);

        /// <summary>
        /// Rejects negative write-offs and any write-off above WriteOffAmountMaxValue.
        /// </summary>
        [NotNegativeRule(Order = 0)]
        [NumericMaxValueRule(MaxValueProperty = nameof(WriteOffAmountMaxValue), ErrorMessageProperty = nameof(WriteOffAmountError))]
        public decimal? WriteOffAmount { get => Model.WriteOffAmount; set => SetProperty(() => WriteOffAmount, () => Model.WriteOffAmount, Model, value); }
        decimal? IOpenBillListItemViewModel.WriteOffAmount { get => Model.WriteOffAmount; set => Model.WriteOffAmount = value; }

        /// <summary>
        /// The credit rules run only on a ticked row with no positive payment, so a ticked row
        /// needs a positive payment or a positive credit.
        /// </summary>
        public bool NotNeedCreditAmount => !Selected || (Payment.HasValue && Payment.Value > decimal.Zero);
        public bool NotNeedPaymentAmount => !Selected || (CreditAmount.HasValue && CreditAmount.Value > decimal.Zero);
        /// <summary>
        /// Defaults to true, which switches off both checks against OpenBalance until something
        /// clears the flag.
        /// </summary>
        public bool NotNeedPayment { get; set; } = true;
        /// <summary>
        /// Uses the attached term's name when there is one, and otherwise the stored term type
        /// text.
        /// </summary>
        public string PaymentTermsType => Model.PaymentTerm == null ? Model.PaymentTermsType : Model.PaymentTerm.Name;

        public BusinessObjectType BusinessObjectType => BusinessObjectType.Bill;

        public EntitySyncStatus SyncStatus => _syncStatus;

        public DateTime? LastSyncDate => _lastSyncDate;

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NotNeedCreditAmount))]
        [NumericMinValueRule(Order = 1, MinValue = .001d, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(NotNeedCreditAmount))]
        [LessThanOrEqualsNumericRule(Order = 2, OppositeProperty = nameof(OpenBalance), IsDisableValidationProperty = nameof(NotNeedPayment))]
        public decimal? CreditAmount { get => _creditAmount; set => SetProperty(() => CreditAmount, ref _creditAmount, value); }
        /// <summary>
        /// Writes the field directly, so no rule runs, unlike the public setter that goes through
        /// SetProperty.
        /// </summary>
        decimal? IOpenBillListItemViewModel.CreditAmount { get => _creditAmount; set { _creditAmount = value; RaisePropertyChanged(() => CreditAmount); } }

        public string BillNumber => Model.BillNumber;

        public DateTime BillDate => Model.BillDate;

        public DateTime? DueDate => Model.DueDate;

        public DateTime? PaymentTermsDiscountDate => Model.PaymentTermsDiscountDate;
        
        public long? VendorId => Model.VendorId;

        public string VendorName => Model.VendorName;

        public decimal OriginalAmount => Model.OriginalAmount;

        public decimal OpenBalance => Model.OpenBalance;
        decimal IOpenBillListItemViewModel.OpenBalance { get => Model.OpenBalance; set => Model.OpenBalance = value; }

        public IList<BrandDto> Brands => Model.Brands;
        public IList<NameDescriptionDto> Categories => Model.Categories;
        public IList<NameDto> Bookings => Model.Bookings;

        public IList<NameDto> ContainerNumbers => Model.ContainerNumbers;

        /// <summary>
        /// A ticked bill takes the payment still unplaced and an unticked one gives its payment
        /// back, as Select all does, before the list totals them.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                // SetSelection may refuse to tick a disabled row, so the branch below reads
                // Selected back instead of using value.
                SetSelection(value);
                if (Selected)
                    ParentViewModel?.TrySetPayment(this);
                else
                    SetPayment(null, null);
                // The parent is told after the amounts have changed, so it works with the row's
                // final amounts.
                ParentViewModel?.SelectionChanged(this);
            }
        }
        /// <summary>
        /// Through this interface a tick only flips the flag, while ISelectableItemViewModel below
        /// goes through the full setter with its payment and parent calls.
        /// </summary>
        bool IOpenBillListItemViewModel.Selected { get => _selected; set => SelectInternal(value); }
        bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

        /// <summary>
        /// Besides the rules shared with CreditAmount, ValidatePaymentAmount rejects a payment
        /// above the open balance.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NotNeedPaymentAmount))]
        [NumericMinValueRule(Order = 1, MinValue = .001d, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(NotNeedPaymentAmount))]
        [LessThanOrEqualsNumericRule(Order = 2, OppositeProperty = nameof(OpenBalance), IsDisableValidationProperty = nameof(NotNeedPayment))]
        [ActionRule(Action = nameof(ValidatePaymentAmount), ErrorMessageCode = "v_paymentAmountIsMoreThanBalance")]
        public decimal? Payment { get => _payment; set => SetProperty(() => Payment, ref _payment, value); }
        decimal? IOpenBillListItemViewModel.Payment { get => _payment; set { _payment = value; RaisePropertyChanged(() => Payment); } }

        public IList<string> LinkedExpenses => Model.LinkedExpenses;

        public int UserTasksCount => _userTasksCount;
        public long? TagId => Model.TagId;
        public string TagName => Model.TagName;
        public string TagColor => Model.TagColor;
        public string TagHighlightColor => Model.TagHighlightColor;
        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;
        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;
        public string AttentionNeededUserName => Model.AttentionNeededUserName;
        public bool HasLineAttentionNeeded => Model.HasLineAttentionNeeded;
        /// <summary>
        /// True when the bill itself or any of its lines is flagged.
        /// </summary>
        public bool HasAnyAttentionNeeded => AttentionNeededReason != null || HasLineAttentionNeeded;
        public IList<DocumentItemAttentionLineModel> LineAttentionDetails => Model.LineAttentionDetails;
        public bool HasLinkedExpenses => LinkedExpenses != null && LinkedExpenses.Any();

        #endregion
        #region Methods

        /// <summary>
        /// Writes the model value without running the write-off rules.
        /// </summary>
        public void SetWriteOffInternal(decimal? writeOff)
        {
            Model.WriteOffAmount = writeOff;
            RaisePropertyChanged(() => WriteOffAmount);
        }

        public void SetSelection(bool value)
        {
            // Unticking is always allowed, but ticking is ignored while the row is disabled.
            if (value && !IsEnabled)
                return;
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        public void ValidateAmounts()
        {
            Validate(() => Payment);
            Validate(() => CreditAmount);
        }

        public string StringifyPurchaseOrders()
        {
            // For example, linked documents PO-1 (purchase order), an invoice and PO-2 give "PO-1,
            // PO-2"; no purchase orders or null links give null.
            var purchaseOrders = LinkedDocuments?.Where(x => x.BusinessObjectType == BusinessObjectType.PurchaseOrder).ToList() ?? new List<NameModel>();
            if (purchaseOrders.Count > 0)
                return string.Join(", ", purchaseOrders.Select(x => x.Name));
            return null;
        }

        private bool ValidatePaymentAmount()
        {
            // An empty payment passes; the Required rule decides whether one is needed.
            if (Payment.HasValue)
                return Payment.Value <= OpenBalance;
            else
                return true; 
        }

        /// <summary>
        /// Select and Deselect only set the flag and notify, like SelectInternal.
        /// </summary>
        public void Select()
        {
            _selected = true;
            RaisePropertyChanged(() => Selected);
        }
        public void Deselect()
        {
            _selected = false;
            RaisePropertyChanged(() => Selected);
        }

        public void SetPayment(decimal? paymentAmount, decimal? creditAmount, decimal? writeOffAmount = null)
        {
            // Zero is stored as null so the field shows empty rather than 0.
            if (paymentAmount == decimal.Zero)
                paymentAmount = null;
            // Notifies only on a real change, to avoid redundant refreshes.
            if (paymentAmount != _payment)
            {
                _payment = paymentAmount;
                RaisePropertyChanged(() => Payment);
            }

            if (creditAmount == decimal.Zero)
                creditAmount = null;
            if (_creditAmount != creditAmount)
            {
                _creditAmount = creditAmount;
                RaisePropertyChanged(() => CreditAmount);
            }
            // Validates on every call, even with unchanged values, because the selection or
            // balance may have changed the outcome.
            Validate(() => CreditAmount);
            Validate(() => Payment);
            Validate(() => WriteOffAmount);

            // An unticked row that receives an amount becomes ticked without TrySetPayment or
            // SelectionChanged, and is then revalidated because the NotNeed rules depend on the
            // tick.
            if (!Selected)
            {
                if (paymentAmount.HasValue || creditAmount.HasValue)
                {
                    if (!_selected)
                    {
                        _selected = true;
                        RaisePropertyChanged(() => Selected);
                        ValidateAmounts();
                    }
                }
            }
            // Passes the normalized Payment rather than the raw argument, so a zero payment counts
            // as none.
            SetWriteOffAmount(Payment, writeOffAmount);
        }

        /// <summary>
        /// Used when the parent's payment is not a write-off payment. It gives the balance minus
        /// payment minus credit, with no discount cap and no floor; for example 500 - 300 - 250
        /// gives -50.
        /// </summary>
        public void CalculateWriteOff()
        {
            if (!ParentViewModel.PaymentPanel.PaymentViewModel.WriteOffPayment)            
                SetWriteOffInternal(OpenBalance - Payment.GetValueOrDefault() - CreditAmount.GetValueOrDefault());
        }

        private void SetWriteOffAmount(decimal? paymentAmount, decimal? writeOffAmount)
        {
            // With no payment panel the write-off is left untouched and is not revalidated.
            if (ParentViewModel.PaymentPanel == null)
                return;

            // Calculate WriteOffAmount manually if it isn't a view
            // (i.e. if view the amount is set by the stored value)
            if (!ParentViewModel.PaymentPanel.PaymentViewModel.IsView)
            {
                // Unticked rows keep their stored write-off but are still revalidated and
                // refreshed below.
                if (Selected)
                {
                    // An explicit write-off from the caller wins over the computed one.
                    if (writeOffAmount != null)
                        Model.WriteOffAmount = writeOffAmount;
                    else
                    {
                        // For example, a balance of 500 with a payment of 400 and no credit gives
                        // 100. A 2% discount on a total of 1000 cuts that to 20, and an
                        // overpayment that makes it negative gives 0.
                        var writeOff = OpenBalance - paymentAmount.GetValueOrDefault() - _creditAmount.GetValueOrDefault();
                        writeOff = PaymentTermsDiscountDate >= DateTime.Today && Model.PaymentTerm.Discount != null ? Math.Min(TotalAmount * (Model.PaymentTerm.Discount.Value / 100), writeOff) : writeOff;
                        Model.WriteOffAmount = writeOff > decimal.Zero ? writeOff : decimal.Zero;
                    }
                }
                Validate(() => WriteOffAmount);
                RaisePropertyChanged(() => WriteOffAmount);
            }
        }

        private void PaymentFocusOut()
        {
            // Leaving the field with 0 clears it, the same way SetPayment treats zero.
            if (Payment == 0.0M)
            {
                _payment = null;
                RaisePropertyChanged(() => Payment);
                Validate(() => Payment);
            }
        }

        private void OpenLinkedDocumentQuickView(INameModel model)
        {
            // Links without an Id are ignored; the rest open the purchase order quick view through
            // the parent.
            if (model?.Id == null)
                return;
            ParentViewModel.ShowPurchaseOrderQuickView((long)model.Id);
        }

        private async Task<bool> ContextMenuOpening(bool param)
        {
            // Refreshes the task count each time the menu opens, so the menu shows the current
            // number.
            var count = await _userTaskProvider.LoadUserTasksCount(this.Id!.Value, UserTaskEntityType.Bills);
            _userTasksCount = count;
            RaisePropertyChanged(() => UserTasksCount);
            return true;
        }

        private void CopySuggestedPayment()
        {
            // Copies the suggested deposit straight into the field without validation or write-off
            // recalculation; a null suggestion clears the payment.
            _payment = SuggestPurchaseOrderDepositAmount;
            RaisePropertyChanged(() => Payment);
        }

        #endregion
    }
}
