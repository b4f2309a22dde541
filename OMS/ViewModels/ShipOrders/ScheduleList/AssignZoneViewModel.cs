/*
 * View model for a dialog that picks a shipping zone and works in one of two modes. With a
 * non-empty "Ids" list it assigns the zone to those entries through the service and returns the
 * service result. Without that list it writes the chosen zone id into the shared view parameters
 * under "ShippingZoneId" and returns the negation of MessageMode. Zone search is paged in the same
 * way as the other lookups. A new zone can be created from the typed text and is then selected.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Schedule.Shipping.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.ShipOrders.ScheduleList;

public class AssignZoneViewModel : BaseViewModel
{
    private readonly ZoneService _zoneService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ShippingScheduleService _shippingScheduleService;

    private ObservableRangeCollection<NameDto> _zones;
    private NameDto _shippingZone;

    public AssignZoneViewModel(
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        ZoneService zoneService,
        NavigationExplorer navigationExplorer,
        ShippingScheduleService shippingScheduleService) : base(navigationManager, messenger, viewParams)
    {
        _zoneService = zoneService;
        _navigationExplorer = navigationExplorer;
        _shippingScheduleService = shippingScheduleService;
    }

    public AsyncDelegateCommand<BaseChildControl> SaveCommand
    {
        get { return GetAsyncCommand(() => SaveCommand, Save, CanSave); }
    }
    
    /// <summary>
    /// Filled from the boolean view parameter with the key "InputModel".
    /// </summary>
    public bool MessageMode { get; set; }

    public IList<IdTypeModel> InputModel { get; set; }

    public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand
    {
        get { return GetAsyncCommand(() => SearchZonesCommand, SearchZones); }
    }

    public DelegateCommand AddNewZoneCommand =>
        GetCommand<DelegateCommand, string>(() => AddNewZoneCommand, AddZone);

    public ObservableRangeCollection<NameDto> Zones { get => _zones; set => _zones = value; }
    public NameDto ShippingZone { get => _shippingZone; set => SetProperty(() => ShippingZone, ref _shippingZone, value); }
    /// <summary>
    /// True only when InputModel is non-null and holds at least one element.
    /// </summary>
    protected bool HasInputParams => InputModel is {Count: >0};

    protected override void InitViewParamsInternal()
    {
        if(ViewParams.HasValue<IList<IdTypeModel>>("Ids"))
            InputModel = ViewParams.Get<IList<IdTypeModel>>("Ids");

        if (ViewParams.HasValue<bool>("InputModel")) 
            MessageMode = ViewParams.Get<bool>("InputModel");
    }

    private async Task<bool> Save(BaseChildControl window)
    {
        if (HasInputParams)
        {
            // When entries are present, CanSave requires a zone id before this can run.
            var response = await _shippingScheduleService.AssignShippingZone(InputModel, ShippingZone?.Id);
            var state = response;

            return state;
        }

        // The id, which may be null, goes back to the caller through ViewParams. If MessageMode is
        // true, Save returns false; otherwise it returns true.
        ViewParams["ShippingZoneId"] = ShippingZone?.Id;
        return !MessageMode;
    }
    
    private bool CanSave(BaseChildControl arg)
    {
        // Without entries, saving is always allowed, even with no zone chosen.
        return !HasInputParams || ShippingZone?.Id != null;
    }

    private async Task<bool> SearchZones(SearchFilterModel filter)
    {
        var result = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter()));
        
        // Skip zero replaces the list and raises its notice, because the Zones setter does not.
        if (filter.Skip == 0)
        {
            Zones = new ObservableRangeCollection<NameDto>(result);
            RaisePropertyChanged(() => Zones);
        }
        
        else Zones.AddRange(result);

        return result.Any();
    }

    private void AddZone(string name)
    {
        // The cleared "Id" and the typed name are set on the shared ViewParams before the edit
        // dialog opens.
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        var addResult = _navigationExplorer.ShowZoneEditDialog();

        // "is true" matches only true, so a false or null result leaves the current zone as it is.
        if (addResult.Result is true)
        {
            var result = addResult.GetOutputResult<NameDto>();
            ShippingZone = result;
        }
    }
}
