/*
 * Edits one damage type, whose model is a NameDto. The id comes from the view parameters, and the
 * model is then loaded from the damage type service. Each change of Name starts a server check,
 * and the ServerUniqueRule reads its result through IsNameUnique. SaveModelAsync stores the model
 * and sends AddedDamageType so that listeners can refresh.
 */
using System.Threading.Tasks;

using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;

using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.DamageType;

public class DamageTypeEditViewModel : EditViewModel<NameDto>
{

    #region [ Constructors ]

    public DamageTypeEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger, 
        DamageTypeService damageTypeService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _damageTypeService = damageTypeService;
    }

    #endregion [ Constructors ]

    #region [ Properties ]

    #region Validation

    private readonly DamageTypeService _damageTypeService;

    /// <summary>
    /// Holds the answer of the last server uniqueness check. The ServerUniqueRule on Name reads
    /// this cached flag through IsNameUnique instead of calling the server itself.
    /// </summary>
    private bool _isNameUnique;

    public bool IsNameUnique => _isNameUnique;

    /// <summary>
    /// The rules run in Order: required first, then the cached uniqueness flag, then a 50-character
    /// limit.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(50, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            // The check is started without being awaited, so the setter returns before the server
            // answers. Validation is run again once the answer arrives.
            ValidateNameUnique();
        }
    }

    #endregion

    #endregion [ Properties ]
    
    #region [ Methods ]

    protected override void InitViewParamsInternal()
    {
        // A missing or null Id leaves the editor in create mode, and InitializeInternal then loads
        // nothing.
        this.Id = ViewParams.Get<long?>(nameof(Id));
    }
    
    protected override async Task<bool> InitializeInternal()
    {
        var wasInitialized = await base.InitializeInternal();

        if (this.Id.HasValue)
        {
            Model = await _damageTypeService.Get(this.Id.Value);
            ValidateNameUnique();
        }

        return wasInitialized;
    }
    
    protected override async Task<bool> Save(BaseChildControl window)
    {
        // The base result is passed on, so a failed base save is reported as a failure.
        return await base.Save(window);
    }

    /// <summary>
    /// Stores the damage type, takes the stored id onto the model and tells the damage type list.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // The service returns the stored id, so a new record has its assigned id on the model
        // before the message is sent.
        Model.Id = await _damageTypeService.Save(Model);
        Messenger.Send(EventMessageTypes.AddedDamageType, Model);

        return true;
    }

    private async void ValidateNameUnique()
    {
        // An empty name skips the server call and counts as unique, which leaves the required rule
        // to report it. Validation is not rerun on this path.
        if (string.IsNullOrEmpty(Name))
        {
            _isNameUnique = true;
            return;
        }

        _isNameUnique = await _damageTypeService.NameUnique(this.Id, Name);
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    #endregion
}
