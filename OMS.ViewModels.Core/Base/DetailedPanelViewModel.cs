using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Core.Base;

public partial class DetailedPanelViewModel : ValidationViewModel, IDetailedPanelViewModel
{
    public FastSmartWeakEvent<EventHandler<EventArgs>> ClosePopup { get; } = new();

    public FastSmartWeakEvent<EventHandler<EventArgs>> Saved { get; set; } = new();

    /// <summary>
    /// Completed with true when the panel closes, so code awaiting it resumes on close.
    /// </summary>
    protected TaskCompletionSource<bool> SaveTcs = new();

    public DetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    #region Commands

    public DelegateCommand ClosePanelCommand => GetCommand(() => ClosePanelCommand, ClosePanel);

    public SimpleAsyncDelegateCommand SaveCommand => GetAsyncCommand(() => SaveCommand, Save, CanSave);

    #endregion

    #region Properties

    /// <summary>
    /// The screen or panel that holds this panel, for panels that do not declare a typed one.
    /// </summary>
    public object ParentViewModel { get; set; }

    private bool _isVisiblePanel;

    public bool IsVisiblePanel
    {
        get => _isVisiblePanel;
        set => this.SetProperty(() => IsVisiblePanel, ref _isVisiblePanel, value);
    }

    #endregion

    #region Virtual
    
    public void ClearData()
    {
        ClearDataInternal();
    }

    public virtual void UpdatePanelStates() { }

    /// <summary>
    /// Data is cleared only when the panel opens from hidden, so showing it again while open keeps
    /// the current values. InitData runs unawaited and the panel shows before loading ends.
    /// </summary>
    public void Show(object param = null)
    {
        if(!IsVisiblePanel)
        {
            ClearData();
        }
        InitData(param).Forget();
        IsVisiblePanel = true;
    }

    /// <summary>
    /// Unlike Show, this waits for InitData, and the panel is made visible before loading starts.
    /// </summary>
    public async Task ShowAsync(object param = null)
    {
        if(!IsVisiblePanel)
        {
            ClearData();
        }
        IsVisiblePanel = true;
        await InitData(param);
    }

    /// <summary>
    /// Loads the panel for the document with the given id, as showing it with that id does; the
    /// caller makes it visible.
    /// </summary>
    public Task SetReferenceId(long? referenceId)
    {
        if (!IsVisiblePanel)
        {
            ClearData();
        }

        return InitData(referenceId);
    }

    public virtual void CopyTitle(string text)
    {
        Clipboard.SetText(text);
    }

    /// <summary>
    /// Validates first so that error state is current when the bindings refresh.
    /// </summary>
    public override void RaisePropertiesChanged()
    {
        Validate();
        base.RaisePropertiesChanged();
    }
    
    #endregion
    
    #region Protected Methods

    /// <summary>
    /// На данный момент Save не потокобезопасный, его надо вызывать в правильных потоках
    /// </summary>
    protected virtual Task Save()
    {
        ClosePanel();
        InvokeSaved();
        return Task.CompletedTask;
    }

    protected virtual void InvokeSaved()
    {
        Saved?.Raise(this, EventArgs.Empty);
    }

    /// <summary>
    /// Saving is blocked while unhandled errors or validation errors exist.
    /// </summary>
    protected virtual bool CanSave()
    {
        if (HasUnhandledErrors)
        {
            return false;
        }
        return !HasErrors;
    }

    /// <summary>
    /// На данный момент ClosePanel не потокобезопасный, его надо вызывать в правильных потоках
    /// </summary>
    protected virtual void ClosePanel()
    {
        IsVisiblePanel = false;
        InvokeClosePopup();

        // Checks before completing, so closing a second time does not throw on an already finished
        // task.
        if (SaveTcs?.Task.IsCompleted == false)
        {
            SaveTcs.SetResult(true);
        }
    }

    protected virtual void InvokeClosePopup()
    {
        ClosePopup?.Raise(this, EventArgs.Empty);
    }

    #endregion

    public void OnClosePopup()
    {
        ClosePanel();
    }
}
