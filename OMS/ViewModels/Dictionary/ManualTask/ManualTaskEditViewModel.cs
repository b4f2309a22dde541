/*
 * Edits one manual task, loading it by the "Id" view parameter when one is given. Every Name
 * change starts an asynchronous server check whose result lands in _isNameUnique, which
 * ServerUniqueRule reads through IsNameUnique before Name is validated again. Save stores the
 * model, takes the server's copy, broadcasts ManualTaskChanged so open lists reload, and closes
 * the window.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.ManualTask;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Attributes;
using OMS.Domain.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dictionary.ManualTask;

public class ManualTaskEditViewModel : EditViewModel<ManualTaskDto>
{
    #region Field & Properties
    /// <summary>
    /// Result of the latest server check; false until the first check finishes.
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
            // The check is not awaited, so the uniqueness error for the new value appears only
            // after the server answers.
            ValidateNameUnique();
        }
    }
    public string Description => Model.Description;

    #endregion

    private readonly NavigationExplorer _navigationExplorer;
    private readonly ManualTaskService _manualTaskService;

    public ManualTaskEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        ManualTaskService manualTaskService,
        OMS.ViewModels.Core.Navigation.NavigationManager navigationManager,
        Messenger messenger,
        NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _manualTaskService = manualTaskService;
        _navigationExplorer = navigationExplorer;
    }
    protected override void InitViewParamsInternal()
    {
        Id = ViewParams.Get<long?>("Id");
    }
    protected override async Task<bool> InitializeInternal()
    {
        if (Id.HasValue)
            Model = await _manualTaskService.Get(Id.Value);

        await base.InitializeInternal();
        // Checks the loaded name once so an existing duplicate is shown right away.
        ValidateNameUnique();

        return true;
    }
    /// <summary>
    /// Tells the open task lists that a task was added or changed.
    /// </summary>
    private void AddedOrUpdatedModel() => Messenger.Send(EventMessageTypes.ManualTaskChanged, Model);

    protected override async Task<bool> Save(BaseChildControl window)
    {
        var savedModel = await _manualTaskService.Save(Model);

        if (savedModel != null)
        {
            // The server's copy replaces the local model, so later edits work on the saved record.
            Id = savedModel.Id;
            Model = savedModel;
            AddedOrUpdatedModel();
            NavigationManager.CloseWindow(window);

            return true;
        }

        // A null result leaves the window open and reports failure.
        return false;
    }

    /// <summary>
    /// Runs as async void: callers continue at once, and the validation and command refresh happen
    /// when the server replies. An empty name counts as unique here, leaving emptiness to
    /// RequiredRule.
    /// </summary>
    private async void ValidateNameUnique()
    {
        if (string.IsNullOrEmpty(Name))
        {
            _isNameUnique = true;
        }
        else
        {
            this._isNameUnique = await _manualTaskService.NameUnique(Id, Name);
        }

        Validate(() => Name);
        RaiseCanExecuteChanged();
    }
}
