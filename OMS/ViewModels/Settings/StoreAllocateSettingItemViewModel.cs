/*
 * Edits one store-allocation rule inside the company settings editor. Zone, ExcludeZone and
 * Warehouse are read from and written to the wrapped StoreAllocateSettingsDto, and every change
 * that takes effect makes the parent re-check its commands. Two paged search commands fill the
 * zone and warehouse pick lists, replacing a list on the first page and appending to it
 * afterwards. Deleting the rule is passed to the parent, which is held through a weak reference.
 */
using System;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using MireDex.Client.ViewModels;
using MireDex.Client.Commands;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.StoreAllocateSettings;
using OMS.Domain.Models.Filter;
using OMS.Utils;
using System.Threading.Tasks;
using OMS.Models.Shared.Customer;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Models.Shared.Base;
using System.Linq;
using OMS.ViewModels.Core.Attributes;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Attributes;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Shared.Common.Constants;
using Nest;
using OMS.View.Core.Extensions;

namespace OMS.ViewModels.Settings;

public class StoreAllocateSettingItemViewModel : EditViewModel<StoreAllocateSettingsDto>
{
    private ObservableCollection<NameDto>? _warehouses;
    private ObservableRangeCollection<ZoneDto>? _zones;
    /// <summary>
    /// Weak so this item does not keep the parent editor alive; ParentViewModel yields null before
    /// it is set or once the parent is collected.
    /// </summary>
    private WeakReferenceEx<CompanySettingsEditViewModel> _parentViewModel;
    private readonly ZoneService _zoneService;
    private readonly WarehouseService _warehouseService;

    public StoreAllocateSettingItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ZoneService zoneService,
        WarehouseService warehouseService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _zoneService = zoneService;
        _warehouseService = warehouseService;
    }

    public AsyncDelegateCommand<SearchFilterModel>? SearchZonesByNameCommand =>
        GetAsyncCommand(() => SearchZonesByNameCommand, SearchZonesByName);

    public AsyncDelegateCommand<SearchFilterModel>? SearchWarehousesCommand =>
        GetAsyncCommand(() => SearchWarehousesCommand, SearchWarehouses);

    public DelegateCommand DeleteStoreAllocateSettingRuleCommand =>
        GetCommand(() => DeleteStoreAllocateSettingRuleCommand, DeleteStoreAllocateSettingRule);

    public CompanySettingsEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CompanySettingsEditViewModel>(value);
    }

    public ObservableRangeCollection<ZoneDto>? Zones
    {
        get => _zones;
        set
        {
            _zones = value;
            RaisePropertyChanged(() => Zones);
        }
    }

    /// <summary>
    /// Disables the required rule on both Zone and ExcludeZone as soon as either one is set, so a
    /// rule needs at least one of them. Zone null with ExcludeZone set is valid, while both null
    /// fails both rules.
    /// </summary>
    public bool NotNeedSetZone => Zone != null || ExcludeZone != null;

    [RequiredRule(IsDisableValidationProperty = nameof(NotNeedSetZone))]
    public ZoneDto Zone
    {
        get => Model.Zone;
        set => SetProperty(() => Zone, () => Model.Zone, Model, value);
    }

    //Exclude Zone
    bool ValidExcludeZone()
    {
        // Fails only when an exclude zone is set and its Id equals the zone's Id. Zone 5 with
        // ExcludeZone 5 is rejected, while Zone null with ExcludeZone 5 passes because null
        // differs from 5.
        return ExcludeZone != null ? (Zone?.Id != ExcludeZone?.Id) : true;
    }

    [RequiredRule(IsDisableValidationProperty = nameof(NotNeedSetZone))]
    [ActionRule(Action = nameof(ValidExcludeZone), ErrorMessage = "Exclude Zone cannot be the same as Zone")]
    public ZoneDto? ExcludeZone
    {
        get => Model.ExcludeZone;
        set => SetProperty(() => ExcludeZone, () => Model.ExcludeZone, Model, value);
    }

    public ObservableCollection<NameDto>? Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    /// <summary>
    /// Warehouse is required whatever the zone choice is.
    /// </summary>
    [RequiredRule]
    public NameDto Warehouse
    {
        get => Model.Warehouse;
        set => SetProperty(() => Warehouse, () => Model.Warehouse, Model, value);
    }

    protected override bool SetProperty(Expression<Func<object>> firstExpression,
        Expression<Func<object>> secondExpression,
        object obj, object value, bool skipPropertyRaise = false,
        bool skipCanExecuteRaise = false)
    {
        var hasSet = base.SetProperty(firstExpression, secondExpression, obj,
            value, skipPropertyRaise, skipCanExecuteRaise);


        // Only a real change, with the command refresh not skipped, prompts the parent to re-check
        // its commands.
        if (hasSet && !skipCanExecuteRaise)
        {
            (ParentViewModel as NotificationObject)?.RaiseCanExecuteChanged();
        }

        return hasSet;
    }

    private async Task<bool> SearchZonesByName(SearchFilterModel filter)
    {
        var zones = await _zoneService.Search(new ZoneFilter(filter.GetNameFilter(), ActiveState.Active));

        // Skip 0 starts a new search and replaces the list; later pages are appended to it. Only
        // active zones are searched.
        if (filter.Skip == 0)
        {
            Zones = new ObservableRangeCollection<ZoneDto>(zones);
        }
        else
        {
            Zones.AddRange(zones);
        }

        return zones.Any();
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var warehouses = await _warehouseService.SearchShortByName(filter.GetNameFilter());

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableCollection<NameDto>(warehouses);
        }
        else
        {
            Warehouses.AddRange(warehouses);
        }

        // Returns false once a page comes back with no warehouses.
        return warehouses.Any();
    }

    private void DeleteStoreAllocateSettingRule()
    {
        // The parent removes the rule from its list; nothing happens when the parent is unset or
        // no longer alive.
        ParentViewModel?.DeleteStoreAllocateSettingRule(this);
    }
}
