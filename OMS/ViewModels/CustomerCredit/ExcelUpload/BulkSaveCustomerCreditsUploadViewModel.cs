/*
 * Drives a bulk creation of customer credits loaded from an uploaded sheet. The input rows and the
 * action Guid come from view parameters. After the user confirms, Save starts the server-side
 * create without awaiting it and starts a three-second timer. Each tick polls the bulk-action
 * status for that Guid and turns it into counts and a progress message. Polling follows a linked
 * action when the server reports one already running, and stops on cancel or completion.
 * Processing and Completed gate the save and stop commands, and an interlocked flag keeps polls
 * from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared;
using OMS.Models.Shared.CustomerCredit.CreateNewCustomerCredit.Params;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.CustomerCredit.ExcelUpload;
public class BulkSaveCustomerCreditsUploadViewModel : EditViewModel
{
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly MessageDialog _messageDialog;
    private readonly CustomerCreditService _customerCreditService;
    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread, so polls run off the UI thread.
    /// </summary>
    private readonly System.Timers.Timer _timer;
    private long _completedItemsCount;
    private long _allItemsCount;
    private bool _processing;
    private bool _completed;
    private string _progressMessage;
    /// <summary>
    /// 0 when no poll is in flight and 1 while one is; changed only through Interlocked in
    /// CheckState.
    /// </summary>
    private int _polling;
    public BulkSaveCustomerCreditsUploadViewModel(
        IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog, CustomerCreditService customerCreditService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _messageDialog = messageDialog;
        _timer = new System.Timers.Timer { Interval = 3000 };
        _customerCreditService = customerCreditService;
    }

    public DelegateCommand StopActionCommand => GetCommand<DelegateCommand>(() => StopActionCommand, StopAction, CanStopAction);

    public long CompletedItemsCount
    {
        get => _completedItemsCount;
        private set => SetProperty(() => CompletedItemsCount, ref _completedItemsCount, value);
    }

    public long AllItemsCount
    {
        get => _allItemsCount;
        private set => SetProperty(() => AllItemsCount, ref _allItemsCount, value);
    }

    /// <summary>
    /// Set without a change notification; read by CanSave and CanStopAction.
    /// </summary>
    public bool Processing
    {
        get => _processing;
        private set => _processing = value;
    }

    public bool Completed
    {
        get => _completed;
        private set => _completed = value;
    }

    public string ProgressMessage
    {
        get => _progressMessage;
        private set => SetProperty(() => ProgressMessage, ref _progressMessage, value);
    }

    protected Guid ActionIdentifier { get; set; }

    protected BulkActionProgressModel ActionProgressModel { get; set; }

    protected IList<BulkCreateCustomerCreditsModel> InputModel { get; set; }

    protected override void InitViewParamsInternal()
    {
        InputModel = ViewParams.Get<IList<BulkCreateCustomerCreditsModel>>(nameof(InputModel));
        // This one Guid keys both the bulk create request and every status poll until a linked
        // action replaces it.
        ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Allows a single run: not while one is processing, not after completion, and not when
        // there is nothing to create.
        return !Processing && AllItemsCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
        _ = await base.InitializeInternal();

        // Counts distinct credit numbers, not rows; for example, 5 rows across 2 credit numbers
        // give 2. Polls later overwrite this with the server's count.
        AllItemsCount = InputModel.GroupBy(x => x.CreditNumber).Count();

        return true;
    }

    protected override void DestroyInternal()
    {
        // Stops polling before base teardown so no tick fires against a destroyed view model.
        StopTimer();

        base.DestroyInternal();
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
        var dialogResult =
            _messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, System.Windows.MessageBoxButton.YesNo);
        // Anything other than Yes cancels the save without side effects.
        if (dialogResult != System.Windows.MessageBoxResult.Yes)
        {
            return Task.FromResult(false);
        }

        Processing = true;

        StartTimer();

        // The create call is not awaited; its progress is observed through the status polls keyed
        // by ActionIdentifier, so Save returns before any credit is created.
        RunBulkCreate(new BulkCreateCustomerCreditsProgressBarModel
        {
            Items = InputModel,
            ActionIdentifier = ActionIdentifier
        }).Forget();

        return Task.FromResult(true);
    }

    /// <summary>
    /// On failure, it stops polling, clears the running state and shows the error. Success changes
    /// nothing here; completion is picked up by the status polls.
    /// </summary>
    private async Task RunBulkCreate(BulkCreateCustomerCreditsProgressBarModel model)
    {
        try
        {
            await _customerCreditService.BulkCreate(model);
        }
        catch (Exception ex)
        {
            StopTimer();
            Processing = false;
            ProgressMessage = string.Empty;
            _messageDialog.Show(ex.Message);
        }
    }

    private void StartTimer()
    {
        // Guards against attaching OnTimerElapsed twice, which would double every poll.
        if (_timer.Enabled)
        {
            return;
        }

        _timer.Enabled = true;

        _timer.Elapsed += OnTimerElapsed;

        // Polls once immediately so the first status does not wait for the first three-second
        // tick.
        CheckState();
    }

    private void StopTimer()
    {
        // Mirrors StartTimer, so repeated stops are harmless.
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

    /// <summary>
    /// async void: an exception from the status service ends only the current poll. The first
    /// matching status branch wins; only the in-progress branch falls through to the completion
    /// check.
    /// </summary>
    private async void CheckState()
    {
        // Claims the flag only if it is 0. A tick that arrives while a poll is still awaiting is
        // skipped rather than queued.
        if (System.Threading.Interlocked.CompareExchange(ref _polling, 1, 0) != 0)
        {
            return;
        }

        try
        {
            await CheckStateCore();
        }
        catch (Exception)
        {
            // The next timer tick polls again.
        }
        finally
        {
            // Released in finally so a failed poll does not block later ticks.
            System.Threading.Interlocked.Exchange(ref _polling, 0);
        }
    }

    /// <summary>
    /// Reads the first status for the current identifier. A null result keeps the previous status.
    /// </summary>
    private async Task CheckStateCore()
    {
        var statuses = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
        if (statuses != null)
        {
            ActionProgressModel = statuses.FirstOrDefault();
        }

        if (ActionProgressModel == null)
        {
            // Also shown before the server has recorded the action; the completion check below
            // then sees false.
            ProgressMessage = "Preparing data";
        }

        if (ActionProgressModel?.Status == BulkBackgroundActionStatus.SameActionAlreadyRunning)
        {
            // A linked identifier makes later polls and StopAction use the action that is already
            // running. Without one, polling stops and the view leaves the processing state.
            if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
            {
                ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
                statuses = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
                if (statuses != null)
                {
                    ActionProgressModel = statuses.FirstOrDefault();
                }
            }
            else
            {
                StopTimer();

                Processing = false;

                ProgressMessage = string.Empty;
            }
            // Shown on every poll that still reports SameActionAlreadyRunning, so the message can repeat every
            // three seconds while the status persists.
            _messageDialog.Show("Bulk approve action already running", MessageType.Info);
            return;
        }
        else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
        {
            // Stops polling, but Processing and Completed keep their current values.
            StopTimer();

            ProgressMessage = "Canceled";
            return;
        }
        else if (ActionProgressModel != null)
        {
            CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
            AllItemsCount = ActionProgressModel.AllTransactionCount;
            // For example, "3 of 10" when three of ten transactions are done.
            ProgressMessage = $"Bulk create/update customer credits: {CompletedItemsCount} of {AllItemsCount}";
        }

        var isCompleted = ActionProgressModel?.IsCompleted ?? false;
        // Sticky: once a poll or StopAction has set it, a later status cannot clear it.
        Completed = Completed || isCompleted;

        if (isCompleted)
        {
            StopTimer();

            ProgressMessage = "Operation Completed";
        }
    }

    /// <summary>
    /// Requests cancellation and marks the run completed, which disables both commands. The timer
    /// keeps polling until the server reports Canceled or completion.
    /// </summary>
    private async void StopAction()
    {
        var dialogResult =
            _messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, System.Windows.MessageBoxButton.YesNo);
        if (dialogResult == System.Windows.MessageBoxResult.Yes)
        {
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
            Completed = true;
        }
    }

    private bool CanStopAction()
    {
        // Stop is offered only while a confirmed run is in progress and not yet finished.
        return !Completed && Processing;
    }
}
