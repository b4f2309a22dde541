/*
 * Backs a panel where the user fills a grid of rows, each a CreateProductionRequestViewModel, and
 * turns the filled rows into production requests. InitData reads company settings, then builds
 * rows from a CreateProductionRequestInputModel. It loads selling items once per action group so
 * each row gets the unit of measure matching its action, then appends blank rows. The bulk
 * commands for apply, quantity, action, warehouse and delete act on selected rows, and
 * SelectionChanged must run after rows or selection change so SelectAll and command availability
 * stay current. CreateProdRequests sends the non-blank rows to the production request service,
 * then saves the panel and refreshes the parent list and the schedule.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.Production;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Utils.Helpers.Messenger;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel
{
    public partial class CreateProductionRequestPanelViewModel : DetailedPanelViewModel<IList<ItemListModel>>
    {
        private readonly ProductionRequestService _productionRequestService;
        private readonly WorkOrderService _workOrderService;
        private readonly WarehouseService _warehouseService;
        private readonly OMS.Remote.Services.Item.ItemService _itemService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Holds the parent list; the ParentViewModel getter returns null when this was never set.
        /// </summary>
        private WeakReferenceEx<IListViewModel> _parentViewModel;
        private ObservableRangeCollection<CreateProductionRequestViewModel> _items;
        private NameDto _workOrderTemplate;
        private ObservableRangeCollection<NameDto> _workOrderTemplates;
        /// <summary>
        /// Written only by SelectionChanged; there is no setter.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// Null means Apply leaves every row's action unchanged.
        /// </summary>
        private AssemblyAction? _action;
        private ObservableRangeCollection<NameDto> _warehouses;
        private NameDto _warehouse;
        private bool _productionLine;
        /// <summary>
        /// Number of blank rows InitData appends after the preloaded ones.
        /// </summary>
        private int _emptyItemsCount;

        public CreateProductionRequestPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, ProductionRequestService productionRequestService, WorkOrderService workOrderService, WarehouseService warehouseService, OMS.Remote.Services.Item.ItemService itemService, ITransactionNavigationHelper transactionNavigationHelper, CompanySettingsProvider companySettingsProvider)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _productionRequestService = productionRequestService;
            _workOrderService = workOrderService;
            _warehouseService = warehouseService;
            _itemService = itemService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = companySettingsProvider;
            // Casts each request action to nullable so the list matches the type of the Action
            // property it feeds.
            Actions = CreateProductionRequestViewModel.RequestActions.Select(x => (AssemblyAction?)x).ToList();
        }

        #region Commands

        #region CreateProdRequestsCommand

        /// <summary>
        /// Enabled only when CanCreateProdRequests finds at least one non-blank row and every such
        /// row validates.
        /// </summary>
        public DelegateCommand CreateProdRequestsCommand =>
            GetCommand(() => CreateProdRequestsCommand, CreateProdRequests, CanCreateProdRequests);

        /// <summary>
        /// Creates one production request per filled row; a row without its own work order
        /// template takes the panel's. When the server created them, the panel closes (Save), and
        /// the parent list and the production line schedule are refreshed.
        /// </summary>
        private async void CreateProdRequests()
        {
            var models = Items.Where(x => !x.IsEmptyItem)
                .Select(x => new ProductionRequestModel
                {
                    Item = x.Model.Item,
                    Description = x.Model.Description,
                    Qty = x.Model.Qty,
                    UnitOfMeasure = x.Model.UnitOfMeasure,
                    WorkOrderTemplate = x.Model.WorkOrderTemplate ?? WorkOrderTemplate,
                    Warehouse = x.Model.Warehouse,
                    WarehouseFrom = x.Model.WarehouseFrom,
                    Pallet = x.Model.Pallet,
                    Action = x.Model.Action
                })
                .ToList();

            IList<NameDto> created;
            try
            {
                // Inside try/finally so the busy indicator is cleared even when CreateRequests
                // throws.
                Wait(true);
                created = await _productionRequestService.CreateRequests(models);
            }
            finally
            {
                Wait(false);
            }

            // A null or empty result keeps the panel open with all rows intact, so nothing is
            // saved or refreshed.
            if (created == null || created.Count == 0)
            {
                return;
            }

            // Save is awaited before the refreshes; the parent refresh is started without waiting,
            // and the message tells schedule views to reload.
            await Save();
            ParentViewModel?.RefreshData().Forget();
            Messenger.Send(EventMessageTypes.ProductionScheduleListRefreshData);
        }

        #endregion CreateProdRequestsCommand

        #region DeleteCommand

        public DelegateCommand DeleteCommand => GetCommand(() => DeleteCommand, Delete, CanDelete);

        private void Delete()
        {
            var selectedItems = Items.Where(x => x.Selected);
            // CheckAddNewItem follows so the grid keeps at least one blank row even if the user
            // selected and deleted every blank row.
            Items.RemoveRange(selectedItems);
            CheckAddNewItem();
            RaiseCanExecuteChanged();
            SelectionChanged();
        }

        #endregion DeleteCommand

        #region ApplyCommand

        /// <summary>
        /// Items?.Count yields null when Items is null, and null &gt; 0 is false, so the command is
        /// then disabled; blank rows never count.
        /// </summary>
        public SimpleAsyncDelegateCommand ApplyCommand => GetAsyncCommand(() => ApplyCommand, ApplyAsync,
            () => Items?.Count(x => !x.IsEmptyItem && x.Selected) > 0);

        /// <summary>
        /// Applies the panel's chosen warehouse and action to the selected rows; a choice left
        /// empty changes nothing.
        /// </summary>
        private async Task ApplyAsync()
        {
            if (Warehouse != null)
            {
                // The warehouse is set synchronously first; the action step then also reloads
                // units of measure.
                TryBulkSetWarehouseTo(Warehouse);
            }

            if (Action.HasValue)
            {
                await TryBulkSetAction(Action.Value);
            }
        }

        #endregion ApplyCommand

        #region SearchWorkOrderTemplatesCommand

        public AsyncDelegateCommand<SearchFilterModel> SearchWorkOrderTemplatesCommand => GetAsyncCommand(() => SearchWorkOrderTemplatesCommand, SearchWorkOrderTemplates);

        /// <summary>
        /// Shared paging pattern: Skip of 0 is a fresh search that replaces the list, any other
        /// Skip appends the next page. The returned flag is false when a page comes back empty.
        /// </summary>
        private async Task<bool> SearchWorkOrderTemplates(SearchFilterModel filter)
        {
            var templateDtos = await _workOrderService.SearchShortTemplates(filter);

            if (filter.Skip == 0)
            {
                WorkOrderTemplates = new ObservableRangeCollection<NameDto>(templateDtos);
            }
            else
            {
                WorkOrderTemplates.AddRange(templateDtos);
            }

            return templateDtos.Any();
        }

        #endregion SearchWorkOrderTemplatesCommand

        #region SearchWarehouseByNameCommand

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // Same paging rule as SearchWorkOrderTemplates, searching warehouses by the filter's
            // name text.
            var warehouseDtos = await _warehouseService.SearchByName(filter.GetNameFilter(), false);

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<NameDto>(warehouseDtos);
            }
            else
            {
                Warehouses.AddRange(warehouseDtos);
            }

            return warehouseDtos.Any();
        }

        #endregion SearchWarehouseByNameCommand

        #endregion Commands

        #region Properties

        public int EmptyItemsCount
        {
            get => _emptyItemsCount;
            set
            {
                _emptyItemsCount = value;
                RaisePropertyChanged(() => EmptyItemsCount);
            }
        }

        public IListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Setting null wraps a null target, so the getter then returns null too.
            set => _parentViewModel = new WeakReferenceEx<IListViewModel>(value);
        }

        public NameDto WorkOrderTemplate
        {
            get => _workOrderTemplate;
            set
            {
                _workOrderTemplate = value;
                RaisePropertyChanged(() => WorkOrderTemplate);
            }
        }

        public ObservableRangeCollection<NameDto> WorkOrderTemplates
        {
            get => _workOrderTemplates;
            set
            {
                _workOrderTemplates = value;
                RaisePropertyChanged(() => WorkOrderTemplates);
            }
        }

        public ObservableRangeCollection<CreateProductionRequestViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public NameDto Warehouse
        {
            get => _warehouse;
            set
            {
                _warehouse = value;
                RaisePropertyChanged(() => Warehouse);
            }
        }

        public bool ProductionLine
        {
            get => _productionLine;
            set
            {
                _productionLine = value;
                RaisePropertyChanged(() => ProductionLine);
            }
        }

        public IList<ItemType> ProductionLineItemTypes { get; set; }

        public bool PreventPurchaseOrderRequestForProductionLineItems { get; set; }

        public ObservableRangeCollection<NameDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public AssemblyAction? Action
        {
            get => _action;
            set
            {
                _action = value;
                RaisePropertyChanged(() => Action);
            }
        }

        public IList<AssemblyAction?> Actions { get; set; }

        /// <summary>
        /// False when Items is null or empty, otherwise true if any row, blank or not, is selected.
        /// </summary>
        public bool HasSelectedItems => Items?.IsNotEmpty() == true && Items.Any(x => x.Selected);

        /// <summary>
        /// Cached by SelectionChanged; true when every non-blank row is selected, and also true
        /// when there are no non-blank rows, because All on an empty sequence is true.
        /// </summary>
        public bool SelectAll => _selectAll;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds exactly one blank row, and only when none is left; with one or more blank rows
        /// present it does nothing.
        /// </summary>
        public void CheckAddNewItem()
        {
            if (Items.Count(x => x.IsEmptyItem) == 0)
            {
                AddNewItem();
            }
        }

        public void TryBulkSetQty(decimal? qty)
        {
            // ToList takes a snapshot of the selected rows; a null quantity is passed on to SetQty
            // unchanged.
            foreach (var item in Items.Where(x => x.Selected).ToList())
            {
                item.SetQty(qty);
            }
        }

        /// <summary>
        /// The action decides which unit-of-measure type applies, so the selected rows' units are
        /// reloaded after their actions change. SelectionChanged then refreshes SelectAll and
        /// command state.
        /// </summary>
        public async Task TryBulkSetAction(AssemblyAction action)
        {
            foreach (var items in Items.Where(x => x.Selected).ToList())
            {
                items.SetAction(action);
            }

            await UpdateUomByActionAsync(Items.Where(x => x.Selected).ToList());

            SelectionChanged();
        }

        /// <summary>
        /// Makes one LoadSellingItemsByIds call per distinct action, with the UomType derived from
        /// that action. For example, two Quick Sale rows and one row with another action give two
        /// calls. Rows without a selected item, or whose item is missing from the response, keep
        /// their current unit.
        /// </summary>
        public async Task UpdateUomByActionAsync(IList<CreateProductionRequestViewModel> list)
        {
            foreach (var actionGroup in list.GroupBy(x => x.Action))
            {
                var ids = actionGroup
                    .Where(x => x.SelectedItem?.Id != null)
                    .Select(x => x.SelectedItem.Id!.Value)
                    .ToList();

                var itemsList = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
                {
                    Ids = ids,
                    UomType = actionGroup.Key.ConvertRequestActionToUomType()
                });

                foreach (var item in actionGroup)
                {
                    var updatedItem = itemsList.FirstOrDefault(x => x.Id == item.SelectedItem?.Id);
                    if (updatedItem != null)
                        item.SelectedUnitOfMeasure = updatedItem.UnitOfMeasure;
                }
            }
        }

        public void TryBulkSetWarehouseTo(NameDto warehouse)
        {
            foreach (var item in Items.Where(x => x.Selected).ToList())
            {
                item.SetWarehouseTo(warehouse);
            }
        }

        protected override async Task InitData(object param)
        {
            // Starts at 35 blank rows; each input entry then takes one of those slots.
            EmptyItemsCount = 35;
            var settings = await _companySettingsProvider.Get();
            // A null list in settings becomes an empty list, so later reads need no null check.
            ProductionLineItemTypes = settings.ProductionLineItemTypes?.Select(x => (ItemType)x).ToList() ?? [];
            PreventPurchaseOrderRequestForProductionLineItems = settings.PreventPurchaseOrderRequestForProductionLineItems;

            // For any other parameter, Items and the panel choices are left as they were.
            if (param is CreateProductionRequestInputModel input)
            {
                var list = input.Items;
                Warehouse = input.Warehouse;
                ProductionLine = input.ProductionLine;

                // Must exist before AddNewItem, which writes to the backing field directly.
                Items = new ObservableRangeCollection<CreateProductionRequestViewModel>();

                if (list.Count > 0)
                {
                    // Items are loaded per action because the unit-of-measure type comes from the
                    // action.
                    var actionGroups = list.GroupBy(x => x.Action).ToList();

                    foreach (var actionGroup in actionGroups)
                    {
                        var ids = actionGroup
                            .Where(x => x.Id != null)
                            .Select(x => x.Id!.Value)
                            .ToList();

                        var itemsList = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
                        {
                            Ids = ids,
                            UomType = actionGroup.Key.ConvertRequestActionToUomType()
                        });

                        // Counts every entry in the group, including ones without an Id or not
                        // found by the service. So 5 input entries leave 30 blank rows even if
                        // only 4 rows load.
                        EmptyItemsCount -= actionGroup.Count();

                        // Rows follow Id order within a group, and groups follow the order in
                        // which their action first appears. An Id listed twice adds two rows, both
                        // taking the first entry's quantity and action.
                        foreach (var id in ids)
                        {
                            var sellItemModel = itemsList.FirstOrDefault(x => x.Id == id);
                            var model = actionGroup.FirstOrDefault(x => x.Id == id);

                            // Ids the service does not return are skipped, so no row is added for
                            // them.
                            if (sellItemModel != null)
                            {
                                AddNewItem(sellItemModel, model?.Qty, model?.Action ?? AssemblyAction.QuickSale);
                            }
                        }
                    }
                }

                for (var i = 0; i < EmptyItemsCount; i++)
                {
                    AddNewItem();
                }
            }
        }

        /// <summary>
        /// Resets the rows and the template, warehouse and action choices; ProductionLine and the
        /// search result lists are kept.
        /// </summary>
        protected override void ClearDataInternal()
        {
            Items?.Clear();
            WorkOrderTemplate = null;
            Warehouse = null;
            Action = null;
        }

        protected override void ClosePanel()
        {
            // Closes first, then clears rows and choices so the next opening starts empty.
            base.ClosePanel();
            base.ClearData();
        }

        /// <summary>
        /// With no item given, this adds a blank row. With an item, the quantity defaults to 1 and
        /// the action to Quick Sale. Initialize and SetItemAsync are not awaited, so a row can
        /// still be loading after it joins the grid.
        /// </summary>
        private void AddNewItem(SellingItemModel purchaseItemModel = null, decimal? qty = null, AssemblyAction action = AssemblyAction.QuickSale)
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<CreateProductionRequestViewModel>();
            viewModel.Initialize().Forget();
            // Links the row back to this panel.
            viewModel.ParentViewModel = this;

            if (purchaseItemModel != null)
            {
                viewModel.SetItemAsync(purchaseItemModel, false).Forget();
                viewModel.Qty = qty ?? 1M;
                viewModel.SetAction(action);
            }

            // Uses the field directly, so Items must have been created first or this throws.
            _items.Add(viewModel);
            SelectionChanged();
        }

        private bool CanCreateProdRequests()
        {
            // Blank rows are ignored, but a single failing non-blank row disables creation; with
            // no filled rows it returns false.
            if (Items?.Where(x => !x.IsEmptyItem).ToList() is {Count: > 0} list)
            {
                return list.All(x => x.Validate() == ValidationResult.Successful);
            }

            return false;
        }

        public void SelectionChanged()
        {
            // Only non-blank rows count, so an unselected blank row does not clear SelectAll.
            _selectAll = Items.Where(x => !x.IsEmptyItem).All(x => x.Selected);

            // Raised by hand because SelectAll has no setter.
            RaisePropertyChanged(() => SelectAll, false);

            RaiseCanExecuteChanged();
        }

        private bool CanDelete()
        {
            // Counts every selected row, blank ones included; a null Items gives null, which
            // compares as false.
            return Items?.Count(x => x.Selected) > 0;
        }

        #endregion Methods
    }
}
