/*
 * Edits a single item class: the view params give an optional Id, and InitializeInternal either
 * loads that DTO or starts a blank one. It passes the DTO's image id to the upload child view
 * model and subscribes to its changes, so a new upload lands in Model.ImageId. Each Name edit
 * starts a server uniqueness check, and the result is exposed through IsNameUnique for the
 * ServerUniqueRule. Save stores the model, copies back its id and broadcasts NewRecord before the
 * base save runs, while Cancel discards any pending upload first.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.View;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.ItemClass;

public partial class ItemClassEditViewModel : EditViewModel<ItemClassDto>
{
    #region Constructors

    private readonly ItemClassService _itemClassService;

    public ItemClassEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemClassService itemClassService,
        UploadImageViewModel uploadImageViewModel) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemClassService = itemClassService;

        UploadImageViewModel = uploadImageViewModel;
    }

    #endregion

    #region Properties

    public UploadImageViewModel UploadImageViewModel { get; set; }

    #endregion

    #region Methods

    protected override void InitViewParamsInternal()
    {
        // A missing or null "Id" leaves Id null, and InitializeInternal treats that as creating a
        // new item class.
        Id = ViewParams.Get<long?>("Id");
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // The blank DTO comes first, so Model is never null; it is replaced only when an Id was
        // passed.
        Model = new ItemClassDto();
        if (Id.HasValue)
            Model = await _itemClassService.Get(Id.Value);

        // The upload control starts from the stored image id, which is the blank DTO's value when
        // the record is new.
        UploadImageViewModel.ImageId = Model.ImageId;

        // From here on, each image id the upload control reports is written into Model.ImageId, so
        // Save sends the current image.
        UploadImageViewModel.ImageIdChanged += ImageIdChanged;
        // Runs once at load so IsNameUnique matches the loaded name before any edit; an empty name
        // counts as unique.
        await ValidateNameUniqueAsync();

        return true;
    }

    protected override void Cancel(BaseChildControl window)
    {
        // Forget starts the discard without awaiting it, so the window closes without waiting for
        // the upload to be dropped.
        UploadImageViewModel.CancelFileAsync().Forget();

        base.Cancel(window);
    }

    private void ImageIdChanged(object sender, long? e)
    {
        Model.ImageId = e;
    }

    /// <summary>
    /// The saved DTO is broadcast as NewRecord, so the item class list reloads.
    /// </summary>
    protected override async Task<bool> Save(BaseChildControl window)
    {
        // The service returns the saved DTO; only its Id is copied into Model, which keeps the
        // rest of the values as edited.
        var itemClassDto = await _itemClassService.Save(Model);
        Model.Id = itemClassDto.Id;
        Messenger.Send(EventMessageTypes.NewRecord, itemClassDto);

        return await base.Save(window);
    }

    /// <summary>
    /// The rules run by Order: required first, then the server check that reads IsNameUnique, then
    /// a maximum length of 50.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = "IsNameUnique", ErrorMessage = "Name is not unique.")]
    [StringLengthRule(50, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            // Not awaited: the uniqueness error appears or clears once the server answers.
            ValidateNameUniqueAsync().Forget();
        }
    }

    [StringLengthRule(1000, Order = 0)]
    public string Description
    {
        get => Model.Description;
        set => SetProperty(() => Description, () => Model.Description, Model, value);
    }

    /// <summary>
    /// These flags are read-only pass-throughs of the model and cannot be changed in this view.
    /// </summary>
    public int? Priority => Model.Priority;

    public bool ShowInKiosk => Model.ShowInKiosk;

    public bool ShowOnMarketplace => Model.ShowOnMarketplace;

    public bool DoNotShowOnDashboard => Model.DoNotShowOnDashboard;

    private bool _isNameUnique;
    public bool IsNameUnique => _isNameUnique;

    /// <summary>
    /// A null or empty name skips the server call and counts as unique, leaving RequiredRule to
    /// report it. Otherwise the server is asked with the current Id, which is null for a new
    /// record. Both paths revalidate Name and refresh command states, so Save is enabled or
    /// disabled to match the result.
    /// </summary>
    private async Task ValidateNameUniqueAsync()
    {
        if (string.IsNullOrEmpty(Name))
        {
            _isNameUnique = true;
            Validate(() => Name);
            RaiseCanExecuteChanged();
            return;
        }
        _isNameUnique = await _itemClassService.NameUnique(Id, Name);
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    #endregion
}
