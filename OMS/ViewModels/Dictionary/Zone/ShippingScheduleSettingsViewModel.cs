/*
 * Edits one zone's shipping schedule settings, held in a ShippingScheduleZoneSettingsDto model.
 * The constructor sets an empty model and InitNew swaps in defaults for a new schedule.
 * InitializeInternal then turns the stored truck type and driver ids into display objects through
 * the two services and sets CanViewDay from the interval. Two search commands page truck types and
 * drivers into lookup collections, and GetResult hands back the live model.
 */
using MireDex.Client.Commands;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq.Expressions;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dictionary.Zone;

public class ShippingScheduleSettingsViewModel : EditViewModel<ShippingScheduleZoneSettingsDto>
{
	private readonly TruckTypeService _truckTypeService;

	private readonly DriverService _driverService;

	private ObservableRangeCollection<NameDto> _truckTypes;

	private NameDto _truckType;

	private ObservableRangeCollection<DriverListDto> _drivers;

	private DriverListDto _driver;

	private bool _canViewDay;

	private bool _requiredStop;

	/// <summary>
	/// Held weakly so this editor does not keep its parent alive; the getter yields null when
	/// nothing was set or the parent has been collected.
	/// </summary>
	private WeakReferenceEx<IBaseViewModel> _parentViewModel;

	public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand => GetAsyncCommand(() => SearchTruckTypesByNameCommand, (SearchFilterModel f) => SearchTruckTypesByName(f));

	public AsyncDelegateCommand<SearchFilterModel> SearchDriversByNameCommand => GetAsyncCommand(() => SearchDriversByNameCommand, (SearchFilterModel f) => SearchDriversByName(f));

	public IBaseViewModel ParentViewModel
	{
		get
		{
			return _parentViewModel?.Target;
		}
		set
		{
			_parentViewModel = new WeakReferenceEx<IBaseViewModel>(value);
		}
	}

	/// <summary>
	/// Read-only pass-throughs to the current model; replacing the model changes what they return
	/// but raises no notification by itself.
	/// </summary>
	public DateTimeInterval Interval => base.Model.Interval;

	public int? RecurEvery => base.Model.RecurEvery;

	public DateTime? StartDate => base.Model.StartDate;

	public List<DayOfWeek>? NeverDeliverDays => base.Model.NeverDeliverDays;

	public List<DayOfWeek>? Days => base.Model.Days;

	public bool CanViewDay { get => _canViewDay; set => _canViewDay = value; }

	public ObservableRangeCollection<NameDto>? TruckTypes { get => _truckTypes; set => _truckTypes = value; }

	public NameDto? TruckType { get => _truckType; set => _truckType = value; }

	public ObservableRangeCollection<DriverListDto>? Drivers { get => _drivers; set => _drivers = value; }

	public DriverListDto? Driver { get => _driver; set => _driver = value; }

	public bool RequiredStop
	{
		get
		{
			return _requiredStop;
		}
		set
		{
			// Re-runs validation of Stop at once, so switching the requirement on or off updates
			// its error state without waiting for an edit.
			_requiredStop = value;
			Validate(() => Stop);
		}
	}

	/// <summary>
	/// The required rule on Stop applies only while RequiredStop is true.
	/// </summary>
	[RequiredRule(Order = 0, IsEnableValidationProperty = "RequiredStop")]
	public decimal? Stop => base.Model.Stop;

	public ShippingScheduleSettingsViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, TruckTypeService truckTypeService, DriverService driverService)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_truckTypeService = truckTypeService;
		_driverService = driverService;
		base.Model = new ShippingScheduleZoneSettingsDto();
	}

	public ShippingScheduleZoneSettingsDto GetResult()
	{
		return base.Model;
	}

	/// <summary>
	/// Defaults for a new schedule: no interval, no excluded days, recurrence of 1 and a start of
	/// now in local time; Days and both ids stay unset.
	/// </summary>
	public void InitNew()
    {
        base.Model = new ShippingScheduleZoneSettingsDto
        {
            Interval = DateTimeInterval.None,
            NeverDeliverDays = new List<DayOfWeek>(),
            RecurEvery = 1,
            StartDate = DateTime.Now
        };
    }

	protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        // Each lookup runs only when the model carries an id; without one the matching selection
        // stays null.
        if (base.Model.TruckTypeId.HasValue)
        {
            NameDto truckType = await _truckTypeService.Get(base.Model.TruckTypeId.Value);
            TruckType = truckType;
        }
        if (base.Model.DriverId.HasValue)
        {
            DriverListDto driver = await _driverService.LoadByIdAsync(base.Model.DriverId.Value);
            Driver = driver;
        }
        RecalculateInterval();
        return true;
    }

	private void RecalculateInterval()
	{
		// The day selector is enabled only for a Monthly interval.
		CanViewDay = Interval == DateTimeInterval.Monthly;
	}

	private async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
    {
        IList<NameDto> result = await _truckTypeService.Search(filter.GetNameFilter());
        // Skip 0 marks a first page: the collection is replaced and the change raised explicitly
        // because the setter does not notify. Later pages are appended; for example, Skip 20 with
        // Take 20 adds the second page to the list that an earlier Skip 0 call created. The result
        // says whether the page held any items.
        if (filter.Skip == 0)
        {
            TruckTypes = new ObservableRangeCollection<NameDto>(result);
            RaisePropertyChanged(() => TruckTypes);
        }
        else
        {
            TruckTypes.AddRange(result);
        }
        return result.Any();
    }

	private async Task<bool> SearchDriversByName(SearchFilterModel filter)
    {
        // Maps the generic filter's text and paging into a DriverFilter; the first-page and append
        // rules match the truck type search.
        IList<DriverListDto> result = await _driverService.Search(new DriverFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });
        if (filter.Skip == 0)
        {
            Drivers = new ObservableRangeCollection<DriverListDto>(result);
            RaisePropertyChanged(() => Drivers);
        }
        else
        {
            Drivers.AddRange(result);
        }
        return result.Any();
    }

	/// <summary>
	/// Resets the interval-dependent values and both selections, then calls RaisePropertiesChanged
	/// because the model fields and setters used here raise no change themselves.
	/// </summary>
	private void ClearRelatedToIntervalData()
    {
        base.Model.NeverDeliverDays = new List<DayOfWeek>();
        base.Model.RecurEvery = 1;
        base.Model.StartDate = DateTime.Now;
        base.Model.Days = new List<DayOfWeek>();
        Driver = null;
        TruckType = null;
        RaisePropertiesChanged();
    }
}
