using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Settings;
using OMS.Domain.Models.ShipOrders;
using OMS.Managers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions.ShipOrder;
using OMS.Shared.Common.Interfaces;
using OMS.Utils.Exceptions;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.View;
using OMS.View.Core;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.SaleOrder.Base;

namespace OMS.ViewModels.SaleOrder.Edit;

/// <summary>
/// ViewModel для редактирования заказа на продажу.
/// </summary>
public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
    ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IDiscountableOrderModel, IDiscountableOrder, IDiscountable,
    ICanAttachFileViewModel, ISaleOrderViewModel, OMS.Core.Base.IBaseViewModel, ICustomerHoldOrder,
    OMS.Domain.Models.Schedule.Common.Interfaces.IContainsMarkerDetailedPanel, OMS.Domain.Base.Interfaces.ISyncEntityViewModel,
    OMS.Shared.Common.Models.IIdModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel,
    IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
{
    #region Methods

    /// <summary>
    /// Обновляет индикаторы удержания и блокировок заказа: сбрасывает бэйджи, запускает загрузку
    /// processing-рестрикций и загружает детали удержания по сохранённому заказу. Если для заказа
    /// блокировки счёта нет, она загружается по клиенту.
    /// </summary>
    private async Task LoadHoldDetailAsync()
    {
        // Each call takes a new generation, so a slower earlier call sees a mismatch after its
        // await and drops its result instead of overwriting newer badges.
        var generation = ++_accountLockBarGeneration;
        // This is not awaited and has its own generation counter, so restrictions load alongside
        // the hold detail and neither waits for the other.
        LoadProcessingRestrictionsStateAsync().Forget();
        // Badges are cleared before any await so values from a previous order or customer are not
        // shown while the new request is pending.
        ResetAccountLockBar();
        OrderLockBanner.Reset();
        IsRefreshedPastDue = false;
        RefreshedPastDueTooltip = null;

        if (Model?.Id != null)
        {
            var holdDetail = await _saleOrderService.LoadHoldDetail(Model.Id.Value);
            // A newer call has started while this one was waiting, so this result is dropped.
            if (generation != _accountLockBarGeneration)
                return;

            IsRefreshedPastDue = holdDetail?.RefreshedPastDue ?? false;
            RefreshedPastDueTooltip = holdDetail?.RefreshedPastDueTooltip;
            // This runs even when no hold detail came back; null is passed to the mapper.
            MapOrderLockBar(holdDetail?.OrderLock);
            // An account lock attached to the order takes precedence, and returning here skips the
            // customer fallback.
            if (holdDetail?.AccountLock != null)
            {
                MapAccountLockBar(holdDetail.AccountLock);
                return;
            }
        }

        // This is reached when the order is unsaved or its hold detail has no account lock.
        var customerId = CustomerId;
        if (customerId.HasValue)
            await LoadAccountLockBarFromCustomerAsync(customerId.Value, generation);
    }

    /// <summary>
    /// Загружает состояние отложенного рассчитывающегося приказа (contract-lock) для заказа и
    /// хранит его в <see cref="_contractLockState"/>.
    /// </summary>
    private async Task LoadContractLockStateAsync()
    {
        // For an unsaved order nothing is reset, so any previously loaded state stays.
        if (Model?.Id == null)
            return;

        // A null state leaves the order treated as not locked.
        _contractLockState = await _contractLockService.GetState(Model.Id.Value);
        IsContractLocked = _contractLockState?.IsLocked ?? false;
        // The baseline lines are captured before the difference is computed, because the
        // difference is measured against them.
        CaptureContractLockBaselineLines();
        RefreshContractLockDifference();
        RaiseContractLockDisplayChanged();
        RaiseContractLockEditAbilityChanged();
    }

    /// <summary>
    /// Загружает связанные с сохранённым заказом заказы на отгрузку, которые ещё не отгружены и не отменены.
    /// </summary>
    private async Task<IList<OMS.Models.Shared.ShipOrder.ShipOrderShortDto>> LoadRelatedReservationsAsync()
    {
        // This requires a saved order, because the Id is read with Value and throws when null.
        var shipOrders = await _shipOrderService.LoadShortBySaleOrders(new List<long> { Model.Id.Value });
        // Entries without an Id are skipped, as are shipped and cancelled ship orders.
        return shipOrders
            .Where(x => x.Id.HasValue && !x.Status.IsShipped() && x.Status != ShipOrderStatus.Canceled)
            .ToList();
    }

    /// <summary>
    /// Загружает блокировку счёта клиента независимо от связки с заказом (fallback, когда для
    /// заказа блокировки нет).
    /// </summary>
    private async Task LoadAccountLockBarFromCustomerAsync(long customerId, int generation)
    {
        var customerLock = await _accountLockService.GetCustomerAccountLock(customerId);
        if (generation != _accountLockBarGeneration)
            return;

        // Only the first active lock is shown, even when several exist.
        var activeLock = customerLock?.ActiveLocks?.FirstOrDefault();
        // A missing, unlocked or empty result clears the bar rather than leaving stale data.
        if (customerLock == null || !customerLock.IsLocked || activeLock == null)
        {
            ResetAccountLockBar();
            return;
        }

        // Each document entry is built only when its flag is set in the lock type.
        var isOrderEntryLocked = activeLock.LockType.HasFlag(AccountLockFlags.OrderEntry);
        var isShippingLocked = activeLock.LockType.HasFlag(AccountLockFlags.Shipping);
        var detail = new AccountLockDetailDto
        {
            LockType = activeLock.LockType,
            Scope = activeLock.ScopeType,
            OriginCustomerId = activeLock.OriginCustomerId,
            OriginCustomerName = activeLock.OriginDisplayLeafName ?? activeLock.OriginCustomerName,
            Reason = activeLock.Reason,
            LockedByUserId = activeLock.AppliedByUserId,
            LockedByUserName = activeLock.AppliedByUserName,
            LockedAt = activeLock.AppliedAt,
            IsOrigin = activeLock.OriginCustomerId == customerId,
            IsAffectedRelated = activeLock.OriginCustomerId != customerId,
            OverrideState = AccountLockOverrideState.None,
            OrderEntry = isOrderEntryLocked
                ? new DocumentLockStatusDto { Document = AccountLockDocument.OrderEntry, IsLocked = true }
                : null,
            Shipping = isShippingLocked
                ? new DocumentLockStatusDto { Document = AccountLockDocument.Shipping, IsLocked = true }
                : null
        };
        MapAccountLockBar(detail);
    }

    /// <summary>
    /// Загружает состояние processing-рестрикций сохранённого заказа в ViewModel без блокировки загрузки вкладки.
    /// При ошибке запроса показывает уведомление. Если сервер отметил заказ с ошибками валидации,
    /// запускается отдельная проверка, если она ещё не выполнялась для этого заказа.
    /// </summary>
    private async Task LoadProcessingRestrictionsStateAsync()
    {
        var generation = ++_processingStateGeneration;
        // Unsaved, already processed, estimate and customer-changed orders get no request, and the
        // state is cleared.
        if (Model?.Id == null || !IsNotProcessed || IsEstimate || IsCustomerChangedSinceLoad)
        {
            ProcessingRestrictionsState = null;
            return;
        }

        SaleOrderProcessingRestrictionsDto restrictions;
        try
        {
            restrictions = await _saleOrderCreditHoldService.LoadProcessingRestrictions(Model.Id.Value);
        }
        catch (RequestException)
        {
            // Only the latest call clears the state and notifies, so failures of superseded calls
            // stay silent.
            if (generation == _processingStateGeneration)
            {
                ProcessingRestrictionsState = null;
                _sendNotificationManager.Error(Resources.Dictionary.m_GlogalHttpErrorMessage);
            }
            return;
        }

        if (generation != _processingStateGeneration)
            return;

        ProcessingRestrictionsState = restrictions;
        // The approval state is applied only after the current restrictions are stored.
        ApplyApprovalStateToHoldStatus();
        // The check runs at most once per order id. The generation is passed on to the check.
        if (restrictions?.HasValidationErrors == true && _savedValidationCheckedOrderId != Model.Id)
            CheckSavedValidationErrorsAsync(generation).Forget();
    }

    public async Task SyncSelectedShippingAddressContactCard()
    {
        // When the address has no contact card, the current selection is left unchanged.
        if (SelectedShippingAddress?.CustomerContactCardId == null)
            return;

        var contactCards = await _customerService.LoadShortContactCardsByIds(new[] { SelectedShippingAddress.CustomerContactCardId.Value });
        // This becomes null when no card is returned for the id.
        SelectedContactCardModel = contactCards.FirstOrDefault();
    }
    #endregion

    /// <summary>
    /// A processing restriction counts as approved when an admin approved it or it was
    /// overridden on the order.
    /// </summary>
    public bool IsRestrictionApproved(SaleOrderProcessingRestrictionType restrictionType)
    {
    var state = ProcessingRestrictionsState;
    if (state == null)
    {
        return false;
    }

    return state.Approvals?.Any(x => x.RestrictionType == restrictionType && x.Status == SaleOrderProcessingApprovalStatus.Approved) == true
           || state.Restrictions?.Any(x => x.Type == restrictionType && x.IsOverridden) == true;
    }

    /// <summary>
    /// Puts the admin decision on the order's processing restrictions into its hold status: a
    /// pending request shows as requested and an approval as approved. Other states leave the
    /// hold status as it is.
    /// </summary>
    public void ApplyApprovalStateToHoldStatus()
    {
    switch (DecisionState)
    {
        case SaleOrderProcessingApprovalState.Waiting:
            HoldOnStatus = HoldOnStatus.Requested;
            break;
        case SaleOrderProcessingApprovalState.Approved:
            HoldOnStatus = HoldOnStatus.Approved;
            break;
    }

    RaisePropertyChanged(() => ShowApprovalStatus);
    RaisePropertyChanged(() => ApprovalStatusText);
    RaisePropertyChanged(() => ProcessingBlockersText);
    RaisePropertyChanged(() => ShowProcessingBlockers);
    }

    /// <summary>
    /// The deposit percent on screen: that of the order's deposit term, else the one of the
    /// payment term info.
    /// </summary>
    public decimal? GetOnScreenDepositPercent()
    {
    return Model.OrderPaymentTermSettings?.Items?.FirstOrDefault(x => x.IsDeposit)?.PercentAmount
           ?? PaymentTermInfo?.DepositPercent;
    }

    /// <summary>
    /// Asks the server whether the deposit still blocks processing with what is on screen now
    /// (unsaved payments, applied credit and the deposit percent). An estimate or an order without
    /// a customer is never blocked.
    /// </summary>
    public async Task<bool> IsDepositBlockingAsync()
    {
    if (IsEstimate || SelectedCustomer?.Id == null)
    {
        return false;
    }

    var restrictions = await _saleOrderCreditHoldService.PreviewProcessingRestrictions(new PreviewSaleOrderProcessingRestrictionsModel
    {
        SaleOrderId = Model.Id,
        CustomerId = SelectedCustomer.Id,
        OrderTotal = Total,
        UnsavedPaymentAmount = GetUnsavedPaymentAmount(),
        CreditAmount = GetAppliedCreditAmount(),
        DepositPercent = GetOnScreenDepositPercent()
    });

    return restrictions?.Restrictions?.Any(x => x.Type == SaleOrderProcessingRestrictionType.Deposit && x.IsBlocking && !x.IsOverridden) == true;
    }
}
