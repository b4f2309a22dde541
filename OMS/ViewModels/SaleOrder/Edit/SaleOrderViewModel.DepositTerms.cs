using MireDex.Client.Commands;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Helpers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.ItemSummary;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel,
        IPaymentBasedViewModel, IDiscountableOrderModel, IDiscountableOrder, IDiscountable, ICanAttachFileViewModel,
        ISaleOrderViewModel, IBaseViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel, IIdModel,
        ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        public void CalculateSubtotalAmount()
        {
            var items = new List<ICalculateSubtotal>();
            // Empty rows, rows without an item, and group footers never contribute to the
            // subtotal.
            foreach (var item in OrderItems.Where(x => !x.IsEmptyItem && x.SelectedItemShortModel != null && !(x is SaleOrderGroupItemFooterViewModel)))
            {
                // A group header counts only when it is a kit, because a kit is priced as one
                // line.
                if (item is SaleOrderGroupItemViewModel groupItem && groupItem.SelectedItemShortModel.Type != ItemType.AssemblyItem)
                    continue;

                // Sub-items of a kit are skipped so the kit price is not counted twice. A kit
                // header with two sub-items adds one line, not three.
                if (item is SaleOrderGroupSubItemViewModel subItem && subItem.HeaderItem.SelectedItemShortModel.Type == ItemType.AssemblyItem)
                    continue;

                items.Add(item);
            }

            _calculateSubtotalAmountHelper.CalculateSubtotalAmount(items);
        }

        private void ItemSummaryPanelOnSaved(object sender, EventArgs e)
        {
            if (!ItemSummaryPanel.SelectedItems().Any())
                return;

            ItemSummaryPanelOnSavedAsync(ItemSummaryPanel.SelectedItems()).Forget();
        }

        private async Task ItemSummaryPanelOnSavedAsync(IList<CustomerItemSummaryListItemViewModel> customerItems)
        {
            this.Wait(true);
            try
            {
                var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
                {
                    Ids = customerItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).ToList(),
                    UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
                    CustomerId = SelectedCustomer?.Id,
                    WarehouseId = Warehouse?.Id,
                    AllocationWarehouseId = AllocationWarehouse?.Id,
                    CheckOtherStock = CheckOtherStores,
                    ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation,
                    LoadAllPriceLevels = true
                });

                foreach (var customerItem in customerItems)
                {
                    // An existing empty row is reused before a new one is appended, so each picked
                    // item fills exactly one row.
                    var firstEmptyItem = OrderItems.FirstOrDefault(item => item.IsEmptyItem) ?? base.AddNewEmptyOrderItem(true);
                    await firstEmptyItem.SetItem(new SetItemModel
                    {
                        Item = items.FirstOrDefault(item => item.Id == customerItem.ItemId),
                        SkipDuplicates = true,
                        SkipPriceLevelInfoUpdate = false
                    });
                    // The quantity is assigned after the item is set, so it applies to the item just
                    // placed on the row.
                    firstEmptyItem.Ordered = customerItem.QtyToOrder;
                }
            }
            finally
            {
                this.Wait(false);
            }
        }

        public void UpdateCustomerPoRequirement(bool? customerRequiresCustomerPo)
        {
            _customerRequiresCustomerPo = customerRequiresCustomerPo;
            RaiseCustomerPoRequirementChanged();
            this.Validate(() => CustomerPO);
            ValidateInfoPanel();
        }

        public void ResetCustomerPoRequirement()
        {
            _customerRequiresCustomerPo = null;
            RaiseCustomerPoRequirementChanged();
        }

        public void SuppressCustomerPoRequirementValidation(bool suppress)
        {
            _isCustomerPoRequirementValidationSuppressed = suppress;
            RaisePropertyChanged(() => CustomerPoRequiredByCustomerValidationEnabled);
        }

        private void ClearCustomerPoRequirement()
        {
            // The enabled state is read before clearing, because afterwards it no longer reflects
            // whether validation was active.
            var wasEnabled = CustomerPoRequiredByCustomerValidationEnabled;
            _customerRequiresCustomerPo = false;
            RaiseCustomerPoRequirementChanged();
            if (wasEnabled)
            {
                this.Validate(() => CustomerPO);
                ValidateInfoPanel();
            }
        }

        private void RaiseCustomerPoRequirementChanged()
        {
            RaisePropertyChanged(() => CustomerPoRequiredByCustomer);
            RaisePropertyChanged(() => CustomerPoRequiredByCustomerValidationEnabled);
        }

        private bool IsCustomerPoEntered()
        {
            return !string.IsNullOrWhiteSpace(CustomerPO);
        }

        private void ValidateInfoPanel()
        {
            var type = GetType();
            // The && operator short-circuits, so once one property fails the remaining ones are
            // not validated.
            IsValidInfoPanel = ValidationManager.Validate(type.GetProperty(nameof(Warehouse)), this) == ValidationResult.Successful &&
                               ValidationManager.Validate(type.GetProperty(nameof(PaymentTerm)), this) == ValidationResult.Successful &&
                               ValidationManager.Validate(type.GetProperty(nameof(AllocationWarehouse)), this) == ValidationResult.Successful &&
                               ValidationManager.Validate(type.GetProperty(nameof(CustomerPO)), this) == ValidationResult.Successful &&
                               ValidationManager.Validate(type.GetProperty(nameof(SalesRepresentative)), this) == ValidationResult.Successful;
        }

        //items ser no property
        private Task<IDictionary<long, IList<string>>> SerialNumbersSource()
        {
            // Each saved item id maps to a list holding only itself, and rows not yet saved are
            // left out. A null item list yields an empty request. Duplicate ids would make
            // ToDictionary throw.
            var ids = (OrderItems ?? new ObservableRangeCollection<SaleOrderItemViewModel>())
                .Where(i => i.Model.Id != null)
                .ToDictionary(i => i.Model.Id.Value, i => (IList<long>)new List<long> { i.Model.Id.Value });

            return _saleOrderItemService.LoadSerialNumbers(ids);
        }

        private bool IsAltSalesRepValid()
        {
            return SalesRepValidationHelper.IsSalesRepValid(SalesRepresentative, SelectedAltSalesReps);
        }

        public DelegateCommand ShowCreditApprovalsCommand
        {
            get
            {
                return GetCommand(() => ShowCreditApprovalsCommand, ShowCreditApprovals);
            }
        }

        public SaleOrderProcessingRestrictionsDto ProcessingRestrictionsState { get => _processingRestrictionsState; set => SetProperty(() => ProcessingRestrictionsState, ref _processingRestrictionsState, value); }

        public SaleOrderProcessingApprovalState ApprovalState => ProcessingRestrictionsState?.ApprovalState ?? SaleOrderProcessingApprovalState.None;
        /// <summary>
        /// An order awaits an admin decision only while its request hold is active and the state is
        /// Requested or Rejected.
        /// </summary>
        public bool IsAwaitingAdminDecision => (ProcessingRestrictionsState?.RequestHoldActive ?? false)
            && (ApprovalState == SaleOrderProcessingApprovalState.Waiting || ApprovalState == SaleOrderProcessingApprovalState.Rejected);
        public bool ShowLegacyCreditHoldStatus => !ShowApprovalStatus;
        public SaleOrderProcessingApprovalState DecisionState => ProcessingRestrictionsState?.DecisionState ?? SaleOrderProcessingApprovalState.None;
        /// <summary>
        /// Shown in the document header whenever the order is awaiting or carries an admin decision
        /// and has not been processed yet, so the sales coordinator always knows where things stand.
        /// The resolved banner clears once every blocker is resolved and the order is processed.
        /// </summary>
        public bool ShowApprovalStatus => DecisionState != SaleOrderProcessingApprovalState.None && IsNotProcessed;
        public string ApprovalStatusText => DecisionState switch
        {
            SaleOrderProcessingApprovalState.Waiting => Resources.Dictionary.l_waitingForAdminApproval,
            SaleOrderProcessingApprovalState.Approved => Resources.Dictionary.l_adminApproved,
            SaleOrderProcessingApprovalState.Rejected => Resources.Dictionary.l_adminRejected,
            _ => null
        };
        public string ProcessingBlockersText =>
            ProcessingRestrictionsState?.ProcessingBlockers?.Count > 0
                ? string.Format(Resources.Dictionary.m_processingStillBlockedBy, string.Join(", ", ProcessingRestrictionsState.ProcessingBlockers))
                : null;
        public bool ShowProcessingBlockers => ShowApprovalStatus && !string.IsNullOrEmpty(ProcessingBlockersText);

        #region Deposit term rules (fixed-value payment terms)

        /// <summary>
        /// Only the mapped sale-order department receives deposit terms.
        /// </summary>
        private bool ReceivesSaleOrderTerms =>
            _securityManager.CurrentUser?.Roles?.Contains(UserRoles.InternalEmployees_SaleUsers) ?? false;

        /// <summary>
        /// The term's eligibility depends on which customer the order belongs to and what its
        /// total is. The stored term only acknowledges a specific pair.
        /// </summary>
        private bool HasTermBasisChangedSinceLoad =>
            _hasSavedTermBasis && (SelectedCustomer?.Id != _savedTermCustomerId ||
                RoundHelper.RoundTotal(Total, MidpointRounding.AwayFromZero) != _savedTermTotal);

        private bool IsCustomerChangedSinceLoad =>
            _hasSavedTermBasis && SelectedCustomer?.Id != _savedTermCustomerId;

        public void ForgetSavedTermBasis()
        {
            _hasSavedTermBasis = false;
        }

        private OrderPaymentTermSettingsDto CopyTermSettings(OrderPaymentTermSettingsDto settings)
        {
            // A JSON round trip gives an independent deep copy, so edits to the copy never reach
            // the source settings. A null input stays null.
            return settings == null
                ? null
                : JsonConvert.DeserializeObject<OrderPaymentTermSettingsDto>(JsonConvert.SerializeObject(settings));
        }

        /// <summary>
        /// This compares the raw total, while the saved basis compares the rounded total. A change
        /// below rounding precision therefore makes the suggestion stale without changing the saved
        /// basis.
        /// </summary>
        private bool IsSuggestedTermCurrent =>
            _isSuggestedTermResolved
            && _suggestedTermCustomerId == SelectedCustomer?.Id
            && _suggestedTermTotal == Total;

        private void SetPaymentTermInternally(PaymentTermDto paymentTerm)
        {
            // The flag lets the PaymentTerm setter tell an automatic assignment from a user
            // choice. The finally block clears it even if the setter throws.
            _isSettingPaymentTermInternally = true;
            try
            {
                PaymentTerm = paymentTerm;
            }
            finally
            {
                _isSettingPaymentTermInternally = false;
            }
        }

        /// <summary>
        /// Cash-like value the cashier has typed into the payment box but not saved yet.
        /// A draft left on screen is the same as paying, so the gate must see it.
        /// </summary>
        public decimal GetUnsavedPaymentAmount()
        {
            var payment = ((IEditViewModelWithPayment)PaymentPanel)?.PaymentViewModel?.GetModel(false, true, false, false);
            if (payment == null)
                return decimal.Zero;

            // Card surcharges are not part of the order payment. For example, an amount of 103
            // with a card charge of 3 counts as 100. Missing charges count as zero.
            return payment.Amount - (payment.ByCards?.Sum(x => x.CreditCardChargeAmount ?? decimal.Zero) ?? decimal.Zero);
        }

        public void StartDepositPayment(decimal amount)
        {
            // Prefill happens only with a payment panel and a positive amount. The tab switch and
            // the hint still happen either way.
            if (PaymentPanel != null && amount > decimal.Zero)
            {
                _depositPaymentRemaining = amount;
                // The amount already on screen is recorded as the baseline, so the deposit can be
                // measured as what is entered on top of it.
                _depositPaymentBaseline = GetPaymentAmountOnScreen();
                PaymentPanel.OverrideDueAmount = _depositPaymentPrefill = amount;
            }

            if (ParentViewModel != null)
            {
                ParentViewModel.SelectedTabMenu = OrderEditTabMenu.PaymentsTab;
            }
            _sendNotificationManager.Info(Resources.Dictionary.m_takeDepositPaymentHint);
        }

        /// <summary>
        /// Everything on the screen counts: the unsaved cash and the credits already applied.
        /// </summary>
        private decimal GetPaymentAmountOnScreen()
        {
            return GetUnsavedPaymentAmount() + GetAppliedCreditAmount();
        }

        private async Task CheckSavedValidationErrorsAsync(int generation)
        {
            // The saved order is validated on the client once per order; invalid orders show
            // their errors and valid ones clear the server's flag.
            await CheckSavedValidationStateAsync(generation);
        }

        private Task WhenInitializedAsync()
        {
            if (IsInitialized)
            {
                return Task.CompletedTask;
            }

            // Continuations run asynchronously so awaiting code never executes inline inside the
            // PropertyChanged raise. The handler removes itself after the first IsInitialized
            // notification.
            var initialized = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            PropertyChangedEventHandler handler = null;
            handler = (_, args) =>
            {
                if (args.PropertyName == nameof(IsInitialized))
                {
                    PropertyChanged -= handler;
                    initialized.TrySetResult(true);
                }
            };

            PropertyChanged += handler;
            return initialized.Task;
        }

        /// <summary>
        /// Eligibility depends on the customer and the total, so the term is recalculated
        /// (debounced) whenever either factor moves.
        /// </summary>
        private void ScheduleDepositTermRecalculation()
        {
            RaisePropertyChanged(() => ShowCorrespondingPaymentTermWarning);

            // The warning is re-raised even when no recalculation is scheduled. Nothing runs
            // before initialization, for users outside the deposit rules, or while no customer is
            // selected.
            if (!IsInitialized || !ReceivesSaleOrderTerms || SelectedCustomer?.Id == null)
            {
                return;
            }

            var cancellationToken = RestartDepositTermRecalculation();
            // This is set after RestartDepositTermRecalculation because cancelling the previous
            // run resets the flag to false.
            _isDepositTermRecalculationPending = true;
            RecalculateDepositTermAsync(debounce: true, cancellationToken).Forget();
        }

        /// <summary>
        /// Saving decides whether the cashier is leaving the term's eligibility behind:
        /// the pair still stands, so no trigger is coming to apply it.
        /// </summary>
        public async Task SettleDepositTermAsync()
        {
            try
            {
                // A save-time settlement cancels any debounced recalculation that is still
                // waiting, then resolves straight away without a delay.
                var cancellationToken = RestartDepositTermRecalculation();
                await RecalculateDepositTermAsync(debounce: false, cancellationToken);
            }
            catch (RequestException)
            {
                // The saved term stays; the warning will be recomputed from it on the next pass.
            }
        }

        private CancellationToken RestartDepositTermRecalculation()
        {
            CancelDepositTermRecalculation();
            _depositTermCancellation = new CancellationTokenSource();
            return _depositTermCancellation.Token;
        }

        private void CancelDepositTermRecalculation()
        {
            // The source is cancelled before it is disposed, so runs still holding its token see
            // the cancellation. Nulling it lets the finally block in RecalculateDepositTermAsync
            // tell that no run owns the flag.
            _depositTermCancellation?.Cancel();
            _depositTermCancellation?.Dispose();
            _depositTermCancellation = null;
            _isDepositTermRecalculationPending = false;
        }

        private async Task RecalculateDepositTermAsync(bool debounce, CancellationToken cancellationToken)
        {
            try
            {
                if (debounce)
                {
                    await Task.Delay(DepositTermDebounceMilliseconds, cancellationToken);
                }

                // The version is taken after the debounce delay, so only a run that actually
                // reaches the backend call counts. Any later run bumps the counter, and this run's
                // result is then dropped by IsCurrent.
                var version = ++_depositTermRequestVersion;
                var customerId = SelectedCustomer?.Id;
                var total = Total;

                // The backend is the authority for eligibility: it sees the same items the
                // saved record is about to carry.
                var resolvedTemplateId = await _saleOrderService.LoadCorrespondingSaleOrderPaymentTerm(customerId, total, cancellationToken);
                if (!IsCurrent(version, cancellationToken))
                {
                    return;
                }

                SetSuggestedTerm(resolvedTemplateId, customerId, total);
                await RefreshDepositTerm(resolvedTemplateId, () => IsCurrent(version, cancellationToken));
            }
            catch (OperationCanceledException)
            {
                // A newer save or customer/total change supersedes this recalculation.
            }
            catch (RequestException)
            {
                // Advisory lookup only: saving still controls eligibility through the backend.
                if (!cancellationToken.IsCancellationRequested)
                {
                    MarkSuggestedTermUnknown();
                    _sendNotificationManager.Warning(Resources.Dictionary.m_suggestedTermLoadFailed);
                }
            }
            finally
            {
                // Only the run whose token still belongs to the live cancellation source may clear
                // the pending flag. A superseded run finishing late must not clear the flag for a
                // newer run that is still in flight.
                if (_depositTermCancellation != null && _depositTermCancellation.Token == cancellationToken)
                {
                    _isDepositTermRecalculationPending = false;
                }
            }
        }

        /// <summary>
        /// Settlement is the one place the payment-term recommendation lands.
        /// </summary>
        private void SetSuggestedTerm(long? resolvedTemplateId, long? customerId, decimal total)
        {
            // The customer and total are stored with the template id so that
            // IsSuggestedTermCurrent can detect when either moves.
            CorrespondingPaymentTermId = resolvedTemplateId;
            _isSuggestedTermResolved = true;
            _suggestedTermCustomerId = customerId;
            _suggestedTermTotal = total;
            RaisePropertyChanged(() => CorrespondingPaymentTermId);
            RaisePropertyChanged(() => ShowCorrespondingPaymentTermWarning);
        }

        private void MarkSuggestedTermUnknown()
        {
            // Only the resolved flag is cleared, and the previous template id stays in place. The
            // warning binding is refreshed from the flag.
            _isSuggestedTermResolved = false;
            RaisePropertyChanged(() => ShowCorrespondingPaymentTermWarning);
        }

        #endregion

        public DelegateCommand AddDiscountCommand
        {
            get { return GetCommand(() => AddDiscountCommand, AddDiscount, CanAddDiscount); }
        }

        public DelegateCommand RemoveDiscountCommand
        {
            get { return GetCommand(() => RemoveDiscountCommand, RemoveDiscount, CanRemoveDiscount); }
        }

        public SimpleAsyncDelegateCommand ApplyDiscountToOrderCommand
        {
            get { return GetAsyncCommand(() => ApplyDiscountToOrderCommand, ApplyDiscountToOrder, CanOpenDiscount); }
        }

        /// <summary>
        /// For a rate of 10 and a total of 200, this shows "Discount: -10.00% Original Price:
        /// $200.00", assuming FormatTotalString uses two decimals.
        /// </summary>
        public string DiscountInfo => "Discount: -" + RoundHelper.FormatTotalString(DiscountRate) + "% " +
                                              "Original Price: $" + RoundHelper.FormatTotalString(Total);

        /// <summary>
        /// A deposit-term lookup is current while no later lookup has started and it was not
        /// cancelled.
        /// </summary>
        private bool IsCurrent(int version, CancellationToken cancellationToken)
        {
            return version == _depositTermRequestVersion && !cancellationToken.IsCancellationRequested;
        }

        /// <summary>
        /// The credits already applied to the order on the payment panel.
        /// </summary>
        public decimal GetAppliedCreditAmount()
        {
            return PaymentPanel?.PaymentViewModel?.CreditPaymentsViewModel?.AmountApplied ?? decimal.Zero;
        }

        /// <summary>
        /// Terms are resolved automatically for the deposit department, and only while neither
        /// the payment term nor the term settings were chosen by hand.
        /// </summary>
        private bool CanAutoResolveDepositTerm =>
            ReceivesSaleOrderTerms
            && !Model.IsPaymentTermManualOverride
            && Model.OrderPaymentTermSettings?.IsManualOverride != true;

        /// <summary>
        /// Records the customer, total and terms the order was loaded with, so a later change of
        /// basis can be told and the saved terms put back.
        /// </summary>
        public void RememberSavedTermBasis()
        {
            _hasSavedTermBasis = true;
            _savedTermCustomerId = SelectedCustomer?.Id;
            _savedTermTotal = RoundHelper.RoundTotal(Total, MidpointRounding.AwayFromZero);
            _savedOrderPaymentTermSettings = CopyTermSettings(Model.OrderPaymentTermSettings);
            _savedPaymentTerm = PaymentTerm;
            _termsResolvedSinceLoad = false;
        }

        /// <summary>
        /// Puts back the terms the order was loaded with.
        /// </summary>
        private void RestoreSavedTerms()
        {
            Model.OrderPaymentTermSettings = CopyTermSettings(_savedOrderPaymentTermSettings);
            TransactionPanel?.OrderInfo?.InitOrderPaymentTermSettings(Model.OrderPaymentTermSettings);
            SetPaymentTermInternally(_savedPaymentTerm);
            UpdatePaymentTermTransactionInfo();
            RaisePropertyChanged(() => OrderPaymentTermSettingsName);
            RaisePropertyChanged(() => ShowCorrespondingPaymentTermWarning);
        }

        /// <summary>
        /// Drops term settings that were applied from a template automatically; settings chosen by
        /// hand stay.
        /// </summary>
        private void RemoveAutomaticDepositTerm()
        {
            if (Model.OrderPaymentTermSettings?.CreatedFromTemplateId == null || Model.OrderPaymentTermSettings.IsManualOverride == true)
            {
                return;
            }

            ClearDepositTerm();
            IsChanged = true;
        }

        /// <summary>
        /// Clears the order's deposit term settings and the deposit prefill that went with them.
        /// </summary>
        private void ClearDepositTerm()
        {
            Model.OrderPaymentTermSettings = null;
            TransactionPanel?.OrderInfo?.InitOrderPaymentTermSettings(null);
            _depositPaymentRemaining = null;
            _depositPaymentPrefill = null;
            if (PaymentPanel != null)
            {
                PaymentPanel.OverrideDueAmount = null;
            }

            UpdatePaymentTermTransactionInfo();
            RaisePropertyChanged(() => OrderPaymentTermSettingsName);
            RaisePropertyChanged(() => ShowCorrespondingPaymentTermWarning);
        }

        /// <summary>
        /// Keeps the deposit prefill in step with what the cashier has entered since the deposit
        /// payment started: the due amount shown is the deposit less what was entered on top of the
        /// baseline, and the prefill ends once the deposit is covered.
        /// </summary>
        private void UpdateDepositPaymentPrefill()
        {
            if (_depositPaymentRemaining is not { } deposit || PaymentPanel == null)
            {
                return;
            }

            var remaining = deposit - (GetPaymentAmountOnScreen() - _depositPaymentBaseline);

            if (remaining <= decimal.Zero)
            {
                _depositPaymentRemaining = null;
                _depositPaymentPrefill = null;
                PaymentPanel.OverrideDueAmount = null;
                return;
            }

            PaymentPanel.OverrideDueAmount = _depositPaymentPrefill = remaining;
        }

        /// <summary>
        /// Opens the processing restrictions and approvals of the saved order.
        /// </summary>
        private void ShowCreditApprovals()
        {
            if (Model?.Id == null)
            {
                return;
            }

            ViewParams[ViewParamsDefaultKeys.Id] = Model.Id;
            _navigationExplorer.ShowSaleOrderProcessingRestrictionsDialog();
        }
    }
}
