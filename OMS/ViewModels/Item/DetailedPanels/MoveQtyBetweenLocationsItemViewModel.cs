/*
 * Represents one source row in the move-quantity panel: a location from the item's stock in the
 * parent's warehouse and a quantity to move from it. The parent is held through a weak reference
 * and must be set before searching, removing or validating, since those paths dereference it
 * without a check. A change to the location or quantity makes the parent re-evaluate its commands.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.DetailedPanels;

public class MoveQtyBetweenLocationsItemViewModel : EditViewModel<MoveQtyBetweenLocationsItemModel>
{
    private readonly InventoryLocationService _locationService;
    private WeakReferenceEx<MoveQtyBetweenLocationsDetailedPanelViewModel> _parentViewModel;
    private ObservableRangeCollection<InventoryLocationDto> _locations;


    public MoveQtyBetweenLocationsItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, InventoryLocationService locationService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _locationService = locationService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchLocationsByNameCommand => GetAsyncCommand(() => SearchLocationsByNameCommand, SearchLocationsByName);
    public DelegateCommand RemoveCommand => GetCommand(() => RemoveCommand, Remove);
    public MoveQtyBetweenLocationsDetailedPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        // Wraps the value in a new weak reference, so the getter returns null once the parent is
        // collected or when null was set.
        set => _parentViewModel = new WeakReferenceEx<MoveQtyBetweenLocationsDetailedPanelViewModel>(value);
    }
    public ObservableRangeCollection<InventoryLocationDto> Locations { get => _locations; set => SetProperty(() => Locations, ref _locations, value); }
    /// <summary>
    /// The value is stored on Model.Location and checked by ValidateLocation; only a real change
    /// notifies the parent.
    /// </summary>
    [RequiredRule]
    [ActionRule(Action = "ValidateLocation")]
    public InventoryLocationDto SelectedLocation { get => Model.Location; set { if (SetProperty(() => SelectedLocation, () => Model.Location, Model, value)) ParentViewModel?.RaiseCanExecuteChanged(); } }
    public decimal? AvailableInStock => SelectedLocation?.AvailableInStock;
    /// <summary>
    /// Must be at least 0.001 and no more than the selected location's AvailableInStock. Example: a
    /// stock of 5 allows values from 0.001 to 5.
    /// </summary>
    [RequiredRule]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
    [LessThanOrEqualsNumericRule(OppositeProperty = "AvailableInStock")]
    public decimal? MoveQty { get => Model.MoveQty; set { if (SetProperty(() => MoveQty, () => Model.MoveQty, Model, value)) ParentViewModel?.RaiseCanExecuteChanged(); } }
    /// <summary>
    /// Unlike the parent's search, this one does not set ShowWithZeroQty; Skip above 0 appends a
    /// page, otherwise the list is replaced.
    /// </summary>
    async private Task<bool> SearchLocationsByName(SearchFilterModel obj)
    {
        var filter = new InventoryReceiveLocationFilter
        {
            ItemId = ParentViewModel.Model.Id,
            WarehouseId = ParentViewModel.SelectedWarehouse?.Id,
            Name = obj.Search,
            Skip = obj.Skip,
            Take = obj.Take
        };

        var locations = await _locationService.SearchForMove(filter);
        if (filter.Skip > 0)
        {
            Locations.AddRange(locations);
        }
        else
        {
            _locations = new ObservableRangeCollection<InventoryLocationDto>(locations);
            RaisePropertyChanged(() => Locations);
        }

        return locations.Any();
    }

    private void Remove()
    {
        ParentViewModel.RemoveLocationFromItem(this);
    }

    /// <summary>
    /// Valid only when a location is set, no other row uses it, and it differs from the parent's
    /// destination when one is chosen. Example: a destination of 7 and this row on 7 fails even if
    /// no other row uses 7.
    /// </summary>
    private bool ValidateLocation()
    {
        if (SelectedLocation != null)
        {
            var isLocationValid = !ParentViewModel.Exists(this);
            if (ParentViewModel.SelectedLocationTo != null)
            {
                return SelectedLocation.Id != ParentViewModel.SelectedLocationTo.Id && isLocationValid;
            }
            return isLocationValid;
        }

        return false;
    }
}
