/*
 * Lists the bill-of-material lines for a set of production request ids, filters them by category
 * and warehouse, lets the user set each line's inventory handling, and then reserves inventory.
 * InitData stores the ids and loads the lines through Refresh. Only after that does it build the
 * category filter from those lines, and only if the company settings for the current module type
 * ask for it. Refresh wraps each loaded model in a child view model that points back here. Bulk
 * commands act on the selected lines, or on every line when none is selected. ClearData drops the
 * lines, view and warehouse so the next InitData starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Threading;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Schedule.Common;
using OMS.Models.Schedule.Production.Contracts;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Schedule.Common;
using OMS.Schedule.Common.UserControls;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Schedule.Common;

namespace OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ReserveInventory
{
    public partial class ScheduleReserveInventoryViewModel : BaseViewModel, ISelectableListViewModel
    {
        private readonly ScheduleService _scheduleService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CategoryService _categoryService;
        private readonly WarehouseService _warehouseService;

        /// <summary>
        /// Set to null by StopTimer; OnTimerTick stops it before doing its work, so each timer
        /// fires its handler at most once.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Ids given to InitData and reused by every Refresh, including the reloads started by a
        /// warehouse change or a successful reservation.
        /// </summary>
        private IList<long> _ids;

        /// <summary>
        /// Recomputed only in SelectionChanged.
        /// </summary>
        private bool _selectAll;

        private ScheduleItemBillOfMaterialInfoViewModel _selectedItem;

        /// <summary>
        /// Null before the first Refresh and after ClearData; Refresh checks for null to decide
        /// whether to build a new collection and view.
        /// </summary>
        private ObservableRangeCollection<ScheduleItemBillOfMaterialInfoViewModel> _items;
        private ObservableRangeCollection<NameDto> _warehouses;
        private NameDto _warehouse;
        /// <summary>
        /// Held weakly, so this child does not keep the panel alive.
        /// </summary>
        private WeakReferenceEx<ScheduleDetailedPanelViewModel> _parentViewModel;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        /// <summary>
        /// Default collection view over _items, with FilterItems attached as its filter.
        /// </summary>
        private ICollectionView _itemsView;

        public ScheduleReserveInventoryViewModel(NavigationManager navigationManager,
           OMS.Utils.Helpers.Messenger.Messenger messenger,
           MireDex.Client.Utils.ViewParams viewParams,
           ScheduleService scheduleService,
            ITransactionNavigationHelper transactionNavigationHelper,
            CompanySettingsProvider companySettingsProvider,
            CategoryService categoryService,
            WarehouseService warehouseService)
           : base(navigationManager, messenger, viewParams)
        {
            _scheduleService = scheduleService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = companySettingsProvider;
            _categoryService = categoryService;
            _warehouseService = warehouseService;
        }

        #region Commands

        public MireDex.Client.Commands.DelegateCommand UseInStockCommand => GetCommand(() => UseInStockCommand, UseInStock);
        public MireDex.Client.Commands.DelegateCommand CreatePurchaseOrderCommand => GetCommand(() => CreatePurchaseOrderCommand, CreatePurchaseOrder);
        public MireDex.Client.Commands.DelegateCommand NotReservedCommand => GetCommand(() => NotReservedCommand, NotReserved);
        /// <summary>
        /// Guarded by CanSetAdjustment, which is re-evaluated when SelectionChanged raises
        /// RaiseCanExecuteChanged.
        /// </summary>
        public MireDex.Client.Commands.DelegateCommand SetAdjustmentCommand => GetCommand(() => SetAdjustmentCommand, SetAdjustment, CanSetAdjustment);
        public MireDex.Client.Commands.SimpleAsyncDelegateCommand SubstituteCommand => GetAsyncCommand(() => SubstituteCommand, Substitute, () => SelectedItem != null);
        /// <summary>
        /// Enabled only when there are lines and none of them has errors.
        /// </summary>
        public MireDex.Client.Commands.SimpleAsyncDelegateCommand ReserveInventoryCommand => GetAsyncCommand(() => ReserveInventoryCommand, ReserveInventory, CanReserveInventory);
        public MireDex.Client.Commands.DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);
        public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

        #endregion

        public ScheduleDetailedPanelViewModel ParentViewModel
        {
            // Returns null if the panel was never set or has been collected.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ScheduleDetailedPanelViewModel>(value);
        }

        public ObservableCollection<NameDescriptionDto> Categories => _categories;
        /// <summary>
        /// Replacing the collection reapplies the filter at once; RefreshView does not check for
        /// null, so ItemsView must already exist.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); RefreshView(); } }

        /// <summary>
        /// The setter raises no notification, so InitData raises it by hand after turning it on.
        /// </summary>
        public bool UseCategories { get; set; }

        public bool SelectAll => _selectAll;
        public ScheduleItemBillOfMaterialInfoViewModel SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); } }

        public ICollectionView ItemsView
        {
            get => _itemsView;
            private set
            {
                _itemsView = value;
                RaisePropertyChanged(() => ItemsView);
            }
        }

        /// <summary>
        /// Starts a reload with the new warehouse id and does not wait for it, so the setter
        /// returns before the lines change.
        /// </summary>
        public NameDto Warehouse { get => _warehouse; set { _warehouse = value; RaisePropertyChanged(() => Warehouse); Refresh().Forget(); } }

        /// <summary>
        /// Replaced on the first page of a search and appended to on later pages; see
        /// SearchWarehouses.
        /// </summary>
        public ObservableRangeCollection<NameDto> Warehouses
        {
            get => _warehouses;
            private set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public async Task InitData(IList<long> ids)
        {
            _ids = ids;

            // CheckCompanySettings reads these settings, so they must be loaded before it is
            // called.
            var companySettings = await _companySettingsProvider.Get();
            var needToGetCategories = CheckCompanySettings();

            // Lines are loaded before GenerateCategories, because categories are gathered from the
            // loaded lines.
            await Refresh();

            if (!needToGetCategories)
            {
                return;
            }

            GenerateCategories();

            // If no loaded line has a category, UseCategories stays false and no filter is
            // offered.
            if (_categories.Count == 0)
            {
                return;
            }

            UseCategories = true;

            // GenerateCategories sets the fields directly, so bindings are told about the changes
            // here.
            RaisePropertyChanged(() => UseCategories);
            RaisePropertyChanged(() => Categories);
            RaisePropertyChanged(() => SelectedCategories);

            bool CheckCompanySettings()
            {
                // Item modules follow the item-category setting and Service modules follow the
                // service-category setting; any other value, including null, turns categories on
                // if either setting is on.
                switch ((OrderDescriptionType?)_transactionNavigationHelper.NavigationInformationModel.ModuleType)
                {
                    case OrderDescriptionType.Item:
                        return companySettings.OrderFormsByItemCategory;
                    case OrderDescriptionType.Service:
                        return companySettings.OrderFormsByServiceCategory;
                    default:
                        return companySettings.OrderFormsByItemCategory || companySettings.OrderFormsByServiceCategory;
                }
            }
        }

        private void GenerateCategories()
        {
            // Takes the distinct categories by Id across all lines and keeps the first occurrence
            // of each. For example, lines with {A(1), B(2)} and {B(2), C(3)} give A, B, C. Lines
            // with null Categories are skipped.
            _categories = new ObservableCollection<NameDescriptionDto>(_items
                .Where(x => x.Categories != null)
                .SelectMany(x => x.Categories)
                .GroupBy(x => x.Id)
                .Select(x => x.First()));
            // Starts empty, so FilterItems shows every line until the user picks a category.
            _selectedCategories = new ObservableCollection<NameDescriptionDto>();
        }

        private async Task Refresh()
        {
            // Passes a null warehouse id when no warehouse is chosen.
            var res = await _scheduleService.LoadProductionRequestBillOfMaterials(_ids, Warehouse?.Id);

            if (_items == null)
            {
                var data = new List<ScheduleItemBillOfMaterialInfoViewModel>();

                foreach (var model in res)
                {
                    // Each line gets a newly resolved child view model. Initialize is awaited one
                    // line at a time, so lines are added in the order the service returned them.
                    var vm = DependencyLocatorBase.Resolve<ScheduleItemBillOfMaterialInfoViewModel>();
                    vm.Model = model;
                    vm.SelectedLocation = model.DefaultLocation;
                    vm.ParentViewModel = this;

                    await vm.Initialize();

                    data.Add(vm);
                }

                _items = new ObservableRangeCollection<ScheduleItemBillOfMaterialInfoViewModel>(data);
                // The filter is attached only when the view is created; later reloads keep the
                // same collection, so the view and its filter stay in place.
                ItemsView = CollectionViewSource.GetDefaultView(_items);
                ItemsView.Filter = FilterItems;
            }
            else
            {
                // Clearing in place keeps the collection instance bound to ItemsView. The list
                // stays empty while the new lines are built and initialized below.
                _items.Clear();

                var data = new List<ScheduleItemBillOfMaterialInfoViewModel>();

                foreach (var model in res)
                {
                    var vm = DependencyLocatorBase.Resolve<ScheduleItemBillOfMaterialInfoViewModel>();
                    vm.Model = model;
                    vm.SelectedLocation = model.DefaultLocation;
                    vm.ParentViewModel = this;

                    await vm.Initialize();

                    data.Add(vm);
                }

                _items.AddRange(data);

                // Reapplies FilterItems to the newly added lines.
                ItemsView.Refresh();
            }
        }

        /// <summary>
        /// Keeps every line when no category is selected. Otherwise it keeps a line if it shares at
        /// least one category Id with the selection. For example, with {2} selected, a line with
        /// {1, 2} is shown and a line with {3} is hidden.
        /// </summary>
        private bool FilterItems(object obj)
        {
            if (SelectedCategories == null || SelectedCategories.Count == 0)
            {
                return true;
            }

            return obj is ScheduleItemBillOfMaterialInfoViewModel vm &&
                   vm.Categories.Any(x => SelectedCategories.FirstOrDefault(c => c.Id == x.Id) != null);
        }

        public void ClearData()
        {
            // The timer is stopped first so that OnTimerTick cannot run against the cleared
            // _items.
            StopTimer();

            _items = null;
            _itemsView = null;
            RaisePropertyChanged(nameof(ItemsView), false);

            _warehouse = null;
            RaisePropertyChanged(nameof(Warehouse), false);
        }

        private void StopTimer()
        {
            _timer?.Stop();
            _timer = null;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Stopped first so this work runs once.
            StopTimer();

            ParentViewModel.ParentViewModel.MarkSelectedAsRead();

            // Collects the production request ids of every loaded line and sends them to
            // MarkAsRead without waiting for the result.
            var markAsReadIds = _items.SelectMany(x => x.Model.ProductionRequestsInfo)
               .Select(x => x.ProductionRequestId.Value)
               .ToList();

            _scheduleService.MarkAsRead(markAsReadIds)
               .Forget();
        }

        /// <summary>
        /// Uses the selected lines, or all lines when none is selected. For example, with three
        /// lines and one selected, only that line changes; with none selected, all three do.
        /// </summary>
        private void UseInStock()
        {
            var itemsToSetStock = _items.Where(x => x.Selected).ToList();
            if (itemsToSetStock.Count == 0)
            {
                itemsToSetStock = _items.ToList();
            }

            foreach (var item in itemsToSetStock)
            {
                item.InventoryAvailability = InventoryAvailabilityType.InStock;
            }
        }

        /// <summary>
        /// Same selection rule as UseInStock, setting PurchaseOrder instead.
        /// </summary>
        private void CreatePurchaseOrder()
        {
            var itemsToSetStock = _items.Where(x => x.Selected).ToList();
            if (itemsToSetStock.Count == 0)
            {
                itemsToSetStock = _items.ToList();
            }

            foreach (var item in itemsToSetStock)
            {
                item.InventoryAvailability = InventoryAvailabilityType.PurchaseOrder;
            }
        }

        /// <summary>
        /// Same selection rule as UseInStock, setting NotReserved instead.
        /// </summary>
        private void NotReserved()
        {
            var itemsToSetStock = _items.Where(x => x.Selected).ToList();
            if (itemsToSetStock.Count == 0)
            {
                itemsToSetStock = _items.ToList();
            }

            foreach (var item in itemsToSetStock)
            {
                item.InventoryAvailability = InventoryAvailabilityType.NotReserved;
            }
        }

        private async Task ReserveInventory()
        {
            // Sends every loaded line, whatever the selection or category filter.
            var data = _items.Select(x => x.Model).ToList();

            // Lines are reloaded only when the service reports success; on failure the user's
            // edits stay as they are.
            if (!await _scheduleService.ReserveInventory(data, Warehouse?.Id))
            {
                return;
            }

            await Refresh();
        }

        public void SelectionChanged()
        {
            // Also true for an empty list, because All returns true when there are no items.
            _selectAll = _items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll, false);

            // Makes commands such as SetAdjustment re-query their can-execute state.
            RaiseCanExecuteChanged();
        }

        private bool CanReserveInventory()
        {
            // False when there are no lines or the lines were cleared.
            if (_items?.Count > 0)
            {
                return _items.All(x => !x.HasErrors);
            }

            return false;
        }

        private void ClearFilter()
        {
            // Clearing in place does not go through the SelectedCategories setter, so the view is
            // refreshed explicitly.
            SelectedCategories.Clear();
            RefreshView();
        }

        private void RefreshView()
        {
            ItemsView.Refresh();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // A Skip of 0 means a new search and replaces the list; any other Skip appends another
            // page. The method returns false when a page comes back empty.
            var data = await _warehouseService.SearchByName(filter.GetNameFilter(), false);

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<NameDto>(data);
            }
            else
            {
                Warehouses.AddRange(data);
            }

            return data.Any();
        }

        private async Task Substitute()
        {
            // The dialog reads its input from ViewParams under the "InputModel" key, so this entry
            // must be set before the dialog is shown.
            ViewParams["InputModel"] = new LoadSubstitutedBillOfMaterialsModel()
            {
                ItemId = SelectedItem.Model.ItemId,
                ProductionRequestsInfo = SelectedItem.Model.ProductionRequestsInfo
            };

            var dialog = new DialogControl<ItemSubstitutedBillOfMaterialDto>(typeof(SelectSubstituteItemDialog));
            var res = await dialog.ShowDialog<object>(null, "Substitute Items");

            // A null result leaves the selected line unchanged.
            if (res != null)
            {
                SelectedItem.Model = MapSubstitutedItem(res, SelectedItem.Model);
            }
        }

        /// <summary>
        /// Takes the item identity, quantity, unit, stock and request info from the substitute. It
        /// keeps the customers, orders, categories and related orders from the original line.
        /// </summary>
        private ScheduleItemBillOfMaterialInfoDto MapSubstitutedItem(ItemSubstitutedBillOfMaterialDto model, ScheduleItemBillOfMaterialInfoDto selectedItemModel)
        {
            var res = new ScheduleItemBillOfMaterialInfoDto()
            {
                ItemId = model.ItemId,
                ItemName = model.ItemName,
                ItemDescription = model.ItemDescription,
                ItemType = model.ItemType,
                Qty = model.Qty,
                UnitOfMeasure = model.UnitOfMeasure?.Abbreviation,
                InStock = model.InStock,
                ProductionRequestsInfo = model.ProductionRequestsInfo,
                Customers = selectedItemModel.Customers,
                Orders = selectedItemModel.Orders,
                Categories = selectedItemModel.Categories,
                RelatedOrders = selectedItemModel.RelatedOrders
            };

            // Stamps the new item id and unit id onto the request-info objects taken from the
            // substitute.
            foreach (var info in res.ProductionRequestsInfo)
            {
                info.ItemId = res.ItemId;
                info.UnitOfMeasureId = model.UnitOfMeasure?.Id;
            }

            return res;
        }

        private void SetAdjustment()
        {
            var itemsToSetAdjustments = _items.Where(x => x.Selected).ToList();
            if (!itemsToSetAdjustments.Any())
            {
                itemsToSetAdjustments = _items.ToList();
            }

            // After applying the usual selection rule, only lines that allow an adjustment are
            // kept.
            itemsToSetAdjustments = itemsToSetAdjustments.Where(x => x.CanAdjustment).ToList();

            foreach (var item in itemsToSetAdjustments)
            {
                // The shortage is copied only when it is positive. For example, a NonAvailableQty
                // of 5 sets AdjustmentQty to 5, while 0 leaves it unchanged; both lines still
                // become Backorder.
                if (item.NonAvailableQty > 0)
                {
                    item.AdjustmentQty = item.NonAvailableQty;
                }

                item.InventoryAvailability = InventoryAvailabilityType.Backorder;
            }
        }

        private bool CanSetAdjustment()
        {
            if (_items == null)
            {
                return false;
            }

            // With no selection, any line satisfies the check; with a selection, the selected
            // lines satisfy it. So the command is enabled whenever there is at least one line.
            var anySelected = _items.Any(x => x.Selected);
            return _items != null && _items.Any(x => !anySelected || x.Selected);
        }
    }
}
