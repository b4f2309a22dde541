/*
 * Drives a grouped, searchable panel of sale-order and transfer-order item rows, where the user
 * decides how each outstanding quantity is covered: allocated from stock, reserved against
 * incoming purchase orders, added as an inventory adjustment, or handled by a per-row action.
 * InitData copies the order ids from the model and calls LoadData, which reads company settings
 * and item data from the services, wraps each item in a row view model, and builds a grouped
 * ICollectionView. The first row of each group doubles as that group's header. When pick-order
 * items were selected, the fill methods then pre-populate quantities from the picked amounts. Bulk
 * commands rewrite quantities on selected rows (or on every changeable row when none is selected),
 * RecalculateHeader keeps group sums and warnings current for CanSave, and SaveInternal turns the
 * rows into per-order reserve requests before finishing through the base save.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Data;
using MireDex.Client.Commands;
using OMS.Core.Base;
using OMS.Core.Providers;
using OMS.Helpers.Report;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Constants;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Orders.ViewItemsPanel.Models;

namespace OMS.ViewModels.Orders.ViewItemsPanel
{
    using MireDex.Client.Utils;
    using Domain.Models.PickOrder;
    using OMS.Models.Shared;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Filter.SaleOrder;
    using OMS.Models.Shared.SaleOrder;
    using OMS.Models.Shared.SaleOrder.ReserveInfo;
    using OMS.Models.Shared.ShipOrder;
    using OMS.Models.Shared.TransferOrder.ReserveInfo;
    using OMS.Remote.Services.Orders.PickOrder;
    using OMS.Utils.Helpers.Messenger;
    using Shared.Common.Enums;
    using Shared.Common.Enums.PickOrder;

    /// <summary>
    /// Rows are OrderListViewItemsPanelItemViewModel instances whose ParentViewModel points back
    /// here. Group headers are not separate objects: each is the first row of its group, so header
    /// values such as AvailableQty, AllocatedSum and the warnings are read from and written to that
    /// row.
    /// </summary>
    public class OrderListViewItemsPanelViewModel : DetailedPanelViewModel<OrderListViewItemsPanelModel>
    {
        #region Private props

        /// <summary>
        /// Services are supplied once through the constructor and used by LoadData, the save path,
        /// LoadSourceName and the pick-order conversion in InitData.
        /// </summary>
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly TransferOrderItemService _transferOrderItemService;
        private readonly InventoryAdjustmentPrintService _inventoryAdjustmentPrintService;
        private readonly PickOrderItemService _pickOrderItemService;
        private readonly SaleOrderService _saleOrderService;
        private readonly ShipOrderService _shipOrderService;
        private readonly PickOrderService _pickOrderService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// These three id lists are copied from the panel model in InitData before LoadData runs,
        /// because LoadData decides what to fetch from them; null or empty lists mean that order
        /// type is not loaded.
        /// </summary>
        private IList<long> _saleOrderIds;
        private IList<long> _transferOrderIds;
        private IList<long> _shipOrderIds;
        /// <summary>
        /// Holds one row per distinct GroupDescription. Every lookup uses First, so each row's
        /// GroupDescription must have an entry here; this holds because LoadData builds the headers
        /// from the same rows.
        /// </summary>
        private IList<OrderListViewItemsPanelItemViewModel> _groupHeaders;
        private ObservableCollection<OrderListViewItemsPanelItemViewModel> _items;
        /// <summary>
        /// Filled only when ship-order ids were passed in, and otherwise left as it was.
        /// GetAddedById and LoadSourceName read it through null-conditional access.
        /// </summary>
        private IList<ShipOrderShortDto> _shipOrderItems;
        private bool _selectAll;

        /// <summary>
        /// This property is used for displaying or hiding reserved rows.
        /// CAUTION! Preference of this property: to work properly, it must be set before the Initialize method is called.
        /// If it isn't an option, it must be set before Model like [LoadOrderItemsInfoForReserveModel.ShowReserved].
        /// </summary>
        private bool _showReserved;

        /// <summary>
        /// This property is used for displaying or hiding non inventory rows.
        /// CAUTION! Preference of this property: to work properly, it must be set before the Initialize method is called.
        /// If it isn't an option, it must be set before Model like [LoadOrderItemsInfoForReserveModel.ShowNonInventory].
        /// </summary>
private bool _showNonInventory;        /// <summary>
        /// This property is used for displaying or hiding service rows.
        /// CAUTION! Preference of this property: to work properly, it must be set before the Initialize method is called.
        /// If it isn't an option, it must be set before Model like [LoadOrderItemsInfoForReserveModel.ShowService].
        /// </summary>
private bool _showService;
        /// <summary>
        /// Reset to false in ClearDataInternal and exposed read-only through CanSkip.
        /// </summary>
        private bool _canSkip;
        private OrderListViewItemsPageType _orderListViewItemsPageType;
        /// <summary>
        /// Built over Items in LoadData. It carries the grouping and the search filter, and the UI
        /// binds to it instead of to Items.
        /// </summary>
        private ICollectionView _orderItemsView;
        private bool _useAdjustment;
        private bool _hasNotProcessedItems;
        private bool _canCheckResolveRemainingQtyAction;
        private bool _hasNotProcessSaleOrderItems;
        private bool _hasSaleOrderItems;
        private bool _canCreateNegative;
        private bool _canUseFromStock;
        private bool _openFromPickOrder;
        private string _searchQuery;

        #endregion Private props

        #region Commands

        /// <summary>
        /// Stores the next action from the model as the view result and completes through the base
        /// save, without sending any reserve request.
        /// </summary>
        public DelegateCommand SkipCommand => GetCommand(() => SkipCommand, Skip);

        /// <summary>
        /// The allocation commands share CanSetAllocationType, so they are enabled once at least
        /// one row can be changed.
        /// </summary>
        public DelegateCommand UseInStockCommand => GetCommand(() => UseInStockCommand, UseInStock, CanSetAllocationType);

        public DelegateCommand UseInStockAndCreateNegativeCommand => GetCommand(() => UseInStockAndCreateNegativeCommand, UseInStockAndCreateNegative, CanSetAllocationType);

        /// <summary>
        /// Needs everything CanSave needs, plus at least one row with a positive AdjustmentQty,
        /// because that is the only way an adjustment report can exist to print.
        /// </summary>
        public DelegateCommand SaveAndPrintCommand => GetCommand(() => SaveAndPrintCommand, SaveAndPrint, CanSaveAndPrint);

        public DelegateCommand PurchaseOrderRequestCommand => GetCommand(() => PurchaseOrderRequestCommand, PurchaseOrderRequest, CanSetAllocationType);

        public DelegateCommand UseStockAndReservePoCommand => GetCommand(() => UseStockAndReservePoCommand, UseStockAndReservePo, CanSetAllocationType);

        public DelegateCommand DecreaseCommand => GetCommand(() => DecreaseCommand, Decrease, CanSetAllocationType);

        /// <summary>
        /// Splits stock and adjustment quantities per group; it is enabled under the selection rule
        /// in CanSetAdjustment.
        /// </summary>
        public DelegateCommand SetAdjustmentCommand => GetCommand(() => SetAdjustmentCommand, SetAdjustment, CanSetAdjustment);

        /// <summary>
        /// The command parameter is the row whose order should open; a null parameter does nothing.
        /// </summary>
        public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, OrderListViewItemsPanelItemViewModel>(() => OpenOrderCommand, OpenOrder);

        /// <summary>
        /// Clearing goes through the SearchQuery setter, so the view is refreshed exactly as if the
        /// user had emptied the search box.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () => { SearchQuery = null; });

        #endregion Commands

        #region Properties

        /// <summary>
        /// These getters have no setters. Their backing fields are reset only in ClearDataInternal.
        /// </summary>
        public bool CanSkip => _canSkip;

        /// <summary>
        /// Chooses the values that GetAddedById, GetAddedByType, LoadSourceName and GetAddedByPanel
        /// attach to sale-order reserve requests.
        /// </summary>
        public OrderListViewItemsPageType OrderListViewItemsPageType { get => _orderListViewItemsPageType; set { _orderListViewItemsPageType = value; RaisePropertyChanged(() => OrderListViewItemsPageType); } }

        public bool SelectAll => _selectAll;

        /// <summary>
        /// ShowReserved, ShowNonInventory and ShowService are copied into the load filters in
        /// LoadData, so they only affect rows fetched after they are set.
        /// </summary>
        public bool ShowReserved => _showReserved;

        public bool ShowNonInventory => _showNonInventory;

        public bool ShowService => _showService;

        /// <summary>
        /// LoadData replaces this collection as a whole. The setter raises no notification; the UI
        /// sees the new rows through OrderItemsView, whose setter does.
        /// </summary>
        public ObservableCollection<OrderListViewItemsPanelItemViewModel> Items { get => _items; set => _items = value; }

        /// <summary>
        /// When false, the reserve models carry null adjustment quantity, cost and location even if
        /// rows hold values. LoadData turns it on whenever any row has unprocessed quantity.
        /// </summary>
        public bool UseAdjustment { get => _useAdjustment; set { _useAdjustment = value; RaisePropertyChanged(() => UseAdjustment); } }

        /// <summary>
        /// LoadData sets this to true when any row's model has NotProcessedQty above zero. The same
        /// value also seeds CanCheckResolveRemainingQtyAction and UseAdjustment.
        /// </summary>
        public bool HasNotProcessedItems { get => _hasNotProcessedItems; set => _hasNotProcessedItems = value; }

        public bool CanCheckResolveRemainingQtyAction { get => _canCheckResolveRemainingQtyAction; set => _canCheckResolveRemainingQtyAction = value; }

        /// <summary>
        /// Computed in LoadData after sale-order rows are fetched and before transfer rows are
        /// appended. Only sale-order rows with NotProcessedQty above zero count.
        /// </summary>
        public bool HasNotProcessSaleOrderItems { get => _hasNotProcessSaleOrderItems; set => _hasNotProcessSaleOrderItems = value; }

        public bool HasSaleOrderItems { get => _hasSaleOrderItems; set => _hasSaleOrderItems = value; }

        /// <summary>
        /// ClearDataInternal defaults this to true. InitData then recomputes it after loading as
        /// "any row may create negative inventory".
        /// </summary>
        public bool CanCreateNegative { get => _canCreateNegative; set => _canCreateNegative = value; }

        /// <summary>
        /// True when any loaded row has AvailableQty above zero.
        /// </summary>
        public bool CanUseFromStock { get => _canUseFromStock; set => _canUseFromStock = value; }

        /// <summary>
        /// True when the panel model carries a pick-order id.
        /// </summary>
        public bool OpenFromPickOrder { get => _openFromPickOrder; set => _openFromPickOrder = value; }

        /// <summary>
        /// Setting the query raises the change and then schedules a delayed refresh of
        /// OrderItemsView, which re-runs Filter on every row.
        /// </summary>
        public string SearchQuery { get => _searchQuery; set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); RefreshView(); } }

        public ICollectionView OrderItemsView { get => _orderItemsView; set { _orderItemsView = value; RaisePropertyChanged(() => OrderItemsView); } }

        /// <summary>
        /// SupportBackOrder, SupportNegativeInventory and CanReserveFromStorageLocations are
        /// refreshed from company settings on each LoadData. SupportNegativeInventory selects the
        /// branch taken in RecalculateHeader and gates the negative allocation in
        /// SetAllocationType.
        /// </summary>
        public bool SupportBackOrder { get; set; }

        public bool SupportNegativeInventory { get; set; }

        /// <summary>
        /// This is the inverse of the DontAutomaticallyAllocateFromStorageLocation company setting.
        /// </summary>
        public bool CanReserveFromStorageLocations { get; set; }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Only stores the services; loading starts later through InitData.
        /// </summary>
        public OrderListViewItemsPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper, CompanySettingsProvider companySettingsProvider, SaleOrderItemService saleOrderItemService,
            InventoryAdjustmentPrintService inventoryAdjustmentPrintService, PickOrderItemService pickOrderItemService, SaleOrderService saleOrderService,
            TransferOrderItemService transferOrderItemService, ShipOrderService shipOrderService, PickOrderService pickOrderService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = companySettingsProvider;
            _inventoryAdjustmentPrintService = inventoryAdjustmentPrintService;
            _saleOrderItemService = saleOrderItemService;
            _pickOrderItemService = pickOrderItemService;
            _saleOrderService = saleOrderService;
            _transferOrderItemService = transferOrderItemService;
            _shipOrderService = shipOrderService;
            _pickOrderService = pickOrderService;
        }

        #region Validation

        /// <summary>
        /// Re-runs validation of ReserveItemAction on every row, then re-queries command
        /// availability, because CanSave refuses to save while any row has errors.
        /// </summary>
        public void ValidateSelectedAction()
        {
            foreach (var item in Items)
            {
                item.Validate(() => item.ReserveItemAction);
            }

            RaiseCanExecuteChanged();
        }

        #endregion Validation

        #region RecalculateHeader

        /// <summary>
        /// Recomputes the sums and warnings on the header of the given row's group, using only rows
        /// in that group that can be changed. With negative inventory supported, stock is handed
        /// out in row order. For example, with AvailableQty 10 and allocations 6, 7 and 0: the
        /// first row takes 6 and leaves 4; the second asks for 7, which is more than 4, so it is
        /// flagged; the third row's flags are cleared.
        /// </summary>
        public void RecalculateHeader(OrderListViewItemsPanelItemViewModel itemViewModel)
        {
            // First throws when no header matches; the headers are built from the same rows, so
            // every loaded row's group has one.
            var header = _groupHeaders.First(x => x.GroupDescription == itemViewModel.GroupDescription);
            var items = Items.Where(x => x.GroupDescription == header.GroupDescription && x.CanChange).ToList();
            // Rows with no allocation count as nothing. Allocations of 4, null and 3 give an
            // AllocatedSum of 7.
            header.AllocatedSum = items.Where(x => x.AllocateQty.HasValue).Sum(x => x.AllocateQty.Value);

            if (!SupportNegativeInventory)
            {
                // Without negative inventory there is no per-row check; the group is flagged as a
                // whole. For example, a sum of 7 against AvailableQty 5 sets the warning.
                header.AllocatedWarning = header.AllocatedSum > header.AvailableQty;
            }
            else //Если допустимо создание инвентория в отрицательные значения
            {
                // This local copy is consumed as rows are walked, so rows earlier in Items receive
                // stock before later ones.
                var availableQty = header.AvailableQty;
                foreach (var item in items)
                {
                    // Rows that allocate nothing cannot overdraw stock, so both of their flags are
                    // cleared.
                    if (item.AllocateQty is null or 0)
                    {
                        item.ShowNegativeInventoryWarning = false;
                        item.AllocatedWarning = false;
                        continue;
                    }

                    if (item.AllocateQty.Value <= availableQty)
                    {
                        availableQty -= item.AllocateQty.Value;
                        item.ShowNegativeInventoryWarning = false;
                        item.AllocatedWarning = false;
                    }
                    else
                    {
                        // After the first row that overdraws, remaining stock is treated as zero,
                        // so every later row with a non-zero allocation is flagged as well. A row
                        // that may create negative inventory gets the softer negative-inventory
                        // warning instead of AllocatedWarning.
                        availableQty = 0;
                        if (!item.CanCreateNegativeInventory)
                        {
                            item.AllocatedWarning = true;
                        }
                        else
                        {
                            item.ShowNegativeInventoryWarning = true;
                        }
                    }
                }

                header.AllocatedWarning = Items.Count(x => x.AllocatedWarning) > 0;
            }

            // Purchase-order reservations are checked the same way against incoming quantity. For
            // example, ReservedSum 8 against AvailableIncomingPoQty 5 sets ReservedWarning.
            header.ReservedSum = items.Where(x => x.ReservePoQty.HasValue).Sum(x => x.ReservePoQty.Value);
            header.ReservedWarning = header.ReservedSum > header.AvailableIncomingPoQty;

            // CanSave reads the header warnings, so the commands that depend on it are re-queried
            // here.
            RaiseCanExecuteChanged();
        }

        #endregion RecalculateHeader

        #endregion Public methods

        #region Overriden

        /// <summary>
        /// Saving needs the base conditions, loaded headers with no allocation or reservation
        /// warning, and rows that all have no errors, no unhandled errors, and an entered quantity
        /// equal to the pick-order quantity.
        /// </summary>
        protected override bool CanSave()
        {
            return base.CanSave() && _groupHeaders != null &&
                _groupHeaders.All(x => !x.AllocatedWarning && !x.ReservedWarning) && Items != null &&
                Items.All(x => !x.HasErrors && !x.HasUnhandledErrors && x.EnteredQtyIsEqualsPickOrderQty);
        }

        /// <summary>
        /// The order of steps matters here. The ids must be copied before LoadData reads them, and
        /// the pick-order fill must run after LoadData because it looks up rows and group headers
        /// that LoadData creates.
        /// </summary>
        protected override async void InitData(OrderListViewItemsPanelModel param)
        {
            Model = param;
            _saleOrderIds = param.SaleOrderIds;
            _transferOrderIds = param.TransferOrderIds;
            _shipOrderIds = param.ShipOrderIds;

            await LoadData();

            // Each row's CanCreateNegativeInventory is taken from the SupportNegativeInventory
            // setting during LoadData, so this is true only when that setting is on and at least
            // one row exists.
            CanCreateNegative = Items.Count(x => x.CanCreateNegativeInventory) > 0;

            // These settings choose how the fill methods below split picked quantities.
            var settings = await _companySettingsProvider.Get();

            //Если выбраны Pick Order
            if (Model.SelectedPickOrderItems != null && Model.SelectedPickOrderItems.Count > 0)
            {
                // The selected pick items are converted by the pick-order item service, and only
                // those flagged IsNotReservedItem are used.
                var notReservedPickOrderItems =
                    (await _pickOrderItemService.ConvertToDefault(Model.SelectedPickOrderItems)).Where(x => x.IsNotReservedItem).ToList();

                foreach (var notReservedPickOrderItem in notReservedPickOrderItems)
                {
                    // A pick item with no picked quantity has nothing to distribute.
                    if (!notReservedPickOrderItem.PickedQty.HasValue)
                    {
                        continue;
                    }
                        
                    // Both fills run on the same pick item. The sale-order fill subtracts what it
                    // hands out from the pick item's PickedQty, so the transfer-order fill
                    // receives only the remainder.
                    FillByPickOrderItemLinkedToSaleOrder(notReservedPickOrderItem, settings);
                    FillByPickOrderItemLinkedToTransferOrder(notReservedPickOrderItem, settings);
                }
            }
        }

        /// <summary>
        /// Returns the panel to its empty state before new data is loaded, then announces all
        /// properties so bindings re-read them.
        /// </summary>
        protected override void ClearDataInternal()
        {
            _showReserved = false;

            // Fresh empty collections mean RecalculateHeader and CanSave never see rows from a
            // previous load.
            _groupHeaders = new List<OrderListViewItemsPanelItemViewModel>();
            _items = new ObservableCollection<OrderListViewItemsPanelItemViewModel>();
            _selectAll = false;
            _canSkip = false;

            _hasNotProcessSaleOrderItems = false;
            _hasNotProcessedItems = false;
            _hasSaleOrderItems = false;
            _showNonInventory = false;
            _showService = false;

            // The default is true; InitData narrows it after loading.
            _canCreateNegative = true;
            _searchQuery = null;

            RaisePropertiesChanged();
        }

        /// <summary>
        /// A plain save sends the reserve requests without printing adjustments.
        /// </summary>
        protected override async Task Save()
        {
            await SaveInternal(false);
        }

        /// <summary>
        /// The result must be stored in ViewParams before base.Save, because the caller reads it
        /// from there.
        /// </summary>
        private void Skip()
        {
            ViewParams["ResultModel"] = Model.ActionsManagerNextAction;
            base.Save();
        }

        /// <summary>
        /// Reads settings, fetches sale-order and transfer-order rows, optional ship orders and
        /// preferred sale orders, then builds the row view models, the grouped view and the group
        /// headers, and finally derives the panel flags.
        /// </summary>
        private async Task LoadData()
        {
            // The busy indicator covers only the remote calls and is switched off before the rows
            // are built.
            Wait(true);

            var settings = await _companySettingsProvider.Get();
            SupportNegativeInventory = settings.SupportNegativeInventory;
            SupportBackOrder = settings.SaleOrderSupportBackOrder;
            CanReserveFromStorageLocations = !settings.DontAutomaticallyAllocateFromStorageLocation;

            var items = new List<OrderItemInfoForReserveDto>();
            var saleOrderPickOrderItemIds = new List<long>();
            var pickOrderTransferOrderItemIds = new List<long>();

            if (Model.SelectedPickOrderItems != null && Model.SelectedPickOrderItems.Count > 0)
            {
                // Flattens the sale-order and transfer-order item ids linked to the selected pick
                // items, dropping nulls and duplicates. The two lists go into the load filters
                // below; without selected pick items they stay empty.
                saleOrderPickOrderItemIds = Model.SelectedPickOrderItems.Where(x => x.SaleOrderItemIds != null).SelectMany(x => x.SaleOrderItemIds).Distinct().ToList();
                pickOrderTransferOrderItemIds = Model.SelectedPickOrderItems.Where(x => x.TransferOrderItemIds != null).SelectMany(x => x.TransferOrderItemIds).Distinct().ToList();
            }

            HasSaleOrderItems = _saleOrderIds != null && _saleOrderIds.Count > 0;

            if (HasSaleOrderItems)
            {
                // The show flags decide which kinds of rows the loader returns, which is why they
                // must be set before this runs.
                var filter = new LoadOrderItemsInfoForReserveModel
                {
                    SaleOrderIds = _saleOrderIds,
                    SaleOrderItemIds = saleOrderPickOrderItemIds,
                    ShowNonInventory = ShowNonInventory,
                    ShowService = ShowService,
                    ShowReserved = ShowReserved,
                    PickOrderId = Model.PickOrderId
                };

                var saleOrdersItems = await _saleOrderItemService.LoadSaleOrderItemsInfoForReserve(filter);

                // A null result is treated as no rows.
                if (saleOrdersItems != null)
                {
                    items.AddRange(saleOrdersItems);
                }
            }

            // Counts only sale-order rows at this point, before transfer rows are added.
            HasNotProcessSaleOrderItems = items.Count(x => x.OrderType == BusinessObjectType.SaleOrder && x.NotProcessedQty > 0) > 0;

            if (_transferOrderIds != null && _transferOrderIds.Count > 0)
            {
                // The transfer-order filter passes only ShowReserved; the non-inventory and
                // service flags are not sent for transfer orders.
                var transferOrdersItems = await _transferOrderItemService.LoadTransferOrderItemsInfoForReserve(new LoadOrderItemsInfoForReserveModel
                {
                    TransferOrderIds = _transferOrderIds,
                    TransferOrderItemIds = pickOrderTransferOrderItemIds,
                    ShowReserved = ShowReserved,
                    PickOrderId = Model.PickOrderId
                });

                if (transferOrdersItems != null)
                {
                    items.AddRange(transferOrdersItems);
                }
            }

            if (_shipOrderIds != null && _shipOrderIds.Count > 0)
            {
                // Ship orders are fetched by the sale-order ids, then narrowed to those with an id
                // in the requested ship-order list.
                var shipOrderItems = await _shipOrderService.LoadShortBySaleOrders(_saleOrderIds);
                _shipOrderItems = shipOrderItems.Where(x => x.Id.HasValue && _shipOrderIds.Contains(x.Id.Value)).ToList();
            }

            // Collects the distinct preferred sale-order ids so that all of them are fetched in a
            // single QuickSearch, with Take set to their count.
            var preferredSaleOrderIds = items.Where(x => x.PreferredSaleOrderId.HasValue).Select(x => x.PreferredSaleOrderId.Value).Distinct().ToList();

            // Starts as an empty list, so the FirstOrDefault lookup further down gives null when
            // there is nothing to search.
            IEnumerable<QuickSearchSaleOrderListItemDto> preferredSaleOrders = new List<QuickSearchSaleOrderListItemDto>();
            if (preferredSaleOrderIds.Count > 0)
            {
                preferredSaleOrders = await _saleOrderService.QuickSearch(new QuickSearchSaleOrderFilter { Ids = preferredSaleOrderIds, Take = preferredSaleOrderIds.Count });
            }

            Wait(false);

            var itemVieModels = new List<OrderListViewItemsPanelItemViewModel>();
            foreach (var itemModel in items)
            {
                // Each row is resolved from the container and seeded from its model and settings.
                // Its adjustment cost starts at the item's average cost.
                var vm = DependencyLocatorBase.Resolve<OrderListViewItemsPanelItemViewModel>();
                vm.Model = itemModel;
                vm.ParentViewModel = this;
                vm.SelectedLocation = itemModel.DefaultLocation;
                vm.CanCreateNegativeInventory = settings.SupportNegativeInventory;
                vm.ItemAvgCost = itemModel.ItemAvgCost;
                vm.AdjustmentCost = itemModel.ItemAvgCost;
                vm.DefaultCompanySettingsAction = settings.PickOrderDefaultActionOnReserveInventoryForPartialPick;
                vm.SelectedSaleOrder = preferredSaleOrders.FirstOrDefault(p => p.Id == itemModel.PreferredSaleOrderId);

                // Rows are initialised one after another. Each awaits its own Initialize before
                // its actions are computed.
                await vm.Initialize();

                vm.UpdateAvailableActions();
                itemVieModels.Add(vm);
            }

            Items = new ObservableCollection<OrderListViewItemsPanelItemViewModel>(itemVieModels);

            // Uses the default collection view of the new Items, grouped by the row's
            // GroupDescription, with Filter attached so the search box applies.
            OrderItemsView = CollectionViewSource.GetDefaultView(Items);
            OrderItemsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(OrderListViewItemsPanelItemViewModel.GroupDescription)));
            OrderItemsView.Filter += Filter;

            // Rows are grouped by the model's GroupDescription, and the first row of each group
            // becomes its header. Every row in a group receives the group's ordered total: rows
            // ordering 3 and 5 both get an OrderedSum of 8.
            var groups = Items.GroupBy(x => x.Model.GroupDescription).ToList();

            _groupHeaders = new List<OrderListViewItemsPanelItemViewModel>(groups.Select(x =>
            {
                var groupItems = x.ToList();
                foreach (var groupItem in x.ToList())
                {
                    groupItem.OrderedSum = groupItems.Sum(c => c.Ordered);
                }

                return x.First();
            }));

            // These flags describe the loaded rows and are derived only after the rows exist.
            CanUseFromStock = Items.Any(x => x.AvailableQty > 0);
            HasNotProcessedItems = Items.Count(x => x.Model.NotProcessedQty > 0) > 0;
            CanCheckResolveRemainingQtyAction = HasNotProcessedItems;
            UseAdjustment = HasNotProcessedItems;
            OpenFromPickOrder = Model.PickOrderId != null;
        }

        #endregion Overriden

        #region Private method

        /// <summary>
        /// This is the only bulk action that passes canGoToNegative as true, letting a shortfall be
        /// allocated anyway when negative inventory is supported.
        /// </summary>
        private void UseInStockAndCreateNegative()
        {
            SetAllocationType(OrderListViewItemsBulkAction.AutoAllocate, true);
        }

        private void UseInStock()
        {
            SetAllocationType(OrderListViewItemsBulkAction.AutoAllocate);
        }

        private void PurchaseOrderRequest()
        {
            SetAllocationType(OrderListViewItemsBulkAction.CreateNewPO);
        }

        private void UseStockAndReservePo()
        {
            SetAllocationType(OrderListViewItemsBulkAction.AutoAllocateReservePO);
        }

        private void Decrease()
        {
            SetAllocationType(OrderListViewItemsBulkAction.Decrease);
        }

        /// <summary>
        /// Applies one bulk action to the selected changeable rows, or to every changeable row when
        /// none is selected, and returns early when no row can change. Transfer-order rows only
        /// accept AutoAllocate and Decrease. The quantity a row must cover is PickedQty when set,
        /// otherwise Ordered.
        /// </summary>
        private void SetAllocationType(OrderListViewItemsBulkAction allocationType, bool canGoToNegative = false)
        {
            var items = Items.Where(x => x.CanChange && x.Selected).ToList();

            if (items.Count == 0)
            {
                items = Items.Where(x => x.CanChange).ToList();
            }

            if (items.Count == 0)
            {
                return;
            }

            // For auto-allocation, the allocated sums of the affected groups are zeroed first, so
            // stock is handed out from the full AvailableQty. RecalculateHeader then rebuilds the
            // sum row by row.
            if (allocationType == OrderListViewItemsBulkAction.AutoAllocate)
            {
                foreach (var item in items)
                {
                    _groupHeaders.First(x => x.GroupDescription == item.GroupDescription).AllocatedSum = 0;
                }
            }

            foreach (var item in items)
            {
                if (item.Model.OrderType == BusinessObjectType.TransferOrder && allocationType is not (OrderListViewItemsBulkAction.AutoAllocate or OrderListViewItemsBulkAction.Decrease))
                {
                    continue;
                }

                var mustProcessed = item.PickedQty ?? item.Ordered;
                // Every processed row gets its AllocationType from Map, whichever branch follows.
                item.AllocationType = Map(allocationType);
                if (allocationType == OrderListViewItemsBulkAction.AutoAllocate)
                {
                    // Auto-allocation from stock drops any purchase-order reservation on the row.
                    item.ReservePoQty = null;

                    // A row whose allocation cannot be edited is given its full required quantity
                    // without checking stock.
                    if (!item.CanChangeAllocateQty)
                    {
                        item.AllocateQty = mustProcessed;
                    }
                    else
                    {
                        var groupHeader = _groupHeaders.First(x => x.GroupDescription == item.GroupDescription);
                        // Stock left is the header's available quantity minus what earlier rows in
                        // this run took. With AvailableQty 10, AllocatedSum 6 and a requirement of
                        // 7, the row gets Min(7, 4) = 4. That shortfall then becomes a full
                        // allocation of 7 when negative inventory is allowed for this action;
                        // otherwise the row takes the company's default action.
                        var availableQty = groupHeader.AvailableQty - groupHeader.AllocatedSum;
                        item.AllocateQty = Math.Min(mustProcessed, availableQty);

                        if (item.AllocateQty < mustProcessed)
                        {
                            if (SupportNegativeInventory && canGoToNegative)
                            {
                                item.AllocateQty = mustProcessed;
                                item.AdjustmentQty = null;
                            }
                            else
                            {
                                item.ReserveItemAction = item.DefaultCompanySettingsAction;
                            }
                        }

                        // Recalculating after each row raises AllocatedSum, so the next row in the
                        // same group sees less stock.
                        RecalculateHeader(item);
                    }
                }
                else if (allocationType == OrderListViewItemsBulkAction.AutoAllocateReservePO)
                {
                    // Allocates from the header's AvailableQty and reserves the rest against
                    // incoming purchase orders. With AvailableQty 4, a requirement of 10 and 5
                    // incoming, the row allocates 4, needs 6 more, and reserves Min(5, 6) = 5.
                    // With AvailableQty 12 it allocates all 10 and reserves nothing.
                    var groupHeader = _groupHeaders.First(x => x.GroupDescription == item.GroupDescription);
                    // Quantities are cleared first, so a row with no stock ends with only a
                    // purchase-order reservation.
                    item.AllocateQty = null;
                    item.ReservePoQty = null;
                    item.AdjustmentQty = null;

                    if (groupHeader.AvailableQty > 0)
                    {
                        if (groupHeader.AvailableQty >= mustProcessed)
                        {
                            item.AllocateQty = mustProcessed;
                            RecalculateHeader(item);

                            continue;
                        }

                        item.AllocateQty = groupHeader.AvailableQty;
                    }

                    // When AvailableQty is zero, the whole requirement counts as still needed.
                    var neededToReserve = mustProcessed - groupHeader.AvailableQty;
                    item.ReservePoQty = item.AvailableIncomingPoQty <= neededToReserve ? item.AvailableIncomingPoQty : neededToReserve;
                    RecalculateHeader(item);
                }
                else
                {
                    // Purchase-order requests and decreases only set a row action when the entered
                    // quantity is below the ordered quantity. Otherwise the row keeps just the
                    // AllocationType set above.
                    if (item.EnteredQty < item.Ordered)
                    {
                        if (allocationType == OrderListViewItemsBulkAction.CreateNewPO)
                        {
                            item.ReserveItemAction = ReserveItemAction.Skip;
                        }
                        else if (allocationType == OrderListViewItemsBulkAction.Decrease)
                        {
                            item.ReserveItemAction = ReserveItemAction.Decrease;
                        }

                        RecalculateHeader(item);
                    }
                }
            }
        }

        /// <summary>
        /// When Items is null, the lifted comparison null &gt; 0 is false, so the commands stay
        /// disabled.
        /// </summary>
        private bool CanSetAllocationType()
        {
            return Items?.Count(x => x.CanChange) > 0;
        }

        private void OpenOrder(OrderListViewItemsPanelItemViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            // Opens the row's order through the navigation helper, using the order type and id
            // from the row's model.
            _transactionNavigationHelper.OpenTransaction(viewModel.Model.OrderType, viewModel.Model.OrderId);
        }

        /// <summary>
        /// Enabled when at least one changeable row is among the selected rows, or among all rows
        /// when nothing is selected.
        /// </summary>
        private bool CanSetAdjustment()
        {
            if (Items == null)
            {
                return false;
            }

            var anySelected = Items.Any(x => x.Selected);

            return Items != null && Items.Any(x => (!anySelected || x.Selected) && x.CanChange);
        }

        /// <summary>
        /// Within each group, header stock is handed out in row order, starting again from the full
        /// AvailableQty, and each shortfall becomes an adjustment. With AvailableQty 5 and rows
        /// needing 3 and 4, the first row allocates 3 with adjustment 0, and the second allocates 2
        /// with adjustment 2. Purchase-order reservations are cleared on every affected row.
        /// </summary>
        private void SetAdjustment()
        {
            // When nothing is selected, all rows are used. Rows that cannot change are filtered
            // out per group below.
            var items = Items.Where(x => x.Selected).ToList();

            if (!items.Any())
            {
                items = Items.ToList();
            }

            foreach (var header in _groupHeaders)
            {
                var groupItems = items.Where(x => x.GroupDescription == header.GroupDescription && x.CanChange).ToList();

                var availableQty = header.AvailableQty;
                foreach (var item in groupItems)
                {
                    item.ReservePoQty = null;
                    var mustProcessed = item.PickedQty ?? item.Ordered;
                    if (availableQty >= mustProcessed)
                    {
                        item.AllocateQty = mustProcessed;
                        availableQty -= mustProcessed;
                    }
                    else
                    {
                        item.AllocateQty = availableQty;
                        availableQty = 0;
                    }

                    // The adjustment covers exactly the part the stock could not, and is 0 when
                    // the row is fully covered.
                    item.AdjustmentQty = mustProcessed - item.AllocateQty;
                }
            }
        }

        private async void SaveAndPrint()
        {
            await SaveInternal(true);
        }

        /// <summary>
        /// Collects the rows that carry something to send, narrows them to the selected ones if any
        /// are selected, sends the sale-order and transfer-order reserve requests, optionally
        /// prints the adjustments those requests return, and closes through the base save. It
        /// always returns true.
        /// </summary>
        private async Task<bool> SaveInternal(bool needToPrintAdjustment)
        {
            var items = new List<OrderListViewItemsPanelItemViewModel>();
            foreach (var itemViewModel in Items)
            {
                // Because && binds tighter than ||, this skips rows that cannot change and rows
                // that are processed with nothing left unprocessed.
                if (!itemViewModel.CanChange || itemViewModel.IsProcessed && itemViewModel.NotProcessedQty == 0)
                {
                    continue;
                }

                // A row is sent only if it has a positive allocation, adjustment or reservation,
                // is marked Issue, or carries an action other than None.
                if ((itemViewModel.AllocateQty == null || itemViewModel.AllocateQty <= 0) &&
                    (itemViewModel.AdjustmentQty == null || itemViewModel.AdjustmentQty <= 0) &&
                    (itemViewModel.ReservePoQty == null || itemViewModel.ReservePoQty <= 0) && itemViewModel.AllocationType != AllocationType.Issue &&
                    (itemViewModel.ReserveItemAction == null || itemViewModel.ReserveItemAction == ReserveItemAction.None))
                {
                    continue;
                }

                items.Add(itemViewModel);
            }

            // The selection narrows the rows only when at least one candidate is selected;
            // otherwise every candidate is sent.
            if (items.Count(x => x.Selected) > 0)
            {
                items = items.Where(x => x.Selected).ToList();
            }

            Wait(true);

            var settings = await _companySettingsProvider.Get();

            // Building the sale-order requests is awaited because each item may need a remote
            // lookup for its source name.
            IList<ReserveSaleOrderModel> reserveSaleOrderModels = await GetSaleOrderReserveInfo(items, settings);
            IList<ReserveTransferOrderModel> reserveTransferOrderModels = GetTransferOrderReserveInfo(items, settings);

            // The two reserve calls run one after the other. Their results are read with
            // null-conditional access, so a missing result just contributes no adjustment ids.
            var reserveSaleOrderItemsResult = await _saleOrderItemService.ReserveItems(reserveSaleOrderModels);
            var reserveTransferOrderItemsResult = await _transferOrderItemService.ReserveItems(reserveTransferOrderModels);

            if (needToPrintAdjustment)
            {
                // Adjustment ids from both results are gathered so one print call covers them all;
                // nothing is printed when there are none.
                var inventoryAdditionIds = new List<long>();

                if (reserveSaleOrderItemsResult?.InventoryAdjustmentIds is { Count: > 0 })
                {
                    inventoryAdditionIds.AddRange(reserveSaleOrderItemsResult.InventoryAdjustmentIds);
                }

                if (reserveTransferOrderItemsResult?.InventoryAdjustmentIds is { Count: > 0 })
                {
                    inventoryAdditionIds.AddRange(reserveTransferOrderItemsResult.InventoryAdjustmentIds);
                }

                if (inventoryAdditionIds.Count > 0)
                {
                    await _inventoryAdjustmentPrintService.PrintMultiReport(null, inventoryAdditionIds);
                }
            }

            // Only a panel opened for a pick order passes the next action back as its result.
            if (Model.PickOrderId.HasValue)
            {
                ViewParams["ResultModel"] = Model.ActionsManagerNextAction;
            }

            Wait(false);
            // The busy indicator is cleared before the base save completes the panel.
            await base.Save();

            return true;
        }

        /// <summary>
        /// Builds one request per sale order from the rows grouped by order id. Ship orders are
        /// auto-created only when the model is in attention mode and the company setting allows it.
        /// Each item carries its quantities, the added-by source chosen by the page type, and an
        /// allocation type derived from its quantities.
        /// </summary>
        private async Task<IList<ReserveSaleOrderModel>> GetSaleOrderReserveInfo(IList<OrderListViewItemsPanelItemViewModel> items, CompanySettingsDto companySettings)
        {
            var reserveSaleOrderModels = new List<ReserveSaleOrderModel>();
            var saleOrders = items.Where(x => x.Model.OrderType == BusinessObjectType.SaleOrder).GroupBy(x => x.Model.OrderId);
            foreach (var saleOrder in saleOrders)
            {
                var reserveSaleOrderModel = new ReserveSaleOrderModel
                {
                    PickOrderIdToRelink = Model.PickOrderId,
                    SaleOrderId = saleOrder.Key,
                    Items = new List<ReserveSaleOrderItemModel>(),
                    AutoShipOrders = Model.IsAttention && companySettings.AutoShipOrderReadyToShipFromAttentionBucket
                };

                foreach (var itemViewModel in saleOrder)
                {
                    // Adjustment quantity, cost and location are sent only when UseAdjustment is
                    // on; otherwise they are null.
                    var itemModel = new ReserveSaleOrderItemModel
                    {
                        Id = itemViewModel.Model.Id,
                        Ordered = itemViewModel.Ordered,
                        AllocateQty = itemViewModel.AllocateQty,
                        ReserveQty = itemViewModel.ReservePoQty,
                        UnitOfMeasureId = itemViewModel.Model.UnitOfMeasureId,
                        AdjustmentQty = UseAdjustment ? itemViewModel.AdjustmentQty : null,
                        AdjustmentCost = UseAdjustment ? itemViewModel.AdjustmentCost : null,
                        LocationId = UseAdjustment ? itemViewModel.SelectedLocation?.Id : null,
                        AddedById = GetAddedById(OrderListViewItemsPageType, itemViewModel),
                        OrderName = await LoadSourceName(OrderListViewItemsPageType, itemViewModel),
                        AddedByType = GetAddedByType(OrderListViewItemsPageType),
                        AddedByPanel = GetAddedByPanel(OrderListViewItemsPageType),
                        WarehouseId = itemViewModel.WarehouseId
                    };

                    // A preferred sale order goes along with the action only when the row allows
                    // one to be selected.
                    if (itemViewModel.ReserveItemAction != null)
                    {
                        itemModel.Action = itemViewModel.ReserveItemAction.Value;

                        if (itemViewModel.CanSelectSaleOrder)
                        {
                            itemModel.SaleOrderId = itemViewModel.SelectedSaleOrder?.Id;
                        }
                    }

                    // An explicit Issue is kept. Otherwise a reservation with no allocation
                    // (reserve 5, allocate 0) becomes PurchaseRequest, an allocation with no
                    // reservation (allocate 3, reserve 0) becomes FromStock, and a row with both
                    // (allocate 3, reserve 2) becomes Combo.
                    if (itemViewModel.AllocationType == AllocationType.Issue)
                    {
                        itemModel.AllocationType = AllocationType.Issue;
                    }
                    else if (itemViewModel.ReservePoQty != null && (itemViewModel.AllocateQty == null || itemViewModel.AllocateQty == 0))
                    {
                        itemModel.AllocationType = AllocationType.PurchaseRequest;
                    }
                    else if (itemViewModel.AllocateQty != null && (itemViewModel.ReservePoQty == null || itemViewModel.ReservePoQty == 0))
                    {
                        itemModel.AllocationType = AllocationType.FromStock;
                    }
                    else
                    {
                        itemModel.AllocationType = AllocationType.Combo;
                    }

                    reserveSaleOrderModel.Items.Add(itemModel);
                }

                reserveSaleOrderModels.Add(reserveSaleOrderModel);
            }

            return reserveSaleOrderModels;
        }

        /// <summary>
        /// Builds one request per transfer order in the same way as the sale-order path. These
        /// items carry no purchase-order quantity, added-by data, preferred sale order or
        /// allocation type; the settings are used only for AutoShipOrders.
        /// </summary>
        private IList<ReserveTransferOrderModel> GetTransferOrderReserveInfo(IList<OrderListViewItemsPanelItemViewModel> items, CompanySettingsDto companySettings)
        {
            var reserveTransferOrderModels = new List<ReserveTransferOrderModel>();
            var transferOrders = items.Where(x => x.Model.OrderType == BusinessObjectType.TransferOrder).GroupBy(x => x.Model.OrderId);
            foreach (var transferOrder in transferOrders)
            {
                var reserveTransferOrderModel = new ReserveTransferOrderModel
                {
                    PickOrderIdToRelink = Model.PickOrderId,
                    TransferOrderId = transferOrder.Key,
                    Items = new List<ReserveTransferOrderItemModel>(),
                    AutoShipOrders = Model.IsAttention && companySettings.AutoShipOrderReadyToShipFromAttentionBucket
                };

                foreach (var itemViewModel in transferOrder)
                {
                    var itemModel = new ReserveTransferOrderItemModel
                    {
                        Id = itemViewModel.Model.Id,
                        Ordered = itemViewModel.Ordered,
                        AllocateQty = itemViewModel.AllocateQty,
                        UnitOfMeasureId = itemViewModel.Model.UnitOfMeasureId,
                        AdjustmentQty = UseAdjustment ? itemViewModel.AdjustmentQty : null,
                        LocationId = UseAdjustment ? itemViewModel.SelectedLocation?.Id : null,
                        AdjustmentCost = UseAdjustment ? itemViewModel.AdjustmentCost : null
                    };

                    if (itemViewModel.ReserveItemAction != null)
                    {
                        itemModel.Action = itemViewModel.ReserveItemAction.Value;
                    }

                    reserveTransferOrderModel.Items.Add(itemModel);
                }

                reserveTransferOrderModels.Add(reserveTransferOrderModel);
            }

            return reserveTransferOrderModels;
        }

        /// <summary>
        /// Spreads one pick item's picked quantity over its linked sale-order rows, in id order,
        /// then pre-fills each row according to the company's default reserve action.
        /// </summary>
        private void FillByPickOrderItemLinkedToSaleOrder(PickOrderItemModel notReservedPickOrderItem, CompanySettingsDto settings)
        {
            if (notReservedPickOrderItem.SaleOrderItemIds == null || notReservedPickOrderItem.SaleOrderItemIds.Count == 0)
            {
                return;
            }

            // Zero ids and duplicates are dropped, so each row is filled at most once per pick
            // item.
            var saleOrderItemIds = notReservedPickOrderItem.SaleOrderItemIds.Where(x => x != 0).Distinct().ToList();

            if (saleOrderItemIds.Count == 0)
            {
                return;
            }

            foreach (var saleOrderItemId in saleOrderItemIds)
            {
                var itemViewModel = Items.FirstOrDefault(x => x.Model.Id == saleOrderItemId && x.Model.OrderType == BusinessObjectType.SaleOrder);

                // Missing rows and rows with nothing left unprocessed receive none of the picked
                // quantity.
                if (itemViewModel == null || itemViewModel.NotProcessedQty <= 0)
                {
                    continue;
                }

                // The row takes the picked quantity, capped at its unprocessed quantity unless
                // over-picking is allowed, and the pick item keeps the rest. With 10 picked and 6
                // unprocessed, the row takes 6 and 4 remain for the next linked row. With
                // over-picking allowed, the row takes all 10.
                itemViewModel.PickedQty = notReservedPickOrderItem.PickedQty;

                if (itemViewModel.NotProcessedQty < itemViewModel.PickedQty && !settings.PickOrderAllowPickMoreThanOrderQty)
                {
                    itemViewModel.PickedQty = itemViewModel.NotProcessedQty;
                }

                notReservedPickOrderItem.PickedQty = notReservedPickOrderItem.PickedQty - itemViewModel.PickedQty;

                // The group header supplies AvailableQty for the settings that allocate only what
                // is in stock.
                var header = _groupHeaders.First(x => x.GroupDescription == itemViewModel.GroupDescription);

                //Оставляем itemViewModel с дефолтными значениями
                if (Model.ForceFillAllocateZeroQtyItemIds != null && Model.ForceFillAllocateZeroQtyItemIds.Count > 0 &&
                    Model.ForceFillAllocateZeroQtyItemIds.Contains(saleOrderItemId))
                {
                    // Rows listed in ForceFillAllocateZeroQtyItemIds get a zero allocation and no
                    // action, whatever the company setting says.
                    itemViewModel.ReserveItemAction = null;
                    itemViewModel.AllocateQty = 0;
                }
                else if (itemViewModel.PickedQty == 0) //не обеспечено!
                {
                    itemViewModel.ReserveItemAction = null;
                    itemViewModel.AllocateQty = 0;
                }
                else if (settings.PickOrderDefaultActionOnReserveInventory ==
                         PickOrderDefaultActionOnReserveInventory.FillZeroSetAdjustmentRequestItemConsiderAsService)
                {
                    // Under this setting, a row that may create negative inventory allocates
                    // everything picked. Any other row allocates up to the header's AvailableQty
                    // and turns the rest into an adjustment: picked 8 with 5 available gives
                    // allocation 5 and adjustment 3.
                    if (itemViewModel.CanCreateNegativeInventory)
                    {
                        itemViewModel.ReserveItemAction = null;
                        itemViewModel.AllocateQty = itemViewModel.PickedQty;
                    }
                    else
                    {
                        itemViewModel.ReserveItemAction = null;

                        if (header.AvailableQty > 0)
                        {
                            itemViewModel.AllocateQty = itemViewModel.PickedQty < header.AvailableQty ? itemViewModel.PickedQty : header.AvailableQty;
                        }

                        var remainingItemQty = (itemViewModel.PickedQty ?? 0) - (itemViewModel.AllocateQty ?? 0);

                        if (remainingItemQty > 0)
                        {
                            itemViewModel.ReserveItemAction = null;
                            itemViewModel.AdjustmentQty = remainingItemQty;
                        }
                    }
                }
                else if (settings.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.FillAllocateAndSetAdjustmentRequest ||
                         settings.PickOrderDefaultActionOnReserveInventory ==
                         PickOrderDefaultActionOnReserveInventory.FillAllocateAndSetAdjustmentRequestItemConsiderAsNonInventory)
                {
                    // Both of these settings allocate the whole picked quantity.
                    itemViewModel.ReserveItemAction = null;
                    itemViewModel.AllocateQty = itemViewModel.PickedQty;
                }
                else if (settings.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.FillAllocateRemainingMissingItemsInPOAndWaitForReceivelForeceFlag ||
                         settings.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.FillZeroSetAdjustmentRequest)
                {
                    // Allocates up to the header's AvailableQty. The remainder becomes an
                    // adjustment under FillZeroSetAdjustmentRequest and a purchase-order
                    // reservation under the other setting: picked 8 with 5 available leaves 3 for
                    // the adjustment or the reservation.
                    itemViewModel.ReserveItemAction = null;

                    if (header.AvailableQty > 0)
                    {
                        itemViewModel.AllocateQty = itemViewModel.PickedQty < header.AvailableQty ? itemViewModel.PickedQty : header.AvailableQty;
                    }

                    var remainingQty = (itemViewModel.PickedQty ?? 0) - (itemViewModel.AllocateQty ?? 0);

                    if (remainingQty > 0)
                    {
                        itemViewModel.ReserveItemAction = null;
                        if (settings.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.FillZeroSetAdjustmentRequest)
                        {
                            itemViewModel.AdjustmentQty = remainingQty;
                        }
                        else
                        {
                            itemViewModel.ReservePoQty = remainingQty;
                        }
                    }
                }
                else if (settings.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.FillAllocateAndSetAdjustmentRequestForAllNotReservedItems)
                {
                    itemViewModel.ReserveItemAction = null;
                    // This setting turns the whole picked quantity into an adjustment.
                    itemViewModel.AdjustmentQty = itemViewModel.PickedQty;
                }

                // When no branch set any quantity and PickOrderViewItemsAutoFillZeroQty is on, the
                // row is given an explicit zero allocation.
                if (itemViewModel.AllocateQty == null && itemViewModel.AdjustmentQty == null && itemViewModel.ReservePoQty == null && settings.PickOrderViewItemsAutoFillZeroQty)
                {
                    itemViewModel.ReserveItemAction = null;
                    itemViewModel.AllocateQty = 0;
                }
            }
        }

        /// <summary>
        /// Works like the sale-order fill for transfer-order rows, with these differences:
        /// processed rows are skipped, the cap is Ordered rather than NotProcessedQty, no
        /// forced-zero list or final zero fill applies, and three settings share the "allocate from
        /// stock, adjust the rest" split.
        /// </summary>
        private void FillByPickOrderItemLinkedToTransferOrder(PickOrderItemModel notReservedPickOrderItem, CompanySettingsDto settings)
        {
            if (notReservedPickOrderItem.TransferOrderItemIds == null || notReservedPickOrderItem.TransferOrderItemIds.Count == 0)
            {
                return;
            }

            var transferOrderItemIds = notReservedPickOrderItem.TransferOrderItemIds.Where(x => x != 0).Distinct().ToList();

            if (transferOrderItemIds.Count == 0)
            {
                return;
            }

            foreach (var transferOrderItemId in transferOrderItemIds)
            {
                var itemViewModel = Items.FirstOrDefault(x => x.Model.Id == transferOrderItemId && x.Model.OrderType == BusinessObjectType.TransferOrder);

                if (itemViewModel == null || itemViewModel.IsProcessed)
                {
                    continue;
                }

                itemViewModel.PickedQty = notReservedPickOrderItem.PickedQty;

                // With 10 picked and 6 ordered, and over-picking not allowed, the row takes 6 and
                // the pick item keeps 4.
                if (itemViewModel.Ordered < itemViewModel.PickedQty && !settings.PickOrderAllowPickMoreThanOrderQty)
                {
                    itemViewModel.PickedQty = itemViewModel.Ordered;
                }

                notReservedPickOrderItem.PickedQty = notReservedPickOrderItem.PickedQty - itemViewModel.PickedQty;

                var header = _groupHeaders.First(x => x.GroupDescription == itemViewModel.GroupDescription);

                //Оставляем itemViewModel с дефолтными значениями
                if (itemViewModel.PickedQty == 0) //не обеспечено!
                {
                    itemViewModel.ReserveItemAction = null;
                    itemViewModel.AllocateQty = 0;
                }
                else
                {
                    itemViewModel.ReserveItemAction = null;

                    if (settings.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.FillZeroSetAdjustmentRequestItemConsiderAsService ||
                        settings.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.FillZeroSetAdjustmentRequest ||
                        settings.PickOrderDefaultActionOnReserveInventory ==
                        PickOrderDefaultActionOnReserveInventory.FillAllocateRemainingMissingItemsInPOAndWaitForReceivelForeceFlag)
                    {
                        // Picked 8 with 5 available gives allocation 5 and adjustment 3; with no
                        // stock available, the whole picked quantity becomes the adjustment.
                        if (header.AvailableQty > 0)
                        {
                            itemViewModel.AllocateQty = itemViewModel.PickedQty < header.AvailableQty ? itemViewModel.PickedQty : header.AvailableQty;
                        }

                        var remainingItemQty = (itemViewModel.PickedQty ?? 0) - (itemViewModel.AllocateQty ?? 0);

                        if (remainingItemQty > 0)
                        {
                            itemViewModel.ReserveItemAction = null;
                            itemViewModel.AdjustmentQty = remainingItemQty;
                        }
                    }
                    else if (settings.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.FillAllocateAndSetAdjustmentRequestForAllNotReservedItems)
                    {
                        // This setting turns the whole picked quantity into an adjustment.
                        itemViewModel.AdjustmentQty = itemViewModel.PickedQty;
                    }
                    else if (settings.PickOrderDefaultActionOnReserveInventory ==
                             PickOrderDefaultActionOnReserveInventory.FillAllocateAndSetAdjustmentRequest ||
                             settings.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.FillAllocateAndSetAdjustmentRequestItemConsiderAsNonInventory)
                    {
                        // These settings allocate the whole picked quantity from stock.
                        itemViewModel.AllocateQty = itemViewModel.PickedQty;
                    }
                }
            }
        }

        /// <summary>
        /// Checks CanSave first, then requires at least one row with a positive AdjustmentQty.
        /// </summary>
        private bool CanSaveAndPrint()
        {
            return CanSave() && Items is { } && Items.Any(x => x.AdjustmentQty > 0);
        }

        /// <summary>
        /// Gives the id of the object the reservation is attributed to: the row's own order for
        /// sale-order pages, the model's pick order for pick-order pages, and the loaded ship order
        /// of the row's sale order for ship pages (null when none matches). Every other page type
        /// gives 0.
        /// </summary>
        private long? GetAddedById(OrderListViewItemsPageType orderListViewItemsPageType, OrderListViewItemsPanelItemViewModel item)
        {
            switch (orderListViewItemsPageType)
            {
                case OrderListViewItemsPageType.SaleOrder:
                    return item.Model.OrderId;
                case OrderListViewItemsPageType.PickOrder:
                    return Model.PickOrderId;
                case OrderListViewItemsPageType.InventoryCountOrder:
                    return 0;
                case OrderListViewItemsPageType.ItemList:
                    return 0;
                case OrderListViewItemsPageType.ShipOrderEcommerce:
                case OrderListViewItemsPageType.ShipOrderScheduled:
                    return _shipOrderItems?.FirstOrDefault(x => x.SaleOrderId == item.Model.OrderId)?.Id;
                case OrderListViewItemsPageType.ProductionScheduled:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Every page type not listed, ProductionScheduled included, maps to SaleOrder.
        /// </summary>
        private BusinessObjectType GetAddedByType(OrderListViewItemsPageType orderListViewItemsPageType)
        {
            switch (orderListViewItemsPageType)
            {
                case OrderListViewItemsPageType.SaleOrder:
                    return BusinessObjectType.SaleOrder;
                case OrderListViewItemsPageType.PickOrder:
                    return BusinessObjectType.PickOrder;
                case OrderListViewItemsPageType.InventoryCountOrder:
                    return BusinessObjectType.InventoryCountOrder;
                case OrderListViewItemsPageType.ItemList:
                    return BusinessObjectType.Item;
                case OrderListViewItemsPageType.ShipOrderEcommerce:
                case OrderListViewItemsPageType.ShipOrderScheduled:
                    return BusinessObjectType.ShipOrder;
                default:
                    return BusinessObjectType.SaleOrder;
            }
        }

        /// <summary>
        /// Gives the display name sent with each sale-order reserve item. The pick-order case reads
        /// Model.PickOrderId.Value, so it needs a pick-order id. The ship-order cases need a loaded
        /// ship order matching the row's sale order, since its id is read with .Value.
        /// </summary>
        public async Task<string> LoadSourceName(OrderListViewItemsPageType orderListViewItemsPageType, OrderListViewItemsPanelItemViewModel item)
        {
            switch (orderListViewItemsPageType)
            {
                case OrderListViewItemsPageType.SaleOrder:
                    return item.OrderNumber;
                case OrderListViewItemsPageType.PickOrder:
                    return (await _pickOrderService.LoadShortPickOrderOrders(new List<long> { Model.PickOrderId.Value }))?.FirstOrDefault()?.Name;
                case OrderListViewItemsPageType.InventoryCountOrder:
                    return "Inventory Count Order";
                case OrderListViewItemsPageType.ItemList:
                    return string.Empty;
                case OrderListViewItemsPageType.ShipOrderEcommerce:
                case OrderListViewItemsPageType.ShipOrderScheduled:
                    var shipOrderId = _shipOrderItems?.FirstOrDefault(x => x.SaleOrderId == item.Model.OrderId)?.Id;
                    return (await _shipOrderService.LoadShortShipOrdersByIds(new List<long> { shipOrderId.Value }))?.FirstOrDefault()?.Name;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gives a fixed text label per page type, and an empty string for any type not listed.
        /// </summary>
        private string GetAddedByPanel(OrderListViewItemsPageType orderListViewItemsPageType)
        {
            switch (orderListViewItemsPageType)
            {
                case OrderListViewItemsPageType.SaleOrder:
                    return "Reserve Inventory";
                case OrderListViewItemsPageType.PickOrder:
                    return "Reserve Inventory panel on edit form";
                case OrderListViewItemsPageType.InventoryCountOrder:
                    return "InventoryCountOrder";
                case OrderListViewItemsPageType.ItemList:
                    return "ItemList";
                case OrderListViewItemsPageType.ShipOrderEcommerce:
                    return "Reserve Inventory panel on Ship Order for e-commerce list";
                case OrderListViewItemsPageType.ShipOrderScheduled:
                    return "Reserve Inventory panel on Shipping Scheduled list";
                case OrderListViewItemsPageType.ProductionScheduled:
                    return "Reserve Inventory panel on Production Scheduled list";
                default:
                    return string.Empty;
            }
        }

        #endregion Private method

        #region Filter

        /// <summary>
        /// Waits 50 ms and then refreshes the view on the captured synchronization context, so the
        /// refresh runs on the UI thread. It expects OrderItemsView to have been built by LoadData.
        /// </summary>
        private async void RefreshView()
        {
            await Task.Delay(50).ContinueWith(_ =>
            {
                OrderItemsView.Refresh();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// An empty query shows every row. Otherwise a row passes when its name, description, order
        /// number or customer contains the query, ignoring case. For example, the query "ab"
        /// matches an order number "SO-AB12". Objects that are not rows are hidden.
        /// </summary>
        private bool Filter(object obj)
        {
            if (string.IsNullOrEmpty(SearchQuery))
            {
                return true;
            }

            var isMatch1 = false;
            var isMatch2 = false;
            var isMatch3 = false;
            var isMatch4 = false;

            if (obj is OrderListViewItemsPanelItemViewModel item)
            {
                if (item.Model.Name != null)
                {
                    isMatch1 = item.Model.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant());
                }

                if (item.Model.Description != null)
                {
                    isMatch2 = item.Model.Description.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant());
                }

                if (item.Model.OrderNumber != null)
                {
                    isMatch3 = item.Model.OrderNumber.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant());
                }

                if (item.Model.Customer != null)
                {
                    isMatch4 = item.Model.Customer.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant());
                }
            }

            return isMatch1 || isMatch2 || isMatch3 || isMatch4;
        }

        #endregion Filter

        #region Mappers

        /// <summary>
        /// Turns a bulk action into the row's allocation type. CreateNewPO maps to Issue, which
        /// SaveInternal sends even when the row has no quantities; any unlisted action maps to
        /// NotAllocated.
        /// </summary>
        private AllocationType Map(OrderListViewItemsBulkAction src)
        {
            switch (src)
            {
                case OrderListViewItemsBulkAction.CreateNewPO: return AllocationType.Issue;
                case OrderListViewItemsBulkAction.AutoAllocateReservePO: return AllocationType.PurchaseRequest;
                case OrderListViewItemsBulkAction.AutoAllocate: return AllocationType.FromStock;
                case OrderListViewItemsBulkAction.Decrease: return AllocationType.NotAllocated;

                default: return AllocationType.NotAllocated;
            }
        }

        #endregion Mappers
    }
}
