/*
 * Backs one row of the item dimension panel, where the user picks a dimension and then one of its
 * values. The row reaches the panel that owns it through ParentViewModel and reads its sibling
 * rows, AddOnly and ItemIds there, so that a dimension or value already in use is not offered
 * again. The two search commands fill the Dimensions and DimensionValues lists in pages: a first
 * page replaces the list and later pages append to it. The value search reads SelectedDimension,
 * so a dimension must be chosen first. Any can-execute refresh on a row is passed up to the panel
 * so its Save state follows the rows' picks.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Dimension;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item;

public class DimensionItemViewModel : EditViewModel<ItemDimensionModel>
{
    private readonly DimensionService _dimensionService;

    private ObservableRangeCollection<DimensionDto> _dimension;
    private ObservableRangeCollection<DimensionValueDto> _dimensionValues;
    private DimensionDto _selectedDimension;
    public DimensionValueDto _selectedDimensionValue;
    /// <summary>
    /// Held through WeakReferenceEx instead of a direct reference; the getter yields null until a
    /// parent has been assigned.
    /// </summary>
    private WeakReferenceEx<DimensionsEditViewModel> _parentViewModel;

    public DimensionItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, DimensionService dimensionService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _dimensionService = dimensionService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchDimensionsByNameCommand => GetAsyncCommand(
        () => SearchDimensionsByNameCommand,
        (SearchFilterModel filter) => SearchDimensionsByName(filter));
    
    public AsyncDelegateCommand<SearchFilterModel> SearchDimensionValuesByNameCommand => GetAsyncCommand(
        () => SearchDimensionValuesByNameCommand,
        (SearchFilterModel filter) => SearchDimensionValuesByName(filter));

    public DimensionsEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<DimensionsEditViewModel>(value);
    }
    
    /// <summary>
    /// The setter raises no change notification, so the search methods call RaisePropertyChanged
    /// themselves when they replace the list.
    /// </summary>
    public ObservableRangeCollection<DimensionDto> Dimensions
    {
        get => _dimension;
        set => _dimension = value;
    }

    public ObservableRangeCollection<DimensionValueDto> DimensionValues
    {
        get => _dimensionValues;
        set => _dimensionValues = value;
    }

    public DimensionDto SelectedDimension
    {
        get => _selectedDimension;
        set => SetProperty(() => SelectedDimension, ref _selectedDimension, value);
    }

    /// <summary>
    /// Turns off the required check on the value while no dimension is chosen, or while the item
    /// editor above the panel reports IsDimensionSet. An untouched blank row therefore carries no
    /// error and does not block the panel's CanSave.
    /// </summary>
    public bool DisableDimensionValidation => SelectedDimension == null || ParentViewModel.ParentViewModel?.IsDimensionSet == true;

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(DisableDimensionValidation))]
    public DimensionValueDto SelectedDimensionValue
    {
        get => _selectedDimensionValue;
        set => SetProperty(() => SelectedDimensionValue, ref _selectedDimensionValue, value);
    }

    public override void RaiseCanExecuteChanged()
    {
        // The panel's Save depends on the rows' picks, so it is refreshed along with the row's own commands.
        ParentViewModel?.RaiseCanExecuteChanged();
        base.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Writes the backing fields directly, so neither property change nor validation is raised; the
    /// panel uses it to preload rows for dimensions an item already has.
    /// </summary>
    public void Map(DimensionDto dimensionModel, DimensionValueDto dimensionValueModel)
    {
        _selectedDimension = dimensionModel;
        _selectedDimensionValue = dimensionValueModel;
    }

    /// <summary>
    /// Builds an exclusion list from the dimensions picked in every row of the panel. For example,
    /// if rows hold dimensions 5 and 7 and the search returns 5, 7 and 9, only 9 is shown. The
    /// result is true only when this page added something.
    /// </summary>
    private async Task<bool> SearchDimensionsByName(SearchFilterModel filter)
    {
        List<long> selectedIds = ParentViewModel.Items
            .Where(c => c.SelectedDimension != null)
            .Select(c => c.SelectedDimension.Id!.Value)
            .ToList();

        // In bulk add, dimensions that the target items already carry are hidden as well.
        if (ParentViewModel.AddOnly && ParentViewModel.ItemIds != null)
        {
            // Null item ids are dropped and duplicates removed before the server call; each
            // returned value contributes its DimensionId.
            var selectedDimensions = await _dimensionService.GetDimensionValuesByItemIds(ParentViewModel.ItemIds?.Where(x => x.HasValue).Select(x => x.Value).Distinct().ToList());
            var dimensionExisting = selectedDimensions.Select(c => c.DimensionId).ToList();
            selectedIds.AddRange(dimensionExisting);
        }
        
        // Name matching happens on the server here, while the value search below filters on the
        // client.
        IList<DimensionDto> dimension = await _dimensionService.SearchDimensionsByName(filter.Search!);
        dimension = dimension.Where(c => !selectedIds.Contains(c.Id!.Value)).ToList();
        

        if (filter.Skip == 0)
        {
            Dimensions = new ObservableRangeCollection<DimensionDto>(dimension);
            RaisePropertyChanged(() => Dimensions);
        }
        else
        {
            // A later page can repeat entries that are already listed, so only ids not yet present
            // are appended, and only those count toward the return value.
            dimension = dimension.Where(c => !Dimensions.Any(d => d.Id == c.Id)).ToList();
            Dimensions.AddRange(dimension);
        }

        return dimension.Any();
    }
    
    /// <summary>
    /// Same paging and exclusion scheme as the dimension search, but applied to value ids, and
    /// SelectedDimension must be non-null.
    /// </summary>
    private async Task<bool> SearchDimensionValuesByName(SearchFilterModel filter)
    {
        List<long?> selectedIds = ParentViewModel.Items
            .Where(c => c.SelectedDimensionValue != null)
            .Select(c => c.SelectedDimensionValue.Id)
            .ToList();

        if (ParentViewModel.AddOnly && ParentViewModel.ItemIds != null)
        {
            var selectedDimensions = await _dimensionService.GetDimensionValuesByItemIds(ParentViewModel.ItemIds?.Where(x => x.HasValue).Select(x => x.Value).Distinct().ToList());
            var dimensionExisting = selectedDimensions.Select(c => c.Id).ToList();
            selectedIds.AddRange(dimensionExisting);
        }

        // Fetches every value of the chosen dimension and filters it locally; the filter's Skip is
        // used only to decide whether to replace the list or append to it.
        IList<DimensionValueDto> dimensionValues = await _dimensionService.GetDimensionValuesByDimensionId(SelectedDimension.Id!.Value);
        // An empty search string is found at index 0 of any value, so a missing search lists every
        // value that is not excluded.
        var search = filter.Search ?? string.Empty;
        // IndexOf(string) compares with case and culture sensitivity, so "red" does not match
        // "Red".
        List<DimensionValueDto> dimensionValue = dimensionValues.Where(c => c.Value.IndexOf(search) >= 0 && !selectedIds.Contains(c.Id)).ToList();

        if (filter.Skip == 0)
        {
            DimensionValues = new ObservableRangeCollection<DimensionValueDto>(dimensionValue);
            RaisePropertyChanged(() => DimensionValues);
        }
        else
        {
            dimensionValue = dimensionValue.Where(c => !DimensionValues.Any(d => d.Id == c.Id)).ToList();
            DimensionValues.AddRange(dimensionValue);
        }
        
        // Returns false when nothing new was found.
        return dimensionValue.Any();
    }
}
