/*
 * Loads related-order states for sale order ids through the sale order service and turns them into
 * Yes/No warnings or a related-order warning choice. Each async method that takes ids fetches
 * states through LoadMany, then defers to a synchronous overload or to the RelatedOrderDecisions
 * helpers, so a caller that already holds a state can skip the fetch. A missing id, an empty list,
 * an unlinked order or an action without a message pattern shows no dialog and lets the action go
 * ahead. Bulk processing takes two calls: LoadBlockedForProcessing picks the blocking orders, then
 * ConfirmBulkProcessing asks about each one in turn and sorts them into the decision lists.
 */
using System.Windows;
using OMS.Models.Shared.Messaging;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Windows;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.SaleOrder.Managers
{
    /// <summary>
    /// Asks the user to confirm close, void, delete or processing actions on sale orders that are
    /// linked to an order in another system. A true result or ContinueAnyway means the action should
    /// continue.
    /// </summary>
    public class RelatedOrderPrompt
    {
        private readonly SaleOrderService _saleOrderService;
        private readonly MessageDialog _messageDialog;

        public RelatedOrderPrompt(SaleOrderService saleOrderService, MessageDialog messageDialog)
        {
            _saleOrderService = saleOrderService;
            _messageDialog = messageDialog;
        }

        public async Task<bool> ConfirmLifecycleAction(long? saleOrderId, SaleOrderLifecycleUserAction action)
        {
            // Without an id there is no related state to load, so the action proceeds without
            // asking.
            if (!saleOrderId.HasValue)
            {
                return true;
            }

            var state = await LoadSingle(saleOrderId.Value);
            return ConfirmLifecycleAction(state, action);
        }

        public bool ConfirmLifecycleAction(RelatedOrderStateDto state, SaleOrderLifecycleUserAction action)
        {
            if (!RelatedOrderDecisions.NeedsLifecycleExplanation(state))
            {
                return true;
            }

            var pattern = RelatedOrderDecisions.LifecyclePattern(action);
            if (pattern == null)
            {
                return true;
            }

            // A single order fills the pattern with one system name, where the bulk message fills
            // it with a comma-separated list.
            var message = string.Format(pattern, RelatedOrderDecisions.DisplayName(state));

            var result = _messageDialog.Show(message, MessageType.Warning, MessageBoxButton.YesNo);
            // Only Yes confirms; any other result cancels the action.
            return result == MessageBoxResult.Yes;
        }

        public async Task<bool> ConfirmBulkLifecycleAction(IList<long> saleOrderIds, SaleOrderLifecycleUserAction action)
        {
            var states = await LoadMany(saleOrderIds);
            // Unlinked orders are filtered out first, and a null message means no order is linked
            // or the action has no pattern.
            var message = RelatedOrderDecisions.BulkLifecycleMessage(RelatedOrderDecisions.Linked(states), action);

            if (message == null)
            {
                return true;
            }

            var result = _messageDialog.Show(message, MessageType.Warning, MessageBoxButton.YesNo);
            return result == MessageBoxResult.Yes;
        }

        public async Task<RelatedOrderWarningChoice> ConfirmProcessing(long? saleOrderId)
        {
            if (!saleOrderId.HasValue)
            {
                return RelatedOrderWarningChoice.ContinueAnyway;
            }

            var state = await LoadSingle(saleOrderId.Value);
            return ConfirmProcessing(state);
        }

        public RelatedOrderWarningChoice ConfirmProcessing(RelatedOrderStateDto state)
        {
            if (!RelatedOrderDecisions.NeedsProcessingWarning(state))
            {
                return RelatedOrderWarningChoice.ContinueAnyway;
            }

            // The user's choice is returned as is, and the caller decides whether to close, skip
            // or continue.
            return _messageDialog.ShowRelatedOrderWarning(
                Resources.Dictionary.t_relatedOrderWarningTitle,
                RelatedOrderDecisions.ProcessingWarning(state));
        }

        public async Task<IList<OrderRelatedStateDto>> LoadBlockedForProcessing(IList<long> saleOrderIds)
        {
            var states = await LoadMany(saleOrderIds);
            return RelatedOrderDecisions.BlockedForProcessing(states);
        }

        public RelatedOrderProcessingDecisions ConfirmBulkProcessing(IList<OrderRelatedStateDto> blocked)
        {
            var decisions = new RelatedOrderProcessingDecisions();
            if (blocked == null || blocked.Count == 0)
            {
                return decisions;
            }

            // Dialogs are shown one after another, one per blocked order, and the title shows
            // progress such as 1 of 3.
            for (var i = 0; i < blocked.Count; i++)
            {
                var order = blocked[i];
                var title = RelatedOrderDecisions.ProcessingTitle(order, i + 1, blocked.Count);
                var choice = _messageDialog.ShowRelatedOrderWarning(
                    title,
                    RelatedOrderDecisions.ProcessingWarning(order.RelatedOrderState));

                switch (choice)
                {
                    // ContinueAnyway records nothing. Callers treat any order not in either list as
                    // cleared to process.
                    case RelatedOrderWarningChoice.ContinueAnyway:
                        continue;
                    case RelatedOrderWarningChoice.CloseOurOrder:
                        decisions.CloseOurs.Add(order);
                        break;
                    // Every choice other than ContinueAnyway or CloseOurOrder, including closing the dialog,
                    // counts as leaving the order alone.
                    default:
                        decisions.LeaveAlone.Add(order);
                        break;
                }
            }

            return decisions;
        }

        private async Task<RelatedOrderStateDto> LoadSingle(long saleOrderId)
        {
            var states = await LoadMany(new List<long> { saleOrderId });
            // Only the first returned state is used, and an empty result gives null, which later
            // counts as not linked.
            return states.FirstOrDefault()?.RelatedOrderState;
        }

        private async Task<IList<OrderRelatedStateDto>> LoadMany(IList<long> saleOrderIds)
        {
            // An empty or null id list skips the service call entirely.
            if (saleOrderIds == null || saleOrderIds.Count == 0)
            {
                return new List<OrderRelatedStateDto>();
            }

            // A null reply from the service is treated as an empty list, so callers never receive
            // null.
            return await _saleOrderService.LoadRelatedOrderStates(saleOrderIds)
                   ?? new List<OrderRelatedStateDto>();
        }
    }
}
