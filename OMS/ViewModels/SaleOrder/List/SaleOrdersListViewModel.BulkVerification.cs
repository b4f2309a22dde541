/*
 * Checks the orders blocked by an excess-deposit restriction before a bulk sale-order action and
 * decides whether that action may continue. When only one item is selected, the check is handed to
 * the per-order verification. Larger selections get one summary question and, if the user answers
 * Yes, one admin override dialog that receives the summed deposit figures through ViewParams.
 * After an approved override, each blocked order's deposit is overridden in turn and all failures
 * are reported in one warning. Every dialog is wrapped in a Wait(false)/Wait(true) pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.ViewModels.SaleOrder.List
{
    public partial class SaleOrdersListViewModel : SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>, IListViewModelWithStatuses
    {
        #region Callbacks

        /// <summary>
        /// Returns false only when the user cancels or closes the summary question, or when the
        /// single-item verification fails. Every other path returns true: a No answer, a dismissed
        /// override dialog, an override that leaves the deposit alone, and even failed overrides.
        /// </summary>
        private async Task<bool> CustomerAccountVerification(
            IList<SaleOrderProcessingRestrictionsDto> depositBlocked,
            IList<SaleOrderListItemViewModel> selectedItems)
        {
            // A null or empty blocked list means there is nothing to verify, so the action goes
            // ahead.
            if (depositBlocked is not { Count: > 0 })
            {
                return true;
            }

            // This branch depends on the size of the selection, not the blocked list. The inner
            // call skips its own refresh, so the list is refreshed here, and only when
            // verification fails.
            if (selectedItems.Count == 1)
            {
                Wait(false);
                var result = await CustomerAccountVerificationInternal(selectedItems[0], refreshData: false);
                Wait(true);
                if (!result)
                {
                    await ((BaseViewModel)this).RefreshData();
                }

                return result;
            }

            // Each order is paired once with its ExcessDeposit restriction, so the message, the
            // totals and the override loop all use the same restriction. First throws if an order
            // has no such restriction.
            var blocked = depositBlocked
                .Select(x => new
                {
                    Order = x,
                    Deposit = x.Restrictions.First(r => r.Type == SaleOrderProcessingRestrictionType.ExcessDeposit),
                })
                .ToList();

            var message = new StringBuilder();
            message.AppendLine(string.Format(Resources.Dictionary.m_bulkDepositBlockedHeader, blocked.Count));

            foreach (var item in blocked)
            {
                // A missing DepositPercent is shown as 0.
                var depositLine = string.Format(
                    Resources.Dictionary.m_bulkDepositBlockedLine,
                    string.Format(RoundConstants.TotalWithCurrencySymbolStringFormat, item.Deposit.RemainingAmount),
                    string.Format(RoundConstants.TotalWithCurrencySymbolStringFormat, item.Deposit.RequiredAmount),
                    item.Deposit.DepositPercent ?? 0);

                message.AppendLine();
                message.Append(string.Format(Resources.Dictionary.l_orderDetailLineFormat, GetBulkOrderName(item.Order.SaleOrderNumber, item.Order.SaleOrderId), depositLine));
            }

            message.AppendLine().AppendLine().Append(Resources.Dictionary.m_bulkDepositBlockedChoice);

            Wait(false);
            var choice = _messageDialog.Show(message.ToString(), MessageType.Question, MessageBoxButton.YesNoCancel);
            Wait(true);

            // None covers the dialog being closed without a button, which is treated the same as
            // Cancel and stops the action.
            if (choice is MessageBoxResult.Cancel or MessageBoxResult.None)
            {
                return false;
            }

            // No lets the action continue without any override.
            if (choice != MessageBoxResult.Yes)
            {
                return true;
            }

            // Single admin override dialog for the whole bulk selection.
            ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;
            ViewParams["CustomerHoldOnReasons"] = new List<CustomerHoldOnReason>();
            ViewParams["HasHoldRestrictions"] = false;
            // The totals are summed across all blocked orders. For example, required amounts of
            // 100 and 50 give a RequiredAmount of 150.
            ViewParams["DepositRestriction"] = new SaleOrderProcessingRestrictionDto
            {
                Type = SaleOrderProcessingRestrictionType.ExcessDeposit,
                RequiredAmount = blocked.Sum(x => x.Deposit.RequiredAmount),
                PaidAmount = blocked.Sum(x => x.Deposit.PaidAmount),
                RemainingAmount = blocked.Sum(x => x.Deposit.RemainingAmount),
                IsBlocking = true,
            };
            Wait(false);
            var overrideResult = _navigationExplorer.ShowAdminOverrideDialog();
            Wait(true);

            // Override details are read only when the dialog result is true. Otherwise the value
            // is null and the action continues unchanged.
            var overrideInfo = overrideResult is { Result: true }
                ? overrideResult.GetOutputResult<DialogResult>()?.GetOutputResult<HoldedOrderAdminOverrideInfoDto>()
                : null;
            if (overrideInfo is null)
            {
                return true;
            }

            var failedFragments = new List<string>();

            try
            {
                // The return here still runs the finally block.
                if (!overrideInfo.OverrideDeposit)
                {
                    return true;
                }

                foreach (var item in blocked)
                {
                    // Overrides run one after another. A non-null fragment is kept as that order's
                    // failure text.
                    var fragment = await OverrideBulkDepositAsync(item.Order, item.Deposit, overrideInfo);
                    if (fragment is not null)
                    {
                        failedFragments.Add(string.Format(
                            Resources.Dictionary.l_orderDetailLineFormat,
                            GetBulkOrderName(item.Order.SaleOrderNumber, item.Order.SaleOrderId),
                            fragment));
                    }
                }
            }
            finally
            {
                // The admin password is cleared whether the loop finishes, returns early or
                // throws.
                overrideInfo.AdminPassword = null;
            }

            // Failures only produce a warning listing their count and lines. The method still
            // returns true.
            if (failedFragments.Count > 0)
            {
                Wait(false);
                _messageDialog.Show(
                    string.Concat(
                        string.Format(Resources.Dictionary.m_bulkDepositOverrideFailed, failedFragments.Count),
                        Environment.NewLine,
                        Environment.NewLine,
                        string.Join(Environment.NewLine, failedFragments)),
                    MessageType.Warning,
                    MessageBoxButton.OK);
                Wait(true);
            }

            return true;
        }

        #endregion
    }
}
