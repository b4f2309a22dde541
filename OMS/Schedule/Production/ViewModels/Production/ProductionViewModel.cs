/*
 * Drives the production schedule list on top of ScheduleBaseListViewModel. It adds batch number
 * and bucket filters and maps each ProductionListModel to a row grouped by scheduled date. After
 * every load it marks each date group's first and last rows and fetches per-day capacity data for
 * the last rows. A child ProductionJobItemsViewModel is given this view model as its parent and is
 * reloaded whenever the list loads or the selection changes. Read state is changed locally for
 * selected rows; marking unread goes through the scheduling service and is followed by a refresh.
 */
using OMS.Remote.Services.Customer;
using OMS.Models.Schedule.Production.Enums;
using OMS.Schedule.Common.ViewModels;
using OMS.Schedule.Production.Models;
using OMS.Schedule.Production.Models.Filter;
using OMS.Schedule.Production.Services;
using OMS.Schedule.Production.ViewModels.Production.ProductionItems;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Schedule.Production.ViewModels.Production
{
    public class ProductionViewModel : ScheduleBaseListViewModel<ProductionListModel, ProductionFilterModel, ProductionListItemViewModel>
    {
        /// <summary>
        /// The same service instance handed to the base class, kept here for the
        /// production-specific calls.
        /// </summary>
        private readonly ProductionSchedulingService _service;
        private ProductionBucket _bucket;
        private string _batchNumber;
        private bool _selectAll;

        public ProductionViewModel(ProductionJobItemsViewModel productionJobItemsViewModel, ViewParams viewParams, ProductionSchedulingService service,
            NavigationManager navigationManager, Messenger messenger, CustomerService customerService,
            MessageDialog messageDialog, ITransactionNavigationHelper transactionNavigationHelper)
            : base(viewParams, service, navigationManager, messenger, customerService, messageDialog, transactionNavigationHelper)
        {
            _service = service;
            ProductionJobItemsViewModel = productionJobItemsViewModel;
            // Linked in the constructor, so the child already has its parent before
            // SelectionChanged or ActionAfterLoad call its LoadItems.
            ProductionJobItemsViewModel.ParentViewModel = this;
        }

        public bool SelectAll => _selectAll;
        public string BatchNumber
        {
            get => _batchNumber;
            set
            {
                // The additional filters are refreshed only when SetPropertyWithSearch reports a
                // change. Forget starts that refresh without awaiting it.
                if (SetPropertyWithSearch(() => BatchNumber, ref _batchNumber, value))
                {
                    RefreshAdditionalFilters().Forget();
                }
            }
        }

        public ProductionJobItemsViewModel ProductionJobItemsViewModel { get; }
        /// <summary>
        /// Unlike BatchNumber, changing Bucket does not refresh the additional filters.
        /// </summary>
        public ProductionBucket Bucket { get => _bucket; set => SetPropertyWithSearch(() => Bucket, ref _bucket, value); }
        public override void SelectionChanged(ProductionListItemViewModel viewModel)
        {
            // Called from a row's Selected setter. It reloads the job items without appending
            // (concat false), without awaiting, and then re-evaluates command availability.
            ProductionJobItemsViewModel.LoadItems(false).Forget();
            RaiseCanExecuteChanged();
        }

        #region Overrides
        protected override void ApplySearchParams()
        {
            // After the base has filled its parameters, the current Bucket and BatchNumber are
            // written into Filter.
            base.ApplySearchParams();

            Filter.Bucket = Bucket;
            Filter.BatchNumber = BatchNumber;
        }

        protected override IEnumerable<ProductionListItemViewModel> MapSearchResultToItems(System.Collections.Generic.IEnumerable<ProductionListModel> items)
        {
            // GroupDate drops the time of day, so rows scheduled at 08:00 and 15:00 on the same
            // day share one group.
            return items.Select(x => new ProductionListItemViewModel(x, this) { GroupDate = x.ScheduledDate?.Date });
        }

        protected override void InitFilterParams()
        {
            // Only the batch number is taken from the incoming filter. It is set through the
            // field, which bypasses SetPropertyWithSearch and RefreshAdditionalFilters, and the
            // change is then raised for the view.
            var filterParams = ViewParams.Get<ProductionFilterModel>("InputFilterParams");

            if (filterParams != null)
            {
                _batchNumber = filterParams.BatchNumber;
                RaisePropertyChanged(() => BatchNumber);
            }
        }

        protected override async Task ActionAfterLoad(bool concat)
        {
            // First flags are only set to true here; last flags move to the group's current last row; e.g. dates {3 Jan, 3 Jan, 4 Jan} mark
            // rows 1 and 3 first and rows 2 and 3 last.
            var distinctDates = Items.Select(x => x.GroupDate).Distinct().ToList();

            foreach (var date in distinctDates)
            {
                var firstItem = Items.FirstOrDefault(x => x.GroupDate == date);

                if (firstItem != null)
                {
                    firstItem.FirstItemInGroup = true;
                }

                var lastItem = Items.LastOrDefault(x => x.GroupDate == date);

                // A row that was last but no longer is loses its flag and both lists, so each
                // group shows capacity on one row only.
                foreach (var staleItem in Items.Where(x => x.GroupDate == date && x.LastItemInGroup && x != lastItem))
                {
                    staleItem.LastItemInGroup = false;
                    staleItem.PerformersInfo = default;
                    staleItem.ZonesInfo = default;
                }

                if (lastItem != null)
                {
                    lastItem.LastItemInGroup = true;
                }
            }

            // Null group dates are left out, so the service is asked once for each distinct
            // non-null date.
            var dayPlanings = await _service.GetDayProductionPlaning(distinctDates.Where(x => x != null).Select(x => x.Value).ToList());

            foreach (var item in Items.Where(x => x.LastItemInGroup))
            {
                // Matched by date. A last row whose date has no planning entry keeps the lists it
                // already had.
                var dayPlaning = dayPlanings.FirstOrDefault(x => x.Date == item.GroupDate);

                if (dayPlaning != null)
                {
                    item.PerformersInfo = dayPlaning.PerformerDayCapacityInfo;
                    item.ZonesInfo = dayPlaning.ZoneDayInfo;
                }
            }

            // The job items are reloaded last, after the flags and capacity data are in place,
            // with concat passed on.
            await ProductionJobItemsViewModel.LoadItems(concat);
        }

        protected override async Task ClearFilter()
        {
            // Reset through the field, skipping SetPropertyWithSearch; the base then clears the
            // remaining filter state.
            _batchNumber = default;
            RaisePropertyChanged(() => BatchNumber);
            await base.ClearFilter();
        }
        #endregion

        public override void MarkSelectedAsRead()
        {
            // Only the UnRead flag of selected unread rows changes, written through to each row's
            // model; no service call is made.
            foreach (var item in Items.Where(x => x.Selected && x.UnRead))
            {
                item.UnRead = false;
            }
        }

        public async Task MarkAsUnread(IList<long> ids)
        {
            // Marking unread goes to the service first, and RefreshData then reloads the list.
            await _service.MarkAsUnRead(ids);
            await RefreshData();
        }
    }
}
