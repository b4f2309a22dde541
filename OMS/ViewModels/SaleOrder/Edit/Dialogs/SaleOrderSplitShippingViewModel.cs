/*
 * Edits split-shipping settings for a sale order in a dialog and returns them to the caller.
 * InitializeInternal builds a SaleOrderSplitShippingModel from the SplitShipDatesDialogModel in
 * view params, defaults the allocation warehouse to the sale order's warehouse and builds one
 * action-type entry per enum value. Most bound properties read and write Model directly, so Model
 * must exist before the view binds; RaisePropertiesChanged refreshes them afterwards. The
 * warehouse, carrier and contact-card searches share a paging pattern: Skip 0 replaces the list,
 * any other Skip appends. Save copies the selected contact card into Model through the mapper and
 * closes the window with Model as its result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.SaleOrder.Save.SplitShipping;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Mappers.Customer;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Edit.Dialogs.Model;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.SaleOrder.Edit.Dialogs;

public class SaleOrderSplitShippingViewModel : EditViewModel<SaleOrderSplitShippingModel>
{
    #region Fields
    private readonly NavigationExplorer _navigationExplorer;
    private readonly WarehouseService _warehouseService;
    private readonly CarrierService _carrierService;
    private readonly CustomerService _customerService;
    private readonly CustomerMapper _customerMapper;

    /// <summary>
    /// Built once in InitializeInternal; the warehouse names inside the entries are fixed at that
    /// point.
    /// </summary>
    private ObservableCollection<EnumValueViewModel<SplitShippingSaleActionType>> _splitShippingSaleActionTypes;
    private ObservableRangeCollection<CustomerContactCardShortModel> _contactCardModels;
    /// <summary>
    /// Kept outside Model and copied into Model.PhoneContactCard only on Save.
    /// </summary>
    private CustomerContactCardShortModel _selectedContactCardModel;
    private ObservableRangeCollection<WarehouseDto> _allocationWarehouses;
    private ObservableRangeCollection<CarrierDto> _carriers;
    #endregion

    #region Constructors
    public SaleOrderSplitShippingViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        NavigationExplorer navigationExplorer,
        WarehouseService warehouseService,
        CarrierService carrierService,
        CustomerService customerService,
        CustomerMapper customerMapper)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _warehouseService = warehouseService;
        _carrierService = carrierService;
        _customerService = customerService;
        _customerMapper = customerMapper;
    }
    #endregion

    #region Properties
    public AsyncDelegateCommand<SearchFilterModel> SearchAllocationWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchAllocationWarehousesCommand,
        SearchAllocationWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchCarriersByNameCommand,
        SearchCarriersByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerContactCardsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchCustomerContactCardsCommand,
        SearchCustomerContactCards);

    public AsyncDelegateCommand<string> AddNewCustomerContactCardForPhoneCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(
        () => AddNewCustomerContactCardForPhoneCommand,
        AddNewCustomerContactCardForPhone);

    /// <summary>
    /// Writes straight into Model with no validation rule.
    /// </summary>
    public DateTime? RequestedDate
    {
        get => Model.ShipOrderRequestedDate;
        set
        {
            Model.ShipOrderRequestedDate = value;
            RaisePropertyChanged(() => RequestedDate);
        }
    }

    public DateTime? ScheduledDate
    {
        get => Model.ShipOrderScheduledDate;
        set
        {
            Model.ShipOrderScheduledDate = value;
            RaisePropertyChanged(() => ScheduledDate);
        }
    }

    /// <summary>
    /// Null when Model or its sale order warehouse is missing; ActionWarningMessage falls back to
    /// this name.
    /// </summary>
    public string SaleOrderWarehouse => Model?.SaleOrderWarehouse?.Name;

    public ObservableCollection<EnumValueViewModel<SplitShippingSaleActionType>> SplitShippingSaleActionTypes
    {
        get => _splitShippingSaleActionTypes;
        private set
        {
            _splitShippingSaleActionTypes = value;
            RaisePropertyChanged(() => SplitShippingSaleActionTypes);
        }
    }

    [RequiredRule(Order = 0, IsEnableValidationProperty = "CanSetAction")]
    public SplitShippingSaleActionType? SelectedSplitShippingSaleActionType
    {
        get => Model.SplitShippingSaleActionType;
        set
        {
            // SetProperty stores the value in Model.SplitShippingSaleActionType; the warning
            // message is raised next because its text depends on the action.
            SetProperty(() => SelectedSplitShippingSaleActionType, () => Model.SplitShippingSaleActionType, Model, value);
            RaisePropertyChanged(() => ActionWarningMessage);
        }
    }

    /// <summary>
    /// A null action is treated like ShipFromAllocationStore, so the message names the chosen warehouse
    /// or, failing that, the sale order's own warehouse.
    /// </summary>
    public string ActionWarningMessage => SelectedSplitShippingSaleActionType is null or SplitShippingSaleActionType.ShipFromAllocationStore
        ? $@"System auto-allocate split items from {SelectedAllocationWarehouse?.Name ?? SaleOrderWarehouse}"
        : "System automatically creates a Transfer request to the SO store for split items";

    /// <summary>
    /// Required without a condition, unlike the action type, so Save needs a warehouse.
    /// </summary>
    [RequiredRule(Order = 0)]
    public WarehouseDto SelectedAllocationWarehouse
    {
        get => Model.AllocationWarehouse;
        set
        {
            SetProperty(() => SelectedAllocationWarehouse, () => Model.AllocationWarehouse, Model, value);
            // Raised because the warning names the selected warehouse when the action is null or
            // ShipFromAllocationStore.
            RaisePropertyChanged(() => ActionWarningMessage);
        }
    }

    public ObservableRangeCollection<WarehouseDto> AllocationWarehouses
    {
        get => _allocationWarehouses;
        private set
        {
            _allocationWarehouses = value;
            RaisePropertyChanged(() => AllocationWarehouses);
        }
    }

    /// <summary>
    /// No rule on the carrier; null is accepted.
    /// </summary>
    public CarrierDto SelectedCarrier
    {
        get => Model.Carrier;
        set
        {
            Model.Carrier = value;
            RaisePropertyChanged(() => SelectedCarrier);
        }
    }

    public ObservableRangeCollection<CarrierDto> Carriers
    {
        get => _carriers;
        private set
        {
            _carriers = value;
            RaisePropertyChanged(() => Carriers);
        }
    }

    public string ShippingInstructions
    {
        get => Model.ShippingInstructions;
        set
        {
            Model.ShippingInstructions = value;
            RaisePropertyChanged(() => ShippingInstructions);
        }
    }

    /// <summary>
    /// Created only by a Skip 0 search; later pages append to this instance.
    /// </summary>
    public ObservableRangeCollection<CustomerContactCardShortModel> ContactCardModels
    {
        get => _contactCardModels;
        private set
        {
            _contactCardModels = value;
            RaisePropertyChanged(() => ContactCardModels);
        }
    }

    public CustomerContactCardShortModel SelectedContactCardModel
    {
        get => _selectedContactCardModel;
        set
        {
            _selectedContactCardModel = value;
            RaisePropertyChanged(() => SelectedContactCardModel);
        }
    }

    /// <summary>
    /// Must be present in view params before InitializeInternal, which reads its fields without a
    /// null check.
    /// </summary>
    protected SplitShipDatesDialogModel InputModel { get; set; }

    /// <summary>
    /// Id of the allocation warehouse passed in, or null when none was given.
    /// </summary>
    protected long? InitialAllocationWarehouseId { get; set; }
    #endregion

    #region Protected Methods
    protected override void InitViewParamsInternal()
    {
        InputModel = ViewParams.Get<SplitShipDatesDialogModel>("SplitShippingInputModel");
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        Model = new SaleOrderSplitShippingModel
        {
            SaleOrderWarehouse = InputModel.SaleOrderWarehouse,
            AllocationWarehouse = InputModel.AllocationWarehouse,
            Carrier = InputModel.Carrier,
            ShippingInstructions = InputModel.ShippingInstructions,
            CustomerId = InputModel.CustomerId,
            CheckOtherStores = InputModel.CheckOtherStores
        };

        // Recorded before the default below is applied, so it reflects the input, not the
        // fallback.
        InitialAllocationWarehouseId = InputModel.AllocationWarehouse?.Id;

        // With no allocation warehouse given, it is set to DeepClone of the sale order warehouse
        // rather than the same instance; the setter also refreshes the warning message.
        if (SelectedAllocationWarehouse == null  && InputModel.SaleOrderWarehouse != null)
        {
            SelectedAllocationWarehouse = InputModel.SaleOrderWarehouse.DeepClone();
        }

        // One entry per enum value. ShipFromAllocationStore is formatted with the selected warehouse
        // name; every other value uses the sale order warehouse name. The names are taken once
        // here and do not follow later selection changes.
        var actionTypes = Enum.GetValues<SplitShippingSaleActionType>()
            .Select(x => new EnumValueViewModel<SplitShippingSaleActionType>
            {
                EnumValue = x,
                ValueArgs = x == SplitShippingSaleActionType.ShipFromAllocationStore ? new object[] { SelectedAllocationWarehouse?.Name } : new object[]{Model.SaleOrderWarehouse?.Name}
            })
            .ToList();

        SplitShippingSaleActionTypes = new ObservableCollection<EnumValueViewModel<SplitShippingSaleActionType>>(actionTypes);

        // Only an input card replaces the selection; otherwise it stays null.
        if (InputModel.PhoneContactCard != null)
        {
            SelectedContactCardModel = InputModel.PhoneContactCard;
        }

        // Model was replaced, so every property reading through it is refreshed for the bindings.
        RaisePropertiesChanged();

        return true;
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
        // A null selection clears Model.PhoneContactCard instead of keeping an earlier value.
        Model.PhoneContactCard = SelectedContactCardModel != null
            ? _customerMapper.MapContactCard(SelectedContactCardModel)
            : null;

        _navigationExplorer.CloseWindow(window, new CloseParameter
        {
            Result = Model
        });

        // Nothing is awaited, so a completed task is returned.
        return Task.FromResult(true);
    }
    #endregion

    #region Private Methods
    private async Task<bool> SearchAllocationWarehouses(SearchFilterModel filter)
    {
        var allocationWarehouses = await _warehouseService.Search(filter.GetNameFilter());

        // Skip 0 starts a new list, e.g. for new search text; a later page appends, which needs an
        // earlier Skip 0 call, since the collection is created only there.
        if (filter.Skip == 0)
        {
            AllocationWarehouses = new ObservableRangeCollection<WarehouseDto>(allocationWarehouses);
        }
        else
        {
            AllocationWarehouses.AddRange(allocationWarehouses);
        }

        // Reports whether this page held any items.
        return allocationWarehouses.Any();
    }

    private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
    {
        // Only the name filter is passed; the second argument is null.
        var carriers = await _carrierService.Search(filter.GetNameFilter(), null);

        if (filter.Skip == 0)
        {
            Carriers = new ObservableRangeCollection<CarrierDto>(carriers);
        }
        else
        {
            Carriers.AddRange(carriers);
        }

        return carriers.Any();
    }

    private async Task<bool> SearchCustomerContactCards(SearchFilterModel filter)
    {
        // Without a customer, returns true without searching and leaves the card list unchanged.
        if (!Model.CustomerId.HasValue)
        {
            return true;
        }

        // Limits the search to the order's customer and to cards flagged for phone and ship order,
        // matched by the typed text.
        var contactCards = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
        {
            Phone = true,
            ShipOrder = true,
            CustomerId = Model.CustomerId.Value,
            Name = filter.Search
        });

        if (filter.Skip == 0)
        {
            ContactCardModels = new ObservableRangeCollection<CustomerContactCardShortModel>(contactCards);
        }
        else
        {
            ContactCardModels.AddRange(contactCards);
        }

        return contactCards.Any();
    }

    /// <summary>
    /// Searches by name across phone cards with no customer filter. A sale-order card found this
    /// way is turned into a new card used only as the order's phone contact: Id 0 and the
    /// sale-order role cleared.
    /// </summary>
    private async Task<bool> AddNewCustomerContactCardForPhone(string name)
    {
        var contactCardModels = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
        {
            Phone = true,
            Name = name
        });

        // A card flagged SaleOrder is preferred over the other results.
        var phoneCard = contactCardModels.FirstOrDefault(x => x.SaleOrder);

        if (phoneCard != null)
        {
            phoneCard.SaleOrder = false;
            phoneCard.Id = 0;

            // The altered card is selected directly and is not added to ContactCardModels.
            SelectedContactCardModel = phoneCard;

            return true;
        }

        // With no sale-order match, the first result is reused as is; First throws if the search
        // returns nothing.
        phoneCard = contactCardModels.First();

        // This card keeps its Id and flags, unlike the sale-order case above.
        SelectedContactCardModel = phoneCard;

        return true;
    }
    #endregion
}
