/*
 * Edits one department and holds an image upload view model beside it. The id comes from the view
 * parameters. InitializeInternal loads the department and awaits a name uniqueness check, while
 * setting Name starts the same check without waiting. Cancelling also starts cancelling the
 * pending file upload before the base cancel runs. SaveModelAsync stores the department and sends
 * AddedDepartment for the list. Priority, DoNotShowOnDashboard and ShowOnMarketplace are exposed
 * read-only from the model.
 */
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Remote.Services.Dictionaries;
using OMS.View;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

using System.Threading.Tasks;

using MireDex.Client.Utils;

using Microsoft.VisualStudio.Threading;

using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dictionary.Department;

public class DepartmentEditViewModel : EditViewModel<DepartmentDto>
{

    #region [ Constructors

    public DepartmentEditViewModel(IValidationManager validationManager, ViewParams viewParams, DepartmentService departmentService, NavigationManager navigationManager, Messenger messenger, UploadImageViewModel uploadImageViewModel) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _departmentService = departmentService;

        UploadImageViewModel = uploadImageViewModel;
    }

    #endregion [ Constructors ]

    #region [ Properties

    public UploadImageViewModel UploadImageViewModel { get; set; }

    #region Validation

    private readonly DepartmentService _departmentService;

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
            // Forget lets the setter return before the server answers. The method validates Name
            // again itself when the result comes back.
            ValidateNameUniqueAsync().Forget();
        }
    }

    /// <summary>
    /// The description is limited to 255 characters, with no required rule.
    /// </summary>
    [StringLengthRule(255)]
    public string Description { get => Model.Description; set => SetProperty(() => Description, () => Model.Description, Model, value); }

    public int? Priority => Model.Priority;

    public bool DoNotShowOnDashboard => Model.DoNotShowOnDashboard;

    public bool ShowOnMarketplace => Model.ShowOnMarketplace;
    #endregion

    #endregion [ Properties ]

    #region [ Methods ]

    protected override void InitViewParamsInternal()
    {
        base.Id = ViewParams.Get<long?>(nameof(Id));
    }

    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        if (Id.HasValue)
        {
            Model = await _departmentService.Get(Id.Value);
            // Unlike in the setter, the check is awaited here, so initialization finishes only
            // after the loaded name has been checked.
            await ValidateNameUniqueAsync();
        }

        return result;
    }

    protected override void Cancel(BaseChildControl window)
    {
        // The upload cancel is not awaited, so the base cancel runs right away.
        UploadImageViewModel.CancelFileAsync().Forget();
        base.Cancel(window);
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        var depSaved = await base.Save(window);
        return depSaved;
    }

    /// <summary>
    /// Stores the department, takes the stored id onto the model and tells the department list.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // The service's Save returns an object whose Id becomes the model id, so a new department
        // carries its stored id in the message.
        Model.Id = (await _departmentService.Save(Model)).Id;
        Messenger.Send(EventMessageTypes.AddedDepartment, Model);

        return true;
    }

    private void ImageIdChanged(object sender, long? e)
    {
        Model.ImageId = e;
    }

    /// <summary>
    /// Shares the uniqueness flag with the Name rule. A server answer updates the flag, validates
    /// Name again and refreshes the command states.
    /// </summary>
    private async Task ValidateNameUniqueAsync()
    {
        // An empty name counts as unique without a server call, and RequiredRule reports it
        // instead.
        if (string.IsNullOrEmpty(Name))
        {
            _isNameUnique = true;
            return;
        }

        _isNameUnique = await _departmentService.NameUnique(Id, Name);
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    #endregion [ Methods ]

}
