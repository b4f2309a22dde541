/*
 * Loads BOM pick rows for a set of ids and shows them through a filtered collection view with
 * totals for the visible rows. It marks selected, fully stocked, unpicked rows as picked through
 * the schedule service, and prints a pick report or sticker labels from the visible rows. InitData
 * must run first: it loads the categories, wraps each loaded DTO in an item view model, and builds
 * the view with FilterItems as its filter. The three Show flags and SelectedCategories drive
 * FilterItems, and each flag setter calls RefreshView to re-run the filter and recompute SumQty
 * and SumAvailableQty. ClearData drops the rows and view and resets the filter state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using NLog;
using OMS.Core.Providers;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Schedule.Common;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ReserveInventory
{
    public class SchedulePickItemsViewModel : BaseViewModel, ISelectableListViewModel
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CategoryService _categoryService;
        private readonly ScheduleService _scheduleService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ProductionSchedulePrintService _productionSchedulePrintService;
        private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;

        /// <summary>
        /// Stored as a WeakReferenceEx, and ParentViewModel reads its Target; before any parent is
        /// set the getter yields null.
        /// </summary>
        private WeakReferenceEx<ScheduleDetailedPanelViewModel> _parentViewModel;

        public SchedulePickItemsViewModel(
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            CompanySettingsProvider companySettingsProvider,
            ScheduleService scheduleService,
            CategoryService categoryService,
            ITransactionNavigationHelper transactionNavigationHelper,
            ProductionSchedulePrintService productionSchedulePrintService,
            ProductionDoorStickerLabelService productionDoorStickerLabelService)
            : base(navigationManager, messenger, viewParams)
        {
            _companySettingsProvider = companySettingsProvider;
            _scheduleService = scheduleService;
            _categoryService = categoryService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _productionSchedulePrintService = productionSchedulePrintService;
            _productionDoorStickerLabelService = productionDoorStickerLabelService;
        }

        #region Commands

        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);
        public AsyncDelegateCommand<object> PickItemsCommand => GetAsyncCommand(() => PickItemsCommand, PickItems, CanPickItems);
        public AsyncDelegateCommand<BaseChildControl> PrintReportCommand => GetAsyncCommand(() => PrintReportCommand, PrintReport, CanPrintReport);
        /// <summary>
        /// Shares CanPrintReport with the report command, so both print commands are enabled only
        /// while the view shows at least one row.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintLabelCommand => GetAsyncCommand(() => PrintLabelCommand, PrintLabel, CanPrintReport);

        #endregion

        #region Properties

        public ScheduleDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ScheduleDetailedPanelViewModel>(value);
        }

        public bool UseCategories { get; set; }
        private ObservableCollection<NameDescriptionDto> _categories;
        public ObservableCollection<NameDescriptionDto> Categories => _categories;

        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        public ObservableCollection<NameDescriptionDto> SelectedCategories => _selectedCategories;

        private bool _showInStock;
        /// <summary>
        /// Each Show setter writes the field, notifies, then calls RefreshView, which needs
        /// ItemsView, so these setters depend on InitData having built it; ClearData writes the
        /// fields directly to avoid that refresh.
        /// </summary>
        public bool ShowInStock { get => _showInStock; set { _showInStock = value; RaisePropertyChanged(() => ShowInStock); RefreshView(); } }

        private bool _showNotInStock;
        public bool ShowNotInStock { get => _showNotInStock; set { _showNotInStock = value; RaisePropertyChanged(() => ShowNotInStock); RefreshView(); } }

        private bool _showPicked;
        public bool ShowPicked { get => _showPicked; set { _showPicked = value; RaisePropertyChanged(() => ShowPicked); RefreshView(); } }

        private bool _selectAll;
        /// <summary>
        /// No setter; SelectionChanged recomputes it as true only when every loaded item is
        /// Selected.
        /// </summary>
        public bool SelectAll => _selectAll;

        private IList<ScheduleItemBOMPickInfoViewModel> _items;
        private ICollectionView _itemsView;
        public ICollectionView ItemsView => _itemsView;

        private decimal _sumQty;
        public decimal SumQty
        {
            get => _sumQty;
            private set
            {
                _sumQty = value;
                RaisePropertyChanged(() => SumQty);
            }
        }

        private decimal _sumAvailableQty;
        public decimal SumAvailableQty
        {
            get => _sumAvailableQty;
            private set
            {
                _sumAvailableQty = value;
                RaisePropertyChanged(() => SumAvailableQty);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Being async void, callers cannot await it, and the load is bracketed by Wait() and
        /// Wait(false).
        /// </summary>
        public async void InitData(IList<long> ids)
        {
            Wait();

            var companySettings = await _companySettingsProvider.Get();

            // Categories count as enabled only when the company setting is on and a category label
            // is configured.
            UseCategories = companySettings.UseCategories && companySettings.CategoryLabel != null;

            _categories = new ObservableCollection<NameDescriptionDto>(await _categoryService.GetCategoriesAsync(x => x.ByName("Schedule Pick")));
            // The preselection combines the same name filter with ById(ids), so the ids passed in
            // also choose the initially selected categories.
            _selectedCategories = new ObservableCollection<NameDescriptionDto>(await _categoryService.GetCategoriesAsync(x => x.ByName("Schedule Pick") & x.ById(ids)));
            RaisePropertyChanged(() => Categories);
            RaisePropertyChanged(() => SelectedCategories);

            // Each DTO is wrapped with this view model as its owner.
            _items = (await _scheduleService.LoadAssemblyOrderItemsByProductionRequests(ids)).Select(x => new ScheduleItemBOMPickInfoViewModel(x, this, _transactionNavigationHelper)).ToList();

            _itemsView = CollectionViewSource.GetDefaultView(_items);
            _itemsView.Filter = FilterItems;
            RaisePropertyChanged(() => ItemsView);

            // Removing before adding keeps a single handler if InitData runs again and gets the
            // same default view.
            ItemsView.CollectionChanged -= ItemsView_CollectionChanged;
            ItemsView.CollectionChanged += ItemsView_CollectionChanged;

            // Applies the filter and computes the totals for the first time.
            RefreshView();

            Wait(false);
        }

        #endregion  

        private void ItemsView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaiseCanExecuteChanged();
        }

        public void SelectionChanged()
        {
            // On an empty list All returns true, so SelectAll is true with no rows.
            _selectAll = _items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            RaiseCanExecuteChanged();
        }

        public void ClearData()
        {
            // After this ItemsView is null, so the Show setters and RefreshView need InitData to
            // run again.
            _items = null;

            _itemsView = null;
            RaisePropertyChanged(() => ItemsView);

            _showInStock = false;
            RaisePropertyChanged(() => ShowInStock);

            _showNotInStock = false;
            RaisePropertyChanged(() => ShowNotInStock);

            _showPicked = false;
            RaisePropertyChanged(() => ShowPicked);

            // Assigns a new empty collection and raises the change notification instead of
            // clearing in place.
            _selectedCategories = new ObservableCollection<NameDescriptionDto>();
            RaisePropertyChanged(() => SelectedCategories);
        }

        private bool FilterItems(object obj)
        {
            if (obj is ScheduleItemBOMPickInfoViewModel x)
            {
                // An empty selection matches every row; otherwise a row matches when any of its
                // categories has an id in SelectedCategories, e.g. selected {3} and row categories
                // {1, 3} match.
                var categoryMatch = 
                    SelectedCategories.Count == 0 ||
                    x.Categories.Any(x => SelectedCategories == null || SelectedCategories.FirstOrDefault(c => c.Id == x.Id) != null);

                // When both stock flags are false no row passes, so the default state after
                // ClearData shows nothing. ShowInStock alone keeps only Full availability,
                // ShowNotInStock alone keeps everything else, and both together keep all.
                var inStockMatch = 
                    ((ShowInStock && ShowNotInStock) ||
                    (ShowInStock && x.InventoryAvailability == InventoryAvailabilityType.Full) ||
                    (ShowNotInStock && x.InventoryAvailability != InventoryAvailabilityType.Full));

                // With ShowPicked off only NotPicked rows pass; with it on, every picked status
                // passes.
                var pickedMatch =
                    (!ShowPicked && x.PickedStatus == OMS.Shared.Common.Enums.ShipOrders.PickedStatus.NotPicked) || ShowPicked;

                return categoryMatch && inStockMatch && pickedMatch;
            }

            // Objects that are not item view models are hidden.
            return false;
        }

        private void ClearFilter()
        {
            // Clears in place, so bindings to SelectedCategories see the removals; the refresh
            // runs only when a view exists.
            SelectedCategories.Clear();

            if (ItemsView != null)
            {
                RefreshView();
            }
        }

        private void RefreshView()
        {
            ItemsView.Refresh();

            // Enumerating the view yields only rows that pass the filter, so the totals cover
            // visible rows, e.g. visible Qty 2 and 3 give SumQty 5.
            var list = ItemsView.Cast<ScheduleItemBOMPickInfoViewModel>().ToList();

            SumQty = list.Sum(x => x.Qty);
            SumAvailableQty = list.Sum(x => x.InStock);
        }

        private bool CanPickItems(object param)
        {
            if (ItemsView != null)
            {
                // Checks only visible rows, so a selected eligible row hidden by the filter does
                // not enable the command.
                return ItemsView.OfType<ScheduleItemBOMPickInfoViewModel>().Any(x => x.Selected && 
                    x.InventoryAvailability == InventoryAvailabilityType.Full && 
                    x.PickedStatus == PickedStatus.NotPicked);
            }

            return false;
        }

        private async Task<bool> PickItems(object param)
        {
            // Reads _items rather than the view, so selected eligible rows hidden by the filter
            // are picked too.
            var scheduleItemBOMPickInfos = _items
                .Where(x => x.Selected && x.InventoryAvailability == InventoryAvailabilityType.Full && x.PickedStatus == PickedStatus.NotPicked)
                .ToList();
            // Sends every assembly order item id of the chosen rows in one call; local statuses
            // change only after it completes, so if it throws the rows keep NotPicked.
            await _scheduleService.PickAssemblyOrderItems(scheduleItemBOMPickInfos.SelectMany(x => x.Model.AssemblyOrderItemIds).ToList());
            scheduleItemBOMPickInfos.ForEach(x => x.PickedStatus = PickedStatus.Picked);

            // With ShowPicked off, the newly picked rows drop out of the view and the totals
            // shrink.
            RefreshView();

            return true;
        }

        private bool CanPrintReport(BaseChildControl window)
        {
            // A null view makes the comparison false, so printing is disabled before InitData.
            return ItemsView?.IsEmpty == false;
        }

        private async Task<bool> PrintReport(BaseChildControl window)
        {
            Wait();

            try
            {
                var items = new List<ScheduleItemBOMPickInfoDto>();
                // Walks the view, so the report follows the filtered rows in view order.
                foreach (var itemObj in ItemsView)
                {
                    if (itemObj is ScheduleItemBOMPickInfoViewModel item)
                    {
                        items.Add(item.Model);
                    }
                }

                await _productionSchedulePrintService.PrintPickReport(window, items, false);
            }
            finally
            {
                // Clears the busy state even when printing throws.
                Wait(false);
            }

            return true;
        }

        private async Task<bool> PrintLabel(BaseChildControl window)
        {
            Wait();

            try
            {
                var items = new List<ScheduleItemBOMPickInfoDto>();
                foreach (var itemObj in ItemsView)
                {
                    if (itemObj is ScheduleItemBOMPickInfoViewModel item && item.Selected)
                    {
                        items.Add(item.Model);
                    }
                }

                // When no visible row is selected, labels are printed for every visible row.
                if (items.Count == 0)
                {
                    foreach (var itemObj in ItemsView)
                    {
                        if (itemObj is ScheduleItemBOMPickInfoViewModel item)
                        {
                            items.Add(item.Model);
                        }
                    }
                }

                await _productionDoorStickerLabelService.PrintStickerLabel(window, items);
            }
            finally
            {
                Wait(false);
            }

            return true;
        }
    }
}
