/*
 * Turns the view model's bucket, tab and status selections into the bucket, status and purchase
 * order method lists used for filtering, and copies server counts onto status entries. When
 * UseBuckets is set, SelectedBucket drives the results; otherwise SelectedTab and the
 * AvailableStatuses entries do. AvailableStatuses holds entries typed by PurchaseOrderStatus and
 * by PurchaseOrderMethod, so the status list and the method list are each picked out of that one
 * collection by type. MapCounters updates the entries of _allStatuses in place.
 */
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.PurchaseOrder.List
{
    public partial class PurchaseOrderListViewModel : ListViewModel<PurchaseOrderListItemModel, PurchaseOrderFilter, PurchaseOrderListItemViewModel>, IListViewModelWithStatuses, IListViewModel
    {
        #region Helper methods

        /// <summary>
        /// In bucket mode there are three outcomes: no selection gives an empty list, the value -1
        /// gives a fixed list of six buckets, and any other value gives just that bucket. Outside
        /// bucket mode the selected tab supplies the buckets.
        /// </summary>
        private IList<PurchaseOrderBucket> GetSelectedBuckets()
        {
            if (UseBuckets)
            {
                if (SelectedBucket == null)
                {
                    return new List<PurchaseOrderBucket>();
                }
                if ((int)SelectedBucket == -1)
                {
                    // Completed is not among these six buckets.
                    return new List<PurchaseOrderBucket> { PurchaseOrderBucket.Open, PurchaseOrderBucket.Dropship, PurchaseOrderBucket.Closed, PurchaseOrderBucket.Draft, PurchaseOrderBucket.AwaitingConfirmation, PurchaseOrderBucket.ScheduleSubmitted };
                }
                return new List<PurchaseOrderBucket> { (PurchaseOrderBucket)SelectedBucket };
            }

            return SelectedTab.GetBuckets();
        }

        /// <summary>
        /// A null SelectedBucket becomes the enum's default, which casts to 0 rather than -1. It
        /// therefore enters the inner branch, matches neither Draft nor Completed, and returns an
        /// empty list. Only -1, or bucket mode being off, reaches the AvailableStatuses query.
        /// </summary>
        private IList<PurchaseOrderStatus> GetSelectedStatuses()
        {
            if (UseBuckets)
            {
                if ((int)SelectedBucket.GetValueOrDefault() != -1)
                {
                    if (SelectedBucket == PurchaseOrderBucket.Draft)
                    {
                        // For Draft the single SelectedStatus value is used, not the status
                        // checkboxes.
                        return new List<PurchaseOrderStatus>(){SelectedStatus};
                    }
                    else if (SelectedBucket == PurchaseOrderBucket.Completed && ExcludeVoid)
                    {
                        return new List<PurchaseOrderStatus> { PurchaseOrderStatus.Closed };
                    }
                    else
                    {
                        // Every concrete bucket apart from Draft and Completed-with-ExcludeVoid
                        // sends no status filter.
                        return new List<PurchaseOrderStatus>();
                    }

                }
            }

            // When AllStatusesSelected is true, every status-typed entry is included whatever its
            // Selected flag; method-typed entries are skipped.
            return AvailableStatuses
                .Where(x => x is StatusViewModel<PurchaseOrderStatus> && (AllStatusesSelected || x.Selected))
                .Cast<StatusViewModel<PurchaseOrderStatus>>()
                .Select(x => x.Value)
                .ToList();
        }

        /// <summary>
        /// In bucket mode the method list is always empty. Otherwise it is built from the
        /// method-typed entries, using the same selection rule as the statuses.
        /// </summary>
        private IList<PurchaseOrderMethod> GetSelectedMethods()
        {
            if (UseBuckets)
            {
                return new List<PurchaseOrderMethod>();
            }

            return AvailableStatuses
                .Where(x => x is StatusViewModel<PurchaseOrderMethod> && (AllStatusesSelected || x.Selected))
                .Cast<StatusViewModel<PurchaseOrderMethod>>()
                .Select(x => x.Value)
                .ToList();
        }

        private void MapCounters(PurchaseOrderCounters counter)
        {
            // A null counter object leaves every existing Counter value as it was.
            if(counter == null)
            {
                return;
            }

            foreach (var item in _allStatuses)
            {
                if (item is StatusViewModel<PurchaseOrderStatus> vm)
                {
                    // Status values with no case here keep their previous Counter.
                    switch (vm.Value)
                    {
                        case PurchaseOrderStatus.NotReceived:
                            vm.Counter = counter.NotReceivedCount;
                            break;
                        case PurchaseOrderStatus.PartialReceived:
                            vm.Counter = counter.PartialReceivedCount;
                            break;
                        case PurchaseOrderStatus.Received:
                            vm.Counter = counter.ReceivedCount;
                            break;
                        case PurchaseOrderStatus.DropShipInProcess:
                            vm.Counter = counter.DropshipInProcessCount;
                            break;
                        case PurchaseOrderStatus.DropshipShipped:
                            vm.Counter = counter.DropshipShippedCount;
                            break;
                        case PurchaseOrderStatus.Closed:
                            vm.Counter = counter.ClosedStatusCount;
                            break;
                        case PurchaseOrderStatus.Void:
                            vm.Counter = counter.VoidCount;
                            break;
                        case PurchaseOrderStatus.AwaitingConfirmation:
                            vm.Counter = counter.AwaitingConfirmationCount;
                            break;
                        case PurchaseOrderStatus.DropshipOnHold:
                            vm.Counter = counter.DropShipOnHoldCount;
                            break;
                    }
                }
                else if (item is StatusViewModel<PurchaseOrderMethod> vmm)
                {
                    // Any method other than DropShip gets the non-drop-ship draft count.
                    if (vmm.Value == PurchaseOrderMethod.DropShip)
                    {
                        vmm.Counter = counter.DropShipDraftCount;
                    }
                    else
                    {
                        vmm.Counter = counter.NonDropShipDraftCount;
                    }
                    
                }
            }
        }

        #endregion
    }
}
