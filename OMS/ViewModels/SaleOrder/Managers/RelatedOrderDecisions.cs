/*
 * Static helpers that filter related-order states and build the localized texts used to warn about
 * linked orders. Null collections are treated as empty everywhere except where an element's
 * members are read directly. Two tests drive everything: any non-null state needs a lifecycle
 * explanation, while only a state whose BlocksProcessing is true needs a processing warning. The
 * message builders combine these tests with DisplayName, which falls back to a generic
 * other-system label when the related system has no name.
 */
using OMS.Models.Shared.Messaging;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.SaleOrder.Managers
{
    public static class RelatedOrderDecisions
    {
        public static bool NeedsLifecycleExplanation(RelatedOrderStateDto state)
        {
            return state != null;
        }

        public static bool NeedsProcessingWarning(RelatedOrderStateDto state)
        {
            // A null state, or a BlocksProcessing of false or null, gives false.
            return state?.BlocksProcessing == true;
        }

        public static IList<OrderRelatedStateDto> Linked(IEnumerable<OrderRelatedStateDto> orders)
        {
            // Null elements are dropped, because x?.RelatedOrderState yields null and null never
            // needs an explanation.
            return (orders ?? Enumerable.Empty<OrderRelatedStateDto>())
                   .Where(x => NeedsLifecycleExplanation(x?.RelatedOrderState))
                   .ToList();
        }

        public static IList<OrderRelatedStateDto> BlockedForProcessing(IEnumerable<OrderRelatedStateDto> orders)
        {
            return (orders ?? Enumerable.Empty<OrderRelatedStateDto>())
                   .Where(x => NeedsProcessingWarning(x?.RelatedOrderState))
                   .ToList();
        }

        public static IList<long> Remaining(IEnumerable<long> orderIds, IEnumerable<OrderRelatedStateDto> blocked)
        {
            // Each blocked element must be non-null because OrderId is read directly, and
            // duplicate ids collapse in the set.
            var blockedIds = new HashSet<long>((blocked ?? Enumerable.Empty<OrderRelatedStateDto>())
                                               .Select(x => x.OrderId));

            // Input order is kept, and duplicate ids in orderIds stay. For example, ids [1, 2, 3]
            // with order 2 blocked give [1, 3].
            return (orderIds ?? Enumerable.Empty<long>())
                   .Where(x => !blockedIds.Contains(x))
                   .ToList();
        }

        public static string LifecyclePattern(SaleOrderLifecycleUserAction action)
        {
            switch (action)
            {
                case SaleOrderLifecycleUserAction.Close: return Resources.Dictionary.m_systemToSystemCloseExplanation;
                case SaleOrderLifecycleUserAction.Void: return Resources.Dictionary.m_systemToSystemVoidExplanation;
                case SaleOrderLifecycleUserAction.Delete: return Resources.Dictionary.m_systemToSystemDeleteExplanation;
                // Actions with no pattern return null, and callers treat null as nothing to
                // confirm.
                default: return null;
            }
        }

        public static string DisplayName(RelatedOrderStateDto state)
        {
            var name = state?.RelatedSystemName;
            // A null state or a blank name both fall back to the generic other-system label.
            return string.IsNullOrWhiteSpace(name) ? Resources.Dictionary.l_otherSystem : name;
        }

        public static string ListIndicatorTooltip(RelatedOrderStateDto state, string counterpartLabel)
        {
            if (!NeedsProcessingWarning(state))
            {
                return null;
            }

            // Passing the guard above means state is non-null here, so state.State is safe to
            // read.
            return string.Format(
                Resources.Dictionary.m_relatedOrderListIndicator,
                counterpartLabel,
                DisplayName(state),
                state.State.GetEnumName());
        }

        /// <summary>
        /// There is no null check here, so state must be non-null; the shown callers only pass
        /// states that passed NeedsProcessingWarning.
        /// </summary>
        public static string ProcessingWarning(RelatedOrderStateDto state)
        {
            return string.Format(
                Resources.Dictionary.m_relatedPurchaseOrderClosedWarning,
                DisplayName(state),
                state.State.GetEnumName());
        }

        public static string BulkLifecycleMessage(IList<OrderRelatedStateDto> linked, SaleOrderLifecycleUserAction action)
        {
            var pattern = LifecyclePattern(action);
            if (pattern == null || linked == null || linked.Count == 0)
            {
                return null;
            }

            // A system name shared by several orders appears only once in the headline.
            var systems = string.Join(", ", linked.Select(x => DisplayName(x.RelatedOrderState)).Distinct());
            var headline = string.Format(pattern, systems);

            // The count is the full linked total, even when Describe cuts the listed numbers at
            // its limit.
            return headline + "\n\n" + string.Format(
                Resources.Dictionary.m_systemToSystemBulkAffects,
                linked.Count,
                Describe(linked));
        }

        public static string Describe(IEnumerable<OrderRelatedStateDto> orders, int limit = 10)
        {
            // Each element must be non-null; an order with a blank OrderNumber is shown by its
            // numeric OrderId instead.
            var numbers = (orders ?? Enumerable.Empty<OrderRelatedStateDto>())
                          .Select(x => string.IsNullOrWhiteSpace(x.OrderNumber)
                                           ? x.OrderId.ToString()
                                           : x.OrderNumber)
                          .ToList();

            if (numbers.Count == 0)
            {
                return string.Empty;
            }

            // For example, 12 numbers with the default limit of 10 give the first ten joined by
            // commas, followed by " (+2)".
            if (numbers.Count > limit)
            {
                return string.Join(", ", numbers.Take(limit)) + $" (+{numbers.Count - limit})";
            }

            return string.Join(", ", numbers);
        }

        public static string ProcessingTitle(OrderRelatedStateDto order, int position, int total)
        {
            var title = string.Format(Resources.Dictionary.t_relatedOrderWarningTitleForOrder, Describe(new[] { order }));
            // A total of one or less gives the plain title; otherwise the progress format adds the
            // position, such as 2 of 5.
            if (total <= 1)
            {
                return title;
            }

            return string.Format(Resources.Dictionary.t_relatedOrderWarningTitleProgress, title, position, total);
        }
    }
}
