/*
 * Edits one tag, with rules that require a name of letters, digits and spaces, unique on the
 * server and at most 50 characters. Save trims the name, creates or updates the tag, keeps the
 * returned Id and sends AddedNewPartner, which the tag list listens for. When the caller's
 * navigation data names an OnSave message type, it also sends the new Id under that type, then
 * closes the window.
 */
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.Tag;

public class TagEditViewModel : EditViewModel<NameDto>
{
    private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
    private readonly TagService _tagService;
    private bool _isNameUnique;

    public TagEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        TagService tagService,
        NavigationManager navigationManager,
        OMS.Utils.Helpers.Messenger.Messenger messenger,
        OMS.Navigation.NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _tagService = tagService;
        _navigationExplorer = navigationExplorer;
    }

    public bool IsNameUnique
    {
        get => _isNameUnique;
        set => _isNameUnique = value;
    }

    /// <summary>
    /// The Order values run the rules as required, then characters, then server uniqueness, then
    /// length.
    /// </summary>
    [RequiredRule(Order = 0)]
    [LettersAndNumbersAndSpaceRule(Order = 1)]
    [ServerUniqueRule(ErrorMessage = $"Name is not unique.", IsUniqueProperty = nameof(IsNameUnique), Order = 2)]
    [StringLengthRule(50, null, Order = 3)]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            // The uniqueness check is async void, so the setter returns before the server answers.
            ValidateNameUnique();
        }
    }


    #region Overrides
    protected override void InitViewParamsInternal()
    {
        // A missing "Id" leaves Id null, so Save goes down the create path.
        Id = ViewParams.Get<long?>("Id");
    }

    protected override async Task<bool> InitializeInternal()
    {
        if (Id.HasValue)
            Model = await _tagService.Get(Id.Value);

        await base.InitializeInternal();
        // Validates a loaded name once, so an existing tag shows its uniqueness state straight
        // away.
        ValidateNameUnique();
        return true;
    }


    protected override async Task<bool> Save(OMS.View.Core.UserControls.Base.BaseChildControl window)
    {
        // Writes Model.Name directly, skipping the setter and its uniqueness check.
        Model.Name = Name?.Trim();
        NameDto entity;
        if (HasId)
        {
            entity = await _tagService.UpdateById(Id, Model);

        }
        else
        {
            entity = await _tagService.Create(Model);
        }
        // On a null reply, Save returns false before any message is sent or the window is closed.
        if (entity.IsNull()) return false;

        Id = entity.Id;
        // The tag list reloads on AddedNewPartner.
        Messenger?.Send(OMS.Utils.Helpers.Messenger.EventMessageTypes.AddedNewPartner, Model);
        // The message type comes from the navigation data passed in by the caller, where one was.
        if (NavigationData?.OnSave is { } onSave)
        {
            // The payload is the saved Id, so the caller can pick up the tag that was just created
            // or edited.
            Messenger?.Send(Id, onSave);
        }

        // The window closes only after a successful save and its messages.
        NavigationManager.CloseWindow(window);
        return true;
    }

    /// <summary>
    /// async void: exceptions from the server call are not caught here, and a reply is dropped
    /// if the name has changed since the check was sent.
    /// </summary>
    private async void ValidateNameUnique()
    {
        if (string.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;
        }
        else
        {
            var name = Name;
            var isUnique = await _tagService.NameUnique(Id, name);
            // Example: a reply for "Red" that arrives after Name became "Redd" is dropped, and
            // Validate uses the flag as it stands.
            if (name == Name) IsNameUnique = isUnique;
        }

        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    #endregion
}
