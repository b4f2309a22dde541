/*
 * Builds and reads the status, inventory-status and hold-reason selection lists for the sale order
 * list. The Init methods create StatusViewModel items that point back to this view model.
 * InitStatuses has to fill _allStatuses before InitAvailableStatuses picks items from it, and that
 * pick depends on ShowBuckets, SelectedBucket and SelectedTab. CheckSelection recomputes the "all
 * selected" flags after items are toggled. The GetSelected methods turn the current items and
 * bucket into lists of enum values, and the counter methods copy totals from a SaleOrderCounters
 * into the matching items.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.SaleOrder.List
{
    public partial class SaleOrdersListViewModel : SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>, IListViewModelWithStatuses
    {
        /// <summary>
        /// Recomputes the three "all selected" flags from the items' Selected states and notifies
        /// their dependent properties; a list that is empty is skipped and its flag keeps its
        /// previous value.
        /// </summary>
        public void CheckSelection()
        {
            if (AvailableStatuses.Count > 0)
            {
                // Selecting nothing counts the same as selecting everything. For example, 4 items
                // with 0 selected gives true, 4 of 4 gives true, and 2 of 4 gives false.
                _allStatusesSelected = AvailableStatuses.All(x => x.Selected) || AvailableStatuses.Count(x => x.Selected) == 0;
                RaisePropertyChanged(() => AllStatusesSelected);
                RaisePropertyChanged(() => CanUnselectAll);
            }
            if (InventoryStatuses.Count > 0)
            {
                _allInventoryStatusesSelected = InventoryStatuses.All(x => x.Selected) || InventoryStatuses.Count(x => x.Selected) == 0;
                RaisePropertyChanged(() => AllInventoryStatusesSelected);
                RaisePropertyChanged(() => CanUnselectAllInventoryStatuses);
            }
            if (AccountStatuses.Count > 0)
            {
                _allAccountStatusesSelected = AccountStatuses.All(x => x.Selected) || AccountStatuses.Count(x => x.Selected) == 0;
                RaisePropertyChanged(() => AllAccountStatusesSelected);
                RaisePropertyChanged(() => CanUnselectAllAccountStatuses);
            }
        }

        /// <summary>
        /// Creates one item per SaleOrderStatus except None, so later lookups by value can only
        /// succeed for statuses other than None.
        /// </summary>
        private void InitStatuses()
        {
            _allStatuses = new List<StatusViewModel>();

            var values = Enum.GetValues(typeof(SaleOrderStatus)).Cast<SaleOrderStatus>().Where(x => x != SaleOrderStatus.None).ToList();
            foreach (var status in values)
            {
                var statusViewModel = new StatusViewModel<SaleOrderStatus>
                {
                    ParentViewModel = this,
                    Value = status,
                    IsNotNeedRefresh = true,
                };
                if (status == SaleOrderStatus.ProcessedEstimate)
                {
                    // Only ProcessedEstimate gets a display name set here; every other status
                    // keeps the item's default name.
                    statusViewModel.OverrideName = "Processed Estimate";
                }
                _allStatuses.Add(statusViewModel);
            }

            // Must run after _allStatuses is filled, because InitAvailableStatuses selects its
            // items from that list.
            InitAvailableStatuses();
        }

        /// <summary>
        /// Rebuilds AvailableStatuses for the current tab or bucket. All items are cleared first,
        /// so a new tab or bucket starts with nothing explicitly selected.
        /// </summary>
        private void InitAvailableStatuses()
        {
            foreach (var vm in _allStatuses)
            {
                // Resets every item, including items that will not be shown, so stale selections
                // cannot reappear when their status becomes available again.
                vm.SetSelection(false);
            }

            IList<SaleOrderStatus> availableSaleOrderStatuses;
            if (!ShowBuckets)
            {
                // Without buckets, the tab decides the statuses, and the estimates-only flag is
                // passed on to it.
                availableSaleOrderStatuses = SelectedTab.GetAvailableStatuses(ShowOnlyEstimates);
            }
            else if (SelectedBucket == SaleOrderBucket.All)
            {
                availableSaleOrderStatuses = new List<SaleOrderStatus>
                {
                    SaleOrderStatus.OnHold,
                    SaleOrderStatus.Finalized,

                    SaleOrderStatus.WaitingForShipment,
                    SaleOrderStatus.Picking,
                    SaleOrderStatus.InProcess,

                    SaleOrderStatus.Completed,
                    SaleOrderStatus.Invoiced,
                    SaleOrderStatus.Void,
                };
            }
            else
            {
                // A specific bucket shows no status list; GetSelectedStatuses derives the statuses
                // from the bucket itself. This path returns before the flag and notifications
                // below are updated.
                AvailableStatuses = new ObservableRangeCollection<StatusViewModel>(); // empty
                return;
            }

            // First requires every status in the list to have an item in _allStatuses; otherwise
            // it throws. The order of the result follows the available list, not the enum.
            var availableStatuses = availableSaleOrderStatuses
                .Select(saleOrderStatus => _allStatuses.First(x => x is StatusViewModel<SaleOrderStatus> x1 && x1.Value == saleOrderStatus))
                .ToList();

            // The existing collection is refilled in place when it exists, so anything bound to it
            // sees the change through its collection events instead of through a new instance.
            if (AvailableStatuses is not null)
            {
                AvailableStatuses.Clear();
                AvailableStatuses.AddRange(availableStatuses);
            }
            else AvailableStatuses = new ObservableRangeCollection<StatusViewModel>(availableStatuses);

        
            // Nothing is selected after the reset, which CheckSelection also treats as all
            // selected.
            _allStatusesSelected = true;

            RaisePropertyChanged(() => AllStatusesSelected);
            RaisePropertyChanged(() => CanUnselectAll);
        }

        /// <summary>
        /// Returns the sale order statuses for the current tab or bucket. A specific bucket maps to
        /// fixed statuses, while tab mode and the All bucket read the checked items.
        /// </summary>
        private IList<SaleOrderStatus> GetSelectedStatuses()
        {
            if (ShowBuckets && SelectedBucket != SaleOrderBucket.All)
            {
                if (SelectedBucket == SaleOrderBucket.Open || SelectedBucket == SaleOrderBucket.WaitingForPickupOrFulfilled)
                {
                    if (SelectedStatus == SaleOrderStatus.None)
                    {
                        if (SelectedBucket == SaleOrderBucket.Open)
                        {
                            // For the Open bucket with no status chosen, all statuses of the All
                            // tab are used, and Draft is kept only when ShowDraftSo is set.
                            return SaleOrderListTab.All.GetAvailableStatuses(ShowOnlyEstimates).Where(x => ShowDraftSo || x != SaleOrderStatus.Draft).ToList();
                        }
                        else if (SelectedBucket == SaleOrderBucket.WaitingForPickupOrFulfilled)
                        {
                            return SaleOrderListTab.Fulfillment.GetAvailableStatuses(ShowOnlyEstimates);
                        }
                        else return new List<SaleOrderStatus>();
                    }                    
                    else if(SelectedBucket == SaleOrderBucket.WaitingForPickupOrFulfilled && SelectedStatus == SaleOrderStatus.WaitingForPickup)
                    {
                        // Choosing WaitingForPickup in this bucket also includes Fulfilled and
                        // Packed, so the list has three entries.
                        return new List<SaleOrderStatus>() { SaleOrderStatus.WaitingForPickup, SaleOrderStatus.Fulfilled, SaleOrderStatus.Packed };
                    }
                    return new List<SaleOrderStatus> { SelectedStatus };
                }
                else if (SelectedBucket == SaleOrderBucket.Void)
                {
                    if (ExcludeVoid)
                    {
                        // The Void bucket returns Void only when ExcludeVoid is set; otherwise it
                        // and any other bucket fall through to an empty list.
                        return new List<SaleOrderStatus>() { SaleOrderStatus.Void };
                    }
                }
                return new List<SaleOrderStatus>();
            }

            var result = new List<SaleOrderStatus>();
            if (AvailableStatuses == null) return result;

            // When AllStatusesSelected is true, every available status is returned whatever its
            // own Selected value. For example, 9 available statuses with none checked return all 9
            // after CheckSelection has run.
            result.AddRange(AvailableStatuses.Where(x => AllStatusesSelected || x.Selected)
                .Select(x => x as StatusViewModel<SaleOrderStatus>)
                .Where(x => x != null)
                .Select(x => x.Value));

            return result;
        }
        /// <summary>
        /// Returns only checked inventory statuses. Unlike sale order statuses, no "all selected"
        /// fallback applies, so nothing checked gives an empty list.
        /// </summary>
        private IList<SaleOrderInventoryStatus> GetSelectedInventoryStatuses()
        {
            var result = new List<SaleOrderInventoryStatus>();
            if (InventoryStatuses == null || InventoryStatuses.Count == 0) return result;

            result.AddRange(InventoryStatuses.Where(x => x.Selected)
                .ToList()
                .Select(x => x as StatusViewModel<SaleOrderInventoryStatus>)
                .Where(x => x != null)
                .Select(x => x.Value));

            return result;
        }

        /// <summary>
        /// Returns the checked hold reasons; the result is empty when the list is missing, empty or
        /// has nothing checked.
        /// </summary>
        private IList<OrderHoldOnReason> GetSelectedAccountStatuses()
        {
            var result = new List<OrderHoldOnReason>();
            if (AccountStatuses == null || AccountStatuses.Count == 0) return result;

            result.AddRange(AccountStatuses.Where(x => x.Selected)
                .ToList()
                .Select(x => x as StatusViewModel<OrderHoldOnReason>)
                .Where(x => x != null)
                .Select(x => x.Value));

            return result;
        }

        /// <summary>
        /// In bucket mode, the All bucket expands to five fixed buckets, and any other bucket is
        /// returned alone. Outside bucket mode, the tab's buckets are used, and the result is null
        /// if the tab returns none.
        /// </summary>
        public IList<SaleOrderBucket> GetSelectedBuckets()
        {
            if (ShowBuckets)
            {
                if (SelectedBucket == SaleOrderBucket.All)
                {
                    return new List<SaleOrderBucket>
                    {
                        SaleOrderBucket.WaitingForAction,
                        SaleOrderBucket.ReadyToShipForDelivery,
                        SaleOrderBucket.ReadyToPickup,
                        SaleOrderBucket.ReadyToOutFulfillment,
                        SaleOrderBucket.Pending,
                    };
                }
                else return new List<SaleOrderBucket> { SelectedBucket };
            }
            // For example, an estimates-only view whose tab has no WaitingForPickupOrFulfilled
            // bucket gets an empty list; a tab without buckets (All, Active, Quotes) sends none.
            return SelectedTab.GetBuckets()?.Where(x => !ShowOnlyEstimates || x == SaleOrderBucket.WaitingForPickupOrFulfilled).ToList();
        }

        /// <summary>
        /// Fills InventoryStatuses from company settings. companySettings is dereferenced, so it
        /// must not be null.
        /// </summary>
        private void InitInventoryStatuses(CompanySettingsDto companySettings)
        {
            InventoryStatuses = new ObservableRangeCollection<StatusViewModel>();

            // When SaleOrderSkipAllocation is false, the list stays empty, and CheckSelection and
            // GetSelectedInventoryStatuses then skip it.
            if (companySettings.SaleOrderSkipAllocation == false) return;

            // NotReserved is always first. Backorder and WalkIn are appended in that order only
            // when their settings are on, so there are 1 to 3 items.
            var statuses = new List<SaleOrderInventoryStatus>
            {
                SaleOrderInventoryStatus.NotReserved
            };
            if (companySettings.SaleOrderSupportBackOrder)
                statuses.Add(SaleOrderInventoryStatus.Backorder);
            if (companySettings.ShowPointOfSale)
                statuses.Add(SaleOrderInventoryStatus.WalkIn);

            var vms = new List<StatusViewModel>();
            foreach (var status in statuses)
            {
                var statusViewModel = new StatusViewModel<SaleOrderInventoryStatus>
                {
                    ParentViewModel = this,
                    Value = status,
                    IsNotNeedRefresh = true,
                };
                vms.Add(statusViewModel);
            }
            InventoryStatuses.AddRange(vms);
        }

        private void InitAccountStatuses()
        {
            AccountStatuses = new ObservableRangeCollection<StatusViewModel>();

            var vms = new List<StatusViewModel>();
            // Every hold reason except None and Staging gets an item, in enum order.
            foreach (var status in Enum.GetValues<OrderHoldOnReason>().Where(x => x != OrderHoldOnReason.None && x != OrderHoldOnReason.Staging))
            {
                var statusViewModel = new StatusViewModel<OrderHoldOnReason>
                {
                    ParentViewModel = this,
                    Value = status,
                    IsNotNeedRefresh = true,
                };
                vms.Add(statusViewModel);
            }
            AccountStatuses.AddRange(vms);
        }

        private void MapLeftMenuInventoryStatusCounters(SaleOrderCounters counter)
        {
            // A null result is replaced with a new SaleOrderCounters, so the counters take that
            // object's default values instead of throwing.
            counter ??= new SaleOrderCounters();
            foreach (var vm in InventoryStatuses)
            {
                // Items of another generic type are skipped, and values without a case below keep
                // their current Counter.
                if (vm is not StatusViewModel<SaleOrderInventoryStatus> status) continue;

                switch (status.Value)
                {
                    case SaleOrderInventoryStatus.NotReserved:
                        status.Counter = counter.NotReservedCount;
                        break;
                    case SaleOrderInventoryStatus.Backorder:
                        status.Counter = counter.BackorderCount;
                        break;
                    case SaleOrderInventoryStatus.WalkIn:
                        status.Counter = counter.WalkInCount;
                        break;
                }
            }
        }
        private void MapLeftMenuAccountStatusCounters(SaleOrderCounters counter)
        {
            // The same null handling applies. Only PastDue, ManualHold and OverCreditLimit are
            // updated, so any other hold reason keeps its earlier Counter.
            counter ??= new SaleOrderCounters();
            foreach (var vm in AccountStatuses)
            {
                if (vm is not StatusViewModel<OrderHoldOnReason> status) continue;

                switch (status.Value)
                {
                    case OrderHoldOnReason.PastDue:
                        status.Counter = counter.PastDueCount;
                        break;
                    case OrderHoldOnReason.ManualHold:
                        status.Counter = counter.ManualHoldCount;
                        break;
                    case OrderHoldOnReason.OverCreditLimit:
                        status.Counter = counter.OverCreditLimitCount;
                        break;
                }
            }
        }
    }
}
