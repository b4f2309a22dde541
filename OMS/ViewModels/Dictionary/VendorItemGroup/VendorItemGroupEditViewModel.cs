/*
 * Backs the form for creating or editing a vendor item group that has a name and a type. The
 * optional Id from view params decides whether InitializeInternal loads the group from
 * VendorItemGroupService or starts a new VendorItemGroupModel. Each Name change asks the server
 * whether the name is taken and stores the answer in IsNameUnique for the ServerUniqueRule. Saving
 * sends AddedVendorItemGroup, which VendorItemGroupListViewModel handles by refreshing.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.VendorItems;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Remote.Services;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.VendorItemGroup;

public class VendorItemGroupEditViewModel : EditViewModel<VendorItemGroupModel>
{
    #region Fields

    private readonly VendorItemGroupService _vendorItemGroupService;

    /// <summary>
    /// False until the first uniqueness check completes.
    /// </summary>
    private bool _isNameUnique;

    #endregion Fields

    #region Constructors

    public VendorItemGroupEditViewModel(IValidationManager validationManager, ViewParams viewParams,
        VendorItemGroupService vendorItemGroupService, NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _vendorItemGroupService = vendorItemGroupService;
    }

    #endregion Constructors

    #region Properties

    public bool IsNameUnique
    {
        get => _isNameUnique;
        set
        {
            _isNameUnique = value;
            RaisePropertyChanged(() => IsNameUnique);
        }
    }

    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(100, null, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            // Model.Name is set before the check because ValidateNameUnique reads Name back from
            // Model.
            SetProperty(() => Name, () => Model.Name, Model, value);
            ValidateNameUnique();
        }
    }

    /// <summary>
    /// Type is nullable, so a type that was never chosen stays null and fails this required rule.
    /// </summary>
    [RequiredRule(Order = 0)]
    public VendorItemGroupType? Type
    {
        get => Model.Type;
        set => SetProperty(() => Type, () => Model.Type, Model, value);
    }

    #endregion Properties

    #region Methods

    protected override void InitViewParamsInternal()
    {
        Id = ViewParams.Get<long?>("Id");
    }

    protected override async Task<bool> InitializeInternal()
    {
        // With no Id a new group is created; its empty name makes the later check set IsNameUnique
        // to true.
        if (Id != null)
        {
            Model = await _vendorItemGroupService.Get(Id.Value);
        }
        else
        {
            Model = new VendorItemGroupModel();
        }

        await base.InitializeInternal();
        // Runs after base initialization so a loaded group's name is checked once when the form
        // opens.
        ValidateNameUnique();

        return true;
    }

    /// <summary>
    /// Stores the group, copies its new id onto the model and tells the group list.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        Model.Id = (await _vendorItemGroupService.Save(Model)).Id;
        // Sent after the saved Id is copied onto the model, so listeners get the stored group.
        Messenger.Send(EventMessageTypes.AddedVendorItemGroup, Model);

        return true;
    }

    /// <summary>
    /// An empty name is counted as unique so that only the required rule reports it. This is async
    /// void, so server errors are not observed by a caller. The answer re-validates the name.
    /// </summary>
    private async void ValidateNameUnique()
    {
        if (string.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;
        }
        else
        {
            IsNameUnique = await _vendorItemGroupService.NameUnique(Id, Name);
        }

        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    #endregion Methods
}
