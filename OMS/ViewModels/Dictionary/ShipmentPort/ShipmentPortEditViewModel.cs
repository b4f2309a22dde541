/*
 * Edits one shipment port: initialization lists every port type, loads the stored port when an Id
 * was passed, then loads the warehouses and preselects the ones already linked to that port. Each
 * change to Name starts a server uniqueness check, and its result reaches the ServerUniqueRule
 * through IsNameUnique before Name is revalidated. Save trims the name, creates or updates the
 * port together with the Ids of the selected warehouses, keeps the returned Id and broadcasts the
 * saved port so the port list reloads.
 */
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Validation;
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.View.Core.UserControls.Base;
using System.Collections.Generic;

namespace OMS.ViewModels.Dictionary.ShipmentPort;

public class ShipmentPortEditViewModel : EditViewModel<ShipmentPortDto>
{
    private readonly ShipmentPortService _shipmentPortService;
    private readonly WarehouseService _warehouseService;
    /// <summary>
    /// Set only by ValidateNameUnique and read by the ServerUniqueRule on Name through
    /// IsUniqueProperty.
    /// </summary>
    private bool _isNameUnique;
    private List<ShipmentPortType> _types;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

    public ShipmentPortEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        ShipmentPortService shipmentPortService,
        NavigationManager navigationManager, Messenger messenger, WarehouseService warehouseService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _shipmentPortService = shipmentPortService;
        _warehouseService = warehouseService;
    }

    /// <summary>
    /// The setter raises no change notification, because the flag matters only when Validate(()
    /// =&gt; Name) runs after it is set.
    /// </summary>
    public bool IsNameUnique
    {
        get => _isNameUnique;
        set => _isNameUnique = value;
    }

    [RequiredRule(Order = 0)]
    [ServerUniqueRule(ErrorMessage = $"Name is not unique.", IsUniqueProperty = nameof(IsNameUnique), Order = 1)]
    [StringLengthRule(50, null, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            // ValidateNameUnique is async void, so this call returns at the server request and
            // Name is revalidated later, when the reply arrives.
            ValidateNameUnique();
        }
    }

    [StringLengthRule(1000, null, Order = 0)]
    public string Description
    {
        get => Model.Description;
        set => SetProperty(() => Description, () => Model.Description, Model, value);
    }

    public ShipmentPortType Type
    {
        get => Model.Type;
        set => SetProperty(() => Type, () => Model.Type, Model, value);
    }

    public List<ShipmentPortType> Types
    {
        get => _types;
        set => _types = value;
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set => _warehouses = value;
    }

    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
    {
        get => _selectedWarehouses;
        set => _selectedWarehouses = value;
    }

    protected override void InitViewParamsInternal()
    {
        // A missing "Id" leaves Id null, which makes the view a create form.
        Id = ViewParams.Get<long?>("Id");
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Fills the type picker with every ShipmentPortType value, in declaration order.
        Types = Enum.GetValues(typeof(ShipmentPortType)).Cast<ShipmentPortType>().ToList();
        if (Id.HasValue)
            Model = await _shipmentPortService.Get(Id.Value);

        await base.InitializeInternal();
        // The warehouse choices are loaded after base initialization, so they are empty until that
        // finishes; a stored port's own warehouses are the ones selected, a new port starts with none.
        Warehouses = new((await _warehouseService.GetForView()).ToList());
        // Warehouses are matched by Id, so the selection holds the instances from Warehouses and
        // not those from Model. A null Model.Warehouses makes the test false and selects nothing.
        // For example, with warehouses 1, 2 and 3 and a port linked to 2, only warehouse 2 is
        // selected.
        SelectedWarehouses = new(Warehouses.Where(warehouse => Model.Warehouses?.Any(linked => linked.Id == warehouse.Id) == true));

        // Checks a loaded name once, so a stored port opens with its uniqueness already known.
        ValidateNameUnique();
        return true;
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Writes Model.Name directly, which skips the setter, so the trimmed name is not checked
        // for uniqueness again.
        Model.Name = Name?.Trim();
        ShipmentPortDto entity;
        if (HasId)
        {
            // Sends the Ids of the selected warehouses.
            entity = await _shipmentPortService.UpdateById(Id, Model, SelectedWarehouses?.Select(w => w.Id).ToList());

        }
        else
        {
            // A null SelectedWarehouses passes null as the Id list rather than an empty list.
            entity = await _shipmentPortService.Create(Model, SelectedWarehouses?.Select(w => w.Id).ToList());
        }
        // On a null reply, Id is left unchanged and no message is sent.
        if (entity.IsNull()) return false;

        // For a new port this stores the Id the server assigned.
        Id = entity.Id;
        // The shipment port list reloads when it receives this message.
        Messenger?.Send(entity, EventMessageTypes.ShipmentPortDtoAdd);
        return true;
    }

    /// <summary>
    /// An empty name counts as unique, so RequiredRule alone reports it. A non-empty name takes the
    /// server reply as it arrives.
    /// </summary>
    private async void ValidateNameUnique()
    {
        if (string.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;
        }
        else
        {
            IsNameUnique = await _shipmentPortService.NameUnique(Id, Name);
        }

        // Runs after the flag is set, so the rule sees the new result. RaiseCanExecuteChanged
        // makes the commands query their can-execute state again.
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

}
