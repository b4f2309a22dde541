/*
 * Shows a grid of in-stock quantities for the selected item set, with the values of a main
 * dimension as rows and the values of a secondary dimension as columns, limited to the chosen
 * warehouses and the selected dimension values. Initialisation loads the warehouse list before the
 * base setup and then preselects the current user's warehouse. Once dimensions are set, default
 * main and secondary dimensions are picked and any dimension with a single filtered value has that
 * value preselected. A selection change refilters the dimensions ordered after the changed one,
 * reloads quantities from DimensionService and rebuilds the rows and columns. Any quantity in the
 * grid also enables saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.Production;
using OMS.Remote.Services.Schedule.Common;
using OMS.Schedule.Common.Models.Enums;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dimensions;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;

namespace OMS.ViewModels.Item.ItemQtyPerDimensional
{
    public partial class ItemQtyPerDimensionalViewModel : CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>
    {
        /// <summary>
        /// Supplies the full warehouse list that the user picks from; used only during
        /// initialisation.
        /// </summary>
        private readonly WarehouseService _warehouseService;
        /// <summary>
        /// Source of the current user's warehouse, which becomes the default warehouse filter.
        /// </summary>
        private readonly SecurityManager _securityManager;

        /// <summary>
        /// Grid rows, one per main-dimension value; null whenever either dimension is missing.
        /// </summary>
        private ObservableCollection<ItemQtyPerDimensionalItemViewModel> _twoDimensionalList;
        /// <summary>
        /// Grid columns, one per secondary-dimension value, in the same order as each row's
        /// SecondaryDimensionValues.
        /// </summary>
        private ObservableCollection<IdentityDataGridTemplateColumn> _twoDimensionalListColumns;
        private DimensionDto _selectedMainDimension;
        private DimensionDto _selectedSecondaryDimension;
        private IList<DimensionDto> _itemSetDimensions;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Warehouses sent as the quantity filter; replaced directly by the clear and
        /// after-set-item code, past any setter.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

        public ItemQtyPerDimensionalViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService,
            DimensionService dimensionService,
            MarkerService markerService,
            MessageDialog messageDialog,
            ProductionRequestService productionRequestService,
            CreateProductionMarkeredRequestReportHelper reportHelper,
            ScheduleService scheduleService,
            WorkOrderService workOrderService,
            WarehouseService warehouseService,
            SecurityManager securityManager,
            CompanySettingsProvider companySettingsProvider)
            : base(validationManager, viewParams, navigationManager, messenger, itemService, dimensionService, markerService, messageDialog, productionRequestService, reportHelper, scheduleService, workOrderService, companySettingsProvider)
        {
            _warehouseService = warehouseService;
            _securityManager = securityManager;
        }

        #region Properties

        /// <summary>
        /// Resets both dimensions, the grid and the warehouse filter through their fields, then
        /// announces everything in one call.
        /// </summary>
        public DelegateCommand ClearTwoDimensionalGridCommand => GetCommand(() => ClearTwoDimensionalGridCommand, ClearTwoDimensionalGrid);

        public DimensionDto SelectedMainDimension
        {
            get => _selectedMainDimension;
            set
            {
                _selectedMainDimension = value;
                RaisePropertyChanged(() => SelectedMainDimension);
            }
        }

        public DimensionDto SelectedSecondaryDimension
        {
            get => _selectedSecondaryDimension;
            set
            {
                _selectedSecondaryDimension = value;
                RaisePropertyChanged(() => SelectedSecondaryDimension);
            }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        /// <summary>
        /// This setter raises no change notification, so code that assigns the field must announce
        /// the change itself.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set => _selectedWarehouses = value; }

        public IList<DimensionDto> ItemSetDimensions
        {
            get => _itemSetDimensions;
            set
            {
                _itemSetDimensions = value;
                RaisePropertyChanged(() => ItemSetDimensions);
            }
        }

        public ObservableCollection<ItemQtyPerDimensionalItemViewModel> TwoDimensionalList
        {
            get => _twoDimensionalList;
            set
            {
                _twoDimensionalList = value;
                RaisePropertyChanged(() => TwoDimensionalList);
            }
        }

        public ObservableCollection<IdentityDataGridTemplateColumn> TwoDimensionalListColumns
        {
            get => _twoDimensionalListColumns;
            set
            {
                _twoDimensionalListColumns = value;
                RaisePropertyChanged(() => TwoDimensionalListColumns);
            }
        }

        /// <summary>
        /// Flattens the selected values from every dimension's filtered list; null when Dimensions
        /// is null, and a new list on each read.
        /// </summary>
        public IList<DimensionParameterViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel>> SelectedFilterParameters => Dimensions?
            .SelectMany(x => x.FilteredParameters).Where(x => x.Selected).ToList();

        public override CreateProductionMarkeredRequestDisplayMode DisplayMode => CreateProductionMarkeredRequestDisplayMode.ByItem;

        /// <summary>
        /// The grid is shown only when both dimensions are chosen and at least one value is
        /// selected in any dimension, not only in those two.
        /// </summary>
        public bool ShowTwoDimensional => SelectedMainDimension != null && SelectedSecondaryDimension != null && SelectedFilterParameters.Any();

        #endregion

        /// <summary>
        /// Quantities come from the two-dimension query instead, so availability needs no separate
        /// refresh here.
        /// </summary>
        public override Task UpdateInventoryAvailability() => Task.CompletedTask;


        #region Private Async methods

        /// <summary>
        /// A filter change on any other dimension leaves the grid as it is; only the main or
        /// secondary dimension triggers a regroup.
        /// </summary>
        private async Task OnFilteredParamsChangedAsync(DimensionDto model)
        {
            if (model.Id == SelectedMainDimension?.Id || model.Id == SelectedSecondaryDimension?.Id)
                await GroupItemsAsync();
        }



        /// <summary>
        /// Refilters, in order, each dimension whose Order is higher than the changed one, since
        /// their values depend on it. Only the last of them that is the main or secondary dimension
        /// regroups inside the loop, after its own filtering. Example: change order 1, main at 2,
        /// secondary at 3; both are refiltered and only dimension 3 regroups. A final regroup
        /// always runs afterwards, even when no later dimension exists.
        /// </summary>
        private async Task RefreshDimensionValuesAsync(DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel> dimension)
        {
            var lowerDimensions = Dimensions.Where(x => x.Model.Order > dimension.Model.Order).ToList();
            var lastRegroupingDimension = lowerDimensions.LastOrDefault(x => x.Model.Id == SelectedMainDimension?.Id || x.Model.Id == SelectedSecondaryDimension?.Id);

            foreach (var lowerDimension in lowerDimensions)
            {
                var regroup = lowerDimension == lastRegroupingDimension;
                await lowerDimension.FilterParametersAsync();
                if (regroup)
                    await OnFilteredParamsChangedAsync(lowerDimension.Model);
            }

            RaisePropertyChanged(() => ShowTwoDimensional);
            RaisePropertyChanged(() => SelectedFilterParameters);

            await GroupItemsAsync();
        }

        /// <summary>
        /// Always opens the by-item tab, whatever value is passed in.
        /// </summary>
        protected override void SelectDefaultTab(CreateProductionMarkeredRequestTabs? value)
        {
            SelectedTab = CreateProductionMarkeredRequestTabs.ByItem;
        }

        /// <summary>
        /// ItemSetDimensions becomes null rather than an empty list when there are no dimensions.
        /// </summary>
        protected override void AfterSetDimensionsAction()
        {
            ItemSetDimensions = Dimensions.Count > 0 ?
                Dimensions.Select(x => x.Model).ToList() : null;

            SelectedMainDimension = Dimensions?.FirstOrDefault(x => x.Model.DefaultMainDimension)?.Model;
            SelectedSecondaryDimension = Dimensions?.FirstOrDefault(x => x.Model.DefaultSecondaryDimension)?.Model;

            // A dimension left with one filtered value gets it selected, which can satisfy
            // ShowTwoDimensional without any user action.
            foreach (var dim in Dimensions)
            {
                if (dim.FilteredParameters.Count == 1)
                {
                    dim.FilteredParameters.FirstOrDefault().Selected = true;
                }
            }

            RaisePropertyChanged(() => ShowTwoDimensional);
            RaisePropertyChanged(() => SelectedFilterParameters);
        }

        /// <summary>
        /// Saving is allowed if the base allows it or if the grid shows at least one quantity.
        /// </summary>
        protected override bool CanSave() => base.CanSave() || CanAddItemsByTwoDimensionalGrid();

        /// <summary>
        /// Void override for base callers; the work is awaited inside the async method.
        /// </summary>
        protected override async void GroupItems(bool force = true)
        {
            await GroupItemsAsync(force);
        }

        /// <summary>
        /// Does nothing on the default tab. Without both dimensions and a selected value the query
        /// is skipped and an empty list is passed, so the grid is either cleared or built with all
        /// cells empty.
        /// </summary>
        public async Task GroupItemsAsync(bool force = true)
        {
            if (SelectedTab == CreateProductionMarkeredRequestTabs.Default)
                return;

            RaisePropertyChanged(() => ShowTwoDimensional);
            ItemSetDimensions = Dimensions != null && Dimensions.Count > 0 ?
                Dimensions.Select(x => x.Model).ToList() : null;

            IList<TwoDimensionQtyDto> qtyByDimensionsValues = new List<TwoDimensionQtyDto>();

            if (ShowTwoDimensional)
            {
                RaisePropertyChanged(() => ShowTwoDimensional);
                qtyByDimensionsValues = await LoadQtyByDimensionsValues();
            }

            GenerateTwoDimensionalGrid(qtyByDimensionsValues, force);
        }

        /// <summary>
        /// In-stock quantities for the pairs of main and secondary dimension values of the selected
        /// item set, limited to the chosen warehouses and the selected dimension values.
        /// </summary>
        private async Task<IList<TwoDimensionQtyDto>> LoadQtyByDimensionsValues()
        {
            // Missing selections are sent as id 0, and entries without an id are dropped from the
            // warehouse and value lists.
            return await DimensionService.LoadInStockQtyForTwoDimensions(new OMS.Models.Shared.Filter.TwoDimensionFilter
            {
                ParentId = SelectedItemSet?.Id ?? 0,
                DimensionFirstId = SelectedMainDimension?.Id ?? 0,
                DimensionSecondId = SelectedSecondaryDimension?.Id ?? 0,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList() ?? new List<long>(),
                DimensionValueIds = SelectedFilterParameters?.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id!.Value).ToList() ?? new List<long>()
            });
        }

        /// <summary>
        /// Builds one read-only star-width column per secondary value; the binding path indexes
        /// SecondaryDimensionValues by position, so the column order must match the order of each
        /// row's values.
        /// </summary>
        private ObservableCollection<IdentityDataGridTemplateColumn> CreateTwoDimensionValueColumns(
            IList<DimensionValueDto> dimensionValues)
        {
            var twoDimensionalListColumns = new List<IdentityDataGridTemplateColumn>();
            for (int i = 0; i < dimensionValues.Count; i++)
            {
                DimensionValueDto dimensionValuePropertyNamePrefix = dimensionValues[i];
                string bindingPath = $"SecondaryDimensionValues[{i}]";
                twoDimensionalListColumns.Add(new IdentityDataGridTemplateColumn(DimensionReadOnlyColumnCellTemplate, DimensionColumnHeaderTemplateName)
                {
                    Header = dimensionValuePropertyNamePrefix.ShortValue,
                    MinWidth = 100.0,
                    Width = new DataGridLength(1.0, DataGridLengthUnitType.Star),
                    BindingPath = bindingPath,
                    Id = dimensionValuePropertyNamePrefix.Id!.Value,
                    IsReadOnly = true
                });
            }

            return new ObservableCollection<IdentityDataGridTemplateColumn>(twoDimensionalListColumns);
        }

        /// <summary>
        /// After items are added, reloads quantities and forces a rebuild, but only when both
        /// dimensions are chosen.
        /// </summary>
        protected override async void AfterAddItemsAction()
        {
            if (SelectedMainDimension == null || SelectedSecondaryDimension == null)
                return;

            RaisePropertyChanged(() => ShowTwoDimensional);
            IList<TwoDimensionQtyDto> qtyByDimensionsValues = await LoadQtyByDimensionsValues();
            GenerateTwoDimensionalGrid(qtyByDimensionsValues, true);
        }

        /// <summary>
        /// Forwards to the async handler so that the work can be awaited.
        /// </summary>
        public override async void OnDimensionSelectionChanged(DimensionValueDto model, bool selected)
        {
            await OnDimensionSelectionChangedAsync(model, selected);
        }

        public override async void OnDimensionTypeSelectionChanged(DimensionDto model, bool selected)
        {
            await OnDimensionTypeSelectionChangedAsync(model, selected);
        }

        private async Task OnDimensionSelectionChangedAsync(DimensionValueDto model, bool selected)
        {
            if (model == null)
                return;

            // Searches the full Parameters list, not only the filtered values, to find the
            // dimension that owns the changed value.
            var dimension = Dimensions.FirstOrDefault(x => x.Parameters.Any(c => c.Model.Id == model.Id));
            if (dimension != null)
            {
                await RefreshDimensionValuesAsync(dimension);
            }

            // Runs after the refresh so that commands such as saving see the rebuilt grid.
            RaiseCanExecuteChanged();
        }

        private async Task OnDimensionTypeSelectionChangedAsync(DimensionDto model, bool selected)
        {
            if (model == null)
                return;

            var dimension = Dimensions.FirstOrDefault(x => x.Model.Id == model.Id);
            if (dimension != null)
            {
                await RefreshDimensionValuesAsync(dimension);
            }

            RaiseCanExecuteChanged();
        }

        #endregion

        /// <summary>
        /// Clears the grid when a dimension is missing and otherwise rebuilds it, keeping the
        /// current grid when not forced. Returns true on every path.
        /// </summary>
        private bool GenerateTwoDimensionalGrid(IList<TwoDimensionQtyDto> dimensionQtyDtos, bool force = true)
        {
            if (SelectedMainDimension == null || SelectedSecondaryDimension == null)
            {
                TwoDimensionalList = null;
                TwoDimensionalListColumns = null;
                return true;
            }

            var firstItem = TwoDimensionalList?.FirstOrDefault();
            // Without force, an existing non-empty grid built for the same dimension pair is kept
            // and no rebuild happens.
            if (!force && firstItem != null && firstItem.MainDimensionId == SelectedMainDimension.Id
                && firstItem.SecondaryDimensionId == SelectedSecondaryDimension.Id
                && TwoDimensionalList.Any() && TwoDimensionalListColumns.Any())
                return true;

            // If either chosen dimension is not in Dimensions, the previous grid stays unchanged.
            var dimension = Dimensions?.FirstOrDefault(x => x.Model.Id == SelectedMainDimension.Id);
            if (dimension != null)
            {
                var dimensionParameters = dimension.FilteredParameters.Where(x => x.Selected).ToList();
                // With no value selected in the main dimension, every filtered value becomes a
                // row.
                if (dimensionParameters.Count == 0)
                {
                    dimensionParameters = dimension.FilteredParameters.ToList();
                }

                var secondDimension = Dimensions.FirstOrDefault(x => x.Model.Id == SelectedSecondaryDimension.Id);
                if (secondDimension != null)
                {
                    var secondDimensionParameters = secondDimension.FilteredParameters.Where(x => x.Selected).ToList();
                    // Columns follow the same rule: the selected values, or all filtered values
                    // when none is selected.
                    if (secondDimensionParameters.Count == 0)
                    {
                        secondDimensionParameters = secondDimension.FilteredParameters.ToList();
                    }

                    var twoDimensionalList = new List<ItemQtyPerDimensionalItemViewModel>();
                    foreach (var mainDimensionValue in dimensionParameters)
                    {
                        var dimensionFirstValueId = mainDimensionValue.Model.Id!.Value;
                        // Keeps rows whose pair contains this value in either slot, because the
                        // query result does not fix which dimension comes first.
                        IEnumerable<TwoDimensionQtyDto> dimensionValues = dimensionQtyDtos.Where(x => x.DimensionValueFirstId == dimensionFirstValueId || x.DimensionValueSecondId == dimensionFirstValueId);

                        twoDimensionalList.Add(new ItemQtyPerDimensionalItemViewModel
                        {
                            MainDimensionId = SelectedMainDimension.Id,
                            SecondaryDimensionId = SelectedSecondaryDimension.Id,
                            MainDimensionValue = mainDimensionValue.Model,
                            SecondaryDimensionValues =
                                secondDimensionParameters.Select(x => new ItemQtyPerDimensionalItemValueViewModel
                                {
                                    Model = x.Model,
                                    Qty = dimensionValues.FirstOrDefault(c =>
                                        c.DimensionValueFirstId == x.Model.Id!.Value || c.DimensionValueSecondId == x.Model.Id!.Value)?.InStockQty,
                                    ParentViewModel = this
                                }).ToList()
                        });
                    }

                    TwoDimensionalList = new ObservableCollection<ItemQtyPerDimensionalItemViewModel>(twoDimensionalList);
                    // Columns are built from the same list used for each row's values, so column i
                    // binds to value i.
                    TwoDimensionalListColumns = CreateTwoDimensionValueColumns(secondDimensionParameters.Select(x => x.Model).ToList());
                }
            }

            return true;
        }

        /// <summary>
        /// False when there is no grid; true when any cell has a quantity, including zero.
        /// </summary>
        private bool CanAddItemsByTwoDimensionalGrid() =>
            TwoDimensionalList?.SelectMany(x => x.SecondaryDimensionValues).Any(x => x.Qty.HasValue) ?? false;

        private void ClearTwoDimensionalGrid()
        {
            _selectedMainDimension = null;
            _selectedSecondaryDimension = null;
            _twoDimensionalList = null;
            _twoDimensionalListColumns = null;

            // A new empty collection rather than null, so later reads of SelectedWarehouses do not
            // meet null.
            _selectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

            // Needed because the fields above were assigned directly and no setter raised a
            // notification.
            RaisePropertiesChanged();
        }

        protected override void ClearDataInternal()
        {
            // Cleared here because the base clear does not touch this property.
            ItemSetDimensions = null;

            base.ClearDataInternal();
        }

        /// <summary>
        /// Loads and publishes the warehouse list before base initialisation, so Warehouses is
        /// filled before any base step runs.
        /// </summary>
        protected override async Task InitData(object param)
        {
            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            await base.InitData(param);
        }

        /// <summary>
        /// Preselects the current user's warehouse when it is in the list. A user with no warehouse
        /// gets an empty selection. If the user's warehouse is missing from the list, the earlier
        /// selection stays as it was.
        /// </summary>
        protected override void AfterSetItemAction()
        {
            long? currentUserWarehouseId = _securityManager.CurrentUser.WarehouseId;
            if (currentUserWarehouseId != null)
            {
                var currentUserWarehouse = Warehouses.FirstOrDefault(x => x.Id == currentUserWarehouseId);
                if (currentUserWarehouse != null)
                    _selectedWarehouses = new ObservableRangeCollection<WarehouseDto>(new[] { currentUserWarehouse });
            }
            else
                _selectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

            // The field is replaced past the setter, so the change must be announced here.
            RaisePropertyChanged(() => SelectedWarehouses);

            // The base step runs after the warehouse filter is set.
            base.AfterSetItemAction();
        }
    }
}
