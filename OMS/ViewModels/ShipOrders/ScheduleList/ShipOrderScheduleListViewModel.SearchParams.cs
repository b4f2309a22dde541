/*
 * Builds the shipping-schedule query by copying the list's search state into Filter each time the
 * search parameters are applied. It first lets the base class apply its own parameters. It then
 * copies the plain text, flag and selection fields. Next it derives hold and status settings from
 * the selected bucket and the user's roles. It then picks a date window and page size depending on
 * whether the scheduler or the list view is shown. Last, it turns multi-select collections into id
 * lists, skipping entries without an id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Scheduling;
using JetBrains.Annotations;
using NLog;
using OMS.Models.Schedule.Common.Filters;
using OMS.Shared.Common;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Shared.Common.Interfaces;
using OMS.Models.Shared.PurchaseOrder;
using OMS.ViewModels.Warehouse;
using DevExpress.Xpf.Core;
using OMS.Shared.Common.Constants;
#nullable enable
namespace OMS.ViewModels.ShipOrders.ScheduleList;
public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses, IListViewModel
{
    protected override void ApplySearchParams()
    {
        // Runs the base implementation before any shipping-specific field is written, so every
        // assignment below is made after the base class has applied its own parameters.
        base.ApplySearchParams();
        Filter.Bucket = SelectedBucket;
        Filter.IsExtendedSearch = IsExtendedSearch;
        Filter.OrderNumber = SourceOrderNumber;
        Filter.CustomerPO = CustomerPO;
        Filter.ShipTo = ShipTo;
        Filter.RefNumber = RefNumber;
        Filter.HasNoRoute = HasNoRoute;
        Filter.ShipOrderNumber = ShippingOrderNumber;
        Filter.RouteNumber = RouteNumber;
        Filter.Ids = Ids;
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.TruckTypeId = SelectedTruckType?.Id;
        Filter.DriverId = SelectedDriver?.Id;
        Filter.PaymentTermId = PaymentTerm?.Id;
        Filter.OnlyNoTruck = OnlyNoTruck;
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.PickupNumber = PickupNumber;
        Filter.TrackingNumber = TrackingNumber;
        Filter.SalesRepId = SelectedSalesRep?.Id;
        Filter.HasLabel = HasLabel;
        Filter.HasNotLabel = HasNotLabel;
        Filter.HasPartialLabel = HasPartialLabel;
        Filter.HoldOrderForTabAll = HoldOrder;
        Filter.UnholdOrderForTabAll = UnholdOrder;
        // Vendors whose Id is null are dropped. A null SelectedVendors leaves VendorIds null
        // rather than empty.
        Filter.VendorIds = SelectedVendors?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        ApplyRoutingDocumentParams();

        // Only users in the ManagerCsr role may filter the Summary bucket by hold.
        var needCanHoldOrUnhold = _securityManager.CurrentUser.Roles.Contains(UserRoles.ManagerCsr);

        // In the AllInWH bucket both hold flags are cleared and a fixed set of in-warehouse
        // statuses is listed.
        if (SelectedBucket == ShipOrderSchedulingBucket.AllInWH)
        {
            Filter.HoldOrder = false;
            Filter.UnholdOrder = false;
            Filter.ShipOrderStatuses = new List<ShipOrderStatus>
            {
                ShipOrderStatus.New,
                ShipOrderStatus.Processing,
                ShipOrderStatus.Invoiced,
                ShipOrderStatus.ReadyForPickup,
                ShipOrderStatus.PartiallyDeliveredCompleted
            };
        }
        else if (SelectedBucket == ShipOrderSchedulingBucket.Summary)
        {
            // In the Summary bucket, a HoldOrder request from a user without the ManagerCsr role
            // becomes false, while UnholdOrder passes through unchanged.
            Filter.HoldOrder = HoldOrder && needCanHoldOrUnhold;
            Filter.UnholdOrder = UnholdOrder;
            Filter.ShipOrderStatuses = new List<ShipOrderStatus>();
        }
        else if (SelectedBucket != ShipOrderSchedulingBucket.AllInWH)
        {
            // This branch covers every bucket other than AllInWH and Summary, and forces
            // UnholdOrder to true.
            Filter.HoldOrder = false;
            Filter.UnholdOrder = true;
            Filter.ShipOrderStatuses = new List<ShipOrderStatus>();
        }

        // The scheduler view gets a date window that matches the visible calendar, and the list
        // view uses the user's range instead.
        if (SelectedListContentViewType == ListContentViewType.Scheduler)
        {
            var newDate = SchedulerDate;
            if (SelectedSchedulerType is ViewType.WorkWeek)
            {
                var firstDayOfWeek = newDate.StartOfWeek(DayOfWeek.Sunday);
                // The week ends one second before seven days after the start, so the window covers
                // exactly seven days.
                var lastDayOfWeek = firstDayOfWeek.AddDays(7).AddSeconds(-1);

                Filter.StartDate = firstDayOfWeek;
                Filter.EndDate = lastDayOfWeek;
            }

            if (SelectedSchedulerType is ViewType.Month)
            {
                // For a 30-day month, the window runs from six days before the first at 00:00:00
                // to six days after the last second of the last day, 42 days in all. This covers
                // the neighbouring days a month grid can display. View types other than WorkWeek
                // and Month leave StartDate and EndDate untouched here.
                var firstDayOfMonth = new DateTime(newDate.Year, newDate.Month, 1);
                var secondDayOfMonth = firstDayOfMonth.AddMonths(1).AddSeconds(-1);

                Filter.StartDate = firstDayOfMonth.AddDays(-6);
                Filter.EndDate = secondDayOfMonth.AddDays(6);
            }

            // Every order in the window is loaded at once, with no page limit.
            Filter.Take = int.MaxValue;
        }
        else
        {
            var needIgnoreRange = new[]
                {
                    ShipOrderSchedulingBucket.Processed,
                    ShipOrderSchedulingBucket.ProcessedWithTracking
                }
                .Contains(_selectedBucket);

            // In the Processed and ProcessedWithTracking buckets, a search by source or ship order
            // number clears both dates, so a matching order is not limited by the selected range.
            if ((!string.IsNullOrEmpty(SourceOrderNumber) || !string.IsNullOrEmpty(ShippingOrderNumber)) &&
                needIgnoreRange)
            {
                Filter.StartDate = null;
                Filter.EndDate = null;
            }
            else
            {
                Filter.StartDate = DateRange?.StartDate;
                Filter.EndDate = DateRange?.EndDate;
            }

            // While _loadingAll is set, the page size Take is replaced by int.MaxValue.
            Filter.Take = !_loadingAll ? Take : int.MaxValue;
        }

        Filter.ShipOrderStatuses = SelectedOrderStatuses?.ToList();
        Filter.PickedStatuses = SelectedPickedStatuses?.ToList();
        Filter.QcSubStatuses = SelectedQcSubStatuses?.Select(x => x.Value).ToList();
        Filter.HoldOnReason = SelectedOrderHoldOnReason;
        // Only zones that are selected and have an id are kept. If none remain, ZoneIds becomes
        // null instead of an empty list.
        Filter.ZoneIds = ShippingZones?.Where(x => x.Selected && x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList() is { Count: > 0 } zoneIds ? zoneIds : null;
        Filter.Brands = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value)
            .ToList();
        Filter.Categories = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value)
            .ToList();
        Filter.LabelIds = SelectedLabels?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.NoLabels = NoLabels;
        Filter.CompanySizes = SelectedCompanySizes;
        Filter.WithoutCompanySize = WithoutCompanySize;
        Filter.HasParentSalesOrder = HasParentSalesOrder;
        Filter.HasNoParent = HasNoParent;
        Filter.ExcludeChannels = ExcludeChannels;
        Filter.ShowFirstSoShipOrder = ShowFirstSoShipOrder;
        Filter.SoDateFrom = SoDateRange?.StartDate;
        Filter.SoDateTo = SoDateRange?.EndDate;
        Filter.ShipDateFrom = ShipDateRange?.StartDate;
        Filter.ShipDateTo = ShipDateRange?.EndDate;
        Filter.RequestedShipDateFrom = RequestedShipDateRange?.StartDate;
        Filter.RequestedShipDateTo = RequestedShipDateRange?.EndDate;
        Filter.PickupDateFrom = PickupDateRange?.StartDate;
        Filter.PickupDateTo = PickupDateRange?.EndDate;
        Filter.CustomerTypeId = CustomerType?.Id;
        Filter.AttentionOnly = AttentionOnly;
        Filter.PickOrderAttentionOnly = PickOrderAttentionOnly;
        // Tags and attention reasons contribute their ids only when the entry is selected and its
        // Value has a non-null Id.
        Filter.TagIds = Tags?.Where(x => x.Selected && x.Value?.Id is not null)
            .Select(x => x.Value.Id.Value)
            .ToList();
        Filter.AttentionNeededReasonIds = AttentionNeededReasons?.Where(x => x.Selected && x.Value?.Id is not null)
            .Select(x => x.Value.Id.Value)
            .ToList();
        Filter.AttentionNeededOnly = AttentionNeededOnly;
        Filter.NoAttentionNeededOnly = NoAttentionNeededOnly;
        Filter.Printed = Printed;
        Filter.NotPrinted = NotPrinted;
        Filter.InventoryStatuses = GetSelectedInventoryStatuses();
        // Account statuses are sent only in extended search. Otherwise an empty list is assigned.
        Filter.AccountStatuses = IsExtendedSearch ? GetSelectedAccountStatuses() : new List<OrderHoldOnReason>();
        Filter.ChargeCC = ChargeCC;
        Filter.ViewAll = ViewAll;
        Filter.WarehouseId = Warehouse?.Id;

        // Explicitly selected carriers win, sent as an array of their ids.
        if (SelectedCarriers?.Count > 0)
        {
            Filter.Carriers = SelectedCarriers
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id!.Value)
                .ToArray();
        }
        else
        {
            // Without a selection, ShowAllCarriers sends null. Otherwise only carriers of type
            // ThirdParty or RateShop are listed. Carriers is dereferenced directly, so it must not
            // be null here.
            Filter.Carriers = ShowAllCarriers
                ? null
                : Carriers
                    .Where(x => x.Id.HasValue && EnumEx.IsIn(x.Type, CarrierType.ThirdParty, CarrierType.RateShop))
                    .Select(x => x.Id!.Value)
                    .ToList();
        }

        Filter.WithNoCarrier = WithNoCarriers;
        Filter.ScacCodes = SelectedScacCodes?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.WithNoScacCode = WithNoScacCode;
        Filter.PalletNumber = PalletNumber;
        // Pickers without an id are skipped, the same way as vendors, brands and labels above.
        Filter.PickerIds = SelectedPickers?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
    }
}
