/*
 * Supports the ship order schedule list: it loads per-reason attention counters, rebuilds the
 * shipping zone filter while keeping the user's zone choices, sets the default date range for the
 * selected scheduling bucket, and builds the inventory and account status filter lists. It also
 * decides which grid columns show and tears down the child panels. Zone choices survive reloads in
 * _selectedZoneIds, and the date range is written to _dateRange directly and then announced. Every
 * child panel's Saved handler starts RefreshData without awaiting it. DestroyInternal removes
 * those handlers before destroying each panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Schedule;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Messaging;
using OMS.Resources;
using OMS.Schedule.Common.ViewModels;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.ShipOrders.ScheduleList;

public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel,
    ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses
{
    #region public methods

    /// <summary>
    /// Does nothing when there are no reasons to show. Otherwise it asks the service for counters
    /// matching the current Filter and matches each reason to a counter by Id. A reason with no
    /// matching counter is set to 0 rather than keeping its old count. For example, counters [{Id
    /// 4, Count 7}] give reason 4 a count of 7 and every other reason 0.
    /// </summary>
    public async Task RefreshAttentionNeededReasonCounters()
    {
        if (AttentionNeededReasons == null || AttentionNeededReasons.Count == 0)
        {
            return;
        }

        var counters = await _shippingScheduleService.LoadAttentionNeededReasonCounters(Filter);

        // A null response leaves every existing counter unchanged, unlike an empty list, which
        // resets them all to 0.
        if (counters == null)
        {
            return;
        }

        foreach (var reason in AttentionNeededReasons)
        {
            var counter = counters.FirstOrDefault(c => c.Id == reason.Value?.Id);

            reason.Counter = counter?.Count ?? 0;
        }
    }

    #endregion

    #region protected methods

    /// <summary>
    /// Each child panel has its Saved handler removed before it is destroyed and its reference
    /// cleared, so a late Saved event cannot call RefreshData on a list being torn down. The base
    /// teardown runs last, after the hotkeys are disposed.
    /// </summary>
    protected override void DestroyInternal()
    {
        // The handler is removed with the empty property name, which the weak event manager treats
        // as "all properties".
        PropertyChangedEventManager.RemoveHandler(_userSettings, UserSettings_PropertyChanged,
            string.Empty);

        if (SearchItemViewModel != null)
        {
            SearchItemViewModel.ParentViewModel = null;
        }

        if (TrackingInfoPanel != null)
        {
            TrackingInfoPanel.Destroy();
            TrackingInfoPanel = null;
        }

        if (ShipOrderScheduleViewItemsDetailedPanelViewModel != null)
        {
            ShipOrderScheduleViewItemsDetailedPanelViewModel.Saved -= ShipOrderScheduleViewItemsDetailedPanelViewModel_Saved;
            ShipOrderScheduleViewItemsDetailedPanelViewModel.Destroy();
            ShipOrderScheduleViewItemsDetailedPanelViewModel = null;
        }

        if (SaleOrderListViewItemsPanelViewModel != null)
        {
            SaleOrderListViewItemsPanelViewModel.Saved -= SaleOrderListViewItemsPanelViewModelOnSaved;
            SaleOrderListViewItemsPanelViewModel.Destroy();
            SaleOrderListViewItemsPanelViewModel = null;
        }

        if (ScheduleOrderDetailedPanel != null)
        {
            ScheduleOrderDetailedPanel.Saved -= ScheduleOrderDetailedPanel_Saved;
            ScheduleOrderDetailedPanel.Destroy();
            ScheduleOrderDetailedPanel = null;
        }

        if (SplitShipOrderListByItemsDetailedPanelViewModel != null)
        {
            SplitShipOrderListByItemsDetailedPanelViewModel.Saved -= SplitShipOrderListByItemsDetailedPanelViewModel_Saved;
            SplitShipOrderListByItemsDetailedPanelViewModel.Destroy();
            SplitShipOrderListByItemsDetailedPanelViewModel = null;
        }
        
        if (SaleOrderQuickViewDetailedPanel != null)
        {
            SaleOrderQuickViewDetailedPanel.Destroy();
            SaleOrderQuickViewDetailedPanel = null;
        }
        

        if (CustomerQuickViewDetailedPanel != null)
        {
            CustomerQuickViewDetailedPanel.Destroy();
            CustomerQuickViewDetailedPanel = null;
        }

        if (TransferOrderQuickViewPanel != null)
        {
            TransferOrderQuickViewPanel.Destroy();
            TransferOrderQuickViewPanel = null;
        }

        if (PickOrderQuickViewDetailedPanel != null)
        {
            PickOrderQuickViewDetailedPanel.Destroy();
            PickOrderQuickViewDetailedPanel = null;
        }

        if (ShipOrderQuickViewDetailedPanel != null)
        {
            ShipOrderQuickViewDetailedPanel.Saved -= ShipOrderQuickViewSaved;
            ShipOrderQuickViewDetailedPanel.Destroy();
            ShipOrderQuickViewDetailedPanel = null;
        }

        // The credit, purchase order and vendor credit quick views share ShipOrderQuickViewSaved
        // with the ship order quick view, so each one detaches that same handler.
        if (CustomerCreditQuickViewDetailedPanel != null)
        {
            CustomerCreditQuickViewDetailedPanel.Saved -= ShipOrderQuickViewSaved;
            CustomerCreditQuickViewDetailedPanel.Destroy();
            CustomerCreditQuickViewDetailedPanel = null;
        }

        if (PurchaseOrderQuickViewDetailedPanel != null)
        {
            PurchaseOrderQuickViewDetailedPanel.Saved -= ShipOrderQuickViewSaved;
            PurchaseOrderQuickViewDetailedPanel.Destroy();
            PurchaseOrderQuickViewDetailedPanel = null;
        }

        if (VendorCreditQuickViewDetailedPanel != null)
        {
            VendorCreditQuickViewDetailedPanel.Saved -= ShipOrderQuickViewSaved;
            VendorCreditQuickViewDetailedPanel.Destroy();
            VendorCreditQuickViewDetailedPanel = null;
        }

        if (TransferOrderActionsManagerPanelViewModel != null)
        {
            TransferOrderActionsManagerPanelViewModel.Saved -= TransferOrderActionsManagerPanelViewModel_Saved;
            TransferOrderActionsManagerPanelViewModel.Destroy();
            TransferOrderActionsManagerPanelViewModel = null;
        }

        _hotKeysService.Dispose();

        base.DestroyInternal();
    }

    /// <summary>
    /// The id only gates the call: a null id does nothing, and any other value reloads the whole
    /// list without awaiting the reload.
    /// </summary>
    protected void UpdateShipOrder(long? id)
    {
        if (!id.HasValue) return;

        RefreshData().Forget();
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowShipOrder();
    }

    /// <summary>
    /// Builds a user task linked to the selected ship order and hands it to the user task editor
    /// through ViewParams, which must be filled before navigating. A SelectedModel is required,
    /// because its Id is read without a null check.
    /// </summary>
    protected override void AddUserTask()
    {
        var input = new OMS.Domain.Models.UserTask.UserTaskModel
        {
            EntityType = OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.ShippingOrders,
            TaskEntity = new NameDto
            {
                Id = SelectedModel.Id,
                Name = this.SelectedModel?.ShipOrder?.Name
            }
        };
        this.ViewParams["Id"] = null;
        this.ViewParams["InputModel"] = input;

        _navigationExplorer.ShowUserTaskEdit();
    }

    #endregion

    #region private methods

    /// <summary>
    /// Any change to the user settings, whatever the property, re-announces ViewAll, since that
    /// value is read from those settings.
    /// </summary>
    private void UserSettings_PropertyChanged(object sender,
        System.ComponentModel.PropertyChangedEventArgs e)
    {
        this.RaisePropertyChanged(nameof(ViewAll), doNotNotifyPropertyChanged: true);
    }

    /// <summary>
    /// First copies the current checkbox state into _selectedZoneIds. Zones not in the current list
    /// keep whatever the set already held. It then reloads the zones for the Filter, moves the zone
    /// with Id -1 to the end and drops ids the server no longer returns. For example, a set {1,5}
    /// with zone 1 unchecked and zone 2 checked becomes {2,5}. If the server returns 2, 3 and -1,
    /// the set becomes {2} and only zone 2 starts checked. The result is always true.
    /// </summary>
    private async Task<bool> UpdateZonesInfo()
    {
        if (ShippingZones == null)
        {
            ShippingZones = new System.Collections.ObjectModel.ObservableCollection<ScheduleZoneViewModel>();
        }

        foreach (var zone in ShippingZones.Where(x => x.Selected))
        {
            if (zone.Model.Id.HasValue)
            {
                _selectedZoneIds.Add(zone.Model.Id.Value);
            }
        }

        foreach (var zone in ShippingZones.Where(x => !x.Selected))
        {
            if (zone.Model.Id.HasValue)
            {
                _selectedZoneIds.Remove(zone.Model.Id.Value);
            }
        }

        var response = await _shippingScheduleService.LoadZonesInfo(Filter);

        // The entry with Id -1 is kept out of the ordered list and appended last, so it appears
        // after all real zones.
        var noneZone = response.FirstOrDefault(x => x.Id == -1);
        var zonesToAdd = response.Where(x => x.Id != -1).ToList().Select(x => new ScheduleZoneViewModel(x)
        {
            ParentViewModel = this, IsNotNeedRefresh = true
        }).ToList();

        if (noneZone != null)
        {
            zonesToAdd.Add(new ScheduleZoneViewModel(noneZone)
            {
                ParentViewModel = this, IsNotNeedRefresh = true
            });
        }

        // Drops remembered ids that are not in the fresh response, so a removed zone is not
        // selected again if it later comes back.
        _selectedZoneIds.IntersectWith(zonesToAdd.Where(z => z.Model.Id.HasValue).Select(z => z.Model.Id.Value));

        foreach (var zone in zonesToAdd)
        {
            if (zone.Model.Id.HasValue)
            {
                if (_selectedZoneIds.Contains(zone.Model.Id.Value))
                {
                    zone.SetSelection(true);
                }
            }
        }

        // The collection is replaced rather than changed in place, so bindings receive the new
        // instance through the property.
        ShippingZones = new System.Collections.ObjectModel.ObservableCollection<ScheduleZoneViewModel>(zonesToAdd);

        return true;
    }

    /// <summary>
    /// Every panel's Saved event triggers the same full list reload. It is started without
    /// awaiting, so the handler returns right away.
    /// </summary>
    private void ShipOrderScheduleViewItemsDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        RefreshData().Forget();
    }


    private void SplitShipOrderListByItemsDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        RefreshData().Forget();
    }



    private void SaleOrderListViewItemsPanelViewModelOnSaved(object sender, EventArgs e)
    {
        RefreshData().Forget();
    }
    
    private void ScheduleOrderDetailedPanel_Saved(object sender, EventArgs e)
    {
        RefreshData().Forget();
    }

    private void TransferOrderActionsManagerPanelViewModel_Saved(object sender, EventArgs e)
    {
        RefreshData().Forget();
    }

    /// <summary>
    /// Turns the pending IdNumbers into filter values. Distinct non-blank numbers are joined with
    /// commas, so "A", "A", " " and "B" give "A,B". Distinct ids go to Ids and the warehouse choice
    /// is cleared. IdNumbers is always reset to an empty list afterwards, so the same input is
    /// applied once.
    /// </summary>
    private void InitShipOrderNumber(bool setPrivate = false)
    {
        if (IdNumbers?.Count > 0)
        {
            var content = IdNumbers.Where(x => !string.IsNullOrWhiteSpace(x.Number)).Select(x => x.Number).Distinct().ToList();

            // With setPrivate the backing field is written directly and the change is raised with
            // doNotNotifyPropertyChanged, which skips the ShippingOrderNumber setter.
            if (setPrivate)
            {
                this._shippingOrderNumber = string.Join(",", content);
                this.RaisePropertyChanged(nameof(ShippingOrderNumber), doNotNotifyPropertyChanged: true);
            }
            else
            {
                ShippingOrderNumber = string.Join(",", content);
            }

            Ids = IdNumbers.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList();
            _warehouse = null;
        }

        IdNumbers = new List<NumberDto>();
    }

    /// <summary>
    /// The scheduled columns need extended search and any bucket other than UnScheduled.
    /// </summary>
    private bool ShowScheduledColumns()
    {
        return SelectedBucket != ShipOrderSchedulingBucket.UnScheduled && IsExtendedSearch;
    }

    /// <summary>
    /// Requested ship date columns are hidden only for the ShippingCancelled and PickingReview
    /// buckets.
    /// </summary>
    private bool ShowRequestedShipDateColumns()
    {
        return SelectedBucket != ShipOrderSchedulingBucket.ShippingCancelled && SelectedBucket != ShipOrderSchedulingBucket.PickingReview;
    }

    private bool ShowExtendedColumns()
    {
        return IsExtendedSearch;
    }

    private bool ShowBrandColumn()
    {
        return UseBrands && IsExtendedSearch;
    }

    private bool ShowCategoryColumn()
    {
        return UseCategories && IsExtendedSearch;
    }

    /// <summary>
    /// Sets the default date range for the current bucket. In the unscheduled and scheduled buckets
    /// the "till tomorrow" setting wins over "till today", and the end date is the last second of
    /// the chosen day with no start date. If neither setting is on, the range stays open. Shipping
    /// buckets use this month, and all other buckets get an open range.
    /// </summary>
    private void SetDefaultDateRange()
    {
        var isUnscheduledOrUnscheduledCancelledBucket = _selectedBucket == ShipOrderSchedulingBucket.UnScheduled ||
                                                        _selectedBucket == ShipOrderSchedulingBucket.UnscheduledCancelled;

        var isScheduleBucket = _selectedBucket == ShipOrderSchedulingBucket.Scheduled;

        var isShippingBucket = _selectedBucket == ShipOrderSchedulingBucket.Shipping || _selectedBucket == ShipOrderSchedulingBucket.ShippingCancelled;

        var now = DateTime.Now;

        var today = now.Date;

        var nowSeconds = now.TimeOfDay.TotalSeconds;

        // _timeOfEndDay is in seconds since midnight; when it is null the cutoff never moves. With
        // a cutoff of 61200 (17:00) and a time of 18:00 (64800 seconds), offset is 3. "Till
        // tomorrow" then ends at day D+2 23:59:59, and "till today" ends at D+1 23:59:59.
        var shouldAddDay = _timeOfEndDay is not null && nowSeconds >= _timeOfEndDay.GetValueOrDefault();

        var offset = shouldAddDay ? 3 : 2;

        // The "till today" end is always one day before the "till tomorrow" end.
        var endDateOnOffset = offset - 1;

        //default date range for None Filter Defaults

        var newDateRange = new DateRange
        {
            EndDate = null, StartDate = null
        };

        if (isUnscheduledOrUnscheduledCancelledBucket)
        {
            if (_filterShippingScheduleTillTomorrowOnUnscheduledTab)
            {
                newDateRange = new DateRange
                {
                    EndDate = today.AddDays(offset)
                        .AddSeconds(-1),
                    StartDate = null
                };
            }
            else if (_filterShippingScheduleTillTodayOnUnscheduledTab)
            {
                newDateRange = new DateRange
                {
                    EndDate = today.AddDays(endDateOnOffset)
                        .AddSeconds(-1),
                    StartDate = null
                };
            }
        }
        else if (isScheduleBucket)
        {
            if (_filterShippingScheduleTillTomorrowOnScheduledTab)
            {
                newDateRange = new DateRange
                {
                    EndDate = today.AddDays(offset)
                        .AddSeconds(-1),
                    StartDate = null
                };
            }
            else if (_filterShippingScheduleTillTodayOnScheduledTab)
            {
                newDateRange = new DateRange
                {
                    EndDate = today.AddDays(endDateOnOffset)
                        .AddSeconds(-1),
                    StartDate = null
                };
            }
        }
        else if (isShippingBucket)
        {
            newDateRange = DateRange.ThisMonth();
        }

        // The field is set directly and then announced with doNotNotifyPropertyChanged, so the
        // DateRange setter's side effects are skipped.
        _dateRange = newDateRange;
        
        RaisePropertyChanged(nameof(DateRange), doNotNotifyPropertyChanged: true);
    }

    /// <summary>
    /// Returns an empty list, never null, when there are no statuses. Selected items that are not
    /// typed for SaleOrderInventoryStatus are skipped.
    /// </summary>
    private IList<SaleOrderInventoryStatus> GetSelectedInventoryStatuses()
    {
        var selectedStatuses = new List<SaleOrderInventoryStatus>();

        if (InventoryStatuses == null || InventoryStatuses.Count == 0)
        {
            return selectedStatuses;
        }

        foreach (var status in InventoryStatuses.Where(x => x.Selected).ToList())
        {
            if (status is StatusViewModel<SaleOrderInventoryStatus> casted)
            {
                selectedStatuses.Add(casted.Value);
            }
        }

        return selectedStatuses;
    }

    /// <summary>
    /// Same pattern as the inventory statuses, but for OrderHoldOnReason values.
    /// </summary>
    private IList<OrderHoldOnReason> GetSelectedAccountStatuses()
    {
        var selectedStatuses = new List<OrderHoldOnReason>();

        if (AccountStatuses == null || AccountStatuses.Count == 0)
        {
            return selectedStatuses;
        }

        foreach (var status in AccountStatuses.Where(x => x.Selected).ToList())
        {
            if (status is StatusViewModel<OrderHoldOnReason> casted)
            {
                selectedStatuses.Add(casted.Value);
            }
        }

        return selectedStatuses;
    }

    /// <summary>
    /// The collection is always replaced, so when SaleOrderSkipAllocation is off the filter ends up
    /// empty. When it is on, Backorder comes first, followed by the statuses enabled by company
    /// settings and the DropShip module, in a fixed order.
    /// </summary>
    private void InitInventoryStatuses(OMS.Models.Shared.Settings.CompanySettingsDto companySettings,
        IList<OMS.Shared.Common.Modules.ModuleType> enabledModules)
    {
        InventoryStatuses = new OMS.Utils.ObservableRangeCollection<StatusViewModel>();

        if (!companySettings.SaleOrderSkipAllocation)
        {
            return;
        }

        var statusTypes = new List<SaleOrderInventoryStatus>
        {
            SaleOrderInventoryStatus.Backorder
        };

        if (companySettings.SaleOrderSupportBackOrder)
        {
            statusTypes.Add(SaleOrderInventoryStatus.BackOrederAllocation);
        }
        if (companySettings.ShowPointOfSale)
        {
            statusTypes.Add(SaleOrderInventoryStatus.PosComplete);
        }
        
        if (enabledModules.Contains(OMS.Shared.Common.Modules.ModuleType.DropShip))
        {
            statusTypes.Add(SaleOrderInventoryStatus.PoRecDSCreatePO);
        }

        var statusesViewModels = new List<StatusViewModel>();

        foreach (var statusType in statusTypes)
        {
            var model = new StatusViewModel<SaleOrderInventoryStatus>
            {
                ParentViewModel = this,
                Value = statusType,
                IsNotNeedRefresh = true
            };

            statusesViewModels.Add(model);
        }

        InventoryStatuses.AddRange(statusesViewModels);
    }

    /// <summary>
    /// Lists every OrderHoldOnReason except None and OnCreditRequest, in the order Enum.GetValues
    /// returns them, which is by underlying value.
    /// </summary>
    private void InitAccountStatuses()
    {
        AccountStatuses = new OMS.Utils.ObservableRangeCollection<StatusViewModel>();
        var statusesViewModels = new List<StatusViewModel>();

        var accountStatuses = Enum.GetValues<OrderHoldOnReason>()
            .Where(x => x != OrderHoldOnReason.None && x != OrderHoldOnReason.OnCreditRequest);
        
        foreach (var statusType in accountStatuses)
        {
            var model = new StatusViewModel<OrderHoldOnReason>
            {
                ParentViewModel = this,
                Value = statusType,
                IsNotNeedRefresh = true
            };

            // Only OverCreditLimit gets a fixed display name; the other statuses keep their
            // default names.
            if (statusType is OrderHoldOnReason.OverCreditLimit)
            {
                model.OverrideName = "Credit hold";
            }
            
            statusesViewModels.Add(model);
        }

        AccountStatuses.AddRange(statusesViewModels);
    }

    #endregion
}
