/*
 * Edits one shipping-setting rule that belongs to a company settings editor. Each bindable
 * property reads and writes a field of the wrapped ShippingSettingsDto through SetProperty. The
 * override of SetProperty asks the parent to re-check its commands after every change that takes
 * effect. Four paged search commands fill the carrier, service type, customer and zone pick lists:
 * the first page replaces a list and later pages are appended to it. Package types are loaded on
 * demand for the rule's e-commerce integration, and deleting the rule is handed back to the
 * parent, which is reached through a weak reference.
 */
using System;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using MireDex.Client.Commands;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Customer;
using System.Collections.Generic;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.ShippingSettings;
using OMS.Domain.Models.Filter;
using OMS.Utils;
using System.Threading.Tasks;
using OMS.Models.Shared.Customer;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Models.Shared.Dictionaries.Carrier;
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
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.ServiceType;
using OMS.Models.Shared.EcommerceShippingSchedule;

namespace OMS.ViewModels.Settings;

public class ShippingSettingItemViewModel : EditViewModel<ShippingSettingsDto>
{
    private readonly CarrierService _carrierService;
    private readonly ECommerceServiceTypeService _serviceTypeService;
    private readonly EcommerceShippingScheduleService _ecommerceShippingScheduleService;
    private readonly CustomerService _customerService;
    private readonly ZoneService _zoneService;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    /// <summary>
    /// Held weakly so this item does not keep the parent editor alive; ParentViewModel returns null
    /// before it is set or once the parent has been collected.
    /// </summary>
    private WeakReferenceEx<CompanySettingsEditViewModel> _parentViewModel;
    private ObservableRangeCollection<ZoneDto> _zones;
    private ObservableRangeCollection<CarrierDto> _carriers;
    private ObservableRangeCollection<NameDto> _serviceTypes;
    private ObservableRangeCollection<NameDto> _packageTypes;

    public ShippingSettingItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        CarrierService carrierService,
        ECommerceServiceTypeService serviceTypeService,
        EcommerceShippingScheduleService ecommerceShippingScheduleService,
        CustomerService customerService,
        ZoneService zoneService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _serviceTypeService = serviceTypeService;
        _ecommerceShippingScheduleService = ecommerceShippingScheduleService;
        _customerService = customerService;
        _zoneService = zoneService;
        _carrierService = carrierService;
    }

    public CompanySettingsEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CompanySettingsEditViewModel>(value);
    }

    /// <summary>
    /// Each search command feeds one pick list, and its handler reports whether the requested page
    /// returned any items.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel>? SearchCarrierByNameCommand =>
        GetAsyncCommand(() => SearchCarrierByNameCommand, SearchCarriers);

    public AsyncDelegateCommand<SearchFilterModel>? SearchServiceByNameCommand =>
        GetAsyncCommand(() => SearchServiceByNameCommand, SearchServices);

    public AsyncDelegateCommand<SearchFilterModel>? SearchCustomersByNameCommand =>
        GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public AsyncDelegateCommand<SearchFilterModel>? SearchZonesByNameCommand =>
        GetAsyncCommand(() => SearchZonesByNameCommand, SearchZonesByName);

    public DelegateCommand DeleteShippingSettingRuleCommand =>
        GetCommand(() => DeleteShippingSettingRuleCommand, DeleteShippingSettingRule);

    public ObservableRangeCollection<CustomerShortDto>? Customers
    {
        get => _customers;
        set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers);
        }
    }

    public CustomerShortDto? SelectedCustomer
    {
        get => Model.Customer;
        set => SetProperty(() => SelectedCustomer, () => Model.Customer, Model, value);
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

    public ZoneDto? Zone
    {
        get => Model.Zone;
        set => SetProperty(() => Zone, () => Model.Zone, Model, value);
    }

    public ObservableRangeCollection<CarrierDto>? Carriers
    {
        get => _carriers;
        set
        {
            _carriers = value;
            RaisePropertyChanged(() => Carriers);
        }
    }

    public ObservableRangeCollection<NameDto>? ServiceTypes
    {
        get => _serviceTypes;
        set
        {
            _serviceTypes = value;
            RaisePropertyChanged(() => ServiceTypes);
        }
    }

    public ShippingTypeDto ShippingType
    {
        get => Model.ShippingType;
        set => SetProperty(() => ShippingType, () => Model.ShippingType, Model, value);
    }

    public WeightRuleType WeightRuleType
    {
        get => Model.WeightRuleType;
        set => SetProperty(() => WeightRuleType, () => Model.WeightRuleType, Model, value);
    }

    public decimal? DimensionLength
    {
        get => Model.DimensionLength;
        set => SetProperty(() => DimensionLength, () => Model.DimensionLength, Model, value);
    }

    public decimal? DimensionWidth
    {
        get => Model.DimensionWeight;
        set => SetProperty(() => DimensionWidth, () => Model.DimensionWeight, Model, value);
    }

    public decimal? DimensionHeight
    {
        get => Model.DimensionHeight;
        set => SetProperty(() => DimensionHeight, () => Model.DimensionHeight, Model, value);
    }

    /// <summary>
    /// Weight is required only for a Below or Above rule, and only while no CarrierFrom is chosen;
    /// choosing CarrierFrom turns off the weight requirements on Weight, WeightFrom and WeightTo
    /// alike.
    /// </summary>
    public bool CanValidateWeight => CarrierFrom == null && (WeightRuleType == OMS.Shared.Common.Enums.WeightRuleType.Below ||
                                           WeightRuleType == OMS.Shared.Common.Enums.WeightRuleType.Above);

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(CanValidateWeight))]
    public decimal? Weight
    {
        get => Model.Weight;
        set => SetProperty(() => Weight, () => Model.Weight, Model, value);
    }

    /// <summary>
    /// For a Between rule both bounds are required instead of a single Weight, again only while
    /// CarrierFrom is null.
    /// </summary>
    public bool CanValidateWeightBetween => CarrierFrom == null && WeightRuleType == OMS.Shared.Common.Enums.WeightRuleType.Between;

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(CanValidateWeightBetween))]
    public decimal? WeightFrom
    {
        get => Model.WeightFrom;
        set => SetProperty(() => WeightFrom, () => Model.WeightFrom, Model, value);
    }

    /// <summary>
    /// The required rule has Order 0 and the comparison has Order 1; the comparison needs WeightTo
    /// &gt;= WeightFrom, so WeightFrom 2 with WeightTo 1.5 fails it while 2 and 2 passes.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(CanValidateWeightBetween))]
    [GreaterOrEqualsThanValueNumericRule(Order = 1, IsEnableValidationProperty = nameof(CanValidateWeightBetween),
        ComparisonType = ComparisonType.GreaterOrEqual, OppositeProperty = nameof(WeightFrom))]
    public decimal? WeightTo
    {
        get => Model.WeightTo;
        set => SetProperty(() => WeightTo, () => Model.WeightTo, Model, value);
    }

    /// <summary>
    /// True when either a single limit or a complete range is present, whatever the WeightRuleType;
    /// for example Weight null, WeightFrom 1 and WeightTo null gives false.
    /// </summary>
    public bool WeightIsValid => Weight.HasValue || (WeightFrom.HasValue && WeightTo.HasValue);

    [RequiredRule(Order = 0)]
    public CarrierDto Carrier
    {
        get => Model.Carrier;
        set => SetProperty(() => Carrier, () => Model.Carrier, Model, value);
    }

    public CarrierDto? CarrierFrom
    {
        get => Model.CarrierFrom;
        set => SetProperty(() => CarrierFrom, () => Model.CarrierFrom, Model, value);
    }

    /// <summary>
    /// Required unless the property named DisableServiceTypeValidation switches this rule off.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = "DisableServiceTypeValidation")]
    public ECommerceServiceTypeDto ServiceType
    {
        get => Model.ServiceType;
        set => SetProperty(() => ServiceType, () => Model.ServiceType, Model, value);
    }

    public ObservableRangeCollection<NameDto>? PackageTypes
    {
        get => _packageTypes;
        set
        {
            _packageTypes = value;
            RaisePropertyChanged(() => PackageTypes);
        }
    }

    public NameDto? SelectedPackageType
    {
        get => Model.PackageType;
        set => SetProperty(() => SelectedPackageType, () => Model.PackageType, Model, value);
    }

    public bool AssignMultiple
    {
        get => Model.AssignMultiple;
        set => SetProperty(() => AssignMultiple, () => Model.AssignMultiple, Model, value);
    }

    /// <summary>
    /// Fetches the additional shipping data for the model's integration, using integration id 0
    /// when the model has none. It rebuilds PackageTypes from that data, then raises
    /// SelectedPackageType again so the binding re-reads the selection against the new list.
    /// </summary>
    public async void TryLoadPackageTypes(int? preselectedPackageType = null)
    {
        var ecommerceShippingScheduleResult = await _ecommerceShippingScheduleService.GetAdditionalDataIntegration(
            new AdditionalEcommerceShippingRuleFilterDto
            {
                IntegrationId = Model.ECommerceIntegrationId ?? 0
            }
        );

        PackageTypes = new ObservableRangeCollection<NameDto>(ecommerceShippingScheduleResult.PackageTypes);
        RaisePropertyChanged(() => SelectedPackageType);

        // A preselected id that is not in the loaded list leaves Model.PackageType unchanged.
        if (preselectedPackageType.HasValue)
        {
            var packageType = PackageTypes.FirstOrDefault(x => x.Id == preselectedPackageType);

            if (packageType != null)
            {
                // Written straight to the model rather than through SetProperty, so the selection
                // change and the parent's command refresh are both raised by hand on the next
                // line.
                Model.PackageType = new NameDto { Id = packageType.Id!.Value, Name = packageType.Name! };
                RaisePropertyChanged(() => SelectedPackageType); (ParentViewModel as NotificationObject)?.RaiseCanExecuteChanged();
            }
        }
    }


    /// <summary>
    /// Runs the base setter first. Only when it reports a change, and the command refresh was not
    /// skipped, does it ask the parent to re-evaluate its commands, so edits here can enable or
    /// disable commands on the parent editor.
    /// </summary>
    protected override bool SetProperty(Expression<Func<object>> firstExpression,
        Expression<Func<object>> secondExpression,
        object obj, object value, bool skipPropertyRaise = false,
        bool skipCanExecuteRaise = false)
    {
        var hasSet = base.SetProperty(firstExpression, secondExpression, obj,
            value, skipPropertyRaise, skipCanExecuteRaise);


        if (hasSet && !skipCanExecuteRaise)
        {
            (ParentViewModel as NotificationObject)?.RaiseCanExecuteChanged();
        }

        return hasSet;
    }

    private void DeleteShippingSettingRule()
    {
        // The parent removes the rule from its list; nothing happens when the parent is unset or
        // already collected.
        ParentViewModel?.DeleteShippingSettingRule(this);
    }

    /// <summary>
    /// With no carrier chosen, or a carrier with no Id, the list is cleared and true is returned
    /// without calling the service. Otherwise service types are searched by name within that
    /// carrier's Id.
    /// </summary>
    private async Task<bool> SearchServices(SearchFilterModel filter)
    {
        if (Carrier?.Id == null)
        {
            ServiceTypes = new ObservableRangeCollection<NameDto>();
            return true;
        }

        var items = await _serviceTypeService.Search(filter.GetNameFilter(), Carrier.Id.Value);

        // Skip 0 marks a new search, so the list is replaced; any later page is appended, which
        // expects an earlier first page to have created the list.
        if (filter.Skip == 0)
        {
            ServiceTypes = new ObservableRangeCollection<NameDto>(items);
        }
        else
        {
            ServiceTypes.AddRange(items);
        }

        // Returns false once a page comes back empty.
        return items.Any();
    }

    private async Task<bool> SearchCarriers(SearchFilterModel filter)
    {
        // Only carriers of these five types are offered in the pick list.
        List<CarrierType> carrierTypes =
        [
            CarrierType.Account,
            CarrierType.ElectronicCommerce,
            CarrierType.Manual,
            CarrierType.LTLCarrier,
            CarrierType.ParcelCarrier
        ];

        var items = await _carrierService.Search(filter.GetNameFilter(), carrierTypes);

        if (filter.Skip == 0)
        {
            Carriers = new ObservableRangeCollection<CarrierDto>(items);
        }
        else
        {
            Carriers.AddRange(items);
        }

        return items.Any();
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        // The customer search takes the whole filter, not just the name filter that the other
        // searches build from it.
        var items = await _customerService.SearchCustomersByName(filter, false, null, null, false, false);

        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(items);
        }
        else
        {
            Customers.AddRange(items);
        }

        return items.Any();
    }

    private async Task<bool> SearchZonesByName(SearchFilterModel filter)
    {
        // Only active zones whose names match the filter are listed; paging works the same way as
        // in the other searches.
        var zones = await _zoneService.Search(new ZoneFilter(filter.GetNameFilter(), ActiveState.Active));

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
}
