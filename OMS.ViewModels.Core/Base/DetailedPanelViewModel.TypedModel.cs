using MireDex.Client.Utils;

using Microsoft.VisualStudio.Threading;

using OMS.Utils.Helpers.Messenger;

using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.Base;

/// <summary>
/// Базовая модель представления для панели<br/>
/// С аннотациями к модели<br/>
/// <br/>
/// </summary>
public class DetailedPanelViewModel<T>(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : DetailedPanelViewModel(validationManager, viewParams, navigationManager, messenger)
{
    /// <summary>
    /// Typed model shown by the panel; default until InitModel or Show sets it.
    /// </summary>
    private T? _model;

    public T? Model
    {
        get => _model;
        set
        {
            if (SetProperty(() => Model, ref _model, value))
            {
                RaisePropertiesChanged();
            }
        }
    }

    #region Show

    public void Show(T param)
    {
        // Data is cleared only when the panel was hidden, so re-showing an open panel keeps its
        // current state until InitData overwrites it.
        if (!IsVisiblePanel)
        {
            ClearData();
        }

        InitData(param);
        IsVisiblePanel = true;
    }

    /// <summary>
    /// Completes only when SaveTcs is resolved elsewhere, so callers can await the user's decision.
    /// </summary>
    public async Task ShowDialog(T param)
    {
        if (!IsVisiblePanel)
        {
            ClearData();
        }

        // Release any caller still awaiting an earlier ShowDialog with true before replacing the
        // completion source, otherwise that caller would wait forever.
        if (SaveTcs?.Task.IsCompleted != true)
        {
            SaveTcs?.SetResult(true);
        }

        var tcs = new TaskCompletionSource<bool>();
        SaveTcs = tcs;
        InitData(param);
        IsVisiblePanel = true;
        await tcs.Task;
    }

    #endregion Show

    #region Infrastructure

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        InitModel();

        return true;
    }

    #endregion Infrastructure

    protected virtual void InitModel()
    {
        // For value types Model is never null, so the default check catches an unset struct; an
        // existing model is kept.
        if (Model == null || Model.Equals(default(T)))
        {
            InitModel(Activator.CreateInstance<T>());
        }
    }

    protected virtual void InitModel(T model)
    {
        Model = model;
    }    

    protected override void ClearDataInternal()
    {
        Model = default;
    }

    /// <summary>
    /// Базовая функция инициализации панели
    /// Для для реализации инициализации с помощью входных данных модели<br />
    /// <see cref="InitModel()"/>
    /// <see cref="InitModel(T)"/>
    /// </summary>
    /// <param name="param"></param>
    protected virtual void InitData(T param)
    {
        // Coming back from the object overload, the default initialization stores the parameter
        // as the model; otherwise a panel that overrides the object overload still gets it.
        if (_initDataFromObject)
        {
            InitModel(param);
            return;
        }

        // Fire-and-forget through the object overload; exceptions from it are not observed here.
        InitData((object)param!).Forget();
    }

    private bool _initDataFromObject;

    /// <summary>
    /// Routes untyped parameters to the typed overload; a param of another type throws
    /// InvalidCastException.
    /// </summary>
    protected override Task InitData(object param)
    {
        _initDataFromObject = true;
        try
        {
            InitData((T)param);
        }
        finally
        {
            _initDataFromObject = false;
        }

        return Task.CompletedTask;
    }
}
