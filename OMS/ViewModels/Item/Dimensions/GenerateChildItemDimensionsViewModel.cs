/*
 * Drives an editable grid for generating child item dimensions, where columns come from the
 * dimensions passed in ViewParams and each row is a combination of dimension values.
 * InitializeInternal must run first, since it builds Columns and Items, which GetEmptyItem and
 * CheckEmptyItem rely on. A blank row is kept at the bottom: a cell's value change and DeleteRow
 * both call CheckEmptyItem. Generate maps each non-empty row onto the dimension order, with the
 * first dimension's value as ChildDimensionValue1Id, the second's as ChildDimensionValue2Id and
 * the rest as base values. It then sends them to the item service and closes the window with an
 * output flag.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.Dimensions;
using OMS.Models.Shared.Item.Item;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.View.Core;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace OMS.ViewModels.Item.Dimensions;

public class GenerateChildItemDimensionsViewModel : BaseViewModel
{
    /// <summary>
    /// Number of blank rows created at initialization.
    /// </summary>
    private const int RowCount = 1;
    
    private readonly DimensionService _dimensionService;
    private readonly ItemService _itemService;

    private ObservableCollection<DimensionValueDto> _dimensionValues;
    private ObservableCollection<Column> _columns;
    private ObservableCollection<GenerateChildItemDimensionsItemViewModel> _items;
    private GenerateChildItemDimensionsItemViewModel _selectedItem;
    private bool _updateItemDescription;

    public GenerateChildItemDimensionsViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, DimensionService dimensionService, ItemService itemService)
        : base(navigationManager, messenger, viewParams)
    {
        _dimensionService = dimensionService;
        _itemService = itemService;
    }

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchDimensionValuesByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDimensionValuesByNameCommand, SearchDimensionValuesByName);

    public DelegateCommand GenerateCommand =>
        GetCommand<DelegateCommand, BaseChildControl>(() => GenerateCommand, x =>
        {
            // The command returns without awaiting; the window closes only once Generate has
            // finished its service call.
            Generate(x).Forget();
        });
    
    public DelegateCommand DeleteRowCommand =>
        GetCommand<DelegateCommand>(() => DeleteRowCommand, DeleteRow, CanDeleteRow);

    #endregion

    public ObservableCollection<DimensionValueDto> DimensionValues
    {
        get => _dimensionValues;
        set => _dimensionValues = value;
    }
    
    public ObservableCollection<Column> Columns
    {
        get => _columns;
        set => _columns = value;
    }
    
    public ObservableCollection<GenerateChildItemDimensionsItemViewModel> Items
    {
        get => _items;
        set => _items = value;
    }
    
    public GenerateChildItemDimensionsItemViewModel SelectedItem { get => _selectedItem; set => SetProperty(() => SelectedItem, ref _selectedItem, value); }
    
    public bool UpdateItemDescription { get => _updateItemDescription; set => _updateItemDescription = value; }
    
    public IList<DimensionDto> Dimensions { get; set; }
    
    public long? ItemId { get; set; }

    /// <summary>
    /// Adds a row only when no existing row is empty, so at most one new blank row is added per
    /// call and filled rows always have one below them.
    /// </summary>
    public void CheckEmptyItem()
    {
        if (!Items.Any(x => x.IsEmpty))
        {
            var emptyItem = GetEmptyItem();
            Items.Add(emptyItem);
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The finally block clears the busy state even if loading throws.
        Wait(true);
        
        try
        {
            List<Column> columns = new();
            // The list order matters: it sets each dimension's Order in Generate and so decides
            // which value goes to slot 1, slot 2 or the base values.
            if (ViewParams.HasValue<List<DimensionDto>>("InputParameter"))
            {
                Dimensions = ViewParams.Get<List<DimensionDto>>("InputParameter");
            }

            if (ViewParams.HasValue<long?>("Id"))
            {
                ItemId = ViewParams.Get<long?>("Id");
            }

            // Requires Dimensions to have been supplied, either by this parameter or set
            // beforehand.
            foreach (var dimension in Dimensions)
            {
                columns.Add(new Column
                {
                    Header = dimension.Name,
                    DimensionId = dimension.Id
                });
            }

            Columns = new ObservableCollection<Column>(columns);

            var items = new List<GenerateChildItemDimensionsItemViewModel>();
            // Initialize with one empty row
            for (int i = 0; i < RowCount; i++)
            {
                var item = GetEmptyItem();
                items.Add(item);
            }
            Items = new ObservableCollection<GenerateChildItemDimensionsItemViewModel>(items);

            return await base.InitializeInternal();
        }
        finally
        {
            Wait(false);
        }
    }

    private GenerateChildItemDimensionsItemViewModel GetEmptyItem()
    {
        // Each row and cell is a fresh instance from the locator, and its parent link is held
        // weakly.
        var result = DependencyLocatorBase.Resolve<GenerateChildItemDimensionsItemViewModel>();
        result.ParentViewModel = this;

        foreach (var column in Columns)
        {
            var cell = DependencyLocatorBase.Resolve<GenerateChildItemDimensionsItemCellViewModel>();
            cell.ParentViewModel = result;
            // Cells are keyed by the dimension id as a string, the same key Generate uses to read
            // them back.
            result[column.Key] = cell;
        }

        return result;
    }

    /// <summary>
    /// Without a dimension id in CurrentId there is nothing to look up, so the search reports
    /// false.
    /// </summary>
    private async Task<bool> SearchDimensionValuesByName(SearchFilterModel filter)
    {
        if (!filter.CurrentId.HasValue)
        {
            return false;
        }

        var result = (await _dimensionService.GetDimensionValuesByDimensionId(filter.CurrentId.Value)).ToList();
        // A zero Skip means a new search, so the list is replaced; the property setter raises no
        // notification, hence the explicit call.
        if (filter.Skip == 0)
        {
            DimensionValues = new ObservableRangeCollection<DimensionValueDto>(result);
            RaisePropertyChanged(() => DimensionValues);
        }
        else
        {
            // The service returns every value for the dimension, so later pages add only what lies
            // past the items already held; with 50 held and 80 returned, the last 30 are appended.
            DimensionValues.AddRange(result.Skip(DimensionValues.Count));
        }

        return true;
    }

    private bool CanDeleteRow()
    {
        return SelectedItem != null;
    }
    
    /// <summary>
    /// If the removed row was the blank one, CheckEmptyItem adds a fresh blank row.
    /// </summary>
    private void DeleteRow()
    {
        Items.Remove(SelectedItem);
        CheckEmptyItem();
    }

    private async Task Generate(BaseChildControl window)
    {
        // Without an item Id nothing is saved and the window stays open.
        if (ItemId != null)
        {
            var result = new List<SaveChildItemDimensionDto>();
            var saveDimensionDtos = new List<SaveDimensionDto>();
            var order = 0;
            foreach (var dimension in Dimensions)
            {
                // Order follows the Dimensions list, and only Orders 0 and 1 are table dimensions;
                // with three dimensions the flags are true, true, false.
                var saveDimension = new SaveDimensionDto
                {
                    Order = order,
                    Id = dimension.Id,
                    DefaultMainDimension = dimension.DefaultMainDimension,
                    DefaultSecondaryDimension = dimension.DefaultSecondaryDimension,
                    IsTableDimension = order <= 1,
                    NamingOrder = dimension.NamingOrder
                };
                order++;
                saveDimensionDtos.Add(saveDimension);
            }
            foreach (var item in Items)
            {
                var saveChildItemDimension = new SaveChildItemDimensionDto
                {
                    BaseDimensionValues = new List<long>()
                };
                // Because the dimensions are walked by Order, Order 0 fills
                // ChildDimensionValue1Id, Order 1 fills ChildDimensionValue2Id, and later
                // dimensions add to BaseDimensionValues only when a value is selected.
                foreach (var dimension in saveDimensionDtos.OrderBy(x => x.Order))
                {
                    // The null-conditional checks let a missing cell or an unselected value pass
                    // as null.
                    var itemCell = item[dimension.Id.ToString()];
                    if (dimension.Order == 0)
                    {
                        saveChildItemDimension.ChildDimensionValue1Id = itemCell?.SelectedItem?.Id;
                    }
                    else if (dimension.Order == 1)
                    {
                        saveChildItemDimension.ChildDimensionValue2Id = itemCell?.SelectedItem?.Id;
                    }
                    else if (itemCell?.SelectedItem?.Id != null)
                    {
                        saveChildItemDimension.BaseDimensionValues.Add(itemCell.SelectedItem.Id.Value);
                    }
                }

                // Rows with no value at all, such as the trailing blank row, are left out of the
                // request.
                if (saveChildItemDimension.ChildDimensionValue1Id != null ||
                    saveChildItemDimension.ChildDimensionValue2Id != null ||
                    saveChildItemDimension.BaseDimensionValues.Count != 0)
                {
                    result.Add(saveChildItemDimension);
                }
            }
            await _itemService.GenerateChildItemDimensions(ItemId.Value,
                saveDimensionDtos, result, UpdateItemDescription);
            // Tells the caller that generation ran before the window closes as a non-cancel.
            ViewParams["OutputParameter"] = true;
            NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter { IsCancel = false });
        }
    }
}
