/*
 * Lists the open order items of the given sale orders and lets the user choose a new status per
 * item, then saves the choices. InitData stores the parameter and calls LoadData. LoadData reads
 * company flags, fetches items in nine statuses, wraps each in a row view model that points back
 * to this panel, and builds the distinct status list used for filtering. RefreshView rebinds the
 * default collection view with ItemsFilter, which applies the chosen statuses and item.
 * BulkSetStatus fills SelectedStatus on rows, and Save sends every row that has one to the service
 * before the base save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.List.UpdateSaleOrderItemsStatus.Models;
using System.Collections.ObjectModel;
using OMS.Core.Providers;

namespace OMS.ViewModels.SaleOrder.List.UpdateSaleOrderItemsStatus
{
    public class UpdateSaleOrderItemsStatusPanelViewModel : DetailedPanelViewModel<UpdateSaleOrderItemsStatusPanelModel>
    {
        #region Private members

        /// <summary>
        /// Starts as an empty collection so Items is never null before loading. LoadData replaces
        /// the instance, which is why RefreshView fetches the default view again each time.
        /// </summary>
        private ObservableCollection<UpdateSaleOrderItemsStatusPanelItemViewModel> _items = new ObservableCollection<UpdateSaleOrderItemsStatusPanelItemViewModel>();
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly ItemService _itemService;
        private readonly CompanySettingsProvider _companySettingsProvider;

        private bool _selectAll;

        private ICollectionView _itemsView;

        private ObservableRangeCollection<SaleOrderItemStatus> _selectedStatuses;
        private ObservableRangeCollection<SellingItemModel> _filterItems;
        private SellingItemModel _selectedFilterItem;

        #endregion

        #region Constructor

        public UpdateSaleOrderItemsStatusPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, SaleOrderItemService saleOrderItemService, ItemService itemService,
            CompanySettingsProvider companySettingsProvider)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _saleOrderItemService = saleOrderItemService;
            _itemService = itemService;
            _companySettingsProvider = companySettingsProvider;
        }

        #endregion

        #region Properties

        #region Commands

        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);

        public DelegateCommand BulkSetStatusCommand => GetCommand(() => BulkSetStatusCommand, BulkSetStatus);

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

        #endregion

        #region Lists for binding

        public ObservableCollection<UpdateSaleOrderItemsStatusPanelItemViewModel> Items => _items;

        private ObservableRangeCollection<SaleOrderItemStatus> _filterStatuses;

        public ObservableRangeCollection<SaleOrderItemStatus> FilterStatuses => _filterStatuses;

        /// <summary>
        /// The setter stores the value and reapplies the filter. It raises no property change of
        /// its own.
        /// </summary>
        public ObservableRangeCollection<SaleOrderItemStatus> SelectedStatuses { get => _selectedStatuses; set { _selectedStatuses = value; _ = RefreshView(); } }

        public ObservableRangeCollection<SellingItemModel> FilterItems { get => _filterItems; set => SetProperty(() => FilterItems, ref _filterItems, value); }

        #endregion

        #region Selected items

        /// <summary>
        /// Each assignment re-filters the view. The returned task is discarded.
        /// </summary>
        public SellingItemModel SelectedFilterItem { get => _selectedFilterItem; set { _selectedFilterItem = value; RaisePropertyChanged(() => SelectedFilterItem); _ = RefreshView(); } }

        #endregion

        #region Flags

        /// <summary>
        /// Passed to the item search as ExcludeStorageLocations.
        /// </summary>
        public bool DontAutomaticallyAllocateFromStorageLocation { get; set; }

        /// <summary>
        /// Indicates wheter all or none items are selected
        /// </summary>
        public bool SelectAll => _selectAll;

        private bool _supportBackOrder;

        public bool SupportBackOrder => _supportBackOrder;

        private bool _canSkipAllocation;

        public bool CanSkipAllocation => _canSkipAllocation;

        #endregion

        #region Other

        public ICollectionView ItemsView => _itemsView;

        #endregion

        #endregion

        #region Command methods

        /// <summary>
        /// Only rows with a SelectedStatus are sent, taken from Items rather than the filtered
        /// view, so rows hidden by a filter are saved too. For example, five rows where two have a
        /// chosen status produce two update entries. base.Save runs only after the bulk update
        /// completes without throwing.
        /// </summary>
        protected override async Task Save()
        {
            var model = new LoadOrderItemsInfoForReserveModel
            {
                ItemInfos = Items.Where(x => x.SelectedStatus.HasValue).Select(x => new UpdateSaleOrderItemStatusModel
                {
                    SaleOrderId = x.Model.OrderId,
                    SaleOrderItemId = x.Model.Id.Value,
                    Status = x.SelectedStatus.Value
                }).ToList()
            };

            await _saleOrderItemService.BulkUpdateStatus(model.ItemInfos);

            await base.Save();
        }

        /// <summary>
        /// Acts on selected rows, or on every row when none are selected, including rows the filter
        /// hides. BackOrder is kept only where stock covers the order. With AvailableQty 10 and
        /// Ordered 8, a row becomes BackOrder. With AvailableQty 3 it becomes Transfer if
        /// processed, otherwise Purchase. For any other requested status, processed rows always end
        /// up as Transfer.
        /// </summary>
        private void BulkSetStatus(SaleOrderItemStatus status)
        {
            var items = Items.Where(x => x.Selected).ToList();
            if (items.Count == 0)
            {
                items = Items.ToList();
            }

            foreach (var item in items)
            {
                if (status == SaleOrderItemStatus.BackOrder)
                {
                    if (item.AvailableQty >= item.Ordered)
                    {
                        item.SelectedStatus = SaleOrderItemStatus.BackOrder;
                    }
                    else
                    {
                        if (item.IsProcessed)
                        {
                            item.SelectedStatus = SaleOrderItemStatus.Transfer;
                        }
                        else
                        {
                            item.SelectedStatus = SaleOrderItemStatus.Purchase;
                        }
                    }
                }
                else
                {
                    if (item.IsProcessed && status != SaleOrderItemStatus.Transfer)
                    {
                        item.SelectedStatus = SaleOrderItemStatus.Transfer;
                    }
                    else
                    {
                        item.SelectedStatus = status;
                    }
                }
            }
        }

        /// <summary>
        /// The fields are set directly so the property setters do not each trigger a refresh, and
        /// one RefreshView follows. The empty status collection counts as no status restriction in
        /// ItemsFilter.
        /// </summary>
        private void ClearFilter()
        {
            _selectedFilterItem = null;
            _selectedStatuses = new ObservableRangeCollection<SaleOrderItemStatus>();
            RaisePropertyChanged(() => SelectedFilterItem);
            RaisePropertyChanged(() => SelectedStatuses);

            _ = RefreshView();
        }

        /// <summary>
        /// Searches sale-order items by name, one page at a time. A Skip of 0 starts a new list,
        /// and later pages are appended. The result is true when the page returned anything.
        /// </summary>
        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var searchFilter = new SellingItemFilter
            {
                Name = filter.Search,
                UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
                ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation,
                Skip = filter.Skip,
                Take = filter.Take
            };
            var items = await _itemService.Search(searchFilter);
            if (filter.Skip == 0)
            {
                FilterItems = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                FilterItems.AddRange(items);
            }

            return items.Any();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Runs as async void, so exceptions from LoadData are not seen by the caller. If there are
        /// no order ids, nothing is loaded and Items stays empty.
        /// </summary>
        protected override async void InitData(UpdateSaleOrderItemsStatusPanelModel param)
        {
            base.Model = param;
            if (Model.SaleOrderIds == null || Model.SaleOrderIds.Count == 0)
            {
                return;
            }

            await LoadData();
        }

        /// <summary>
        /// Refresh only reapplies the filter to the loaded rows and does not fetch from the service
        /// again.
        /// </summary>
        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            return RefreshView();
        }

        /// <summary>
        /// Resets the same filter state as ClearFilter and empties the rows, but does not rebuild
        /// the view.
        /// </summary>
        protected override void ClearDataInternal()
        {
            _selectedFilterItem = null;
            _selectedStatuses = new ObservableRangeCollection<SaleOrderItemStatus>();
            RaisePropertyChanged(() => SelectedStatuses);
            RaisePropertyChanged(() => SelectedFilterItem);
            Items?.Clear();
        }

        #endregion

        #region Private methods

        private async Task<bool> LoadData()
        {
            var companySettings = await _companySettingsProvider.Get();
            // Missing settings leave both flags false.
            _supportBackOrder = companySettings?.SaleOrderSupportBackOrder ?? false;
            _canSkipAllocation = companySettings?.SaleOrderSkipAllocation ?? false;

            // Only items in these nine statuses are requested, so items in any other status never
            // appear in the panel.
            var searchFilter = new LoadOrderItemsInfoForReserveModel
            {
                SaleOrderIds = Model.SaleOrderIds,
                Statuses = new List<SaleOrderItemStatus>
                {
                    SaleOrderItemStatus.New,
                    SaleOrderItemStatus.Ordered,
                    SaleOrderItemStatus.Transfer,
                    SaleOrderItemStatus.Purchase,
                    SaleOrderItemStatus.StockCheck,
                    SaleOrderItemStatus.Ready,
                    SaleOrderItemStatus.Reserved,
                    SaleOrderItemStatus.BackOrder,
                    SaleOrderItemStatus.VariationBackorder
                }
            };

            var orderItems = await _saleOrderItemService.LoadSaleOrderItemsInfoForReserve(searchFilter);
            var items = new List<UpdateSaleOrderItemsStatusPanelItemViewModel>();
            foreach (var orderItem in orderItems)
            {
                // Each row shares this panel's validation, navigation and messenger instances and
                // gets its own resolved navigation helper.
                var item = new UpdateSaleOrderItemsStatusPanelItemViewModel(ValidationManager, NavigationManager, Messenger, ViewParams,
                    DependencyLocatorBase.Resolve<ITransactionNavigationHelper>())
                {
                    Model = orderItem,
                    ParentViewModel = this,
                };
                items.Add(item);
            }

            _items = new ObservableCollection<UpdateSaleOrderItemsStatusPanelItemViewModel>(items);
            // The filter offers only statuses present in the loaded items, without duplicates and
            // ordered by underlying enum value. For example, three items in two distinct statuses
            // give two entries.
            var statuses = orderItems.Select(x => (SaleOrderItemStatus)x.Status).Distinct().OrderBy(x => x).ToList();
            _filterStatuses = new ObservableRangeCollection<SaleOrderItemStatus>(statuses);
            RaisePropertyChanged(() => FilterStatuses);

            await RefreshView();

            return true;
        }

        private async Task RefreshView()
        {
            // WPF returns the default view bound to this collection instance, so the view stays
            // current after _items is replaced. Filter is reassigned and Refresh re-evaluates
            // every row before ItemsView is raised.
            _itemsView = CollectionViewSource.GetDefaultView(Items);
            _itemsView.Filter = ItemsFilter;
            _itemsView.Refresh();
            RaisePropertyChanged(() => ItemsView);
        }

        /// <summary>
        /// A row passes when no statuses are chosen or its Status is among them, and also when no
        /// item with an Id is chosen or its ItemId matches. For example, with statuses New and
        /// Purchase and no item chosen, a Ready row is hidden. Objects that are not rows are
        /// rejected.
        /// </summary>
        private bool ItemsFilter(object obj)
        {
            if (obj is UpdateSaleOrderItemsStatusPanelItemViewModel item)
            {
                if ((SelectedStatuses == null || SelectedStatuses.Count == 0 || SelectedStatuses.Contains(item.Status))
                    && (SelectedFilterItem == null || !SelectedFilterItem.Id.HasValue || item.Model.ItemId == SelectedFilterItem.Id.Value))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
