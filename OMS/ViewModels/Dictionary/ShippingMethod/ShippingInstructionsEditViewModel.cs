/*
 * Edits one shipping instruction record, stored as a ShippingTypeDto, with the same load, validate
 * and save flow as the other dictionary editors. Each change to Name starts a server uniqueness
 * check whose result is kept only if the name has not changed meanwhile. Save trims the name,
 * creates or updates the record, keeps the returned Id and sends it as a NameDto so the
 * instructions list reloads.
 */
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Dictionary.ShippingMethod;

public class ShippingInstructionsEditViewModel : EditViewModel<ShippingTypeDto>
{
    private readonly ShippingMethodService _shippingMethodService;
    private bool _isNameUnique;

    public ShippingInstructionsEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        ShippingMethodService shippingMethodService,
        NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _shippingMethodService = shippingMethodService;
    }

    public bool IsNameUnique
    {
        get => _isNameUnique;
        set => _isNameUnique = value;
    }

    /// <summary>
    /// The Order values run the rules as required, then server uniqueness, then the 50-character
    /// limit.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(ErrorMessage = $"Name is not unique.", IsUniqueProperty = nameof(IsNameUnique), Order = 1)]
    [StringLengthRule(50, null, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            // The check is async void, so Validate for the new name runs only after the server
            // answers.
            ValidateNameUnique();
        }
    }

    [StringLengthRule(1000, null, Order = 0)]
    public string Description
    {
        get => Model.Description;
        set => SetProperty(() => Description, () => Model.Description, Model, value);
    }

    protected override void InitViewParamsInternal()
    {
        // A missing "Id" leaves Id null, so the view creates a new record.
        Id = ViewParams.Get<long?>("Id");
    }

    protected override async Task<bool> InitializeInternal()
    {
        if (Id.HasValue)
            Model = await _shippingMethodService.Get(Id.Value);

        await base.InitializeInternal();
        // Validates a loaded name once, so an existing record shows its uniqueness state straight
        // away.
        ValidateNameUnique();
        return true;
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Trimming writes Model.Name directly, so no uniqueness check runs on the trimmed value.
        Model.Name = Name?.Trim();
        ShippingTypeDto entity;
        if (HasId)
        {
            entity = await _shippingMethodService.UpdateById(Id, Model);

        }
        else
        {
            entity = await _shippingMethodService.Create(Model);
        }
        // A null reply leaves Id unchanged and sends no message.
        if (entity.IsNull()) return false;

        Id = entity.Id;
        // The shipping instructions list reloads when it receives this message.
        Messenger?.Send<NameDto>(entity, EventMessageTypes.AddedNewShippingInstruction);
        return true;
    }

    private async void ValidateNameUnique()
    {
        if (string.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;
        }
        else
        {
            // Captures the name sent to the server, so a reply can be matched to the input it
            // answered.
            var name = Name;
            var isUnique = await _shippingMethodService.NameUnique(Id, name);
            // Example: typing "Air" and then "Air2" sends two checks. If the "Air" reply arrives
            // after Name became "Air2", the flag is left for the "Air2" reply to set.
            if (name == Name) IsNameUnique = isUnique;
        }

        // Revalidates even when a stale reply was ignored, using the flag's current value.
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }
}
