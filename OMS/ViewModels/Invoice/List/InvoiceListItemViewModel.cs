/*
 * Presents one InvoiceListItemModel as a row of an invoice list, passing its fields through as
 * properties and keeping the row's own selection flag plus the payment and credit amounts typed
 * into the list. Selection moves in two ways: the Selected setter reports each change to the
 * parent list through SelectionChanged, while Select, Deselect, SelectInternal, SetSelection and
 * SetPayment write the flag directly and only raise the property change. The parent list is held
 * through a weak reference, and SetPayment reads its PaymentPanel directly, so the parent must be
 * set before amounts are applied. Payment and CreditAmount carry attribute validation rules that
 * are switched off by computed properties depending on selection and on each other's values, so
 * after either amount or the selection changes both must be revalidated.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers.UserTask;
using OMS.Domain.Base;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.DocumentTag;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Managers.Invoice.Models;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace OMS.ViewModels.Invoice.List
{
    /// <summary>
    /// View model for individual invoice item in list
    /// </summary>
    public class InvoiceListItemViewModel : EditViewModel<InvoiceListItemModel>, IInvoiceListItemViewModel, ISelectableChildViewModel<IInvoiceListViewModel>
    {
        #region Fields

        /// <summary>
        /// Task provider used both to open the task window for this invoice and to load its task
        /// count when the context menu opens.
        /// </summary>
        private readonly UserTaskProvider _userTaskProvider;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly IEmailService _emailService;

        /// <summary>
        /// Backing flag for Selected; several methods write it directly to change selection without
        /// calling back into the parent list.
        /// </summary>
        private bool _selected;
        private bool _isEnabled;

        private decimal? _payment;
        private decimal? _creditAmount;
        private int _userTasksCount;
        /// <summary>
        /// Weak reference to the owning list, so the row does not hold the list alive; see
        /// ParentViewModel.
        /// </summary>
        private WeakReferenceEx<IInvoiceListViewModel> _parentViewModel;
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;
        private InvoiceProfitAndLossSummary _profitAndLossSummary;

        #endregion

        /// <summary>
        /// Named by the LessThanOrEqualsNumericRule on both Payment and CreditAmount; while it
        /// stays true, as it starts, neither amount is checked against OpenBalance.
        /// </summary>
        public bool NotNeedPayment { get; set; } = true;

        #region Constructor

        public InvoiceListItemViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            UserTaskProvider userTaskProvider,
            ITransactionNavigationHelper transactionNavigationHelper,
            IEmailService emailService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _userTaskProvider = userTaskProvider;
            _transactionNavigationHelper = transactionNavigationHelper;
            _emailService = emailService;

            // Rows start enabled, otherwise SetSelection would refuse to select them.
            IsEnabled = true;
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command takes the clicked linked document as an INameModel parameter and hands its
        /// Id to the parent's quick view.
        /// </summary>
        public DelegateCommand ShowSaleOrderQuickViewPanelCommand =>
            GetCommand<DelegateCommand, INameModel>(() => ShowSaleOrderQuickViewPanelCommand, ShowSaleOrderQuickViewPanel);

        public DelegateCommand ShowItemReceiptQuickViewPanelCommand =>
            GetCommand<DelegateCommand, INameModel>(() => ShowItemReceiptQuickViewPanelCommand, ShowItemReceiptQuickViewPanel);

        public DelegateCommand PaymentFocusOutCommand => GetCommand(() => PaymentFocusOutCommand, PaymentFocusOut);

        public DelegateCommand MarkInvoiceAsEmailedCommand => GetCommand(() => MarkInvoiceAsEmailedCommand, MarkInvoiceAsEmailed);

        /// <summary>
        /// Runs before the row's context menu is shown, refreshing UserTasksCount from the
        /// provider.
        /// </summary>
        public AsyncDelegateCommand<bool> ContextMenuOpeningCommand => GetAsyncCommand(() => ContextMenuOpeningCommand, ContextMenuOpening);

        public ICommand OpenUserTasksCommand => GetCommand(() => OpenUserTasksCommand, () =>
        {
            // Uses Id.Value, so it requires a stored invoice; on a new row whose Id is null this
            // throws.
            _userTaskProvider.OpenUserTasks((Id!.Value), Model.InvoiceNumber, UserTaskEntityType.Invoices);
        });

        public IInvoiceListViewModel ParentViewModel
        {
            // Returns null when no parent was set or the list has already been collected, so
            // callers here use null-conditional access.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IInvoiceListViewModel>(value);
        }

        #endregion

        /// <summary>
        /// Changes selection without calling the parent's SelectionChanged, unlike the Selected
        /// setter.
        /// </summary>
        public void SelectInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Is invoice selected or not
        /// </summary>
        public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.SelectionChanged(this); } }

        /// <summary>
        /// Disables the credit amount rules unless the row is selected and has no positive payment.
        /// Example: unselected gives true; selected with Payment 50 gives true; selected with
        /// Payment null or 0 gives false, so a credit amount becomes required.
        /// </summary>
        public bool NotNeedCreditAmount => Selected ? Payment.HasValue ? Payment.Value > 0 : false : true;

        /// <summary>
        /// Mirror of NotNeedCreditAmount: a selected row with no positive credit amount must have a
        /// payment, while any positive credit switches the payment's required and minimum rules
        /// off.
        /// </summary>
        public bool NotNeedPaymentAmount => Selected ? CreditAmount.HasValue ? CreditAmount.Value > 0 : false : true;

        #region IInvoiceListItemViewModel

        public long? Id
        {
            get => Model.Id;
            set => Model.Id = value;
        }

        public BusinessObjectType BusinessObjectType => BusinessObjectType.Invoice;

        /// <summary>
        /// A row of an invoice that is not stored yet.
        /// </summary>
        public bool IsNew => Id == null;

        /// <summary>
        /// A row of an unsaved copy of an invoice, which has no stored id either.
        /// </summary>
        public bool IsCopy => IsNew;

        /// <summary>
        /// True while the row's details (the user task counters) are still loading.
        /// </summary>
        public bool DataLoading { get; set; }

        public EntitySyncStatus SyncStatus => _syncStatus;

        public DateTime? LastSyncDate => _lastSyncDate;

        public DateTime? EmailedDate => Model.EmailedDate;

        public DateTime? CreateDate => Model.CreateDate;

        public DateTime? RequestedShipDate => Model.RequestedShipDate;

        public DateTime? ShippedDate => Model.ShippedDate;

        public DateTime? EmailScheduleDate => Model.EmailScheduleDate;

        public string InvoiceNumber => Model.InvoiceNumber;

        public DateTime InvoiceDate { get => Model.InvoiceDate; set => SetProperty(() => InvoiceDate, () => Model.InvoiceDate, Model, value); }

        public int Aging => Model.Aging;

        public long CustomerId => Model.CustomerId;

        public string CustomerName => Model.CustomerName;

        public string WarehouseName => Model.WarehouseName;

        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

        public long? TagId => Model.TagId;

        public string TagName => Model.TagName;

        public string TagColor => Model.TagColor;

        public string TagHighlightColor => Model.TagHighlightColor;

        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        public string AttentionNeededUserName => Model.AttentionNeededUserName;

        public long? CreatedFromShippingRouteId => Model.CreatedFromShippingRouteId;

        public string CreatedFromShippingRouteNumber => Model.CreatedFromShippingRouteNumber;

        /// <summary>
        /// Attention route values are the same fields as the created-from shipping route.
        /// </summary>
        public long? AttentionRouteId => Model.CreatedFromShippingRouteId;

        public string AttentionRouteNumber => Model.CreatedFromShippingRouteNumber;
        

        /// <summary> Is a line with the attention needed tag </summary>
        public bool HasAttentionNeeded => Model.AttentionNeededReason is not null;

        /// <summary> Id of the reason to add the attention needed tag </summary>
        public long? AttentionNeededReasonId => Model.AttentionNeededReason?.Id;

        /// <summary> Description of reasons to add the attention needed tag </summary>
        public string AttentionNeededReasonDescription => Model.AttentionNeededReason?.Description;

        /// <summary> Lines with the attention needed tag </summary>
        public bool HasLineAttentionNeeded => Model.HasLineAttentionNeeded;

        public IList<DocumentItemAttentionLineModel> LineAttentionDetails => Model.LineAttentionDetails;

        /// <summary>
        /// True when either the invoice itself or any of its lines carries an attention needed
        /// reason.
        /// </summary>
        public bool HasAnyAttentionNeeded => Model.AttentionNeededReason is not null || Model.HasLineAttentionNeeded;

        public IList<NameDto> OpenUserTasks => Model.OpenUserTasks;

        public int OpenUserTasksCount => Model.OpenUserTasksCount;

        public decimal? DeliveryPaymentAmount => Model.DeliveryPaymentAmount;

        public long? WarehouseId => Model.WarehouseId;

        public long? AllocationWarehouseId => Model.AllocationWarehouseId;

        public string CustomerDisplayName => Model.CustomerDisplayName;

        public decimal SoTotalQty => Model.SoTotalQty;

        public decimal SoTotalAmount => Model.SoTotalAmount;

        public decimal SoQtyToShip => Model.SoQtyToShip;

        public decimal SoBalanceToShip => Model.SoBalanceToShip;

        public decimal ShippedInvoicedQty => Model.ShippedInvoicedQty;

        public decimal ShippedInvoicedAmount => Model.ShippedInvoicedAmount;

        public InvoiceType Type => Model.Type;

        public InvoiceSubStatus InvoiceSubStatus => Model.SubStatus;

        public List<NameDto> ItemReceipts => Model.ItemReceipts;

        public List<BrandDto> Brands => Model.Brands;

        public List<NameDescriptionDto> Categories => Model.Categories;

        public IList<NameModel> LinkedDocuments => Model.LinkedDocuments;

        public decimal PaidAmount { get => Model.PaidAmount; set => SetProperty(() => PaidAmount, () => Model.PaidAmount, Model, value); }

        public decimal TotalAmount => Model.TotalAmount;

        public decimal TotalWithoutTax => Model.TotalWithoutTax;

        public decimal TaxAmount => Model.TaxAmount;

        public bool HaveCurrency => Model.HaveCurrency;

        /// <summary>
        /// Written directly to the model with its own change notification; SetWriteOffAmount is its
        /// main writer here.
        /// </summary>
        public decimal? WriteOffAmount
        {
            get => Model.WriteOffAmount;
            set
            {
                Model.WriteOffAmount = value;
                RaisePropertyChanged(() => WriteOffAmount);
            }
        }

        public decimal OpenBalance { get => Model.OpenBalance; set => SetProperty(() => OpenBalance, () => Model.OpenBalance, Model, value); }

        /// <summary>
        /// An invoice with zero-rate items can be approved only when the model also allows approval
        /// with zero price.
        /// </summary>
        public bool CanBeApproved => !Model.HasZeroRateItems || Model.CanBeApprovedWithZeroPrice;

        /// <summary>
        /// Required and minimum rules apply only when NotNeedPaymentAmount is false. Example:
        /// selected row, CreditAmount 20, Payment null passes; selected row with both null fails
        /// the required rule. The cap at OpenBalance is governed separately by NotNeedPayment.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = "NotNeedPaymentAmount")]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = "NotNeedPaymentAmount")]
        [LessThanOrEqualsNumericRule(Order = 2, OppositeProperty = nameof(OpenBalance), IsDisableValidationProperty = "NotNeedPayment")]
        public decimal? Payment { get => _payment; set => SetProperty(() => Payment, ref _payment, value); }

        /// <summary>
        /// Same rule set as Payment, switched by NotNeedCreditAmount, so a selected row needs a
        /// positive payment or a positive credit amount.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = "NotNeedCreditAmount")]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = "NotNeedCreditAmount")]
        [LessThanOrEqualsNumericRule(Order = 2, OppositeProperty = nameof(OpenBalance), IsDisableValidationProperty = "NotNeedPayment")]
        public decimal? CreditAmount { get => _creditAmount; set => SetProperty(() => CreditAmount, ref _creditAmount, value); }

        /// <summary>
        /// Payment terms type
        /// </summary>
        public string PaymentTermsType => Model.PaymentTermsType;

        /// <summary>
        /// Shipping address
        /// </summary>
        public string ShippingAddress => Model.ShippingAddress ?? string.Empty;

        public long? SaleOrderTaxItemId => Model.SaleOrderTaxItemId;

        /// <summary>
        /// Tax item name.
        /// </summary>
        public string SaleOrderTaxItemName => Model.SaleOrderTaxItemName;

        /// <summary>
        /// Billing address
        /// </summary>
        public string BillingAddress => Model.BillingAddress;

        /// <summary>
        /// Due date
        /// </summary>
        public DateTime? DueDate => Model.DueDate;

        /// <summary>
        /// Is check number set
        /// </summary>
        public bool IsCheck => Model.IsCheck;

        /// <summary>
        /// The order is not trackable inventory, has only non-inventory or services items
        /// </summary>
        public bool NotTrackableInventoryOrder => Model.NotTrackableInventoryOrder;

        /// <summary>
        /// Count of user tasks
        /// </summary>
        public int UserTasksCount
        {
            get => _userTasksCount;
            set
            {
                // Raised explicitly so a context menu already bound to the count updates after
                // ContextMenuOpening loads it.
                _userTasksCount = value;
                RaisePropertyChanged(() => UserTasksCount);
            }
        }

        /// <summary>
        /// Profit and loss calculation model
        /// </summary>
        public InvoiceProfitAndLossSummary ProfitAndLossSummary { get => _profitAndLossSummary; set => SetProperty(() => ProfitAndLossSummary, ref _profitAndLossSummary, value); }

        #endregion

        #region IItemListItemViewModel

        /// <summary>
        /// Is view model enabled
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// Sets the flag without consulting IsEnabled and without notifying the parent list.
        /// </summary>
        public void Select()
        {
            _selected = true;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Deselect view model
        /// </summary>
        public void Deselect()
        {
            // Clears the flag without notifying the parent list; write-off is not recalculated
            // here.
            _selected = false;
            RaisePropertyChanged(() => Selected);
        }

        #endregion

        /// <summary>
        /// Applies amounts coming from outside the row. Example: SetPayment(0, 25) stores Payment
        /// null and CreditAmount 25, then selects the unselected row because one amount is present,
        /// then sets write-off from the nulled payment.
        /// </summary>
        public void SetPayment(decimal? paymentAmount, decimal? creditAmount)
        {
            // Zero counts as no entry, so the required rule treats it like an empty field; null
            // stays null.
            paymentAmount = paymentAmount != 0m ? paymentAmount : null;
            _payment = paymentAmount;
            RaisePropertyChanged(() => Payment);

            creditAmount = creditAmount != 0m ? creditAmount : null;
            _creditAmount = creditAmount;
            RaisePropertyChanged(() => CreditAmount);

            // Both amounts are revalidated because each one's rules depend on the other's value.
            Validate(() => CreditAmount);
            Validate(() => Payment);

            // This can only select the row, never deselect it, and it writes the field so the
            // parent's SelectionChanged is not called.
            if (!Selected)
            {
                if (paymentAmount is not null || creditAmount is not null)
                {
                    _selected = true;
                    RaisePropertyChanged(() => Selected);
                }
            }

            // Write-off follows the payment only while the user has not set it by hand on the
            // payment panel; without a panel nothing is recalculated.
            if (ParentViewModel.PaymentPanel is not null && !ParentViewModel.PaymentPanel.PaymentViewModel.WriteOffWasManuallyApplied)
            {
                // Passes the property, which already holds the nulled value from above.
                SetWriteOffAmount(Payment);
            }
        }

        #region Private methods

        private async void MarkInvoiceAsEmailed()
        {
            // Opens the mark-as-emailed flow for this row, passing setSelection as true.
            await _transactionNavigationHelper.OpenMarkInvoiceAsEmailedAsync(this, setSelection: true);
        }

        private void PaymentFocusOut()
        {
            // A zero typed into the field is cleared when focus leaves, matching SetPayment's rule
            // that zero means no payment, and the field is revalidated.
            if (Payment == 0.0m)
            {
                _payment = null;
                RaisePropertyChanged(() => Payment);
                Validate(() => Payment);
            }
        }

        /// <summary>
        /// Write-off is the part of the open balance the payment does not cover, never negative.
        /// Example: OpenBalance 100 and payment 30 give 70; payment 120 gives -20, stored as 0;
        /// payment null is read as 0 and gives 100.
        /// </summary>
        private void SetWriteOffAmount(decimal? paymentAmount)
        {
            if (ParentViewModel.PaymentPanel == null)
            {
                return;
            }

            // A panel in view mode is left unchanged.
            if (ParentViewModel.PaymentPanel.PaymentViewModel.IsView)
            {
                return;
            }

            if (!Selected)
            {
                // An unselected row carries no write-off.
                WriteOffAmount = null;

                return;
            }

            var writeOffAmount = OpenBalance - paymentAmount.GetValueOrDefault();
            WriteOffAmount = writeOffAmount > 0 ? writeOffAmount : 0;
        }

        /// <summary>
        /// Revalidates both amounts, for callers that change selection or the payment context from
        /// outside.
        /// </summary>
        public void ValidateAmounts()
        {
            Validate(() => Payment);
            Validate(() => CreditAmount);
        }

        public void SetSelection(bool value)
        {
            // Refuses to select a disabled row, while deselecting always goes through; the parent
            // list is not notified either way.
            if (value &&!IsEnabled)
            {
                return;
            }

            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        public override string ToString()
        {
            return InvoiceNumber;
        }

        private async Task<bool> ContextMenuOpening(bool param)
        {
            // DataLoading marks the row as busy while the count loads; the finally block clears it
            // even if loading throws, and the exception still reaches the caller.
            DataLoading = true;
            try
            {
                // Id.Value requires a stored invoice.
                int count = await _userTaskProvider.LoadUserTasksCount(Id.Value, UserTaskEntityType.Invoices);
                UserTasksCount = count;
            }
            finally
            {
                DataLoading = false;
            }

            // Returns true after every load that completes.
            return true;
        }

        #endregion

        #region Transactions linking Private Methods

        private void ShowSaleOrderQuickViewPanel(INameModel model)
        {
            // A missing document or one without an Id is ignored, as is a missing parent list.
            if (model?.Id == null)
            {
                return;
            }

            ParentViewModel?.ShowSaleOrderQuickViewQuickView(model.Id.Value);
        }

        private void ShowItemReceiptQuickViewPanel(INameModel model)
        {
            // Same guard as the sale order quick view: nothing opens without a document Id or a
            // parent list.
            if (model?.Id == null)
            {
                return;
            }

            ParentViewModel?.ShowItemReceiptQuickViewQuickView(model.Id.Value);
        }

        #endregion
    }
}
