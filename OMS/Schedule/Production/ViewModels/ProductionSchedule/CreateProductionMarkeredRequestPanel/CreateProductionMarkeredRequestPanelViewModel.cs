/*
 * Backs the input-mode panel for creating markered production requests, where the user fills a
 * grid of item rows, assigns markers and quantities, and sees the rows regrouped as an
 * assign-marker list, a size chart or a marker chart depending on the selected tab. Loading,
 * clearing and the tab machinery come from the base class; this class reacts through overrides
 * such as GroupItems, AfterAddItemsAction and Save. GroupItems is the hub: it filters out empty
 * rows, fills GroupedItems, then builds the columns and row models each chart tab binds to. Saving
 * turns the selected rows into request models, sends them through SaveItemsToProduction, and
 * regroups only if the panel stays open. Marker and work-order-template lookups are paged searches
 * that replace their collection on the first page and append on later ones.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Schedule.Production.Contracts;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Item.ItemSetItem;
using OMS.Models.Shared.Markers;
using OMS.Models.Shared.ProductionRequest;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.Production;
using OMS.Remote.Services.Schedule.Common;
using OMS.Schedule.Common.Models.Enums;
using OMS.Schedule.Helpers.Report;
using OMS.Schedule.Production.UserControls.Dialogs;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs.Models;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Helpers;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Controls;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel;

public class CreateProductionMarkeredRequestPanelViewModel :
    CreateProductionMarkeredRequestPanelViewModelBase<CreateProductionMarkeredRequestViewModel>
{
    /// <summary>
    /// Loads the custom dictionaries offered for production markered requests; used once, in
    /// InitData.
    /// </summary>
    private readonly CustomDictionaryService _customDictionaryService;
    private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
    private readonly AssignMarkerGroupingHelper _assignMarkerGroupingHelper;

    /// <summary>
    /// Non-empty rows in display order for the current tab, rebuilt by each GroupItems call and
    /// read by both chart builders.
    /// </summary>
    private List<CreateProductionMarkeredRequestViewModel> _groupedItems;

    private MarkerShortDto _selectedMarker;
    private ObservableRangeCollection<MarkerShortDto> _markers;

    /// <summary>
    /// Size chart columns; column i binds to MarkerRelations[i] of a grouped row, so its order must
    /// match the dimension value list used in AssignMarkerRelations.
    /// </summary>
    private IList<IdentityDataGridTemplateColumn> _dimensionValueSizeChartColumns;
    /// <summary>
    /// Marker chart columns: custom dictionary columns come first and dimension value columns after
    /// them, an order the visibility loop in CreateMarkerChartInfo depends on.
    /// </summary>
    private IList<DataGridColumn> _dimensionValueMarkerChartColumns;
    private List<CreateProductionMarkeredRequestDimensionGroupItemModel> _markerChartItems;
    /// <summary>
    /// Marker whose rows are shown in the marker chart; CreateMarkerChartInfo keeps only grouped
    /// rows whose marker id equals this one's id.
    /// </summary>
    private MarkerWithInventoryAvailabilityModel _selectedFilterMarker;
    /// <summary>
    /// One entry per distinct marker among the grouped rows, with inventory availability summed
    /// over all rows that use that marker.
    /// </summary>
    private IList<MarkerWithInventoryAvailabilityModel> _filterMarkers;
    private bool _canShowMarkerChartInfo;
    private NameDto _workOrderTemplate;
    private ObservableRangeCollection<NameDto> _workOrderTemplates;
    private const int EmptyItemsCount = 35;
    private IList<DimensionShortDto> _itemDimensions;
    private DimensionShortDto _selectedItemDimension;

    public CreateProductionMarkeredRequestPanelViewModel(IValidationManager validationManager,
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
        CustomDictionaryService customDictionaryService,
        ProductionDoorStickerLabelService productionDoorStickerLabelService,
        AssignMarkerGroupingHelper assignMarkerGroupingHelper,
        CompanySettingsProvider companySettingsProvider)
        : base(validationManager,
            viewParams,
            navigationManager,
            messenger,
            itemService,
            dimensionService,
            markerService,
            messageDialog,
            productionRequestService,
            reportHelper,
            scheduleService,
            workOrderService,
            companySettingsProvider)
    {
        // The services are kept for later calls; none is used during construction.
        _customDictionaryService = customDictionaryService;
        _productionDoorStickerLabelService = productionDoorStickerLabelService;
        _assignMarkerGroupingHelper = assignMarkerGroupingHelper;

        // Starts with an empty column collection so the size chart grid has a bound list before
        // the first chart is built.
        DimensionValueSizeChartColumns = new System.Collections.ObjectModel.ObservableCollection<IdentityDataGridTemplateColumn>();
    }

    /// <summary>
    /// Enabled only when some non-empty row has a marker, since the size report covers only such
    /// rows.
    /// </summary>
    public DelegateCommand SaveSizeReportCommand => GetCommand(() =>
        {
            SaveSizeReport();
        },
        CanSaveSizeReport);

    /// <summary>
    /// Both print commands share CanPrintLabel, which needs at least one non-empty row.
    /// </summary>
    public DelegateCommand PrintLabelWithPriceCommand => GetCommand(
        () =>
        {
            PrintLabelWithPrice();
        },
        CanPrintLabel);

    public DelegateCommand PrintLabelWithoutPriceCommand => GetCommand(
        () =>
        {
            PrintLabelWithoutPrice();
        },
        CanPrintLabel);

    /// <summary>
    /// Paged marker lookup; the search returns whether the page held any markers.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchMarkersCommand => GetAsyncCommand<SearchFilterModel>(
        SearchMarkers);

    /// <summary>
    /// Applies the chosen marker to the checked rows, or to every non-empty row when none is
    /// checked.
    /// </summary>
    public DelegateCommand ApplyMarkerCommand => GetCommand(
        ApplyMarker,
        () => SelectedMarker != null);

    /// <summary>
    /// Copies each row's minimum order quantity into its quantity; allowed only when every affected
    /// row has a marker.
    /// </summary>
    public DelegateCommand ApplyMinOrderQtysCommand => GetCommand(
        ApplyMinOrderQtys,
        CanApplyMinOrderQtys);

    public AsyncDelegateCommand<SearchFilterModel> SearchWorkOrderTemplatesCommand => GetAsyncCommand<SearchFilterModel>(
        SearchWorkOrderTemplates);

    public override CreateProductionMarkeredRequestDisplayMode DisplayMode => CreateProductionMarkeredRequestDisplayMode.Input;

    public IList<AvailableCustomDictionaryDto> CustomDictionaries { get; set; }

    public List<CreateProductionMarkeredRequestViewModel> GroupedItems { get => _groupedItems; set => _groupedItems = value; }

    public IList<IdentityDataGridTemplateColumn> DimensionValueSizeChartColumns { get => _dimensionValueSizeChartColumns; set => _dimensionValueSizeChartColumns = value; }

    public IList<DataGridColumn> DimensionValueMarkerChartColumns { get => _dimensionValueMarkerChartColumns; set => _dimensionValueMarkerChartColumns = value; }

    public List<CreateProductionMarkeredRequestDimensionGroupItemModel> MarkerChartItems { get => _markerChartItems; set => _markerChartItems = value; }

    public MarkerShortDto SelectedMarker { get => _selectedMarker; set { _selectedMarker = value; RaisePropertyChanged(() => SelectedMarker); } }

    public ObservableRangeCollection<MarkerShortDto> Markers { get => _markers; set => _markers = value; }

    public MarkerWithInventoryAvailabilityModel SelectedFilterMarker { get => _selectedFilterMarker; set => _selectedFilterMarker = value; }

    public IList<MarkerWithInventoryAvailabilityModel> FilterMarkers { get => _filterMarkers; set => _filterMarkers = value; }

    public bool CanShowMarkerChartInfo { get => _canShowMarkerChartInfo; set => _canShowMarkerChartInfo = value; }

    /// <summary>
    /// Percentage by which the entered quantities fall short of the minimum order quantities, over
    /// non-empty rows not flagged IsCorrectQty. Example: quantities summing to 90 against minimums
    /// summing to 100 give 100 - 90 = 10; quantities of 110 give -10. Null when there are no rows
    /// or the minimums sum to zero, which also avoids dividing by zero.
    /// </summary>
    public decimal? CalculationErrorPercent
    {
        get
        {
            if (Items == null)
                return null;

            var calculationItems = Items.Where(x => !x.IsEmptyItem && !x.IsCorrectQty).ToList();
            var correctQty = calculationItems.Sum(x => x.Qty ?? 0);
            var minOrderQty = calculationItems.Sum(x => x.MinOrderQty ?? 0);
            if (minOrderQty == 0)
                return null;

            return 100 - ((correctQty / minOrderQty) * 100);
        }
    }

    /// <summary>
    /// True only for a computed, non-zero error, so a null result or an exact match hides the
    /// warning.
    /// </summary>
    public bool ShowCalculationError => CalculationErrorPercent != 0 && CalculationErrorPercent.HasValue;

    public NameDto WorkOrderTemplate { get => _workOrderTemplate; set { _workOrderTemplate = value; RaisePropertyChanged(() => WorkOrderTemplate); } }

    public ObservableRangeCollection<NameDto> WorkOrderTemplates { get => _workOrderTemplates; set => _workOrderTemplates = value; }

    public IList<DimensionShortDto> ItemDimensions { get => _itemDimensions; set => _itemDimensions = value; }

    public DimensionShortDto SelectedItemDimension { get => _selectedItemDimension; set => _selectedItemDimension = value; }


    /// <summary>
    /// After the base handles the dimension change, command availability is re-evaluated so buttons
    /// that depend on the rows refresh.
    /// </summary>
    public override void OnDimensionSelectionChanged(DimensionValueDto model, bool selected)
    {
        base.OnDimensionSelectionChanged(model, selected);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Opens the store dialog seeded with the row's warehouse, delivery lines and quantity (zero
    /// when unset); a null result leaves the row unchanged.
    /// </summary>
    public async void ShowAddStoreDialog(CreateProductionMarkeredRequestViewModel vm)
    {
        var control = new DialogControl<ProductionMarkeredRequestAddStoreDialogResult>(typeof(AddStoreDialog));
        var result = await control.ShowDialog(new ProductionMarkeredRequestAddStoreDialogModel
        {
            Warehouse = vm.Model.Warehouse,
            Items = vm.Model.DeliveryItems,
            Qty = vm.Qty.GetValueOrDefault()
        });

        if (result != null)
        {
            vm.Model.Warehouse = result.Warehouse;
            vm.Model.DeliveryItems = result.Items;
        }
    }

    /// <summary>
    /// Only shows the split phases dialog; the row passed in is not used and the result is ignored.
    /// </summary>
    public async void ShowSplitPhasesDialog(CreateProductionMarkeredRequestViewModel vm)
    {
        var control = new DialogControl<object>(typeof(SplitPhasesDialog));
        await control.ShowDialog<object>(null);
    }

    /// <summary>
    /// New rows can add item sets, so the available dimensions are reloaded before any regrouping;
    /// the item list tab needs no grouping.
    /// </summary>
    protected override async void AfterAddItemsAction()
    {
        await UpdateItemDimensions();

        if (SelectedTab != CreateProductionMarkeredRequestTabs.ItemList)
            GroupItems();
    }

    /// <summary>
    /// Ignores the requested tab and always opens on the item list.
    /// </summary>
    protected override void SelectDefaultTab(CreateProductionMarkeredRequestTabs? value)
    {
        SelectedTab = CreateProductionMarkeredRequestTabs.ItemList;
    }

    /// <summary>
    /// Clears the selection and grouping state this class adds, after the base clears its own data.
    /// </summary>
    protected override void ClearDataInternal()
    {
        base.ClearDataInternal();

        SelectedItemSet = null;
        SelectedMarker = null;
        GroupedItems = null;
        _selectedItemDimension = null;
        ItemDimensions = null;
    }

    /// <summary>
    /// Passing selectAllByDefault means every non-empty row is saved when none is checked. A row's
    /// own work order template wins over the panel-wide one.
    /// </summary>
    protected override async Task Save()
    {
        var selectedItems = GetSelectedItems(true, true, out _);

        var models = selectedItems
            .Select(x => new CreateProductionRequestModel
            {
                ItemId = x.SelectedItem.Id!.Value,
                Qty = x.Qty.GetValueOrDefault(),
                UnitOfMeasureId = x.SelectedItem.UnitOfMeasureId,
                MarkerId = x.SelectedMarker?.Id,
                WarehouseId = x.Model.Warehouse?.Id,
                WorkOrderTemplate = x.Model.WorkOrderTemplate != null
                    ? x.Model.WorkOrderTemplate
                    : WorkOrderTemplate,
                DeliveryItems = x.Model.DeliveryItems?
                    .Select(c => new CreateProductionRequestDeliveryItemModel
                    {
                        WarehouseId = c.Warehouse!.Id!.Value,
                        Qty = c.Qty.GetValueOrDefault(),
                        CustomerId = c.Customer?.Id
                    })
                    .ToList(),
                CustomDictionaries = x.GetCustomDictionaries()
            })
            .ToList();

        // A true result means the panel has closed, so nothing is regrouped.
        if (await SaveItemsToProduction(models))
            return;

        if (SelectedTab != CreateProductionMarkeredRequestTabs.ItemList)
            GroupItems();
    }

    /// <summary>
    /// Every row that would be saved must pass validation; an empty selection passes because All is
    /// true on an empty list.
    /// </summary>
    protected override bool CanSave()
    {
        return GetSelectedItems(false, true, out _).All(x => x.Validate() == OMS.ViewModels.Core.Validation.ValidationResult.Successful);
    }

    /// <summary>
    /// Creates the production requests. When the server created them, the panel closes, the parent
    /// is told to refresh and true is returned; otherwise the panel stays open with its rows.
    /// </summary>
    private async Task<bool> SaveItemsToProduction(IList<CreateProductionRequestModel> models)
    {
        // No models means no server call and the panel stays open.
        if (models.Count == 0)
        {
            return false;
        }

        IList<NameDto> created;
        try
        {
            // The busy indicator is switched off in finally so a failing call does not leave the
            // panel waiting.
            Wait(true);
            created = await ProductionRequestService.CreateRequests(models);
        }
        finally
        {
            Wait(false);
        }

        // A null or empty response is treated as nothing created, so the rows stay for another
        // attempt.
        if (created == null || created.Count == 0)
        {
            return false;
        }

        // Base save runs before the parent is told which order item to refresh.
        await base.Save();
        ParentViewModel?.MarkerDetailedPanelSave(new ItemMarkerWizardResultModel { ItemUniqueIdentifier = OrderItemUniqueIdentifier });
        return true;
    }

    /// <summary>
    /// Async void override, so callers cannot await the regroup; awaited loads inside finish before
    /// GroupedItems is replaced. The force argument is not read here.
    /// </summary>
    protected override async void GroupItems(bool force = true)
    {
        var notEmptyItems = Items.Where(x => !x.IsEmptyItem).ToList();

        if (SelectedTab != CreateProductionMarkeredRequestTabs.ItemList)
        {
            // On the assign-marker tab, rows without a dimension first get their item's default
            // marker style loaded.
            if (SelectedTab == CreateProductionMarkeredRequestTabs.AssignMarker)
                await AssignDimensions(notEmptyItems);
            else if (SelectedTab == CreateProductionMarkeredRequestTabs.SizeChart && SelectedItemDimension == null)
            {
                await UpdateItemDimensions();
                return;
            }
        }

        // Flags set by an earlier assign-marker grouping are cleared on every row before a new
        // grouping is made.
        _assignMarkerGroupingHelper.ClearFlags(Items);

        if (SelectedTab == CreateProductionMarkeredRequestTabs.AssignMarker)
            GroupedItems = _assignMarkerGroupingHelper.Group(notEmptyItems);
        else
            GroupedItems = notEmptyItems
                .OrderByDescending(x => (x.DimensionId != null))
                .ThenBy(x => x.DimensionId)
                .ThenBy(x => x.DimensionValueId)
                .ThenBy(x => x.DimensionValueQty)
                .ToList();

        if (SelectedTab == CreateProductionMarkeredRequestTabs.ItemList)
            return;

        switch (SelectedTab)
        {
            case CreateProductionMarkeredRequestTabs.SizeChart:
                CreateSizeChartInfo();
                break;
            case CreateProductionMarkeredRequestTabs.MarkerChart:
                // The marker chart is built only when at least one grouped row carries a marker.
                CanShowMarkerChartInfo = GroupedItems.Any(x => x.SelectedMarker != null);
                if (!CanShowMarkerChartInfo)
                    break;

                // Markers are deduplicated by id so a marker used by several rows appears once in
                // the filter list.
                FilterMarkers = GroupedItems
                    .Where(x => x.SelectedMarker != null)
                    .Select(x => x.SelectedMarker)
                    .DistinctBy(x => x.Id)
                    .Select(x => new MarkerWithInventoryAvailabilityModel
                    {
                        Id = x.Id,
                        Name = x.Name
                    })
                    .ToList();

                AssignFilterMarkerInventoryAvailability();

                // When the chosen filter marker equals the first entry the chart is built now;
                // otherwise only the selection moves to the first marker and the chart is not
                // built in this call.
                if (SelectedFilterMarker != null && SelectedFilterMarker.Equals(FilterMarkers.FirstOrDefault()))
                    CreateMarkerChartInfo();
                else
                    SelectedFilterMarker = FilterMarkers.FirstOrDefault();
                break;
        }
    }

    protected override async Task InitData(object param)
    {
        // CustomDictionaries is loaded after base initialisation; the marker chart code reads its
        // Count, so it needs this list.
        await base.InitData(param);

        CustomDictionaries = await _customDictionaryService.LoadListForEntityType(BusinessObjectType.ProductionMarkeredRequest);
    }

    /// <summary>
    /// Collects the distinct dimension values of the grouped rows in grouping order; that order
    /// sets both each row's MarkerRelations positions and the size chart column order.
    /// </summary>
    private void CreateSizeChartInfo()
    {
        var dimensionValues = GroupedItems
            .Where(x => x.DimensionValueId != null)
            .Select(x => new NameDto
            {
                Id = x.DimensionValueId,
                Name = x.DimensionValueName
            })
            .DistinctBy(x => x.Id)
            .ToList();

        AssignMarkerRelations(dimensionValues);

        DimensionValueSizeChartColumns = CreateDimensionSizeValueColumns(dimensionValues);
    }

    /// <summary>
    /// Loads the dimensions available for the distinct item ids in the grid. A selected dimension
    /// no longer among them is dropped; with none selected, the default marker dimension for the
    /// rows' parent ids is chosen when the returned id is present in the list.
    /// </summary>
    public async Task UpdateItemDimensions()
    {
        var availableItemDimensions = await DimensionService.LoadDimensionsByItemSetId(Items
            .Where(x => x.SelectedItem != null)
            .Select(x => x.SelectedItem.Id!.Value)
            .Distinct()
            .ToList());

        ItemDimensions = availableItemDimensions;

        if (SelectedItemDimension != null && ItemDimensions.All(x => x.Id != SelectedItemDimension.Id))
            SelectedItemDimension = null;

        if (SelectedItemDimension == null)
        {
            var defaultDimensionId = await MarkerService.LoadDefaultForSetsMarkerDimensionId(Items
                .Where(x => x.SelectedItem != null)
                .Select(c => c.SelectedItem.ParentId)
                .ToList());

            if (defaultDimensionId != null)
                SelectedItemDimension = ItemDimensions
                    .FirstOrDefault(x => x.Id == defaultDimensionId);
        }
    }

    /// <summary>
    /// Looks up default marker styles by item id for all rows, but assigns them only to rows that
    /// have no DimensionId yet; rows without a match get a null style.
    /// </summary>
    private async Task AssignDimensions(IList<CreateProductionMarkeredRequestViewModel> items)
    {
        var dimensionValues = await MarkerService.LoadDefaultForSetsMarkerStyle(items
            .Where(x => x.SelectedItem != null)
            .Select(c => c.SelectedItem!.Id!.Value).ToList());

        foreach (var item in items)
        {
            if (item.DimensionId != null)
                continue;

            item.SelectedItem.MarkerStyle = dimensionValues.FirstOrDefault(x => x.Id == item.SelectedItem.Id);
        }
    }

    /// <summary>
    /// Builds the marker chart rows for the selected filter marker. Rows sharing the same
    /// remaining-dimension text and the same custom dictionary values are merged into one group
    /// model, whose MarkerRelations hold one quantity per dimension value column.
    /// </summary>
    private void CreateMarkerChartInfo()
    {
        var dimensionValues = GroupedItems
            .Where(x => x.DimensionValueId != null)
            .Select(x => new NameDto
            {
                Id = x.DimensionValueId,
                Name = x.DimensionValueName
            })
            .DistinctBy(x => x.Id)
            .ToList();

        // Columns are rebuilt only when their set no longer matches the dictionaries and dimension
        // values, so an unchanged grid keeps its columns.
        if (NeedCreateDimensionMarkerValueColumns(dimensionValues))
            DimensionValueMarkerChartColumns = CreateDimensionMarkerValueColumns(dimensionValues);

        var markerChartItems = new List<CreateProductionMarkeredRequestDimensionGroupItemModel>();

        foreach (var item in GroupedItems.Where(x => x.SelectedMarker?.Id == SelectedFilterMarker?.Id))

        {
            // Rows whose dimension value has no column are left out of the chart.
            var dimensionValueIndex = dimensionValues.FindIndex(x => x.Id == item.DimensionValueId);
            if (dimensionValueIndex < 0)
                continue;

            // The group key joins the row's dimensions ordered by id, minus the charted dimension
            // value; rows differing only in that value land in the same group.
            var dimensionsName = string.Join(" ", item.SelectedItem.Dimensions
                .OrderBy(x => x.Id)
                .Where(c => c.Id != item.DimensionValueId)
                .DistinctBy(x => x.Id));

            CreateProductionMarkeredRequestDimensionGroupItemModel markerChartItem = null;

            // A group matches when its key is equal and each of its dictionary values equals the
            // row's value for the same dictionary; the loop does not stop early, so the last
            // matching group is used.
            foreach (var markerChart in markerChartItems)
            {
                if (markerChart.DimensionsName != dimensionsName)
                    continue;

                var customDictionarySame = true;

                foreach (var customDictionary in markerChart.CustomDictionaries)
                {
                    var item2CustomDictionary = item
                        .GetCustomDictionaries()
                        .FirstOrDefault(x => x.Dictionary.Id == customDictionary.Model.Dictionary.Id);

                    if (item2CustomDictionary != null
                        && item2CustomDictionary.Value?.Id == customDictionary.Value?.Id)
                    {
                        continue;
                    }

                    customDictionarySame = false;
                    break;
                }

                if (customDictionarySame)
                    markerChartItem = markerChart;
            }

            if (markerChartItem == null)
            {
                // A new group starts from the row's marker count and key, one empty relation slot
                // per dimension value, and the row's identifier, so later dictionary edits can be
                // pushed back to the row.
                markerChartItem = OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<CreateProductionMarkeredRequestDimensionGroupItemModel>();
                markerChartItem.ParentViewModel = this;
                markerChartItem.MarkerCount = item.MarkerCount.GetValueOrDefault();
                markerChartItem.DimensionsName = dimensionsName;
                markerChartItem.MarkerRelations = new List<KeyValuePair<long?, decimal?>>();
                markerChartItem.ParentIdentifiers = new List<Guid> { item.Identifier };
                markerChartItem.InitCustomDictionaries(CustomDictionaries);
                markerChartItem.CustomDictionarySelected += OnItemCustomDictionarySelected;

                for (var i = 0; i < dimensionValues.Count; i++)
                    markerChartItem.MarkerRelations.Add(new KeyValuePair<long?, decimal?>(null, null));

                markerChartItem.MarkerRelations[dimensionValueIndex] = new KeyValuePair<long?, decimal?>(
                    item.DimensionValueId,
                    item.Qty);

                markerChartItems.Add(markerChartItem);

                // The group inherits the row's dictionary values; dictionaries the group does not
                // list are skipped.
                foreach (var customDictionaryOrderValue in item.GetCustomDictionaries()
                             .Where(x => x.Value != null))
                {
                    markerChartItem.CustomDictionaries
                        .FirstOrDefault(x => x.Model.Dictionary.Id == customDictionaryOrderValue.Dictionary.Id)
                        ?.SetValue(customDictionaryOrderValue.Value);
                }
            }
            else
            {
                // An empty slot takes the row's quantity; a filled slot has the row's quantity
                // added. Example: two merged rows of 5 and 3 in the same dimension value give 8.
                if (markerChartItem.MarkerRelations[dimensionValueIndex].Equals(default(KeyValuePair<long?, decimal?>)))
                {
                    markerChartItem.MarkerRelations[dimensionValueIndex] = new KeyValuePair<long?, decimal?>(
                        item.DimensionValueId,
                        item.Qty);
                }
                else
                {
                    var index = markerChartItem.MarkerRelations.IndexOf(markerChartItem.MarkerRelations[dimensionValueIndex]);
                    markerChartItem.MarkerRelations[index] = new KeyValuePair<long?, decimal?>(
                        item.DimensionValueId,
                        markerChartItem.MarkerRelations[dimensionValueIndex].Value + item.Qty);
                }

                markerChartItem.ParentIdentifiers.Add(item.Identifier);
            }
        }

        // Dimension value columns start after the dictionary columns, so column i maps to relation
        // slot i minus the dictionary count; a column with no value in any group is collapsed.
        for (var i = CustomDictionaries.Count; i < DimensionValueMarkerChartColumns.Count; i++)
        {
            if (markerChartItems.Where(x => x.MarkerRelations != null).All(x => !x.MarkerRelations[i - CustomDictionaries.Count].Value.HasValue))
                DimensionValueMarkerChartColumns[i].Visibility = Visibility.Collapsed;
            else
                DimensionValueMarkerChartColumns[i].Visibility = Visibility.Visible;
        }

        // The marker count is appended to the shown name only when positive, for example "ABC
        // (3)", and only after grouping so it never enters the group key.
        foreach (var markerChartItem in markerChartItems)
        {
            var name = markerChartItem.DimensionsName;
            if (markerChartItem.MarkerCount > 0)
                name += $" ({markerChartItem.MarkerCount})";

            markerChartItem.DimensionsName = name;
            markerChartItem.Initialize();
        }

        MarkerChartItems = markerChartItems;
    }

    /// <summary>
    /// Pushes a dictionary value chosen on a merged chart row to every grid row that was merged
    /// into it; identifiers no longer in Items are skipped.
    /// </summary>
    void OnItemCustomDictionarySelected(object sender, CustomDictionaryOrderValueModel e)
    {
        if (sender is not CreateProductionMarkeredRequestDimensionGroupItemModel source)
            return;

        foreach (var identifier in source.ParentIdentifiers)
        {
            var item = Items.FirstOrDefault(x => x.Identifier == identifier);
            item?.UpdateCustomDictionary(e);
        }
    }

    /// <summary>
    /// Gives each grouped row one slot per dimension value, holding its quantity at its own value's
    /// position and null elsewhere. Example: values S, M, L and a row of size M give null, qty,
    /// null; a row whose value is not in the list gets only nulls.
    /// </summary>
    private void AssignMarkerRelations(List<NameDto> dimensionValues)
    {
        foreach (var item in GroupedItems)
        {
            item.MarkerRelations = new List<CreateProductionMarkeredRequestQtyViewModel>(dimensionValues.Count);

            var itemDimensionIndex = dimensionValues.FindIndex(x => x.Id == item.DimensionValueId);

            for (var i = 0; i < dimensionValues.Count; i++)
            {
                item.MarkerRelations.Add(i == itemDimensionIndex
                    ? new CreateProductionMarkeredRequestQtyViewModel(item.Qty, item)
                    : null);
            }
        }
    }

    /// <summary>
    /// Size chart column i binds to MarkerRelations[i], pairing it with the slot filled by
    /// AssignMarkerRelations, and carries the value id for identification.
    /// </summary>
    private IList<IdentityDataGridTemplateColumn> CreateDimensionSizeValueColumns(IList<NameDto> dimensionValues)
    {
        var columns = new List<IdentityDataGridTemplateColumn>();

        for (var i = 0; i < dimensionValues.Count; i++)
        {
            var dimensionValue = dimensionValues[i];

            var path = $"{nameof(CreateProductionMarkeredRequestViewModel.MarkerRelations)}[{i}]";

            columns.Add(new IdentityDataGridTemplateColumn(
                DimensionColumnCellTemplateName, DimensionColumnHeaderTemplateName)
            {
                Header = dimensionValue.Name,
                MinWidth = 100,
                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                BindingPath = path,
                Id = dimensionValue.Id!.Value
            });
        }

        return columns;
    }

    /// <summary>
    /// Reports a rebuild when there are no columns yet, when the count of dictionary-bound columns
    /// or of IdentityDataGridColumn columns differs, or when any dictionary name or dimension value
    /// id has no matching column.
    /// </summary>
    private bool NeedCreateDimensionMarkerValueColumns(IList<NameDto> dimensionValues)
    {
        if (DimensionValueMarkerChartColumns == null)
            return true;

        if (DimensionValueMarkerChartColumns.Count(x => x is IdentityDataGridTemplateColumn { BindingPath: { } path } && path.StartsWith("CustomDictionaries")) != CustomDictionaries.Count)
            return true;

        if (DimensionValueMarkerChartColumns.Count(x => x is IdentityDataGridColumn) !=
            dimensionValues.Count)
        {
            return true;
        }

        foreach (var dictionary in CustomDictionaries)
        {
            if (DimensionValueMarkerChartColumns.FirstOrDefault(x =>
                    x is IdentityDataGridTemplateColumn { Header: { } header } &&
                    header.Equals(dictionary.Name)) == null)
            {
                return true;
            }
        }

        foreach (var dimension in dimensionValues)
        {
            if (DimensionValueMarkerChartColumns.FirstOrDefault(x =>
                    x is IdentityDataGridColumn column &&
                    column.Id == dimension.Id) == null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Dictionary columns are added first, then one read-only column per dimension value; the
    /// visibility loop in CreateMarkerChartInfo relies on this order.
    /// </summary>
    private IList<DataGridColumn> CreateDimensionMarkerValueColumns(IList<NameDto> dimensionValues)
    {
        var columns = new List<DataGridColumn>();

        for (var i = 0; i < CustomDictionaries.Count; i++)
        {
            var path = $"{nameof(CreateProductionMarkeredRequestDimensionGroupItemModel.CustomDictionaries)}[{i}]";

            columns.Add(new IdentityDataGridTemplateColumn(
                "CustomDictionaryColumnTemplate", null)
            {
                Header = CustomDictionaries[i].Name,
                MinWidth = 100,
                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                IsReadOnly = true,
                BindingPath = path
            });
        }

        for (var i = 0; i < dimensionValues.Count; i++)
        {
            var dimensionValue = dimensionValues[i];

            // Shows the summed quantity of slot i one way with the short quantity format; the
            // chart is read-only.
            var binding = new Binding($"{nameof(CreateProductionMarkeredRequestDimensionGroupItemModel.MarkerRelations)}[{i}].Value")
            {
                Mode = BindingMode.OneWay,
                StringFormat = RoundConstants.QtyShortStringFormat
            };

            columns.Add(new IdentityDataGridColumn
            {
                Header = dimensionValue.Name,
                MinWidth = 100,
                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                IsReadOnly = true,
                Binding = binding,
                ElementStyle = ResourceDictionaryResolver.GetStyleByKey<Style>("GridTextCell"),
                Id = dimensionValue.Id!.Value
            });
        }

        return columns;
    }

    /// <summary>
    /// A first page (Skip zero) replaces the collection and raises the change, since a new instance
    /// is assigned; later pages are appended to the existing one.
    /// </summary>
    private async Task<bool> SearchMarkers(SearchFilterModel filter)
    {
        var markers = await MarkerService.SearchShortMarkers(new OMS.Models.Shared.Filter.MarkerFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip == 0)
        {
            Markers = new ObservableRangeCollection<MarkerShortDto>(markers);
            RaisePropertyChanged(() => Markers);
        }
        else
            Markers.AddRange(markers);

        return markers.Any();
    }

    /// <summary>
    /// When no rows are checked, the marker is applied to every non-empty row but only fills rows
    /// that have none; with checked rows it overwrites their markers.
    /// </summary>
    private async void ApplyMarker()
    {
        var selectedItems = GetSelectedItems(false, true, out var wasEmpty);

        var itemIds = selectedItems.Select(x => x.SelectedItem.Id!.Value).ToList();

        // Loads the marker entries matching the chosen marker for the affected items; an empty
        // result shows a warning and changes nothing.
        var markers = await MarkerService.LoadForItemSetItems(SelectedMarker!.Id!.Value, itemIds);

        if (markers.Count == 0)
        {
            MessageDialog.Show("Selected Marker does not correspond to any added items and could not be applied to them.", MessageType.Warning, MessageBoxButton.OK);
            return;
        }

        foreach (var item in selectedItems)
        {
            // Rows whose item has no entry in the loaded markers keep their current marker.
            var marker = markers.FirstOrDefault(x => x.ItemSetItemId == item.SelectedItem.Id);
            if (marker != null)
            {
                if (!wasEmpty || item.SelectedMarker == null)
                    item.SelectedMarker = marker;
            }
        }
    }

    private void ApplyMinOrderQtys()
    {
        foreach (var item in GetSelectedItems(false, true, out _))
        {
            item.Qty = item.MinOrderQty;
        }
    }

    private bool CanApplyMinOrderQtys()
    {
        return GetSelectedItems(false, true, out _).All(x => x.SelectedMarker != null);
    }

    /// <summary>
    /// Returns the checked non-empty rows. When none are checked, wasEmpty becomes true and either
    /// every non-empty row (selectAllByDefault) or the grid's current row (addGridSelection) is
    /// used; the first option takes precedence. Null Items yields an empty list.
    /// </summary>
    private IList<CreateProductionMarkeredRequestViewModel> GetSelectedItems(bool addGridSelection,
        bool selectAllByDefault,
        out bool wasEmpty)
    {
        wasEmpty = false;

        if (Items == null)
            return new List<CreateProductionMarkeredRequestViewModel>();

        var items = Items.Where(x => !x.IsEmptyItem && x.Selected)
            .ToList();

        if (items.Count == 0)
        {
            wasEmpty = true;

            if (selectAllByDefault)
                items.AddRange(Items.Where(x => !x.IsEmptyItem).ToList());
            else if (addGridSelection && SelectedItem != null)
                items.Add(SelectedItem);
        }

        return items;
    }

    private bool CanSaveSizeReport()
    {
        return Items?.Any(x => !x.IsEmptyItem && x.SelectedMarker != null) ?? false;
    }

    private void SaveSizeReport(IList<NameDto> prodRequestNumbersList)
    {
        SaveSizeReportInternal(prodRequestNumbersList);
    }

    private void SaveSizeReport()
    {
        SaveSizeReportInternal(null);
    }

    /// <summary>
    /// Only non-empty rows with a marker go into the report; each row's marker count is copied onto
    /// its marker, and marker styles are loaded when any row lacks a dimension value.
    /// </summary>
    private async void SaveSizeReportInternal(IList<NameDto> prodRequestNumbersList)
    {
        var notEmptyItems = Items
            .Where(x => !x.IsEmptyItem && x.SelectedMarker != null)
            .ToList();

        foreach (var item in notEmptyItems)
        {
            item.SelectedMarker.MarkerCount = item.MarkerCount;
        }

        if (notEmptyItems.Any(x => x.DimensionValueId == null))
            await AssignDimensions(notEmptyItems);

        // A null list of request numbers is passed on when the report is made from the command.
        ReportHelper.CreateSizeReport(notEmptyItems, prodRequestNumbersList);
    }

    private bool CanPrintLabel()
    {
        return Items?.Any(x => !x.IsEmptyItem) ?? false;
    }

    /// <summary>
    /// Uses the checked rows, or all rows when none are checked, then keeps only non-empty rows
    /// with both an item id and a quantity, sent as item id and quantity pairs.
    /// </summary>
    private async void PrintLabelWithPrice()
    {
        var itemsSource = Items.Count(x => x.Selected) <= 0 ? Items : Items.Where(x => x.Selected);
        var items = itemsSource.Where(x => !x.IsEmptyItem && x.SelectedItem?.Id != null && x.Qty != null).ToList().Select(x => new KeyValuePair<long, decimal>(x.SelectedItem.Id.Value, x.Qty.Value)).ToList();
        await _productionDoorStickerLabelService.PrintLabelWithPrice(items);
    }

    private async void PrintLabelWithoutPrice()
    {
        var itemsSource = Items.Count(x => x.Selected) <= 0 ? Items : Items.Where(x => x.Selected);
        var items = itemsSource.Where(x => !x.IsEmptyItem && x.SelectedItem?.Id != null && x.Qty != null).ToList().Select(x => new KeyValuePair<long, decimal>(x.SelectedItem.Id.Value, x.Qty.Value)).ToList();
        await _productionDoorStickerLabelService.PrintLabelWithoutPrice(items);
    }

    /// <summary>
    /// Only rows with both a marker count and a marker are sent; each result is matched back by its
    /// Index, which is the row's position in that sent list, so the list order must not change
    /// between the two steps.
    /// </summary>
    public override async Task UpdateInventoryAvailability()
    {
        var correctItems = Items
            .Where(x => x.MarkerCount != null && x.SelectedMarker != null)
            .ToList();

        var result = await ScheduleService.LoadInventoryAvailability(correctItems
            .Select(x => new LoadProductionRequestInventoryAvailabilityModel
            {
                ItemId = x.SelectedItem.Id!.Value,
                MarkerId = x.SelectedMarker!.Id,
                Qty = x.Qty!.Value
            })
            .ToList());

        for (var i = 0; i < correctItems.Count; i++)
        {
            var item = correctItems[i];
            var availability = result.FirstOrDefault(x => x.Index == i);
            if (availability != null)
                item.SetInventoryAvailabilityInfo(availability.BillOfMaterialInfos);
        }
    }

    /// <summary>
    /// Sums availability lines by id across all rows using each marker, adding the first occurrence
    /// through Clone and later quantities into that entry. The marker counts as available when
    /// every summed line has stock at least equal to its quantity, which also holds for no lines.
    /// </summary>
    private void AssignFilterMarkerInventoryAvailability()
    {
        foreach (var marker in FilterMarkers)
        {
            if (marker.InventoryAvailability == null)
                marker.InventoryAvailability = new List<ProductionRequestInventoryAvailabilityBillOfMaterialInfo>();

            foreach (var item in Items.Where(x => x.SelectedMarker?.Id == marker.Id).ToList())
            {
                foreach (var availabilityItem in item.InventoryAvailabilityItems)
                {
                    var availability = marker.InventoryAvailability.FirstOrDefault(x =>
                        x.Id == availabilityItem.Id);

                    if (availability == null)
                        marker.InventoryAvailability.Add(availabilityItem.Clone());
                    else
                        availability.Qty += availabilityItem.Qty;
                }
            }

            marker.InventoryAvailable = marker.InventoryAvailability.All(x =>
                x.QtyInStock >= x.Qty);
        }
    }

    /// <summary>
    /// Same paging rule as the marker search: the first page replaces the template list, later
    /// pages are appended.
    /// </summary>
    private async Task<bool> SearchWorkOrderTemplates(SearchFilterModel filter)
    {
        var templates = await WorkOrderService.SearchShortTemplates(filter);

        if (filter.Skip == 0)
        {
            WorkOrderTemplates = new ObservableRangeCollection<NameDto>(templates);
            RaisePropertyChanged(() => WorkOrderTemplates);
        }
        else
            WorkOrderTemplates.AddRange(templates);

        return templates.Any();
    }
}
