using Microsoft.VisualStudio.Threading;
using OMS.Core.Base;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Messaging;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Customer.CustomerAccountVerification;
using OMS.ViewModels.Customer.CustomerAccountVerification.Enums;
using OMS.ViewModels.Customer.CustomerAccountVerification.Models;

namespace OMS.ViewModels.SaleOrder.List
{
    /// <summary>
    /// Represents the view model for the list of sale orders.
    /// </summary>
    public partial class SaleOrdersListViewModel : SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>, IListViewModelWithStatuses, IListViewModel, ISelectableBaseViewModel, IBaseViewModel
    {
        /// <summary>
        /// Shows an amin verification dialog for the selected model in the list view model.
        /// </summary>
        /// <param name="selectedModel">The selected model for which to show the amin verification dialog.</param>
        /// <param name="refreshData">Specifies whether to refresh the data after showing the dialog.</param>
        /// <returns>True if the amin verification dialog was successfully shown and the selected model was updated; otherwise, false.</returns>
        public async Task<bool> ShowSelectedOrderAdminVerificationDialog(SaleOrderListItemViewModel selectedModel, bool refreshData)
        {
            // Check if the selected model is null or does not have a valid ID
            if (selectedModel?.Id is null)
            {
                return false;
            }

            // Prepare the dialog's input model
            ViewParams["InputParameter"] = new CustomerAccountVerificationInputModel
            {
                CustomerId = selectedModel.CustomerId,
                OrderId = selectedModel.Id,
                OrderNumber = selectedModel.OrderNumber,
                Type = BusinessObjectType.SaleOrder,
                OpenFromTheList = true,
                Total = selectedModel.Amount,
                PrepaymentTotal = selectedModel.PrepaymentAmount,
                SaleOrderId = selectedModel.Id,
                IncludeProcessingRestrictions = true,
                HoldAlreadyOverridden = selectedModel.HoldOnStatus is HoldOnStatus.Active,
                CurrentSaleOrderId = () => selectedModel.Id,
            };

            // The dialog call is synchronous and only returns once the user has closed it.
            var dialogResult = _navigationExplorer.ShowCustomerAccountVerificationDialog();

            // Proceed only if the dialog result is positive
            if (dialogResult.Result is { } && dialogResult.Result is true)
            {
                var resultData = dialogResult.GetOutputResult<DialogResult>();

                if (resultData?.OutputResult is CustomerAccountVerificationOutcome verificationOutcome)
                {
                    // The order counts as unlocked only when an approval decision was made, it was
                    // approved, and nothing still blocks it. Any other outcome returns false.
                    var unlocked = verificationOutcome.Action is CustomerAccountVerificationAction.ApprovalDecided
                        && verificationOutcome.Approved
                        && !verificationOutcome.StillBlocked;

                    // A failed or undecided check refreshes the list even when refreshData is
                    // false, so the row shows the current hold state rather than an out-of-date
                    // one.
                    if (refreshData || !unlocked)
                    {
                        // The refresh is not awaited, so this method returns before the list has
                        // reloaded.
                        RefreshData().Forget();
                    }

                    return unlocked;
                }

                // Legacy fallback: the dialog returned the admin override info instead of a verification outcome.
                var info = resultData?.GetOutputResult<HoldedOrderAdminOverrideInfoDto>();

                if (info is { })
                {
                    // The order id always comes from the list row, never from the dialog.
                    info.Id = selectedModel.Id;
                    // A total already set by the dialog is kept. Only a missing total takes the
                    // row amount.
                    info.Total ??= selectedModel.Amount;
                    // A customer id of zero or less is replaced by the row's customer, so 0
                    // becomes selectedModel.CustomerId while 15 stays 15.
                    info.CustomerId = info.CustomerId > 0 ? info.CustomerId : selectedModel.CustomerId;
                }
                else
                {
                    // A null result payload also ends here, because info is then null.
                    return false;
                }

                HoldedOrderAdminOverrideResult result;

                try
                {
                    // If Override throws, the exception reaches the caller, but the finally block
                    // still clears the password first.
                    result = await _saleOrderService.Override(info);
                }
                finally
                {
                    // Clear the admin password whatever the outcome of the override request.
                    info.AdminPassword = null;
                }

                // The account lock is checked before Success, so a lock shows its error and
                // returns false even if the override itself reports success.
                if (result is { } && result.AccountLockBlocked)
                {
                    _messageDialog.Show(result.Message, MessageType.Error);
                    return false;
                }

                if (result is { } && !result.Success)
                {
                    _messageDialog.Show(result.Message, MessageType.Error);
                    return false;
                }

                // When shipping is still locked, only the warning is shown. The hold or deposit
                // error below is then skipped, although the HoldNotPermitted check further down
                // still applies.
                if (result is { } && result.ShippingStillLocked)
                {
                    _messageDialog.Show(result.Message, MessageType.Warning);
                }
                else if (result is { })
                {
                    if (result.HoldNotPermitted || result.DepositNotPermitted)
                    {
                        // Hold or deposit refusals show an error only when the result carries a
                        // message. An empty message is passed over silently.
                        if (!string.IsNullOrEmpty(result.Message))
                        {
                            _messageDialog.Show(result.Message, MessageType.Error);
                        }
                    }
                }

                // A refused hold returns false after any message has been shown. The list is
                // refreshed only when the caller asked for it.
                if (result?.HoldNotPermitted == true)
                {
                    if (refreshData)
                    {
                        RefreshData().Forget();
                    }

                    return false;
                }

                if (refreshData)
                {
                    RefreshData().Forget();
                }

                return true;
            }

            return false;
        }
    }
}
