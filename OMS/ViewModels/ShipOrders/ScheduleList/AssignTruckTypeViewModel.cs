/*
 * View model for a dialog that assigns a truck type, a driver or both to a list of id/type entries
 * passed in as the "Ids" view parameter. Two paged search commands fill the lookup lists that the
 * user picks from. A search with skip zero replaces a list and raises its change notice, and later
 * pages are appended to it. Save sends one service call for each value that was chosen and reports
 * success only when every call it sent succeeded.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Schedule.Shipping.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.ShipOrders.ScheduleList;

public class AssignTruckTypeViewModel : BaseViewModel
{
    private readonly TruckTypeService _truckTypeService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ShippingScheduleService _shippingScheduleService;
    private readonly DriverService _driverService;

    private NameDto _selectedTruckType;
    private ObservableRangeCollection<NameDto> _truckTypes;
    private ObservableRangeCollection<DriverListDto> _drivers;
    private DriverListDto _driver;
    
    public AssignTruckTypeViewModel(
        NavigationManager navigationManager, 
        Messenger messenger, 
        ViewParams viewParams, 
        NavigationExplorer navigationExplorer,
        TruckTypeService truckTypeService,
        ShippingScheduleService shippingScheduleService,
        DriverService driverService) : base(navigationManager, messenger, viewParams)
    {
        _navigationExplorer = navigationExplorer;
        _truckTypeService = truckTypeService;
        _shippingScheduleService = shippingScheduleService;
        _driverService = driverService;
    }

    public AsyncDelegateCommand<BaseChildControl> SaveCommand
    {
        get { return GetAsyncCommand(() => SaveCommand, Save, CanSave); }
    }
    
    
    public AsyncDelegateCommand<SearchFilterModel> SearchDriversByNameCommand
    {
        get { return GetAsyncCommand(() => SearchDriversByNameCommand, SearchDriversByName); }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand
    {
        get { return GetAsyncCommand(() => SearchTruckTypesByNameCommand, SearchTruckTypesByName); }
    }
    public IList<IdTypeModel> InputModel { get; set; }
    
    /// <summary>
    /// The setter raises no change notice, so the search methods raise it themselves after they
    /// replace the collection.
    /// </summary>
    public ObservableRangeCollection<NameDto> TruckTypes { get => _truckTypes; set => _truckTypes = value; }

    /// <summary>
    /// Raising the change here lets the save command re-check CanSave when the choice changes.
    /// </summary>
    public NameDto SelectedTruckType { get => _selectedTruckType; set { _selectedTruckType = value; RaisePropertyChanged(() => SelectedTruckType); } }

    public ObservableRangeCollection<DriverListDto> Drivers { get => _drivers; set => _drivers = value; }
    public DriverListDto Driver { get => _driver; set { _driver = value; RaisePropertyChanged(() => Driver); } }

    
    /// <summary>
    /// Assigns each chosen value (truck type, driver) to the documents with their types; an unset
    /// one is not sent. InputModel is read without a null check, so the dialog expects "Ids" to be
    /// passed.
    /// </summary>
    private async Task<bool> Save(BaseChildControl window)
    {
        // With no truck type chosen, the call is skipped and this part counts as true.
        var response = SelectedTruckType == null || await _shippingScheduleService.AssignTruckType(InputModel, SelectedTruckType.Id);
        // The driver call is placed before "&& response", so the driver is still sent after a
        // failed truck type call. For example, if the truck type call fails and the driver call
        // succeeds, the result is true && false, which is false.
        response = (Driver == null || await _shippingScheduleService.AssignDriver(InputModel, Driver.Id)) && response;

        return response;
    }
    
    private bool CanSave(BaseChildControl arg)
    {
        // Save is enabled once at least one of the two values is picked.
        return SelectedTruckType != null || Driver != null;
    }
    
    protected override void InitViewParamsInternal()
    {
        // If "Ids" is absent, InputModel stays as it was.
        if (ViewParams.HasValue<IList<IdTypeModel>>("Ids"))
        {
            InputModel = ViewParams.Get<IList<IdTypeModel>>("Ids");
        }
    }

    private async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
    {
        var result = await _truckTypeService.Search(filter.GetNameFilter());
        
        // A skip of zero starts a new search with a new collection; any other skip appends its
        // page to the current one.
        if (filter.Skip == 0)
        {
            TruckTypes = new ObservableRangeCollection<NameDto>(result);
            RaisePropertyChanged(() => TruckTypes);
        }
        
        else TruckTypes.AddRange(result);

        // Returns false when the page came back empty.
        return result.Any();
    }
    
    private async Task<bool> SearchDriversByName(SearchFilterModel filter)
    {
        // The driver filter is built straight from the search text, skip and take of the incoming
        // filter.
        var result = await _driverService.Search(new DriverFilter {Name = filter.Search, Skip = filter.Skip, Take = filter.Take});
        
        if (filter.Skip == 0)
        {
            Drivers = new ObservableRangeCollection<DriverListDto>(result);
            RaisePropertyChanged(() => Drivers);
        }
        
        else Drivers.AddRange(result);

        return result.Any();
    }
}
