/*
 * Asks for confirmation, bulk-deletes or deactivates the items passed in under "Ids", and follows
 * the server-side progress of that action. InitializeInternal creates a fresh Guid, and that Guid
 * ties together the delete request, each status query and any cancel request. Delete starts a
 * three-second timer before sending the request. Each tick asks the bulk status service about that
 * Guid and updates Processing and Completed, and the timer stops once the server reports the
 * action inactive. StopAction cancels the action by the same Guid, and DestroyInternal stops
 * polling when the view goes away.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Models.Shared.Item;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;
using Dictionary = OMS.Resources.Dictionary;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Item;

public class BulkDeleteItemsViewModel : EditViewModel
{
    private readonly ItemService _itemService;
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly MessageDialog _messageDialog;
    /// <summary>
    /// A System.Timers.Timer raises Elapsed on a thread-pool thread, and the handler is attached
    /// only while polling runs.
    /// </summary>
    private readonly Timer _timer;
    private int _selectedItemsCount;
    private bool _processing;
    private bool _completed;
    private string _progressMessage;
    private Guid _actionIdentifier;

    private IList<long> _ids = new List<long>();
    private string _warningMessage = OMS.Resources.Dictionary.BulkDeleteItemsWarningMessage;

    public BulkDeleteItemsViewModel(
        IValidationManager validationManager,
        ItemService itemService,
        NavigationManager navigationManager,
        ViewParams viewParams,
        Messenger messenger,
        MessageDialog messageDialog,
        OrderBulkActionStatusService orderBulkActionStatusService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _messageDialog = messageDialog;
        _orderBulkActionStatusService = orderBulkActionStatusService;
        // Created stopped, so nothing is polled until Delete calls StartTimer.
        _timer = new Timer { Interval = 3000 };
    }

    public DelegateCommand DeleteCommand => GetCommand(() => DeleteCommand, (BaseChildControl window) => Delete(window));
    public DelegateCommand StopActionCommand => GetCommand(() => StopActionCommand, StopAction, CanStopAction);

    public bool Processing
    {
        get => _processing;
        set => SetProperty(ref _processing, value);
    }

    public bool Completed
    {
        get => _completed;
        set => SetProperty(ref _completed, value);
    }

    public string ProgressMessage
    {
        get => _progressMessage;
        set => SetProperty(ref _progressMessage, value);
    }

    public string WarningMessage
    {
        get => _warningMessage;
        set => SetProperty(ref _warningMessage, value);
    }

    public int SelectedItemsCount
    {
        get => _selectedItemsCount;
        set => SetProperty(ref _selectedItemsCount, value);
    }

    protected BulkActionProgressModel ActionProgressModel { get; set; }


    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        if (ViewParams.HasValue<IList<long>>("Ids"))
        {
            // A null entry becomes an empty list, so Count and the request never see null.
            _ids = ViewParams.Get<IList<long>>("Ids") ?? new List<long>();
            _selectedItemsCount = _ids.Count;
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        _actionIdentifier = Guid.NewGuid();
        return true;
    }

    protected override void DestroyInternal()
    {
        StopTimer();
        base.DestroyInternal();
    }

    private void StartTimer()
    {
        // The guard stops a second start from attaching OnTimerElapsed twice.
        if (_timer.Enabled)
        {
            return;
        }

        _timer.Enabled = true;
        _timer.Elapsed += OnTimerElapsed;
        // Checks once straight away, so state shows before the first three-second tick.
        CheckState();
    }

    private void StopTimer()
    {
        if (!_timer.Enabled)
        {
            return;
        }

        _timer.Elapsed -= OnTimerElapsed;
        _timer.Enabled = false;
    }

    private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
    {
        CheckState();
    }

    private async void CheckState()
    {
        var states = await _orderBulkActionStatusService.GetBulkActionProgressModels([_actionIdentifier]);
        // Anything but exactly one entry counts as no state yet.
        var state = states?.Count == 1 ? states[0] : null;

        // A null state gives false here, so a not-yet-registered action still counts as processing
        // and polling continues. Only an explicit IsActive == false stops the timer.
        if (state?.IsActive == false)
        {
            StopTimer();
            Processing = false;
        }
        else
        {
            Processing = true;
        }

        // True only for a returned state with IsCompleted set; a missing state gives false.
        Completed = state is { IsCompleted: true };
    }

    private async void StopAction()
    {
        var result = _messageDialog.Show(OMS.Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo);
        if (result != MessageBoxResult.Yes)
        {
            return;
        }

        await _orderBulkActionStatusService.CancelAction(_actionIdentifier);
        // Marked completed as soon as the cancel call returns, which disables StopActionCommand
        // through CanStopAction without waiting for the next poll.
        Completed = true;
    }

    /// <summary>
    /// Stopping is possible only while the action runs and has not finished.
    /// </summary>
    private bool CanStopAction() => !Completed && Processing;


    private async void Delete(BaseChildControl window)
    {
        var result = _messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo);
        if (result != MessageBoxResult.Yes)
        {
            return;
        }

        // Processing is set and polling starts before the request is awaited, so progress is
        // tracked while the request is in flight.
        Processing = true;
        StartTimer();
        try
        {
            await _itemService.BulkDeleteOrSetInactiveItems(new BulkDeleteItemsModel
            {
                Ids = _ids,
                ActionIdentifier = _actionIdentifier
            });
        }
        catch (Exception ex)
        {
            // A failed request leaves the server no action to report on, so polling stops here; the
            // error goes on to the application's handler, as in the other bulk dialogs.
            StopTimer();
            Processing = false;
            ProgressMessage = ex.Message;
            throw;
        }
    }
}
