/*
 * Backs the ship order editor with packing-based totals, print checks, case allocation, the
 * shipping-lock banner and override flow, and lookups for tags and attention-needed reasons.
 * Dialogs get their input through ViewParams keys that must be set before each navigation call,
 * and they hand results back through the navigation result. Lock and payment state is written
 * straight to backing fields, and the change notifications are then raised together. The override
 * flow checks the order-level lock first, then the payment requirement, then the customer-level
 * lock, so one call can run more than one branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MireDex.Client.Commands;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Packing;
using OMS.ViewModels.Packing.CaseAllocation.Models;
using OMS.ViewModels.Reports;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.UnitOfMeasure;
using OMS.ViewModels.Customer.AccountLock.Enums;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ShipOrder;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.ViewModels.Core;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Helpers.Messenger.Notifications;

namespace OMS.ViewModels.ShipOrders.Edit;

public partial class ShipOrderViewModel
{
    /// <summary>
    /// Shared by all instances and used to record exceptions that the async handlers here catch and
    /// do not rethrow.
    /// </summary>
    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Sends only this line's case-type packing rows to the allocation dialog, together with the
    /// line quantity and case pack, which must both have values or Value throws. If the dialog
    /// returns a list, each returned Qty is written back onto the packing row with the same
    /// UniqueIdentifier, so PackingItems is changed in place.
    /// </summary>
    public void ShowCaseAllocation(ShipOrderItemViewModel shipOrderItemViewModel)
    {
        var items = PackingItems.Where(x =>
            x.OrderItemId == shipOrderItemViewModel.Model.Id &&
            x.FreightPacking.Type == FreightPackingType.Case).ToList();

        // The dialog works on new models that carry just the identifier, quantity and case index,
        // so the packing rows change only through the copy-back below.
        var inputCases = items
            .Select(x => new CaseAllocationItemModel
            {
                UniqueIdentifier = x.UniqueIdentifier, Qty = x.Qty, CaseIndex = x.CaseIndex,
            }).ToList();

        var input = new CaseAllocationInputModel
        {
            Cases = inputCases,
            Qty = shipOrderItemViewModel.Qty!.Value,
            MaxCaseQty = shipOrderItemViewModel.QtyCasePack!.Value,
            IsView = IsView
        };

        // The dialog reads its input from this key, so it has to be set before ShowCaseAllocation
        // is called.
        ViewParams["InputModel"] = input;
        var caseAllocationDialogResult = _navigationExplorer.ShowCaseAllocation();

        // If the dialog is cancelled or returns no list, the packing rows keep their old
        // quantities.
        if (caseAllocationDialogResult.HasOutputResult<IList<CaseAllocationItemModel>>())
        {
            foreach (var item in caseAllocationDialogResult.GetOutputResult<IList<CaseAllocationItemModel>>()!)
            {
                // First throws InvalidOperationException when a returned identifier is not among
                // the rows sent in, so the dialog has to return identifiers from the input set.
                items.First(x => x.UniqueIdentifier == item.UniqueIdentifier).Qty = item.Qty;
            }
        }
    }

    /// <summary>
    /// Does nothing when there is no transaction panel or no item list; otherwise every delivery
    /// total is recomputed from the current lines and packing.
    /// </summary>
    public void RefreshDeliveryTotals()
    {
        var totalsModel = TransactionPanel?.DeliveryTotals;
        if (totalsModel == null || ShipOrderItems == null)
            return;

        // Service-type lines are left out of the quantity, and Sum over the nullable Qty skips
        // nulls.
        totalsModel.TotalQty = ShipOrderItems.Where(x => !x.Model.ItemType.IsServiceType())
            .Sum(x => x.Qty);
        // Counts distinct item ids and skips lines with no item or no id, so lines for items 5, 5
        // and 7 give 2.
        totalsModel.TotalSku = ShipOrderItems
            .Where(x => x.Item is { Id: not null })
            .Select(x => x.Item.Id!.Value)
            .Distinct()
            .ToList()
            .Count;
        // A manual weight override takes priority over the computed weight, and the result is 0
        // when both are null.
        totalsModel.TotalWeight = TotalWeightOverriden ?? TotalWeight ?? 0;
        // An explicit cases total wins; otherwise the per-line CasePack values are summed, with
        // nulls skipped.
        totalsModel.TotalCases = CasesTotal ?? ShipOrderItems.Sum(x => x.Model.CasePack);
        totalsModel.TotalPallets = GetPalletsCount();
        totalsModel.TotalCBM = Model.TotalOrderCBM ?? 0;
    }

    /// <summary>
    /// Uses a fallback chain: the LTL pallet count if it is set, else the number of pallet-type
    /// packing rows, else the distinct pallets linked to non-empty lines, else the sum of
    /// NumberOfPallets. For example, with no LTL value and no pallet rows, lines holding pallets
    /// {1,2} and {2} give 2.
    /// </summary>
    private decimal? GetPalletsCount()
    {
        if (LtlNumOfPallets.HasValue)
        {
            return LtlNumOfPallets.Value;
        }

        var palletItems = PackingItems.Where(x => x.FreightPacking.Type == FreightPackingType.Pallet).ToList();
        if (palletItems.Count > 0)
        {
            return palletItems.Count;
        }

        // DistinctBy on Id counts a pallet once even when several lines share it.
        var pallets = ShipOrderItems.Where(x => !x.IsEmptyItem && x.Pallets != null)
            .SelectMany(x => x.Pallets!).DistinctBy(x => x.Id).ToList();
        if (pallets.Count > 0)
        {
            return pallets.Count;
        }

        // A missing NumberOfPallets counts as 0, so an order with no non-empty lines yields 0.
        return ShipOrderItems.Where(x => !x.IsEmptyItem).Sum(x => x.NumberOfPallets ?? 0);
    }

    private void ShowPackingPanel()
    {
        // The packing panel reads its rows from this key, so the assignment has to come before
        // Show.
        ViewParams["InputModel"] = PackingItems;
        PackingViewModel.Show();
    }

    /// <summary>
    /// True only when a case or void packing row exists and at least one line has both QtyCasePack
    /// and CasePack; a null collection gives false.
    /// </summary>
    private bool CanPrintCaseLabels(BaseChildControl window)
    {
        if (PackingItems != null && ShipOrderItems != null &&
            PackingItems.Any(x => x.FreightPacking.Type == FreightPackingType.Case ||
                                  x.FreightPacking.Type == FreightPackingType.Void))
        {
            return ShipOrderItems.Any(x => x.QtyCasePack.HasValue && x.CasePack.HasValue);
        }

        return false;
    }

    /// <summary>
    /// True when any packing row is a carton; false when PackingItems is null.
    /// </summary>
    private bool CanPrintCartons(BaseChildControl window)
    {
        if (PackingItems != null)
        {
            return PackingItems.Any(x => x.FreightPacking.Type == FreightPackingType.Carton);
        }

        return false;
    }

    /// <summary>
    /// True when any packing row is a pallet; false when PackingItems is null.
    /// </summary>
    private bool CanPrintPallets(BaseChildControl window)
    {
        if (PackingItems != null)
        {
            return PackingItems.Any(x => x.FreightPacking.Type == FreightPackingType.Pallet);
        }

        return false;
    }

    public SimpleAsyncDelegateCommand ShowPastDueDetailsCommand =>
        GetAsyncCommand(() => ShowPastDueDetailsCommand, ShowPastDueDetails);

    /// <summary>
    /// Enabled only while at least one of the four blocking states holds; OverrideShippingAsync
    /// then chooses which override request to send.
    /// </summary>
    public SimpleAsyncDelegateCommand OverrideShippingCommand =>
        GetAsyncCommand(() => OverrideShippingCommand, OverrideShippingAsync,
            () => IsShippingLocked || IsOnHold || IsOrderShippingLocked || IsShippingPaymentRequired);

    public DelegateCommand ToggleLockDetailsCommand => GetCommand(() => ToggleLockDetailsCommand,
        () => IsLockDetailsExpanded = !IsLockDetailsExpanded);

    /// <summary>
    /// Marks an order-level credit hold; when it is true, OverrideShippingAsync takes the
    /// credit-hold branch instead of the payment branch.
    /// </summary>
    public bool IsOrderShippingLocked { get; private set; }

    /// <summary>
    /// False when Model is null, because the null-conditional comparison does not equal OnHold.
    /// </summary>
    public bool IsOnHold => Model?.HoldOnStatus == HoldOnStatus.OnHold;

    public bool IsRefreshedPastDue { get => _isRefreshedPastDue; set => SetProperty(() => IsRefreshedPastDue, ref _isRefreshedPastDue, value); }

    public bool IsShippingPaymentRequired { get => _isShippingPaymentRequired; set => SetProperty(() => IsShippingPaymentRequired, ref _isShippingPaymentRequired, value); }

    public string ShippingPaymentMessage { get => _shippingPaymentMessage; set => SetProperty(() => ShippingPaymentMessage, ref _shippingPaymentMessage, value); }

    public string RefreshedPastDueMessage { get => _refreshedPastDueMessage; set => SetProperty(() => RefreshedPastDueMessage, ref _refreshedPastDueMessage, value); }

    /// <summary>
    /// Fetches the past-due validation for this order number and publishes its message. When the
    /// check fails it shows the message dialog, falling back to the resource text if the body has
    /// none. Exceptions are logged so the command always completes.
    /// </summary>
    private async Task ShowPastDueDetails()
    {
        try
        {
            var result = await _apiProxyRegistryMain.OrdersRetrievalProxyV2.GetPastDueOrderValidationDetails(Model.Number);
            if (!result.HasBody)
                return;

            // Writes the backing field directly and then raises both notifications by hand.
            _refreshedPastDueMessage = result.Body.Message;
            OnPropertyChanged(nameof(IsRefreshedPastDue));
            OnPropertyChanged(nameof(RefreshedPastDueMessage));

            if (!result.Body.Success)
            {
                _navigationExplorer.ShowPastDueMessage(
                    result.Body.Message ?? Messages.OrderValidationPastDueSearcMessage);
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex);
        }
    }

    public bool IsShippingLocked { get => _isShippingLocked; set => SetProperty(() => IsShippingLocked, ref _isShippingLocked, value); }
    public string ShippingLockTypeLabel { get => _shippingLockTypeLabel; set => SetProperty(() => ShippingLockTypeLabel, ref _shippingLockTypeLabel, value); }
    public string ShippingLockReason { get => _shippingLockReason; set => SetProperty(() => ShippingLockReason, ref _shippingLockReason, value); }
    public string ShippingLockedBy { get => _shippingLockedBy; set => SetProperty(() => ShippingLockedBy, ref _shippingLockedBy, value); }
    public DateTime? ShippingLockedAt { get => _shippingLockedAt; set => SetProperty(() => ShippingLockedAt, ref _shippingLockedAt, value); }
    public string ShippingLockOrigin { get => _shippingLockOrigin; set => SetProperty(() => ShippingLockOrigin, ref _shippingLockOrigin, value); }
    public bool ShippingLockInherited { get => _shippingLockInherited; set => SetProperty(() => ShippingLockInherited, ref _shippingLockInherited, value); }

    /// <summary>
    /// Unlike the SetProperty-based properties, this setter raises a notification even when the
    /// value does not change.
    /// </summary>
    public bool IsLockDetailsExpanded
    {
        get => _isLockDetailsExpanded;
        private set { _isLockDetailsExpanded = value; OnPropertyChanged(nameof(IsLockDetailsExpanded)); }
    }

    public bool IsShippingOverridden
    {
        get => _isShippingOverridden;
        private set { _isShippingOverridden = value; OnPropertyChanged(nameof(IsShippingOverridden)); }
    }

    public string ShippingOverrideApprovedBy
    {
        get => _shippingOverrideApprovedBy;
        private set { _shippingOverrideApprovedBy = value; OnPropertyChanged(nameof(ShippingOverrideApprovedBy)); }
    }

    public string ShippingOverrideModeLabel
    {
        get => _shippingOverrideModeLabel;
        private set { _shippingOverrideModeLabel = value; OnPropertyChanged(nameof(ShippingOverrideModeLabel)); }
    }

    /// <summary>
    /// Loads the customer's active account-lock version and picks the reference tier whose range
    /// covers this order number. It returns early, leaving the banner untouched, when there is no
    /// customer, no active version or no covering tier. When several tiers cover the order, the one
    /// with the highest ReferenceRange is used because of the descending sort before
    /// FirstOrDefault.
    /// </summary>
    private async Task LoadShippingLockBannerAsync()
    {
        try
        {
            if (Model.CustomerId == null)
                return;

            var version = await _apiProxyRegistryMain.CustomerAccountLockProxy.GetActiveVersionAsync(
                Model.CustomerId.Value, CancellationToken.None);

            if (version == null)
                return;

            var thisOrderRef = Model.Number;
            var tier = version.OrderReferenceNumbers
                .OrderByDescending(r => r.ReferenceRange)
                .FirstOrDefault(r => r.ReferenceNumber.IsInRange(thisOrderRef));

            if (tier == null)
                return;

            var budget = tier.OrderBudgetAmount;
            var userCap = tier.MaterialsCapApprovedAmount;

            // All fields are written first and the notifications are raised as a block afterwards,
            // so bound views only refresh once the whole set is consistent.
            _isShippingLocked = true;
            _shippingLockInherited = budget.InheritsFromTemplate;
            // Only CustomerCreditHold yields the cash-in-advance label; every other option falls
            // into the material-cap wording, and the same split decides the reason text and the
            // origin below.
            _shippingLockTypeLabel = budget.AccountLockReferenceOption == AccountLockReferenceOption.CustomerCreditHold
                ? "Cash in advance"
                : "Material cap exceeded";

            // The material-cap text formats amounts with the C format of the current culture; a
            // missing required cost prints as 0, and a missing approved cap prints as not set.
            _shippingLockReason = budget.AccountLockReferenceOption == AccountLockReferenceOption.CustomerCreditHold
                ? $"Customer is on credit/payment hold — this order ({thisOrderRef}) requires credit hold shipping approval before it can be shipped."
                : $"Order budget {budget.OrderBudgetAmount:C} (vs required {budget.RequiredMaterialCostsAmount ?? 0:C}) for order {tier.ReferenceNumberFrom}-{tier.ReferenceNumberTo}, approved material cap {(userCap.HasValue ? userCap.Value.ToString("C") : "not set")}.";

            _shippingLockedBy = version.ApprovedFrom;
            _shippingLockedAt = version.ApprovedFromDate;
            _shippingLockOrigin = budget.AccountLockReferenceOption == AccountLockReferenceOption.CustomerCreditHold
                ? "Credit hold"
                : "MaterialCapItemsExceeding";

            OnPropertyChanged(nameof(IsShippingLocked));
            OnPropertyChanged(nameof(ShippingLockTypeLabel));
            OnPropertyChanged(nameof(ShippingLockReason));
            OnPropertyChanged(nameof(ShippingLockedBy));
            OnPropertyChanged(nameof(ShippingLockedAt));
            OnPropertyChanged(nameof(ShippingLockOrigin));
            OnPropertyChanged(nameof(ShippingLockInherited));
        }
        catch (Exception ex)
        {
            Logger.LogError(ex);
        }
    }

    /// <summary>
    /// The approver is the current user's full name, or null if there is no security manager or
    /// user. Ship maps to the shipped label, and any other decision to the saved label.
    /// </summary>
    private void ShowShippingOverrideConfirmation(ShippingOverrideDecision decision)
    {
        ShippingOverrideApprovedBy = _securityManager?.CurrentUser?.FullName;
        ShippingOverrideModeLabel = decision == ShippingOverrideDecision.Ship
            ? "Overridden & shipped"
            : "Overridden & saved";
        IsShippingOverridden = true;
    }

    /// <summary>
    /// Ignores new orders and orders without a customer. An order-level lock sends a credit-hold
    /// override, and an approval shows the confirmation and ends the call. Otherwise a required
    /// payment sends a material-cap override, and only an approved manager permission ends the
    /// call. In every other case the flow continues to the customer-level lock check.
    /// </summary>
    private async Task OverrideShippingAsync()
    {
        try
        {
            if (Model.CustomerId == null || Model.IsNew)
                return;

            // This branch returns only on the three approved decisions; any other decision or a
            // null result falls through to the IsShippingLocked check.
            if (IsOrderShippingLocked)
            {
                var orderResult = await _apiProxyRegistryMain.OrdersRetrievalProxyV2.OverrideOrderShippingAccountLockAsync(
                    Model.Number, new OrderShippingOverrideRequest
                    {
                        AccountLockOption = AccountLockOption.CreditHold,
                        CreatedByUserId = _securityManager.GetUserId(),
                        ManagerApproval = _securityManager.CanUsePermission(CustomerCreditHoldApprovalPermission.CanUseClearHoldPermission),
                        OverrideReason = Messages.ApprovalApplicationOpened,
                    }, CancellationToken.None);

                if (orderResult?.Result != null)
                {
                    var d = orderResult.Result.Decision;
                    if (d is OMS.Domain.Models.Customer.CustomerCreditHoldDecision.ApprovedNoNeeds
                          or OMS.Domain.Models.Customer.CustomerCreditHoldDecision.ApprovedManagerByPermissions
                          or OMS.Domain.Models.Customer.CustomerCreditHoldDecision.ApprovedOutstandingBalance)
                    {
                        // ApprovedOutstandingBalance is shown as Save, while the other two
                        // approvals are shown as Ship.
                        ShowShippingOverrideConfirmation(d == OMS.Domain.Models.Customer.CustomerCreditHoldDecision.ApprovedOutstandingBalance
                            ? ShippingOverrideDecision.Save
                            : ShippingOverrideDecision.Ship);
                        return;
                    }
                }
            }
            else if (IsShippingPaymentRequired)
            {
                // The permission is read once and used twice: in the request and to decide whether
                // the result can ship immediately.
                var managerApproval = _securityManager.CanUsePermission(CustomerCreditHoldApprovalPermission.CanUseClearHoldPermission);
                var cashResult = await _apiProxyRegistryMain.OrdersRetrievalProxyV2.OverrideOrderShippingAccountLockAsync(
                    Model.Number, new OrderShippingOverrideRequest
                    {
                        AccountLockOption = AccountLockOption.MaterialCapItemsExceeding,
                        CreatedByUserId = _securityManager.GetUserId(),
                        ManagerApproval = managerApproval,
                        OverrideReason = Messages.ApprovalApplicationOpened,
                    }, CancellationToken.None);

                OMS.Domain.Models.Customer.OrderShippingOverrideResult cashOverride = cashResult?.Result;
                // A missing result is treated as ApprovalRequested, which sends it down the
                // follow-up and message path.
                OMS.Domain.Models.Customer.CustomerCreditHoldDecision cashDecision = cashOverride?.Decision
                    ?? OMS.Domain.Models.Customer.CustomerCreditHoldDecision.ApprovalRequested;

                // An immediate ship needs both the permission and one of two approvals;
                // ApprovedOutstandingBalance still goes on to the message path, where it gets the
                // approved wording.
                if (managerApproval && (cashDecision == OMS.Domain.Models.Customer.CustomerCreditHoldDecision.ApprovedNoNeeds
                        || cashDecision == OMS.Domain.Models.Customer.CustomerCreditHoldDecision.ApprovedManagerByPermissions))
                {
                    ShowShippingOverrideConfirmation(ShippingOverrideDecision.Ship);
                    return;
                }

                // The payment lock stays on, and its notification is raised together with the
                // message at the end of this branch.
                _isShippingPaymentRequired = true;

                // When the override created a follow-up request, its id is stored on the order,
                // and the request is loaded and opened for editing.
                if (cashOverride?.FollowUpRequestId != null && cashOverride.FollowUpRequestId.Value > Guid.Empty)
                {
                    Model.ApprovalApplicationId = cashOverride.FollowUpRequestId;

                    // The inner try keeps a failed follow-up load or dialog from skipping the
                    // payment message update below.
                    try
                    {
                        // The edit-mode flag is always set, but the input model is set only when
                        // the fetch returned a request, so the dialog can open without one.
                        ViewParams[Constants.InputParameterKey] = Constants.EditModeKey;
                        var followUpResult = await _apiProxyRegistryMain.FollowUpRequestsProxy
                            .GetByIdAsync(cashOverride.FollowUpRequestId.Value, CancellationToken.None);
                        if (followUpResult?.Result != null)
                            ViewParams[Constants.InputModelKey] = followUpResult.Result;
                        _navigationExplorer.ShowFollowUpRequestEditDialog();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                }

                // The three approved decisions map to the approved message; every other decision,
                // including the ApprovalRequested fallback, maps to the default.
                _shippingPaymentMessage = cashDecision switch
                {
                    OMS.Domain.Models.Customer.CustomerCreditHoldDecision.ApprovedNoNeeds
                        or OMS.Domain.Models.Customer.CustomerCreditHoldDecision.ApprovedManagerByPermissions
                        or OMS.Domain.Models.Customer.CustomerCreditHoldDecision.ApprovedOutstandingBalance
                        => Messages.PaymentRequiredByAccountLockApproved,
                    _ => Messages.PaymentRequiredByAccountLock,
                };
                OnPropertyChanged(nameof(IsShippingPaymentRequired));
                OnPropertyChanged(nameof(ShippingPaymentMessage));
            }

            // This check also runs after a non-returning order-lock or payment branch, so one
            // click can send two override requests.
            if (IsShippingLocked)
            {
                var result = await _apiProxyRegistryMain.CustomerAccountLockProxy.OverrideShippingAsync(
                    Model.Number, new ShippingOverrideModel
                    {
                        OrderReference = Model.Number,
                        ManagerApproval = _securityManager.CanUsePermission(
                            CustomerCreditHoldApprovalPermission.CanUseClearHoldPermission),
                        UserId = _securityManager.CurrentUser.Id,
                        OverrideReason = Messages.ApprovalApplicationOpened,
                    }, _securityManager, CancellationToken.None);

                // An unsuccessful result shows nothing. Ship and Save show the confirmation,
                // Blocked publishes a warning notification, and any other decision is ignored.
                if (result.Success)
                {
                    switch (result.Decision)
                    {
                        case ShippingOverrideDecision.Ship:
                        case ShippingOverrideDecision.Save:
                            ShowShippingOverrideConfirmation(result.Decision);
                            break;
                        case ShippingOverrideDecision.Blocked:
                            Messenger.Publish(new NotificationMessage
                            {
                                Level = NotificationLevel.Warning,
                                Level1 = NotificationLevel.Warning,
                                Type = NotificationType.Notification,
                                Message = Messages.BooleanSalesOrderShippungApprovalMessage,
                                Description = Messages.BooleanSalesOrderShippungApprovalMessageDescription,
                            });
                            break;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex);
        }
    }

    /// <summary>
    /// Runs a paged search over ship-order tags in every active state. Skip 0 means a new search
    /// and replaces the suggestions, while later pages are appended. The return value tells the
    /// caller whether this page had any results.
    /// </summary>
    private async Task<bool> SearchTagsByName(SearchFilterModel filter)
    {
        var tags = await _documentTagService.Search(new DocumentTagFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take,
            ActiveState = ActiveState.All,
            BusinessObjectType = BusinessObjectType.ShipOrder,
        });

        if (filter.Skip == 0)
            TagSuggestions = new ObservableRangeCollection<DocumentTagDto>(tags);
        else
            TagSuggestions.AddRange(tags);

        return tags.Any();
    }

    /// <summary>
    /// Opens the tag editor in create mode (Id null), prefilled with the typed name. A cancelled
    /// dialog changes nothing; a created tag is put first in the suggestions and selected.
    /// </summary>
    private void AddNewTag(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        ViewParams["InputParameter"] = BusinessObjectType.ShipOrder;
        var model = _navigationExplorer.ShowDocumentTagEditDialog().GetOutputResult<DocumentTagDto>();
        if (model == null)
        {
            return;
        }

        // The suggestion list can still be null if no search has run yet, so it is created before
        // the insert.
        if (TagSuggestions == null)
            TagSuggestions = [];

        TagSuggestions.Insert(0, model);
        SelectedTag = model;
    }

    #region Attention Needed Reasons

    /// <summary>
    /// Follows the tag search pattern but sends no ActiveState, so the service's default state
    /// filter applies.
    /// </summary>
    private async Task<bool> SearchAttentionNeededReasonsByName(SearchFilterModel filter)
    {
        var reasons = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
        {
            Name = filter.Search,
            BusinessObjectType = BusinessObjectType.ShipOrder,
            Skip = filter.Skip,
            Take = filter.Take,
        });

        if (filter.Skip == 0)
            AttentionNeededReasonSuggestions =
                new ObservableRangeCollection<AttentionNeededReasonListItemDto>(reasons);
        else
            AttentionNeededReasonSuggestions.AddRange(reasons);

        return reasons.Any();
    }

    /// <summary>
    /// Accepts only a saved reason with an Id, and copies it into the list-item DTO type that the
    /// suggestion list holds.
    /// </summary>
    private void AddNewAttentionNeededReason(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        ViewParams["InputParameter"] = BusinessObjectType.ShipOrder;
        var model = _navigationExplorer.ShowAttentionNeededReasonEditDialog().GetOutputResult<AttentionNeededReasonDto>();
        if (model is not { Id: not null })
        {
            return;
        }

        var item = new AttentionNeededReasonListItemDto
        {
            Id = model.Id,
            Name = model.Name,
            Description = model.Description,
            BusinessObjectType = model.BusinessObjectType,
        };

        if (AttentionNeededReasonSuggestions == null)
            AttentionNeededReasonSuggestions = [];

        AttentionNeededReasonSuggestions.Insert(0, item);
        SelectedAttentionNeededReason = item;
    }

    /// <summary>
    /// The dialog wording depends on whether the order already has tags. On confirm, the apply call
    /// is started without being awaited; on decline, the earlier selection is restored through the
    /// dispatcher instead of inline.
    /// </summary>
    private async Task ConfirmTagSelectionViaDialog(DocumentTagDto picked, DocumentTagDto previous)
    {
        var confirmed = await ShowAttentionConfirmDialog(
            Model.TagIds.Count == 0
                ? "Apply catalog tag"
                : "Replace catalog tags",
            Model.TagIds.Count == 0
                ? $"Apply \"{picked.Name}\"?"
                : $"Replace current tags with \"{picked.Name}\"?",
            Model.TagIds.Count == 0
                ? "Apply"
                : "Replace");

        if (confirmed)
        {
            _ = ApplyCatalogTagToShipOrder(picked);
            return;
        }

        await _dispatcher.BeginInvoke(() => RevertTagSelection(previous), null);
    }

    private async Task ConfirmAttentionNeededSelectionViaDialog(
        AttentionNeededReasonListItemDto picked,
        AttentionNeededReasonListItemDto previous)
    {
        // Any existing attention history switches the dialog to replace wording, just as existing
        // tag ids do for tags.
        var replacing = Model.AttentionNeededItemAttentionHistory.Count > 0;
        var confirmed = await ShowAttentionConfirmDialog(
            replacing ? "Replace attention reasons" : "Apply attention reason",
            replacing
                ? $"Replace current reasons with \"{picked.Name}\"?"
                : $"Apply \"{picked.Name}\"?",
            replacing ? "Replace" : "Apply");

        if (confirmed)
        {
            _ = ApplyCatalogAttentionNeededReasonToShipOrder(picked);
            return;
        }

        await _dispatcher.BeginInvoke(() => RevertAttentionNeededSelection(previous), null);
    }

    /// <summary>
    /// Needs a saved order and a saved line, and passes the existing positive reason ids along with
    /// the line context. The dialog returns a note and a reason list. The line is updated only when
    /// the note has a positive Id and at least one reason exists, and then the line is reloaded.
    /// </summary>
    private async Task<bool> MarkItemAttentionNeeded(ShipOrderItemViewModel row)
    {
        if (Model.IsNew || Model.Id is not { } orderId || row?.Model?.Id is not { } itemId)
            return false;

        var existing = row.AttentionNeededReasonSuggestions ?? [];
        ViewParams[Constants.InputParameterKey] = new ItemAttentionNeededContext(
            orderId,
            itemId,
            BusinessObjectType.ShipOrder,
            row.Model.ItemId,
            existing.Select(x => x.Id).Where(x => x is > 0).ToList(),
            existing,
            row.Item?.Code,
            row.Item?.Name,
            ItemAttentionDialogScope.LineItem);

        (OMS.Models.Shared.Dictionaries.Reason.ReasonDto Note,
            IList<OMS.Models.Shared.Dictionaries.Reason.ReasonLookupDto> Reasons) output;
        try
        {
            output = _navigationExplorer
                .ShowItemAttentionNeededDialog<OMS.Models.Shared.Dictionaries.Reason.ReasonDto, IList<OMS.Models.Shared.Dictionaries.Reason.ReasonLookupDto>>();
        }
        finally
        {
            // The context entry is removed in finally, so it cannot leak into a later dialog, even
            // if this one throws.
            ViewParams.Remove(Constants.InputParameterKey);
        }

        if (output.Note is not { Id: > 0 } || output.Reasons is not { Count: > 0 })
            return false;

        row.AttentionNeededReasonSuggestions = new ObservableRangeCollection<OMS.Models.Shared.Dictionaries.Reason.ReasonLookupDto>(output.Reasons);
        await ReloadLineItem(row);
        return true;
    }

    /// <summary>
    /// Opens the same dialog in Remove mode. A null result means cancelled, while an empty list is
    /// accepted and clears every reason on the line.
    /// </summary>
    private async Task<bool> RemoveItemAttentionNeeded(ShipOrderItemViewModel row)
    {
        if (Model.IsNew || Model.Id is not { } orderId || row?.Model?.Id is not { } itemId)
            return false;

        var existing = row.AttentionNeededReasonSuggestions ?? [];
        ViewParams[Constants.InputParameterKey] = new ItemAttentionNeededContext(
            orderId,
            itemId,
            BusinessObjectType.ShipOrder,
            row.Model.ItemId,
            existing.Select(x => x.Id).Where(x => x is > 0).ToList(),
            existing,
            row.Item?.Code,
            row.Item?.Name,
            ItemAttentionDialogScope.LineItem,
            ItemAttentionDialogMode.Remove);

        IList<OMS.Models.Shared.Dictionaries.Reason.ReasonLookupDto> remaining;
        try
        {
            remaining = _navigationExplorer
                .ShowItemAttentionNeededDialog<IList<OMS.Models.Shared.Dictionaries.Reason.ReasonLookupDto>>();
        }
        finally
        {
            ViewParams.Remove(Constants.InputParameterKey);
        }

        if (remaining == null)
            return false;

        row.AttentionNeededReasonSuggestions = new ObservableRangeCollection<OMS.Models.Shared.Dictionaries.Reason.ReasonLookupDto>(remaining);
        await ReloadLineItem(row);
        return true;
    }

    /// <summary>
    /// Reloads a line after its attention reasons changed. The lines are loaded with the order, so
    /// the order is reloaded and the same line selected again.
    /// </summary>
    private async Task ReloadLineItem(ShipOrderItemViewModel row)
    {
        // The id and reasons are read before the refresh because the line is found again by id
        // afterwards, and the reasons are copied onto that row.
        var lineId = row?.Model?.Id;
        var reasons = row?.AttentionNeededReasonSuggestions;
        await RefreshInternal();

        var reloaded = ShipOrderItems?.FirstOrDefault(x => x.Model?.Id == lineId);
        // If the line is gone after the reload, the selection is left as it was.
        if (reloaded != null)
        {
            reloaded.AttentionNeededReasonSuggestions = reasons;
            SelectedShipOrderItem = reloaded;
        }
    }

    /// <summary>
    /// Sends the current attention entries to the controller's dialog; a null or empty result
    /// leaves the order unchanged, and otherwise the removed entries are applied.
    /// </summary>
    private async Task OpenAttentionNeededDialog()
    {
        var updated = await _tagAttentionController.OpenAttentionNeededDialog(
            BuildAttentionEntries(),
            BusinessObjectType.ShipOrder);
        if (updated == null || updated.Count == 0)
            return;

        ApplyRemovedAttentionEntries(updated);
    }

    #endregion
}
