/*
 * Maps sale-order and purchase-order list tabs to the buckets, statuses and purchase methods that
 * belong to them, and maps a set of sale-order statuses back to one tab. Every mapping is a switch
 * or an if over the tab enum, and each call builds a new collection, so no state is shared between
 * calls. GetListTab depends on the sale-order GetAvailableStatuses with its default
 * showOnlyEstimates of false. Editing a tab's status list therefore also changes which tab
 * GetListTab picks.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Shared.Common.Extensions;

public static class ListTabExtensions
{
        /// <summary>
        /// Returns null for unmapped tabs, unlike the other tab helpers, which return empty lists.
        /// </summary>
        public static IList<SaleOrderBucket> GetBuckets(this SaleOrderListTab tab)
    {
        // DraftOrders and Request both map to NotStarted, and the Estimates bucket appears under
        // both Estimates and Closed. Buckets alone cannot tell these tabs apart; only their status
        // lists differ.
        return tab switch
        {
            SaleOrderListTab.Estimates => new List<SaleOrderBucket>
            {
                SaleOrderBucket.Estimates
            },
            SaleOrderListTab.DraftOrders => new List<SaleOrderBucket>
            {
                SaleOrderBucket.NotStarted
            },
            SaleOrderListTab.Request => new List<SaleOrderBucket>
            {
                SaleOrderBucket.NotStarted
            },
            SaleOrderListTab.Open => new List<SaleOrderBucket>
            {
                SaleOrderBucket.PendingPO,
                SaleOrderBucket.InProcess,
                SaleOrderBucket.ReadyToShip,
                SaleOrderBucket.PartialShipped
            },
            SaleOrderListTab.Closed => new List<SaleOrderBucket>
            {
                SaleOrderBucket.Shipped,
                SaleOrderBucket.Closed,
                SaleOrderBucket.Estimates
            },
            _ => null
        };
    }

    /// <summary>
    /// showOnlyEstimates only changes the Closed tab, swapping in the statuses an estimate can end
    /// in.
    /// </summary>
    public static IList<SaleOrderStatus> GetAvailableStatuses(this SaleOrderListTab tab, bool showOnlyEstimates = false)
    {
        // The lists overlap. Draft and OpenQuotes appear under both Estimates and DraftOrders, and
        // Completed, Closed, Void and Rejected appear in both Closed variants. Unmapped tabs get
        // an empty list rather than null.
        return tab switch
        {
            SaleOrderListTab.Estimates => 
            [
                SaleOrderStatus.Draft,
                SaleOrderStatus.OpenQuotes,
                SaleOrderStatus.AcknowledgementPending,
                SaleOrderStatus.CustomerApproved,
                SaleOrderStatus.ProcessedEstimate
            ],
            SaleOrderListTab.DraftOrders =>
            [
                SaleOrderStatus.Draft,
                SaleOrderStatus.OpenQuotes,
                SaleOrderStatus.AcknowledgementPending,
                SaleOrderStatus.CreditHold,
                SaleOrderStatus.ReadyToProcess,
            ],
            SaleOrderListTab.Request => [SaleOrderStatus.Request],
            SaleOrderListTab.Open =>
            [
                SaleOrderStatus.PendingPO,
                SaleOrderStatus.InProcess,
                SaleOrderStatus.ReadyToShip,
                SaleOrderStatus.PartialShipped
            ],
            SaleOrderListTab.Closed => showOnlyEstimates ?
                [
                    SaleOrderStatus.Completed,
                    SaleOrderStatus.Closed,
                    SaleOrderStatus.Void,
                    SaleOrderStatus.Rejected
                ] :
                [
                    SaleOrderStatus.Closed,
                    SaleOrderStatus.Shipped,
                    SaleOrderStatus.Completed,
                    SaleOrderStatus.PickedUp,
                    SaleOrderStatus.Void,
                    SaleOrderStatus.Rejected,
                    SaleOrderStatus.Canceled
                ],
            _ => []
        };
    }

    /// <summary>
    /// The sale order list tab whose statuses hold most of the given ones (the earlier tab on a tie), so a list opened on
    /// these statuses shows them; Open when no tab holds any.
    /// </summary>
    public static SaleOrderListTab GetListTab(this IEnumerable<SaleOrderStatus> statuses)
    {
        // The order of this array decides ties, because OrderByDescending is a stable sort.
        // DraftOrders therefore wins over Estimates when both hold the same number of the given
        // statuses.
        var tabs = new[] { SaleOrderListTab.DraftOrders, SaleOrderListTab.Open, SaleOrderListTab.Estimates, SaleOrderListTab.Request, SaleOrderListTab.Closed };
        // Example: {Draft, OpenQuotes} gives DraftOrders 2 and Estimates 2, so DraftOrders wins.
        // {ProcessedEstimate, Draft} gives Estimates 2 and DraftOrders 1, so Estimates wins.
        // {Canceled} gives Closed 1. An empty set leaves no candidates and falls back to Open.
        // Closed is scored with the non-estimate list.
        return tabs.Select(tab => (Tab: tab, Held: tab.GetAvailableStatuses().Count(statuses.Contains)))
            .Where(x => x.Held > 0).OrderByDescending(x => x.Held).Select(x => (SaleOrderListTab?)x.Tab).FirstOrDefault() ?? SaleOrderListTab.Open;
    }

    public static IList<PurchaseOrderStatus> GetAvailableStatuses(this PurchaseOrderListTab tab)
    {
        // The Drafts tab, like any unmapped tab, gets an empty list. Yet GetBuckets and GetMethods
        // both return entries for Drafts, so Drafts is the one tab here with buckets and methods
        // but no statuses.
        return tab switch
        {
            PurchaseOrderListTab.Open => new List<PurchaseOrderStatus>
            {
                PurchaseOrderStatus.NotReceived,
                PurchaseOrderStatus.PartialReceived,
                PurchaseOrderStatus.AwaitingConfirmation
            },

            PurchaseOrderListTab.DropShip => new List<PurchaseOrderStatus>
            {
                PurchaseOrderStatus.DropshipOnHold,
                PurchaseOrderStatus.NotShipped,
                PurchaseOrderStatus.DropshipShipped
            },

            PurchaseOrderListTab.Closed => new List<PurchaseOrderStatus>
            {
                PurchaseOrderStatus.Received,
                PurchaseOrderStatus.Void,
                PurchaseOrderStatus.Closed
            },
            _ => new List<PurchaseOrderStatus>()
        };
    }

    public static IList<PurchaseOrderBucket> GetBuckets(this PurchaseOrderListTab tab)
    {
        // Open groups four buckets under one tab, and Drafts and DropShip each have exactly one
        // bucket. An unmapped tab yields an empty list, not the null that the sale-order
        // GetBuckets returns.
        return tab switch
        {
            PurchaseOrderListTab.Drafts => new List<PurchaseOrderBucket>
            {
                PurchaseOrderBucket.Draft
            },

            PurchaseOrderListTab.Open => new List<PurchaseOrderBucket>
            {
                PurchaseOrderBucket.InProcess,
                PurchaseOrderBucket.RequiresAttention,
                PurchaseOrderBucket.PendingVendorConfirmation,
                PurchaseOrderBucket.Attention
            },

            PurchaseOrderListTab.DropShip => new List<PurchaseOrderBucket>
            {
                PurchaseOrderBucket.Dropship
            },

            PurchaseOrderListTab.Closed => new List<PurchaseOrderBucket>
            {
                PurchaseOrderBucket.Received,
                PurchaseOrderBucket.Closed
            },
            _ => new List<PurchaseOrderBucket>()
        };
    }

    /// <summary>
    /// Only the Drafts tab filters by purchase method, listing both; other tabs return an empty
    /// list, meaning no method filter.
    /// </summary>
    public static IList<PurchaseOrderMethod> GetMethods(this PurchaseOrderListTab tab)
    {
        if (tab == PurchaseOrderListTab.Drafts)
        {
            return new List<PurchaseOrderMethod>
            {
                PurchaseOrderMethod.NonDropShip,
                PurchaseOrderMethod.DropShip
            };
        }

        // A new empty list is returned on each call, so a caller that adds to it changes no other
        // caller's result.
        return new List<PurchaseOrderMethod>();
    }
}
