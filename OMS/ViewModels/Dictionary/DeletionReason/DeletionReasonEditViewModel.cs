/*
 * Edits one deletion reason: its name, its description and the business object type it applies to.
 * InitViewParamsInternal reads the id from the view parameters, and InitializeInternal loads the
 * reason by that id and checks its name against the server. Setting Name starts the same check,
 * and the ServerUniqueRule reads the result through IsNameUnique. SaveModelAsync stores the reason
 * and sends AddedDeletionReason, which the list view model answers by reloading.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using OMS.Attributes;
using OMS.Models.Shared.Dictionaries.DeletionReason;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Dictionary.DeletionReason;

public class DeletionReasonEditViewModel : EditViewModel<DeletionReasonDto>
{
    #region [ Constructors ]

    public DeletionReasonEditViewModel(IValidationManager validationManager, ViewParams viewParams,
        DeletionReasonService deletionReasonService, NavigationManager navigationManager, Messenger messenger) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _deletionReasonService = deletionReasonService;
    }

    #endregion [ Constructors ]
    
    #region [ Properties ]
    
    /// <summary>
    /// These are the type choices offered in the editor. Unlike the list filter, this list has no
    /// Undefined entry.
    /// </summary>
    public IList<BusinessObjectType> AvailableOrderTypes { get; } = new List<BusinessObjectType>
    {
        BusinessObjectType.Order,
        BusinessObjectType.Quote,
        BusinessObjectType.PreOrder
    };

    #region Validation
    private readonly DeletionReasonService _deletionReasonService;
    
    /// <summary>
    /// Starts as false and is overwritten by each uniqueness check that reaches the server.
    /// </summary>
    private bool _isNameUnique;

    public bool IsNameUnique => _isNameUnique;
    
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(50, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            ValidateNameUnique();
        }
    }

    /// <summary>
    /// Description has only a length cap, with no required or uniqueness rule.
    /// </summary>
    [StringLengthRule(1000, Order = 0)]
    public string Description { get => Model.Description; set => SetProperty(() => Description, () => Model.Description, Model, value); }

    /// <summary>
    /// Read-only here: the view model exposes the model's type but has no setter of its own.
    /// </summary>
    public BusinessObjectType BusinessObjectType => Model.BusinessObjectType;

    #endregion
    #endregion
    
    #region [ Methods ]
    
    protected override void InitViewParamsInternal()
    {
        base.Id = ViewParams.Get<long?>(nameof(Id));
    }

    protected override async Task<bool> InitializeInternal()
    {
        var wasInitialized = await base.InitializeInternal();

        if (Id.HasValue)
        {
            Model = await _deletionReasonService.Get(Id.Value);
            // Runs after loading, so an existing record opens with its uniqueness state already
            // known.
            ValidateNameUnique();
        }

        return wasInitialized;
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        var isSaved = await base.Save(window);
        return isSaved;
    }

    /// <summary>
    /// Stores the deletion reason, takes the stored id onto the model and tells the reason list.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // Unlike the damage type service, this service's Save returns an object, and that object's
        // Id is copied onto the model.
        Model.Id = (await _deletionReasonService.Save(Model)).Id;
        Messenger.Send(EventMessageTypes.AddedDeletionReason, Model);

        return true;
    }

    private async void ValidateNameUnique()
    {
        if (string.IsNullOrEmpty(Name))
        {
            _isNameUnique = true;
            return;
        }

        // The id is passed along with the name, and it is null for a new record.
        _isNameUnique = await _deletionReasonService.NameUnique(Id, Name);
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    #endregion
}
