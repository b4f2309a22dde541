/*
 * Lets the user pick a main and a secondary dimension of an item set, lay the combinations out as
 * a grid of quantity cells, and turn the filled cells into request items. GroupItems builds the
 * rows from the current Dimensions and their parameter selections, and FillTwoDimItemQty copies
 * quantities of existing Items back into the matching cells. AddItemsByTwoDimensionalGrid turns
 * the filled cells into dimension filters and asks the base AddItemsInternal for matching items.
 * It then removes real items that were not returned, sets quantities, inserts the new items,
 * switches to the ItemList tab and drops the grid. Save runs that conversion before the base save
 * when cells hold quantities, and stock availability is reloaded without being awaited after items
 * are added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ProductionRequest;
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
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;

namespace OMS.ViewModels.SaleOrder.Edit.MarkerWizard;

/// <summary>
/// SaleOrderMarkerWizardPanelViewModel.
/// </summary>
public class SaleOrderMarkerWizardPanelViewModel: CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>
{
    private IList<DimensionShortDto> _itemDimensions;
    /// <summary>
    /// Grid rows. Null whenever no grid is built, and GroupItems replaces the whole collection
    /// rather than editing it.
    /// </summary>
    private ObservableCollection<SaleOrderMarkerWizardDimensionalItemViewModel> _twoDimensionalList;
    /// <summary>
    /// One column per secondary value. Column i binds to SecondaryDimensionValues[i] of every row,
    /// so its order must match the order of the row cells.
    /// </summary>
    private ObservableCollection<IdentityDataGridTemplateColumn> _twoDimensionalListColumns;
    /// <summary>
    /// Set from the dimension flagged DefaultMainDimension in AfterSetDimensionsAction and cleared
    /// by ClearTwoDimensionalGrid; the property has no setter, so changes go through the field plus
    /// an explicit change notification.
    /// </summary>
    private DimensionDto _selectedMainDimension;
    private DimensionDto _selectedSecondaryDimension;
    private IList<DimensionDto> _itemSetDimensions;

    /// <summary>
    /// Initializes a new instance of the <see cref="SaleOrderMarkerWizardPanelViewModel"/> class.
    /// </summary>
    /// <param name="validationManager">IValidationManager.</param>
    /// <param name="viewParams">ViewParams.</param>
    /// <param name="navigationManager">NavigationManager.</param>
    /// <param name="messenger">Messenger.</param>
    /// <param name="itemService">ItemService.</param>
    /// <param name="dimensionService">DimensionService.</param>
    /// <param name="markerService">MarkerService.</param>
    /// <param name="messageDialog">MessageDialog.</param>
    /// <param name="productionRequestService">ProductionRequestService.</param>
    /// <param name="reportHelper">CreateProductionMarkeredRequestReportHelper.</param>
    /// <param name="scheduleService">ScheduleService.</param>
    /// <param name="workOrderService">WorkOrderService.</param>
    /// <param name="companySettingsProvider">CompanySettingsProvider.</param>
    public SaleOrderMarkerWizardPanelViewModel(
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
        CompanySettingsProvider companySettingsProvider)
        : base(
            validationManager,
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
    }

    /// <summary>
    /// AddItemsByTwoDimensionalGridCommand.
    /// </summary>
    public SimpleAsyncDelegateCommand AddItemsByTwoDimensionalGridCommand => GetAsyncCommand(() => AddItemsByTwoDimensionalGridCommand, AddItemsByTwoDimensionalGrid, CanAddItemsByTwoDimensionalGrid);

    /// <summary>
    /// ClearTwoDimensionalGridCommand.
    /// </summary>
    public DelegateCommand ClearTwoDimensionalGridCommand => GetCommand(() => ClearTwoDimensionalGridCommand, ClearTwoDimensionalGrid);

    /// <summary>
    /// GroupCommand.
    /// </summary>
    public DelegateCommand GroupCommand => GetCommand(() => GroupCommand, () => GroupItems());
    
    /// <summary>
    /// ItemDimensions.
    /// </summary>
    public IList<DimensionShortDto> ItemDimensions => _itemDimensions;

    /// <summary>
    /// SelectedMainDimension.
    /// </summary>
    public DimensionDto SelectedMainDimension => _selectedMainDimension;

    /// <summary>
    /// SelectedSecondaryDimension.
    /// </summary>
    public DimensionDto SelectedSecondaryDimension => _selectedSecondaryDimension;

    /// <summary>
    /// ItemSetDimensions.
    /// </summary>
    public IList<DimensionDto> ItemSetDimensions { get => _itemSetDimensions; set => SetProperty(() => ItemSetDimensions, ref _itemSetDimensions, value); }

    /// <summary>
    /// TwoDimensionalList.
    /// </summary>
    public ObservableCollection<SaleOrderMarkerWizardDimensionalItemViewModel> TwoDimensionalList { get => _twoDimensionalList; set => SetProperty(() => TwoDimensionalList, ref _twoDimensionalList, value); }

    /// <summary>
    /// TwoDimensionalListColumns.
    /// </summary>
    public ObservableCollection<IdentityDataGridTemplateColumn> TwoDimensionalListColumns { get => _twoDimensionalListColumns; set => SetProperty(() => TwoDimensionalListColumns, ref _twoDimensionalListColumns, value); }

    /// <summary>
    /// Warehouse.
    /// </summary>
    public WarehouseDto Warehouse { get; set; }

    /// <inheritdoc />
    public override CreateProductionMarkeredRequestDisplayMode DisplayMode => CreateProductionMarkeredRequestDisplayMode.SaleOrderWizards;
    
    /// <inheritdoc />
    protected override void AfterAddItemsAction()
    {
        // GroupItems runs with force at its default of true, so the grid is rebuilt to reflect the
        // new items. The availability task is not awaited, so this method returns before stock
        // figures arrive.
        GroupItems();

        UpdateInventoryAvailability().Forget();
    }

    /// <inheritdoc />
    protected override void RefreshDimensionValues(DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel> dimension)
    {
        // Only dimensions ordered after the changed one re-filter their parameters; the changed
        // one and earlier ones keep theirs. ToList takes a snapshot before the asynchronous
        // filters start.
        foreach (DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel> dimensionViewModel in Dimensions.Where(x => x.Model.Order > dimension.Model.Order).ToList())
        {
            dimensionViewModel.FilterParametersAsync().Forget();
        }
    }
    
    /// <inheritdoc/>
    protected override void SelectDefaultTab(CreateProductionMarkeredRequestTabs? value)
    {
        // An explicitly requested tab wins; with none, the grid tab is shown.
        if (value != null)
        {
            SelectedTab = value.Value;
            return;
        }
        SelectedTab = CreateProductionMarkeredRequestTabs.TwoDimensionList;
    }

    /// <inheritdoc />
    protected override void AfterSetDimensionsAction()
    {
        // Yields null rather than an empty list when there are no dimensions.
        ItemSetDimensions = Dimensions.Count > 0 ? Dimensions.Select(x => x.Model).ToList() : null;
        // If no dimension carries the default flag this is null, and GroupItems then clears the
        // grid instead of building it.
        _selectedMainDimension     = Dimensions.FirstOrDefault(x => x.Model.DefaultMainDimension)?.Model;
        RaisePropertyChanged(() => SelectedMainDimension);
        _selectedSecondaryDimension = Dimensions.FirstOrDefault(x => x.Model.DefaultSecondaryDimension)?.Model;
        RaisePropertyChanged(() => SelectedSecondaryDimension);
    }

    /// <inheritdoc />
    protected override async Task Save()
    {
        // Grid quantities are converted first only when the panel targets a specific order item (a
        // non-empty identifier) or has no real items yet. For example, with two real items and no
        // identifier, the grid is skipped and only the existing Items are saved.
        if (CanAddItemsByTwoDimensionalGrid() && (OrderItemUniqueIdentifier.HasValue && OrderItemUniqueIdentifier != Guid.Empty || Items.Count(x => !x.IsEmptyItem) == 0))
        {
            await AddItemsByTwoDimensionalGrid();
        }
        
        await base.Save();
    }
    
    /// <inheritdoc/>
    protected override bool CanSave()
    {
        // Saving is also allowed when only the grid holds quantities, because Save converts the
        // grid before calling the base save.
        return base.CanSave() || CanAddItemsByTwoDimensionalGrid();
    }

    /// <inheritdoc/>
    protected override void GroupItems(bool force = true)
    {
        // No rebuild happens while the item list tab is shown; AddItemsByTwoDimensionalGrid relies
        // on this after switching to that tab.
        if (SelectedTab == CreateProductionMarkeredRequestTabs.ItemList) return;
        
        // Both dimensions are required. With either missing, the else branch clears the grid and
        // its columns.
        if (SelectedMainDimension != null && SelectedSecondaryDimension != null)
        {
            SaleOrderMarkerWizardDimensionalItemViewModel? firstListItem = TwoDimensionalList?.FirstOrDefault();
            // When not forced and the grid is already built for the same main and secondary pair
            // with rows and columns, only quantities are refreshed. Cell values typed earlier stay
            // in place.
            if (!force && firstListItem is { MainDimensionId: var mainDimId} && mainDimId == SelectedMainDimension.Id && firstListItem.SecondaryDimensionId == SelectedSecondaryDimension.Id && TwoDimensionalList.Any() && TwoDimensionalListColumns.Any())
            {
                FillTwoDimItemQty();
                return;
            }
            List<DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel>>? mainDimensionParameter           = Dimensions;
            // If the selected main dimension is not among Dimensions, nothing changes and any
            // previous grid stays.
            DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel>? dimension = mainDimensionParameter?.FirstOrDefault(x => x.Model.Id == SelectedMainDimension.Id);
            if (dimension != null)
            {
                List<DimensionParameterViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel>>? filteredMainDimensionParameters = dimension.FilteredParameters.Where(x => x.Selected).ToList();
                // An empty selection means every filtered parameter becomes a row value.
                if (filteredMainDimensionParameters.Count == 0)
                {
                    filteredMainDimensionParameters = dimension.FilteredParameters.ToList();
                }
                List<DimensionGroupModel> otherDimensions            = new List<DimensionGroupModel>();
                // Same lookup for the secondary dimension. If it is not found, the grid is left
                // unchanged.
                DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel>? secondaryDimension = mainDimensionParameter?.FirstOrDefault(x => x.Model.Id == SelectedSecondaryDimension.Id);
                if (secondaryDimension != null)
                {
                    List<DimensionParameterViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel>>? filteredSecondaryDimensionParameters = secondaryDimension.FilteredParameters.Where(x => x.Selected).ToList();
                    if (filteredSecondaryDimensionParameters.Count == 0)
                    {
                        filteredSecondaryDimensionParameters = secondaryDimension.FilteredParameters.ToList();
                    }
                    List<DimensionViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel>>? otherDimensionParametersFiltered = Dimensions.Where(x => !x.Equals(dimension) && !x.Equals(secondaryDimension)).ToList();
                    // With only the main and secondary dimensions present, one group with empty
                    // arrays is added so the row loop still produces one row per main value.
                    if (otherDimensionParametersFiltered.Count == 0)
                    {
                        DimensionGroupModel otherDimension = new DimensionGroupModel
                        {
                            SelectedItemSetId      = SelectedItemSet?.Id,
                            DimensionValueIds      = Array.Empty<long>(),
                            DimensionValueShortNames = Array.Empty<string>(),
                            DimensionValueNames      = Array.Empty<string>(),
                        };
                        otherDimensions.Add(otherDimension);
                    }
                    // Builds every combination of the remaining dimensions' parameters. Each group
                    // stores one value per remaining dimension at index i.
                    for (int i = 0; i < otherDimensionParametersFiltered.Count; i++)
                    {
                        // Uses Parameters rather than FilteredParameters for these dimensions: the
                        // selected ones if any are selected, otherwise all of them.
                        List<DimensionParameterViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel>>? dimensionParams = otherDimensionParametersFiltered[i].Parameters.Any(x => x.Selected)
                            ? otherDimensionParametersFiltered[i].Parameters.Where(x => x.Selected).ToList()
                            : otherDimensionParametersFiltered[i].Parameters;
                        
                        // The first remaining dimension creates one group per parameter, with
                        // arrays sized for all remaining dimensions.
                        if (i == 0)
                        {
                            foreach (DimensionParameterViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel>? dimensionParam in dimensionParams)
                            {
                                DimensionGroupModel otherDimension = new DimensionGroupModel
                                {
                                    SelectedItemSetId      = SelectedItemSet?.Id,
                                    DimensionValueIds      = new long[otherDimensionParametersFiltered.Count],
                                    DimensionValueShortNames = new string[otherDimensionParametersFiltered.Count],
                                    DimensionValueNames      = new string[otherDimensionParametersFiltered.Count],
                                };
                                otherDimension.DimensionValueIds[i]         = dimensionParam.Model.Id!.Value;
                                otherDimension.DimensionValueShortNames[i] = dimensionParam.Model.ShortValue!;
                                otherDimension.DimensionValueNames[i]      = dimensionParam.Model.Value!;
                                otherDimensions.Add(otherDimension);
                            }
                        }
                        else
                        {
                            // The count is taken before inserting. After group j is processed, the
                            // clones inserted for earlier groups push the original group j to
                            // index j * n. For example, groups [A,B] with n=3 give [A1,A2,A3,B]
                            // after j=0, then B at index 3 expands to six groups.
                            int dimGroupCount = otherDimensions.Count;
                            for (int j = 0; j < dimGroupCount; j++)
                            {
                                for (int k = 0; k < dimensionParams.Count; k++)
                                {
                                    if (k == 0)
                                    {
                                        otherDimensions[j * dimensionParams.Count].DimensionValueIds[i]            = dimensionParams[k].Model.Id!.Value;
                                        otherDimensions[j * dimensionParams.Count].DimensionValueShortNames[i] = dimensionParams[k].Model.ShortValue!;
                                        otherDimensions[j * dimensionParams.Count].DimensionValueNames[i]      = dimensionParams[k].Model.Value!;
                                    }
                                    else
                                    {
                                        // The clone keeps the values the base group holds at
                                        // positions before i and receives parameter k at position
                                        // i, then is inserted right after its siblings.
                                        DimensionGroupModel newGroup = otherDimensions[j * dimensionParams.Count].DeepClone();
                                        newGroup.DimensionValueIds[i]         = dimensionParams[k].Model.Id!.Value;
                                        newGroup.DimensionValueShortNames[i] = dimensionParams[k].Model.ShortValue!;
                                        newGroup.DimensionValueNames[i]      = dimensionParams[k].Model.Value!;
                                        otherDimensions.Insert(j * dimensionParams.Count + k, newGroup);
                                    }
                                }
                            }
                        }
                    }
                    // Rows are produced group by group, with one row per main value in each group.
                    // Three groups and four main values give twelve rows, and FirstItemInGroup
                    // marks the first row of each group.
                    List<SaleOrderMarkerWizardDimensionalItemViewModel>? listSource = new List<SaleOrderMarkerWizardDimensionalItemViewModel>();
                    foreach (var itemSetDimensionGroup in otherDimensions)
                    {
                        bool firstItemInGroup = true;
                        foreach (DimensionParameterViewModel<CreateProductionMarkeredRequestPanelViewModelBase<SaleOrderMarkerWizardRequestViewModel>, SaleOrderMarkerWizardRequestViewModel>? parameter in filteredMainDimensionParameters)
                        {
                            // Each row gets its own cell list, one cell per secondary parameter in
                            // column order. A null Qty marks an empty cell.
                            SaleOrderMarkerWizardDimensionalItemViewModel? sampleObject = new SaleOrderMarkerWizardDimensionalItemViewModel
                            {
                                FirstItemInGroup   = firstItemInGroup,
                                MainDimensionId      = SelectedMainDimension.Id,
                                SecondaryDimensionId = SelectedSecondaryDimension.Id,
                                MainDimensionValue   = parameter.Model,
                                SecondaryDimensionValues = filteredSecondaryDimensionParameters.Select(x => new SaleOrderMarkerWizardDimensionalItemValueViewModel
                                {
                                    Model      = x.Model,
                                    Qty        = null,
                                    ParentViewModel = this
                                }).ToList(),
                                OtherDimensions = itemSetDimensionGroup,
                            };
                            firstItemInGroup = false;
                            listSource.Add(sampleObject);
                        }
                    }
                    // Replacing the collections raises one property change for the whole grid.
                    TwoDimensionalList = new ObservableCollection<SaleOrderMarkerWizardDimensionalItemViewModel>(listSource);
                    // Columns are built from the same secondary list in the same order as the
                    // cells, so column i shows cell i.
                    TwoDimensionalListColumns = CreateTwoDimensionValueColumns(filteredSecondaryDimensionParameters.Select(x => x.Model).ToList());
                    
                    // Quantities of existing items are then copied into the new cells.
                    FillTwoDimItemQty();
                }
            }
        }
        else
        {
            TwoDimensionalList = null;
            TwoDimensionalListColumns = null;
        }
    }

    /// <inheritdoc/>
    protected override void ClearFilter()
    {
        // The grid rows come from filter selections, so they are dropped together with the filter.
        base.ClearFilter();
        TwoDimensionalList = null;
        TwoDimensionalListColumns = null;
    }
    
    private void FillTwoDimItemQty()
    {
        // Only items whose selected item belongs to the currently selected item set are placed.
        foreach (var item in Items.Where(x => x.SelectedItem != null && x.SelectedItem.ParentId == SelectedItemSet?.Id))
        {
            // Picks the first row whose dimension ids all appear among the item's dimension ids.
            var listItem = TwoDimensionalList!.FirstOrDefault(x => x.AllDimensionIds.All(c => item.SelectedItem!.AllDimensionIds.Contains(c)));
            if (listItem != null)
            {
                // The first item dimension id not covered by the row is taken as the column value.
                // If no cell of the row has that id, the item is not shown.
                var secondaryDimensionValueId = item.SelectedItem.AllDimensionIds.Except(listItem.AllDimensionIds).FirstOrDefault();
    
                var secondaryDimensionValue = listItem.SecondaryDimensionValues.FirstOrDefault(x => x.Model.Id == secondaryDimensionValueId);
                if (secondaryDimensionValue != null)
                {
                    secondaryDimensionValue.Qty = item.Qty;
                    secondaryDimensionValue.IsDisabled = item.IsDisabled;
                }
            }
        }
    }
    
    /// <summary>
    /// Each column shows a value's DisplayOnWizardValue and carries that value's id. Columns are
    /// read-only and share the width in star units, with a minimum of 100.
    /// </summary>
    private ObservableCollection<IdentityDataGridTemplateColumn> CreateTwoDimensionValueColumns(IList<DimensionValueDto> dimensionValues)
    {
        List<IdentityDataGridTemplateColumn> columns = new List<IdentityDataGridTemplateColumn>();
        for (int i = 0; i < dimensionValues.Count; i++)
        {
            var  dimensionValue = dimensionValues[i];
            var columnPath = $"SecondaryDimensionValues[{i}]";
            columns.Add(new IdentityDataGridTemplateColumn(DimensionColumnCellTemplateName, DimensionColumnHeaderTemplateName)
            {
                Header = dimensionValue.DisplayOnWizardValue,
                MinWidth  = 100,
                Width = new(1, DataGridLengthUnitType.Star),
                BindingPath = columnPath,
                Id = dimensionValue.Id!.Value,
                IsReadOnly = true,
            });
        }

        return new(columns);
    }
    
    private async Task AddItemsByTwoDimensionalGrid()
    {
        // Builds the filter in three parts: the main dimension limited to rows with any filled
        // cell, the secondary dimension limited to filled cell values, and each dimension that has
        // selected filtered parameters. Callers check CanAddItemsByTwoDimensionalGrid first, so
        // the list is non-empty and index 0 exists.
        List<ShortDimensionFilterModel> shortDimensionFilterModel = new List<ShortDimensionFilterModel>();
        ShortDimensionFilterModel       mainDim                   = new ShortDimensionFilterModel { DimensionId = TwoDimensionalList![0].MainDimensionId };
        // One entry per row with a filled cell, so a main value appears once for each group in
        // which it has a quantity.
        List<long>                      mainDimValues             = TwoDimensionalList.Where(x => x.SecondaryDimensionValues.Any(c => c.Qty.HasValue)).Select(x => x.MainDimensionValue!.Id!.Value).ToList();
        mainDim.Values = mainDimValues;
        shortDimensionFilterModel.Add(mainDim);
        
        ShortDimensionFilterModel secondaryDim = new ShortDimensionFilterModel { DimensionId = TwoDimensionalList.First().SecondaryDimensionId };
        secondaryDim.Values = new List<long>();
        foreach (var listItem in TwoDimensionalList)
        {
            foreach (var dimValue in listItem.SecondaryDimensionValues.Where(x => x.Qty.HasValue))
            {
                // The Contains check keeps each secondary value once even when it is filled in
                // several rows.
                if (!secondaryDim.Values.Contains(dimValue.Model.Id!.Value)) secondaryDim.Values.Add(dimValue.Model.Id.Value);
            }
        }
        shortDimensionFilterModel.Add(secondaryDim);
        
        // Any dimension with a selection is added as an extra filter, including the main or
        // secondary dimension.
        foreach (var parameter in Dimensions!.Where(x=>x.FilteredParameters.Any(c=>c.Selected)))
        {
            shortDimensionFilterModel.Add(new ShortDimensionFilterModel
            {
                DimensionId = parameter.Model.Id,
                Values = parameter.FilteredParameters.Where(x=>x.Selected).Select(c=>c.Model.Id!.Value).ToList()
            });
        }

        // The returned items are matched against grid cells below, and this method decides which
        // of them go into Items.
        IList<SaleOrderMarkerWizardRequestViewModel>? addedItems = await AddItemsInternal(shortDimensionFilterModel, needAdd: false, needSorting: false);
        // Real items the filter did not return are removed. ToList takes a snapshot so the
        // removals do not disturb the enumeration.
        foreach (var item in Items.Where(x=>!x.IsEmptyItem && x.SelectedItem != null).ToList())
        {
            if (addedItems.All(x => x.SelectedItem.Id != item.SelectedItem.Id))
            {
                Items.Remove(item);
            }
        }
        List<SaleOrderMarkerWizardRequestViewModel> itemsToAdd = new List<SaleOrderMarkerWizardRequestViewModel>();
        
        foreach (var listItem in TwoDimensionalList.Where(x=>x.SecondaryDimensionValues.Any(c=>c.Qty.HasValue)))
        {
            foreach (var dimensionValue in listItem.SecondaryDimensionValues.Where(x=>x.Qty.HasValue))
            {
                foreach (var item in addedItems)
                {
                    // An item fits a cell when its dimensions contain the row's main value, the
                    // cell's secondary value and every value of the row's group.
                    if (item.SelectedItem!.Dimensions.Any(x => x.Id == listItem.MainDimensionValue!.Id))
                    {
                        if (item.SelectedItem!.Dimensions.Any(x => x.Id == dimensionValue.Model.Id) 
                            && listItem.OtherDimensions!.DimensionValueIds.All(x => item.SelectedItem!.Dimensions.FirstOrDefault(c => c.Id == x) != null))
                        {
                            // An item already in the list only has its quantity overwritten;
                            // otherwise the returned item takes the cell quantity and group and is
                            // queued for insertion.
                            var existItem = Items.FirstOrDefault(x => x.SelectedItem?.Id == item.SelectedItem.Id);
                            if (existItem != null)
                            {
                                existItem.Qty = dimensionValue.Qty;
                            }
                            else
                            {
                                item.Qty = dimensionValue.Qty;
                                item.OtherDimensionsGroup = listItem.OtherDimensions;
                                itemsToAdd.Add(item);
                            }
                        }
                    }
                }
            }
        }
        // New items are inserted at the index of the first empty item.
        int emptyIndex = Items.IndexOf(Items.FirstOrDefault(x => x.IsEmptyItem))!;
        Items.InsertRange(itemsToAdd.Where(x=>x.Qty.HasValue), emptyIndex);
        
        // The ItemList tab is selected before the grid is dropped, so a later GroupItems call
        // returns early instead of rebuilding it.
        SelectedTab = CreateProductionMarkeredRequestTabs.ItemList;
        TwoDimensionalList = null;
        TwoDimensionalListColumns = null;
        
        UpdateInventoryAvailability().Forget();
    }

    public override async Task UpdateInventoryAvailability()
    {
        // One service call covers all real items, each sent as its item id and unit of measure;
        // with no Warehouse a null warehouse id is passed.
        List<SaleOrderMarkerWizardRequestViewModel> correctItems = Items.Where(x => !x.IsEmptyItem).ToList();
        IList<QtyModel> wipInventoryItems = await ItemService.LoadItemAvailableQty(correctItems
                .Select(x => new KeyValuePair<long, long?>(x.SelectedItem!.Id!.GetValueOrDefault(), x.SelectedItem.UnitOfMeasureId)).ToList(),
            Warehouse?.Id);
        foreach (var correctItem in correctItems)
        {
            // Results are matched by item id. Each item receives a single availability entry
            // holding its requested quantity and the quantity in stock.
            QtyModel? wip = wipInventoryItems.FirstOrDefault(x => x.Id == correctItem.SelectedItem!.Id);
            correctItem.SetInventoryAvailabilityInfo(new List<ProductionRequestInventoryAvailabilityBillOfMaterialInfo>
            {
                new ()
                {
                    Id = wip!.Id,
                    Name = correctItem.SelectedItem!.Name,
                    Qty = correctItem.Qty,
                    QtyInStock = wip.Qty,
                },

            });
        }
    }

    private bool CanAddItemsByTwoDimensionalGrid()
    {
        // True only when a grid exists and at least one cell has a quantity; a null grid gives
        // null, and the comparison with true turns that into false.
        return TwoDimensionalList?.SelectMany(x => x.SecondaryDimensionValues).Any(x => x.Qty.HasValue) == true;
    }

    private void ClearTwoDimensionalGrid()
    {
        // The fields are cleared directly and one RaisePropertiesChanged call then notifies the
        // bindings.
        _selectedMainDimension = null;
        _selectedSecondaryDimension = null;
        _twoDimensionalList = null;
        _twoDimensionalListColumns = null;
        RaisePropertiesChanged();
    }
    /// <inheritdoc />
    protected override void ClearDataInternal()
    {
        // Grid state is cleared here before the base class clears its own data.
        _itemSetDimensions         = null;
        _twoDimensionalListColumns = null;
        _twoDimensionalList        = null;
        base.ClearDataInternal();
    }
}
