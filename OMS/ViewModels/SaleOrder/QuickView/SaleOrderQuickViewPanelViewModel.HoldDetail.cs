/*
 * Keeps the quick-view sale order panel in step with the hold and attention state of its order. A
 * chosen attention-needed reason is copied onto the model, and the bound properties are
 * re-announced. The matching list selection is then set without re-running the usual assignment
 * path. The area dictionary decides whether the area field is shown. The account and order lock
 * banners are rebuilt from the service's hold detail, and the override-on-hold flag is saved only
 * after the save guards pass.
 */
using System;
using System.Threading.Tasks;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer.AccountLock.Helpers;


namespace OMS.ViewModels.SaleOrder.QuickView;

public partial class SaleOrderQuickViewPanelViewModel : QuickViewAttachmentsPanelViewModel<SaleOrderModel>, ICustomerPaymentBasedViewModel, ISyncEntityViewModel
{
    #region AttentionNeededReason

    /// <summary>
    /// Applies the chosen attention-needed reason to <see cref="Model"/> and, when it differs, updates <see cref="SelectedAttentionNeededReason"/>.
    /// </summary>
    private void OnAttentionNeededReasonSelected(long? reasonId, string reasonName, string reasonDescription)
    {
        Model.AttentionNeededReasonId = reasonId;
        Model.AttentionNeededReasonName = reasonName;
        Model.AttentionNeededReasonDescription = reasonDescription;

        RaisePropertyChanged(() => AttentionNeededReasonId);
        RaisePropertyChanged(() => AttentionNeededReasonName);
        RaisePropertyChanged(() => AttentionNeededReasonDescription);
        RaisePropertyChanged(() => HasAttentionNeededReason);
        RaisePropertyChanged(() => AttentionEntriesCount);

        // A null reason leaves the selection as it is. The selection is only replaced when the id
        // differs from the current one, which also covers there being no current selection.
        if (reasonId != null && reasonId.Value != _selectedAttentionNeededReason?.Id)
        {
            // The flag stays raised only for this one assignment. The finally block clears it even
            // if the setter throws.
            _suppressAttentionNeededReasonAssign = true;

            try
            {
                SelectedAttentionNeededReason = new AttentionNeededReasonListItemDto
                {
                    Id = reasonId,
                    Name = reasonName,
                    Description = reasonDescription,
                    BusinessObjectType = BusinessObjectType.SaleOrder
                };
            }
            finally
            {
                _suppressAttentionNeededReasonAssign = false;
            }
        }
    }

    private void NotifyAttentionNeededReasonChanged()
    {
        _tagAttentionController.NotifyModelChanged(EventMessageTypes.UpdateSaleOrder, Model);
    }

    #endregion

    #region Area

    private async Task<bool> LoadAreaDictionary()
    {
        await LoadSettings();

        var dictionary = await _dynamicDictionaryService.Get(DynamicDictionaryType.Area);

        // If the dictionary or its Items is null, the comparison is false and ShowArea keeps its
        // earlier value.
        if (dictionary?.Items?.Count > 0)
        {
            ShowArea = true;
            AreaDictionaryName = dictionary.Name;
        }

        // The result is always true, whether or not any items were found.
        return true;
    }

    #endregion

    #region HoldDetail

    private async Task LoadHoldDetail()
    {
        // Banners and past-due state are cleared first. An unsaved model or a null response then
        // leaves nothing from the previous order on screen.
        AccountLockBanner.Reset();
        OrderLockBanner.Reset();
        IsRefreshedPastDue = false;
        RefreshedPastDueTooltip = null;

        if (Model?.Id == null)
            return;

        var holdDetail = await _saleOrderService.LoadHoldDetail(Model.Id.Value);

        IsRefreshedPastDue = holdDetail?.RefreshedPastDue ?? false;
        RefreshedPastDueTooltip = holdDetail?.RefreshedPastDueTooltip;

        if (holdDetail?.OrderLock != null)
        {
            var orderLock = holdDetail.OrderLock;
            // The lock only counts while it is not overridden. For example, IsLocked true with
            // IsOverridden true gives false.
            var isOrderLocked = orderLock.OrderEntry != null && orderLock.OrderEntry.IsLocked && !orderLock.OrderEntry.IsOverridden;
            AccountLockBannerBuilder.PopulateOrderLockLevel(OrderLockBanner, orderLock, isOrderLocked, Resources.Dictionary.l_override, OpenSaleOrderEditorForOverrideCommand);
        }

        // The order lock banner is filled before this return, so a missing account lock does not
        // skip it.
        if (holdDetail?.AccountLock == null)
            return;

        var accountLock = holdDetail.AccountLock;
        var isAccountLocked = accountLock.OrderEntry != null && accountLock.OrderEntry.IsLocked && !accountLock.OrderEntry.IsOverridden;
        AccountLockBannerBuilder.PopulateOrderLevel(AccountLockBanner, accountLock, isAccountLocked, Resources.Dictionary.l_override, OpenSaleOrderEditorForOverrideCommand);
    }

    private async Task<bool> SetOverrideOnHold(bool value)
    {
        // Each guard returns false without touching the model. That covers no id,
        // CheckOnAllShipOrderPrinted(false) returning true, or PreSaveValidate failing.
        if (Model?.Id == null)
            return false;

        if (CheckOnAllShipOrderPrinted(false))
            return false;

        if (!PreSaveValidate())
            return false;

        // The flag is set only after every guard passes, and true is returned once Save completes.
        Model.OverrideOnHold = value;
        await Save();

        return true;
    }

    #endregion
}
