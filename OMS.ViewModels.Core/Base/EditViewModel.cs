using MireDex.Client.Commands;
using MireDex.Client.Utils;

using OMS.Shared.Common.Weak;

using OMS.Utils.Helpers.Messenger;

using OMS.View.Core.UserControls.Base;

using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.Base;

/// <summary>
/// Базовая модель представления модальных окон<br />
/// С аннотациями к модели<br />
/// <br />
/// Использует свойство <see cref="Id"/> для идентификации запроса данных по <see cref="ViewParams"/>
/// </summary>
public class EditViewModel : ValidationViewModel
{
    public long? Id { get; set; }

    /// <summary>
    /// True when the edited record already has an id (an existing record rather than a new one).
    /// </summary>
    public bool HasId => Id.HasValue;

    public EditViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger) : base(
        validationManager,
        navigationManager,
        messenger,
        viewParams!)
    {
    }

    public virtual AsyncDelegateCommand<BaseChildControl?> SaveCommand
        => GetAsyncCommand(() => SaveCommand, Save, CanSave);

    protected virtual Task<bool> Save(BaseChildControl? window)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Saves the screen's model (SaveModelAsync) and tells whether it was saved; unlike Save, the
    /// window stays open.
    /// </summary>
    protected Task<bool> SaveAsync(BaseChildControl? window)
    {
        return SaveModelAsync(window);
    }

    /// <summary>
    /// Stores the screen's model; screens that keep their model on the server override it. The
    /// base has nothing of its own to store.
    /// </summary>
    protected virtual Task<bool> SaveModelAsync(BaseChildControl? window)
    {
        return Task.FromResult(true);
    }

    /// <summary>
    /// Saving is blocked while any unhandled or validation error exists.
    /// </summary>
    protected virtual bool CanSave(BaseChildControl? window)
    {
        if (HasUnhandledErrors)
        {
            return false;
        }

        return !HasErrors;
    }

    #region Infrastructure

    /// <summary>
    /// Instances are identified by the "Id" view parameter, so one edit view per record; a missing
    /// Id gives null.
    /// </summary>
    public override object? GetHashId(ViewParams viewParams) => viewParams.Get<long?>(@"Id");
    public override object? GetHashId() => Id;

    /// <summary>
    /// Sets the id of the record the view model loads, then refreshes its data.
    /// </summary>
    public Task RefreshData(long? id)
    {
        Id = id;
        return RefreshData();
    }

    /// <summary>
    /// Puts the given values into the view parameters and reloads the screen from them, e.g. the
    /// new Id after a create, so the screen goes on in edit mode for the stored record.
    /// </summary>
    protected Task DrillDown(params KeyValuePair<string, object>[] items)
    {
        foreach (var item in items)
            ViewParams.AddOrReplace(item.Key, item.Value);
        InitViewParams();
        return RefreshData();
    }

    public async Task ReInit() =>
        await ReInitInternal();

    protected virtual Task ReInitInternal() => Task.CompletedTask;

    protected override void InitViewParamsInternal()
    {
    }

    #endregion Infrastructure
}

/// <summary>
/// Базовая модель представления модальных окон<br/>
/// С аннотациями к модели<br/>
/// <br/>
/// Использует свойство <see cref="EditViewModel.Id"/> для идентификации запроса данных по <see cref="ViewParams"/>
/// </summary>
public class EditViewModel<T>(IValidationManager validationManager,
    ViewParams viewParams,
    NavigationManager navigationManager,
    Messenger messenger) : EditViewModel(validationManager, viewParams, navigationManager, messenger)
{
    private T? _model;

    public readonly FastSmartWeakEvent<EventHandler<EventArgs>> ModelLoaded = new();

    /// <summary>
    /// What the opener handed in under the "NavigationData" view parameter; null when nothing was.
    /// </summary>
    public NavigationData? NavigationData => ViewParams?.Get<NavigationData>(nameof(NavigationData));

    /// <summary>
    /// The common check before a record is deleted: there is a stored record (an Id) and the user
    /// answers Yes to the usual delete question.
    /// </summary>
    protected Task<bool> DeleteCommonCheck()
    {
        return HasId ? new OMS.ViewModels.Core.Helpers.MessageDialog().DeleteConfirmation() : Task.FromResult(false);
    }

    public T? Model
    {
        get => _model;
        set
        {
            // Raising all properties on model replacement also revalidates through the overridden
            // RaisePropertiesChanged.
            if (SetProperty(() => Model, ref _model, value))
            {
                RaisePropertiesChanged();
            }
        }
    }

    /// <summary>
    /// Call after a model is fetched so subscribers can react; the event is held weakly.
    /// </summary>
    public void OnModelLoaded()
    {
        ModelLoaded.Raise(this, EventArgs.Empty);
    }

    /// <summary>
    /// Stores the model (SaveModelAsync) and, once it is stored, closes the window with the model as
    /// its result.
    /// </summary>
    protected override async Task<bool> Save(BaseChildControl? window)
    {
        if (!await SaveModelAsync(window))
        {
            return false;
        }

        NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter { IsCancel = false, Result = Model });

        return true;
    }

    #region Infrastructure

    /// <summary>
    /// Unlike the panel, the model is created before base initialization so base steps already see
    /// a non-null Model.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        InitModel();
        await base.InitializeInternal();
        
        return true;
    }

    protected virtual void InitModel()
    {
        if (Model == null || Model.Equals(default(T)))
        {
            InitModel(Activator.CreateInstance<T>());
        }
    }

    protected virtual void InitModel(T model)
    {
        Model = model;
    }

    #endregion
}
