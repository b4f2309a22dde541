/*
 * Resets the ship-order schedule filter and reloads, turns search results into either scheduler
 * appointments or list row view models, and does the follow-up work after each load. That
 * follow-up marks where each date group starts, loads restriction info and the users viewing each
 * order, and can open the split panel. The restriction loaders snapshot `_restrictionsGeneration`
 * before awaiting and drop their results if it has changed. Counters, document tags and
 * attention-needed reasons for the filter panel are loaded here too.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using NLog;
using OMS.Helpers;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.Vendor;
using OMS.Schedule.Common.ViewModels;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.ShipOrders.DetailedPanels.Models;
using OMS.ViewModels.ShipOrders.List;

#endregion

namespace OMS.ViewModels.ShipOrders.ScheduleList;

public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel,
    ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses,
    IListViewModel
{
    #region Methods

    #region SearchList

    /// <summary>
    /// Puts the filter properties back to their defaults, clears the selection, resets the
    /// ship-order number state and then awaits `RefreshData`, so the list reloads with the cleared
    /// filter. Some flags are written through their backing fields with an explicit
    /// `RaisePropertyChanged`, so their property setters do not run.
    /// </summary>
    protected override async Task ClearFilter()
    {
        Ids = null;
        SourceOrderNumber = null;
        ShippingOrderNumber = null;
        RouteNumber = null;
        PickupNumber = null;
        SelectedCustomer = null;
        CustomerPO = null;
        ShipTo = null;
        ChargeCC = false;
        SelectedOrderStatuses?.Clear();
        SelectedPickedStatuses?.Clear();
        SelectedQcSubStatuses?.Clear();
        HasNoRoute = false;
        // Zone selection is held in two places, the `SetSelection` flag on each zone and
        // `_selectedZoneIds`, so both are reset.
        if (ShippingZones != null)
            foreach (var shippingZone in ShippingZones)
                shippingZone.SetSelection(false);
        _selectedZoneIds.Clear();

        ClearRoutingDocumentFilter();
        // `SetDefaultDateRange` runs before the three ranges below are nulled, so those three end
        // up null whatever it sets.
        SetDefaultDateRange();
        SoDateRange = null;
        ShipDateRange = null;
        RequestedShipDateRange = null;
        CustomerType = DefaultFilterCustomerType;
        Warehouse = null;
        AttentionOnly = false;
        PickOrderAttentionOnly = false;

        if (Tags != null)
            foreach (var tag in Tags)
                tag.Selected = false;

        AttentionNeededOnly = false;
        NoAttentionNeededOnly = false;

        if (AttentionNeededReasons != null)
        {
            foreach (var reason in AttentionNeededReasons)
            {
                reason.Selected = false;
            }
        }

        _selectedCarriers = [];
        RaisePropertyChanged(nameof(SelectedCarriers));
        WithNoCarriers = false;
        _printed = false;
        RaisePropertyChanged(nameof(Printed));
        _notPrinted = false;
        RaisePropertyChanged(nameof(NotPrinted));
        SelectedSalesRep = DefaultSalesRep;
        HasLabel = false;
        HasNotLabel = false;
        SelectedScacCodes = [];
        PalletNumber = null;
        WithNoScacCode = false;
        _allInventoryStatusesSelected = true;
        RaisePropertyChanged(nameof(AllInventoryStatusesSelected));
        SelectedPickers = [];
        SelectedVendors = [];

        // A user without the all-bucket role who is viewing the All bucket is left filtered to
        // unheld orders (`UnholdOrder = true`). Every other user gets both hold flags off.
        if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.SO_SHIP_ORDERS_SCHEDULE_SCHEDULING_BUCKET_ALL) &&
            SelectedBucket == ShipOrderSchedulingBucket.All)
        {
            HoldOrder = false;
            UnholdOrder = true;
        }
        else
        {
            HoldOrder = false;
            UnholdOrder = false;
        }

        // This repeats some resets done above, such as `PickupNumber`, `CustomerType` and the
        // inventory-status flag, so calling `ClearExtendedFilter` on its own gives the same result
        // for those fields.
        ClearExtendedFilter();
        ClearSelection();
        InitShipOrderNumber(false);
        await RefreshData();
    }

    private void ClearExtendedFilter()
    {
        RefNumber = null;
        PickupNumber = null;
        TrackingNumber = null;
        SearchItemViewModel.Clear();
        PickupDateRange = null;
        PaymentTerm = null;
        SelectedTruckType = null;
        SelectedDriver = null;
        OnlyNoTruck = false;
        SelectedBrands = [];
        SelectedCategories = [];
        SelectedLabels = [];
        SelectedOrderHoldOnReason = null;
        NoLabels = false;
        CustomerType = DefaultFilterCustomerType;

        // Company sizes go back to a copy of the defaults rather than to empty, so a cleared
        // filter can still limit sizes when defaults exist.
        if (DefaultCompanySizes != null)
            _selectedCompanySizes = [.. DefaultCompanySizes];
        else
            _selectedCompanySizes = [];

        RaisePropertyChanged(nameof(SelectedCompanySizes));
        _withoutCompanySize = false;
        RaisePropertyChanged(nameof(WithoutCompanySize));
        _hasParentSalesOrder = false;
        RaisePropertyChanged(nameof(HasParentSalesOrder));
        _hasNoParent = false;
        RaisePropertyChanged(nameof(HasNoParent));
        ShowFirstSoShipOrder = false;
        _allInventoryStatusesSelected = true;
        RaisePropertyChanged(nameof(AllInventoryStatusesSelected));

        // `InventoryStatuses` is read without a null check, so it must be loaded before this runs.
        foreach (var status in InventoryStatuses)
            status.SetSelection(false);
    }

    #endregion

    /// <summary>
    /// Event handlers cannot await, so the refresh is fire-and-forget.
    /// </summary>
    private void ShipOrderQuickViewSaved(object sender, EventArgs e)
    {
        RefreshData().Forget();
    }

    /// <summary>
    /// In Scheduler view this rebuilds `Appointments` and returns an empty list, so no row view
    /// models are produced. In the other views it builds one row view model per model.
    /// </summary>
    protected override IEnumerable<ShipOrderScheduleListItemViewModel> MapSearchResultToItems(
        IEnumerable<ShipOrderScheduleListItemModel> items)
    {
        var buildingItems = new List<ShipOrderScheduleListItemViewModel>();

        if (SelectedListContentViewType == ListContentViewType.Scheduler)
        {
            Appointments = new List<ShipOrderScheduleListAppointmentModel>();
            SelectedAppointments = new List<ShipOrderScheduleListAppointmentModel>();
            // The routing sequence and the cached appointment item view models are reset at the
            // start of each rebuild.
            _routingAppointmentSequence = 0;
            _appointmentItemViewModels.Clear();
            foreach (var toShipOrderScheduleListItem in items)
            {
                // Ship order rows are always shown, even without a date.
                // Normal so rows still need a date to appear as an appointment.
                if (!toShipOrderScheduleListItem.IsShipOrderRow &&
                    toShipOrderScheduleListItem.ShippingScheduleDate == null)
                    continue;
                var toShipOrderScheduleListAppointmentModel = MapAppointment(toShipOrderScheduleListItem);
                Appointments.Add(toShipOrderScheduleListAppointmentModel);
            }

            // `OrderBy` is stable, so appointments with the same date keep the order they came in.
            Appointments = Appointments.OrderBy(x => x.Date).ToList();
        }
        else
        {
            foreach (var model in items)
            {
                var item = DependencyContainer.Resolve<ShipOrderScheduleListItemViewModel>();
                item.Model = model;
                item.Id = model.Id;
                item.ParentViewModel = this;
                // Initialization is not awaited, so the row is added and returned while it may
                // still be initializing.
                item.Initialize().Forget();
                item.HoldOnReasonStr =
                    model.HoldOnReason.GetEnumFlagDescription();

                // The ShippingDate bucket groups by the day part of `ShippingScheduleDate` and the
                // Scheduled bucket by the day part of `ShipDate`. Other buckets leave the grouping
                // date unset.
                if (SelectedBucket == ShipOrderSchedulingBucket.ShippingDate)
                    item.ShippingScheduleGroupingDate = model.ShippingScheduleDate?.Date;
                else if (SelectedBucket == ShipOrderSchedulingBucket.Scheduled)
                    item.ShippingScheduleGroupingDate = model.ShipDate?.Date;

                buildingItems.Add(item);
            }
        }

        return buildingItems;
    }

    /// <summary>
    /// Marks the first item of each distinct grouping date, scanning all of `Items`. For example,
    /// dates [Mon, Mon, Tue] flag items 0 and 2. A null date counts as its own group.
    /// </summary>
    protected override async Task ActionAfterLoad(bool concat)
    {
        if (SelectedBucket == ShipOrderSchedulingBucket.ShippingDate ||
            SelectedBucket == ShipOrderSchedulingBucket.Scheduled)
            foreach (var date in Items.Select(x => x.ShippingScheduleGroupingDate).Distinct())
            {
                var firstDateItem = Items.FirstOrDefault(x => x.ShippingScheduleGroupingDate == date);
                if (firstDateItem != null) firstDateItem.FirstItemInGroup = true;
            }

        // The last `Filter.Take` items are the page just loaded when results are appended. For
        // example, with 120 items and Take 50 these are items 70 to 119. Restrictions and viewer
        // info are loaded for this slice only.
        var lastLoadedItems = Items.TakeLast((int)Filter.Take).ToList();
        if (SelectedListContentViewType == ListContentViewType.Scheduler)
            LoadingAppointmentsRestrictions().Forget();
        else
            LoadingItemsRestrictions(lastLoadedItems).Forget();

        var dtoes = lastLoadedItems
            .Select(x => new UserOrderActivityDto
            {
                OrderId = x.SourceOrder.Id.Value, OrderType = x.SourceOrder.BusinessObjectType
            }).ToList();

        var infoes = await _userOrderActivityService.GetUsersViewingOrders(dtoes);

        foreach (var item in lastLoadedItems)
        {
            // Matching uses both the order id and the order type. Rows with no match keep their
            // previous `ViewingUserNames`.
            var info =
                infoes.FirstOrDefault(x => x.OrderId == item.SourceOrder.Id && x.OrderType == item.SourceOrder.BusinessObjectType);

            if (info != null) item.ViewingUserNames = info.Activities;
        }

        // Auto-open the split panel only when OpenSplit was requested.
        if (OpenSplit)
        {
            // `SelectAll` is set before the applicable ids are collected. `OpenSplit` is then
            // cleared so later loads do not open the panel again.
            InitShipOrderNumber(false);
            SelectAll = true;
            var applicableIds = GetApplicableShipOrderIds();
            SplitShipOrderListByItemsDetailedPanelViewModel.Show(new SplitShipOrderListByItemsPanelModel
            {
                ShipOrderIds = applicableIds
            });
            OpenSplit = false;
        }
    }

    private async Task LoadingItemsRestrictions(IList<ShipOrderScheduleListItemViewModel> rows)
    {
        // If `_restrictionsGeneration` changes while the request is in flight, the results are
        // dropped so stale data is not written onto newer rows.
        var generation = _restrictionsGeneration;
        var pageRows = rows.Where(x => x.Id.HasValue).ToList();
        if (pageRows.Count == 0) return;

        var geoCacheEntries = await _shippingScheduleService.LoadRestrictions(
            pageRows.Select(x => x.Id.Value).ToList());
        if (generation != _restrictionsGeneration) return;
        if (geoCacheEntries == null || geoCacheEntries.Count == 0) return;

        // Grouping before `ToDictionary` avoids a duplicate-key exception. When ids repeat, only
        // the first row with that id gets the restriction.
        var itemsByShipOrderId = pageRows
            .GroupBy(x => x.Id.Value)
            .ToDictionary(x => x.Key, x => x.First());

        foreach (var entry in geoCacheEntries)
        {
            if (itemsByShipOrderId.TryGetValue(entry.ShipOrderId, out var item))
                item.RestrictionInfo = entry.RestrictionInfo;
        }
    }

    private async Task LoadingAppointmentsRestrictions()
    {
        var generation = _restrictionsGeneration;
        // Works on a local snapshot, so a rebuild of `Appointments` during the await does not
        // change which cards are updated.
        var appointments = Appointments;
        var cards = appointments?.Where(x => x.Model?.Id != null).ToList();
        if (cards == null || cards.Count == 0) return;

        var cacheEntries = await _shippingScheduleService.LoadRestrictions(
            cards.Select(x => x.Model.Id.Value).Distinct().ToList());

        if (generation != _restrictionsGeneration) return;
        if (cacheEntries == null || cacheEntries.Count == 0) return;

        // When the service returns more than one entry per ship order, the first entry wins.
        var restrictions = cacheEntries
            .GroupBy(x => x.ShipOrderId)
            .ToDictionary(x => x.Key, x => x.First().RestrictionInfo);

        var changed = false;
        foreach (var card in cards)
        {
            if (restrictions.TryGetValue(card.Model.Id.Value, out var info))
            {
                card.Model.RestrictionInfo = info;
                changed = true;
            }
        }

        // Reassigning a copy gives `Appointments` a new list instance, so anything that compares
        // it by reference sees a change after the card models were updated in place. Nothing is
        // reassigned when no card matched.
        if (changed)
            Appointments = appointments.ToList();
    }

    protected override async Task RefreshCounters()
    {
        // Only the main counters are awaited. Tag counters, reason counters and zone info are
        // started without awaiting, so the method can return before they finish.
        Counters = await _shippingScheduleService.LoadCounters(Filter);
        RaiseCounters();
        RefreshTagCounters().Forget();
        RefreshAttentionNeededReasonCounters().Forget();
        UpdateZonesInfo().Forget();
    }

    private async Task LoadShipOrderTags()
    {
        var tags = await _documentTagService.GetAll(BusinessObjectType.ShipOrderSchedule);
        // A null result counts as empty, and inactive tags are dropped. A synthetic tag with Id -1
        // is always added last to stand for the no-tag filter option.
        var tagItems = (tags ?? [])
            .Where(t => !t.Inactive)
            .Select(t => new SelectableViewModel<DocumentTagDto>
            {
                Value = t, IsNotNeedRefresh = true
            })
            .ToList();

        tagItems.Add(new SelectableViewModel<DocumentTagDto>
        {
            Value = new DocumentTagDto
            {
                Id = -1, Name = _formBuilderSettingsManager.GetShippingScheduleNoTagFilterName(),
                BusinessObjectType = BusinessObjectType.ShipOrderSchedule
            },
            IsNotNeedRefresh = true
        });

        Tags = new ObservableCollection<SelectableViewModel<DocumentTagDto>>(tagItems);
    }

    private async Task LoadAttentionNeededReasons()
    {
        // Skip 0 with Take `int.MaxValue` fetches every reason in one page. A null result gives an
        // empty collection.
        var reasons = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
        {
            BusinessObjectType = BusinessObjectType.ShipOrderSchedule,
            Skip = 0,
            Take = int.MaxValue
        });
        AttentionNeededReasons = new ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>>(
            reasons?.Select(r => new SelectableViewModel<AttentionNeededReasonListItemDto>
            {
                Value = r, IsNotNeedRefresh = true
            }).ToList() ?? []);
    }

    #endregion
}
