/*
 * Edits a single label. The view params give an optional Id, and InitializeInternal loads that
 * label or starts a blank one, checking an existing label's name against the server at once.
 * ValidateName asks the service whether the name is unique for Model.Id and stores the answer,
 * which ServerUniqueRule reads through IsNameUnique. Save stores the label; if a positive id comes
 * back, it fetches the stored label and broadcasts it as NewRecord before the base save.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.Label;

public partial class LabelEditViewModel : EditViewModel<LabelDto>
{
    #region Constructors

    private readonly NavigationExplorer _navigationExplorer;
    private readonly LabelService _labelService;

    public LabelEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        NavigationExplorer navigationExplorer,
        LabelService labelService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _labelService = labelService;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Required is checked first, then the server uniqueness result in IsNameUnique.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(IsUniqueProperty = "IsNameUnique", Order = 1, ErrorMessage = "Name is not unique.")]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            // Not awaited: validation and command state update once the server replies.
            ValidateName(value);
        }
    }

    /// <summary>
    /// Shown only; nothing in this view changes the inactive flag.
    /// </summary>
    public bool IsInactive => Model.IsInactive;

    private bool _isNameUnique;
    public bool IsNameUnique => _isNameUnique;

    #endregion

    #region Methods

    protected override void InitViewParamsInternal()
    {
        Id = ViewParams.Get<long?>("Id");
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // For a new label no check runs here, so IsNameUnique stays false until a name is typed.
        Model = new LabelDto();
        if (Id.HasValue)
        {
            Model = await _labelService.Get(Id.Value);
            ValidateName(Name);
        }

        return true;
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        var labelId = await _labelService.Save(Model);

        // A non-positive id skips the id copy and the broadcast, but base.Save still runs.
        if (labelId > 0)
        {
            Model.Id = labelId;
            // The label is fetched again so the message carries the stored version rather than the
            // local Model.
            var dto = await _labelService.Get(labelId);
            Messenger.Send(Utils.Helpers.Messenger.EventMessageTypes.NewRecord, dto);
        }

        return await base.Save(window);
    }

    private async void ValidateName(string value)
    {
        // Model.Id is null for a new label; the value is sent even when it is empty.
        _isNameUnique = await _labelService.NameUnique(Model.Id, value);
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    #endregion
}
