/*
 * Runs a bulk ship of the order ids passed in through the view parameters and shows its progress
 * while the server does the work in the background. A confirmed Save clears the result lists,
 * marks the dialog as processing, starts a status polling timer and sends the bulk ship request
 * without awaiting it. On each tick, CheckState reads the server status for ActionIdentifier,
 * updates the counts and message, and follows a linked action when one is already running. Once
 * the server reports completion, the ids returned as not shipped are loaded once and the on-hold
 * ones are split out.
 */
using System.Linq.Expressions;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.ShipOrder;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using System.Timers;

namespace OMS.ViewModels.ShipOrders.Dialogs;

public class BulkShipShipOrdersViewModel : EditViewModel
{
    /// <summary>
    /// Timer interval in milliseconds, so the status is polled every three seconds.
    /// </summary>
    private const double CheckStateTimerInterval = 3000;

    private readonly ShipOrderService _shipOrderService;
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly MessageDialog _messageDialog;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    /// <summary>
    /// Created disabled. The Elapsed handler is attached only while polling runs, and StartTimer
    /// and StopTimer guard on Enabled so at most one subscription exists. Without a
    /// SynchronizingObject, Elapsed fires on a thread-pool thread.
    /// </summary>
    private readonly System.Timers.Timer _timer;
    private IList<SaveOrderChecklistLogModel> _checklistLogs;
    /// <summary>
    /// Flag that goes from 0 to 1 through Interlocked.Exchange, so overlapping polls that both see
    /// completion load the results only once.
    /// </summary>
    private int _resultsLoaded;

    public BulkShipShipOrdersViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger, NavigationManager navigationManager, ShipOrderService shipOrderService, MessageDialog messageDialog, OrderBulkActionStatusService orderBulkActionStatusService, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _shipOrderService = shipOrderService;
        _messageDialog = messageDialog;
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _transactionNavigationHelper = transactionNavigationHelper;

        _timer = new System.Timers.Timer { Interval = CheckStateTimerInterval };
    }

    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenOrderCommand, OpenOrder);
    public DelegateCommand StopActionCommand => GetCommand<DelegateCommand>(() => StopActionCommand, StopAction, CanStopAction);

    private long _completedOrdersCount;
    public long CompletedOrdersCount { get => _completedOrdersCount; private set => SetProperty(() => CompletedOrdersCount, ref _completedOrdersCount, value); }
    private long _allOrdersCount;
    public long AllOrdersCount { get => _allOrdersCount; private set => SetProperty(() => AllOrdersCount, ref _allOrdersCount, value); }
    /// <summary>
    /// These two are set directly rather than through SetProperty, so changing them raises no
    /// property change notification here.
    /// </summary>
    public bool Processing { get; private set; }
    public bool Completed { get; private set; }
    private string? _progressMessage;
    public string? ProgressMessage { get => _progressMessage; private set => SetProperty(() => ProgressMessage, ref _progressMessage, value); }
    private ObservableRangeCollection<NameDto> _notShippedOrders;
    public ObservableRangeCollection<NameDto> NotShippedOrders { get => _notShippedOrders; private set => SetProperty(() => NotShippedOrders, ref _notShippedOrders, value); }
    private ObservableRangeCollection<NameDto> _notShippedOnHoldOrders;
    public ObservableRangeCollection<NameDto> NotShippedOnHoldOrders { get => _notShippedOnHoldOrders; private set => SetProperty(() => NotShippedOnHoldOrders, ref _notShippedOnHoldOrders, value); }

    /// <summary>
    /// A new Guid per initialization. CheckState may replace it with a linked identifier, and
    /// StopAction cancels whichever value is current.
    /// </summary>
    protected Guid ActionIdentifier { get; set; }
    protected BulkActionProgressModel? ActionProgressModel { get; set; }
    protected IList<long> InputModel { get; set; }

    protected override void InitViewParamsInternal()
    {
        // InputModel must be supplied, because InitializeInternal reads its Count. Missing
        // checklist logs fall back to an empty list.
        InputModel = ViewParams.Get<IList<long>>(nameof(InputModel));
        _checklistLogs = ViewParams.Get<IList<SaveOrderChecklistLogModel>>("ChecklistLogs") ?? new List<SaveOrderChecklistLogModel>();
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Save is allowed only when idle, when there is something to ship and before any
        // completion or cancel, so a finished run cannot be resubmitted from the same dialog.
        return !Processing && AllOrdersCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        ActionIdentifier = Guid.NewGuid();
        // This is the initial total. It is overwritten by the server's AllTransactionCount once
        // progress arrives.
        AllOrdersCount = InputModel.Count;

        NotShippedOrders = new ObservableRangeCollection<NameDto>();
        NotShippedOnHoldOrders = new ObservableRangeCollection<NameDto>();

        return true;
    }

    protected override void DestroyInternal()
    {
        StopTimer();
        base.DestroyInternal();
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
        var result = _messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo);

        if (result != MessageBoxResult.Yes)
        {
            return Task.FromResult(false);
        }

        // Fresh collections keep results from an earlier attempt from mixing with this run.
        NotShippedOrders = new ObservableRangeCollection<NameDto>();
        NotShippedOnHoldOrders = new ObservableRangeCollection<NameDto>();

        Processing = true;
        // The timer starts before the request is sent, so the immediate first check usually finds
        // no status yet and shows "Preparing data".
        StartTimer();

        // The request task is not awaited. Save reports true at once, and request failures are
        // handled in RunBulkShipAsync.
        RunBulkShipAsync(_shipOrderService.BulkShip(new BulkShipShipOrdersModel
        {
            Ids = InputModel,
            ActionIdentifier = ActionIdentifier,
            ChecklistLogs = _checklistLogs
        })).Forget();

        return Task.FromResult(true);
    }

    private async Task RunBulkShipAsync(Task bulkShipTask)
    {
        try
        {
            await bulkShipTask;
        }
        catch (Exception ex)
        {
            // Polling stops and the exception text is shown before the exception is rethrown.
            StopTimer();
            Processing = false;
            ProgressMessage = ex.Message;
            throw;
        }
    }

    private void StartTimer()
    {
        if (_timer.Enabled)
        {
            return;
        }

        _timer.Enabled = true;
        _timer.Elapsed += OnTimerElapsed;
        // Checks once right away so the user does not wait a full interval for the first status.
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
        var status = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

        if (status != null)
        {
            // Only the first status entry is used. A null response keeps the previous
            // ActionProgressModel.
            ActionProgressModel = status.FirstOrDefault();
        }

        if (ActionProgressModel == null)
        {
            ProgressMessage = "Preparing data";
        }

        // The server found a matching action already running. With a linked identifier, polling
        // and cancelling switch to that action; without one, the dialog stops and resets to idle.
        // The warning is shown in both cases.
        if (ActionProgressModel?.Status == BulkBackgroundActionStatus.AlreadyExists)
        {
            if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
            {
                ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;

                status = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

                if (status != null)
                {
                    ActionProgressModel = status.FirstOrDefault();
                }
            }
            else
            {
                StopTimer();
                Processing = false;
                ProgressMessage = string.Empty;
            }

            _messageDialog.Show("Bulk approve action already running", MessageType.Warning);
        }

        else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
        {
            // Polling stops, but Processing stays true, so Save remains disabled.
            StopTimer();
            ProgressMessage = "Canceled";
        }
        else
        {
            if (ActionProgressModel != null)
            {
                CompletedOrdersCount = ActionProgressModel.CompletedTransactionCount;
                AllOrdersCount = ActionProgressModel.AllTransactionCount;
                // For example, 40 of 100 completed gives "Bulk ship orders: 40 of 100".
                ProgressMessage = $"Bulk ship orders: {CompletedOrdersCount} of {AllOrdersCount}";
            }

            var isCompleted = ActionProgressModel?.IsCompleted ?? false;
            // Completed never goes back to false once set, whether it was set here or by
            // StopAction.
            Completed = Completed || isCompleted;

            if (isCompleted)
            {
                StopTimer();
                ProgressMessage = "Operation Completed";

                // An empty ResultJson skips loading. Otherwise only the first poll that flips
                // _resultsLoaded proceeds.
                if (!string.IsNullOrEmpty(ActionProgressModel?.ResultJson) && Interlocked.Exchange(ref _resultsLoaded, 1) == 0)
                {
                    Wait(true);

                    // ResultJson is read as a list of order ids. For example, [12, 15] loads the
                    // short models of those two orders and their CanShip results.
                    var result = JsonConvert.DeserializeObject<List<long>>(ActionProgressModel.ResultJson);
                    var notShippedShipOrders = await _shipOrderService.LoadShortShipOrdersByIds(result);
                    var canShipResult = await _shipOrderService.CanShip(result);
                    // Keeps the not-shipped orders whose CanShip entry with the same Id has
                    // CanNotShipOnHold set, so this list is always a subset of NotShippedOrders.
                    var notShippedShipOnHoldOrders = notShippedShipOrders.Where(x => canShipResult.Any(y => y.Id == x.Id && y.CanNotShipOnHold)).ToList();

                    // The collections are bound to the UI, and this code may run on the timer's
                    // thread-pool thread, so the adds are marshalled to the dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotShippedOrders.AddRange(notShippedShipOrders);
                        NotShippedOnHoldOrders.AddRange(notShippedShipOnHoldOrders);
                    });

                    Wait(false);
                }
            }
        }
    }

    private void OpenOrder(INameModel? model)
    {
        // A null model or null Id does nothing.
        if (model?.Id == null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

    private async void StopAction()
    {
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            // The timer keeps polling after the cancel request until the server reports Canceled.
            // Setting Completed disables both Save and Stop.
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
            Completed = true;
        }
    }

    private bool CanStopAction()
    {
        // Stop is available only while a run is in progress and not yet completed or cancelled.
        return !Completed && Processing;
    }
}
