/*
 * Copies the list screen's search controls into the shared Filter object, and fills related-order
 * tooltips for the rows on the current page. ApplySearchParams runs the base step and then writes
 * each search field. On the Quotes tab it blanks or forces off the customer, channel, zone,
 * wholesale, hold and create-date criteria. ApplyLinkedInfoFilterParams sets only the linked order
 * id. LoadRelatedOrderIndicators uses Filter.Skip and Filter.Take to find the visible page and
 * asks the sale order service for related-order states. It drops the reply if a generation counter
 * changed during the await.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Country;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Reports;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.Helpers;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using System.Windows;
using OMS.Models.Shared.Messaging;

namespace OMS.ViewModels.SaleOrder.List;

public partial class SaleOrdersListViewModel : SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>, IListViewModelWithStatuses
{
    /// <summary>
    /// Applies the current UI search parameters to the filter model.
    /// </summary>
    protected override void ApplySearchParams()
    {
        // The base step runs first, so any Filter field it also sets is overwritten by the
        // assignments below.
        base.ApplySearchParams();

        // On the Quotes tab extended search is always false, whatever the checkbox says.
        Filter.IsExtendedSearch = SelectedTab != SaleOrderListTab.Quotes && IsExtendedSearch;

        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.OrderNumber = OrderNumber;
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.WarehouseId = SelectedWarehouse?.Id;
        Filter.ShipTo = ShipTo;
        Filter.TrackingNumber = TrackingNumber;
        Filter.AgeFrom = AgeFrom;
        Filter.AgeTo = AgeTo;
        // On Quotes the channel selection is ignored and an empty list is sent instead of null.
        Filter.CustomerIds = SelectedTab == SaleOrderListTab.Quotes ? new List<long>() : SelectedChannels.ExtractCustomerIds();
        Filter.ExcludeWholesale = SelectedTab != SaleOrderListTab.Quotes && ExcludeWholesale;
        Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

        // The create date applies only outside Quotes, and only for a non-empty range.
        if (CreateDateRange is not null && !CreateDateRange.IsEmpty && SelectedTab != SaleOrderListTab.Quotes)
        {
            // Create and order dates go through CutOrderFilterDate, while ship and cancel dates
            // below are copied as entered.
            var range = DateTimeHelper.CutOrderFilterDate(CreateDateRange);
            Filter.CreateDateFrom = range.StartDate;
            Filter.CreateDateTo = range.EndDate;
        }
        else
        {
            // Filter is reused between searches, so the bounds are nulled explicitly to keep an
            // earlier range from lingering.
            Filter.CreateDateFrom = Filter.CreateDateTo = null;
        }

        if (OrderDateRange is not null && !OrderDateRange.IsEmpty)
        {
            var range = DateTimeHelper.CutOrderFilterDate(OrderDateRange);
            Filter.OrderDateFrom = range.StartDate;
            Filter.OrderDateTo = range.EndDate;
        }
        else
        {
            Filter.OrderDateFrom = Filter.OrderDateTo = null;
        }

        if (ShipDateRange is not null && !ShipDateRange.IsEmpty)
        {
            Filter.ShipDateFrom = ShipDateRange.StartDate;
            Filter.ShipDateTo = ShipDateRange.EndDate;
        }
        else
        {
            Filter.ShipDateFrom = Filter.ShipDateTo = null;
        }

        if (CancelDateRange is not null && !CancelDateRange.IsEmpty)
        {
            Filter.CancelDateFrom = CancelDateRange.StartDate;
            Filter.CancelDateTo = CancelDateRange.EndDate;
        }
        else
        {
            Filter.CancelDateFrom = Filter.CancelDateTo = null;
        }

        Filter.Buckets = GetSelectedBuckets();
        Filter.OrderAmountFrom = OrderAmountFrom;
        Filter.OrderAmountTo = OrderAmountTo;
        // ViewAll is true only when the user both has the permission and has ticked the option.
        Filter.ViewAll = CanViewAll && ViewAll;
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.ItemStatuses = SelectedItemStatuses;
        Filter.PaymentTermIds = SelectedPaymentTerms?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        // When all request labels are selected, null is sent instead of a list. Otherwise only
        // selected entries whose value has an id contribute.
        Filter.RequestLabelIds = AllLabelsSelected ? null : RequestLabels?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id.Value).ToList();
        // OnlyNoLabels replaces the label selection with an empty list.
        Filter.LabelIds = OnlyNoLabels ? new List<long>() : SelectedLabels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

        // At most one of OnlyWithLabels and OnlyNoLabels can be true. Quotes uses the "all labels"
        // flag, and other tabs use the "no labels" flag.
        if (SelectedTab == SaleOrderListTab.Quotes)
        {
            Filter.OnlyNoLabels = false;
            Filter.OnlyWithLabels = AllLabelsSelected;
        }
        else
        {
            Filter.OnlyWithLabels = false;
            Filter.OnlyNoLabels = OnlyNoLabels;
        }

        Filter.CustomerPO = CustomerPO;
        Filter.Statuses = GetSelectedStatuses();
        Filter.PendingQuote = PendingQuote;
        Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CreatedBy = SelectedUser?.Id;
        Filter.AssignedToId = AssignedUser?.Id;
        Filter.ZoneIds = SelectedTab == SaleOrderListTab.Quotes ? null : SelectedZones?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        // Without the ship-order status permission the bucket criterion is null, whatever is
        // ticked.
        Filter.ShipOrderSchedulingBuckets = CanFilterByShipOrderStatus
            ? ShipOrderSchedulingBucketFilters?.Where(x => x.Selected).Select(x => x.Bucket).ToList()
            : null;

        Filter.CompanySizes = SelectedCompanySizes;
        Filter.WithoutCompanySize = WithoutCompanySize;
        Filter.CustomerTypeIds = SelectedTab == SaleOrderListTab.Quotes ? null : SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.HoldOrder = SelectedTab != SaleOrderListTab.Quotes && HoldOrder;
        Filter.ExcludeChannels = SelectedTab != SaleOrderListTab.Quotes && ExcludeChannels;

        Filter.InventoryStatuses = GetSelectedInventoryStatuses();
        Filter.AccountStatuses = GetSelectedAccountStatuses();
        Filter.ShowOnlyHold = ShowOnlyHold;

        Filter.TagIds = Tags?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id.Value).ToList();

        // Same pattern as tags: only ticked reasons whose value carries an id are sent.
        Filter.AttentionNeededReasonIds = AttentionNeededReasons?
            .Where(x => x.Selected && x.Value?.Id != null)
            .Select(x => x.Value.Id.Value)
            .ToList();
        Filter.AttentionNeededOnly = AttentionNeededOnly;
        Filter.NoAttentionNeededOnly = NoAttentionNeededOnly;
    }

    /// <summary>
    /// Applies the linked sale order to the filter.
    /// </summary>
    protected override void ApplyLinkedInfoFilterParams()
    {
        Filter.LinkedSaleOrderId = LinkedSaleOrderId;
    }

    private async Task LoadRelatedOrderIndicators()
    {
        // The counter is snapshotted before the await so a reply can be checked against it
        // afterwards.
        var generation = _relatedOrderLoadGeneration;
        // The page is taken out of Items by position, then rows without an id are dropped. For
        // example, Skip 50 and Take 25 select items 51 to 75.
        var pageRows = Items
            .Skip((int)Filter.Skip)
            .Take((int)Filter.Take)
            .Where(x => x.Id.HasValue)
            .ToList();

        // An empty page makes no service call.
        if (pageRows.Count == 0)
        {
            return;
        }

        foreach (var row in pageRows)
        {
            // Old tooltips are cleared before the request. Rows stay cleared if the reply is null,
            // empty or stale.
            row.RelatedOrderTooltip = null;
        }

        var states = await _saleOrderService.LoadRelatedOrderStates(pageRows.Select(x => x.Id.Value).ToList());
        // If the counter no longer matches the snapshot, the reply is discarded without touching
        // any row.
        if (generation != _relatedOrderLoadGeneration || states == null || states.Count == 0)
        {
            return;
        }

        // Grouping before ToDictionary keeps the first row per id, so duplicate ids do not throw.
        var byOrderId = pageRows
            .GroupBy(x => x.Id!.Value)
            .ToDictionary(x => x.Key, x => x.First());

        foreach (var state in states)
        {
            // States for orders not on this page are skipped.
            if (!byOrderId.TryGetValue(state.OrderId, out var row))
            {
                continue;
            }

            // The tooltip text is built from the row's related-order state and the localized
            // related purchase order label.
            row.RelatedOrderTooltip = RelatedOrderDecisions.ListIndicatorTooltip(
                state.RelatedOrderState,
                Resources.Dictionary.l_relatedPurchaseOrder);
        }
    }
}
