/*
 * Runs a confirmed bulk creation of customers from imported Excel rows and shows the server-side
 * progress of that job. Save sends the rows and an action identifier to the customer service.
 * Meanwhile a 3-second timer polls the bulk action status service with the same identifier and
 * turns the reported counts and status into CompletedItemsCount, AllItemsCount and
 * ProgressMessage. The Stop command cancels the job by that identifier. InputModel must be read
 * from the view parameters before initialization, because initialization takes the total count
 * from it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer.CreateNewCustomer;
using OMS.Models.Shared.ExcelModels;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;

namespace OMS.ViewModels.Customer.ExcelUpload;

public partial class BulkSaveCustomersUploadViewModel : EditViewModel
{
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly MessageDialog _messageDialog;
    private readonly CustomerService _customerService;
    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Once started, polls every 3000 ms; StartTimer and StopTimer attach and detach the Elapsed
    /// handler together with Enabled, so the handler is subscribed only while the timer runs.
    /// </summary>
    private readonly Timer _timer;
    private long _completedItemsCount;

    private long _allItemsCount;
    private bool _processing;
    private bool _completed;
    private string _progressMessage;

    public BulkSaveCustomersUploadViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, OrderBulkActionStatusService orderBulkActionStatusService,
        MessageDialog messageDialog, CustomerService customerService, NavigationExplorer navigationExplorer) : base(
        validationManager, viewParams, navigationManager, messenger)
    {
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _messageDialog = messageDialog;
        _timer = new Timer { Interval = 3000 };
        _customerService = customerService;
        _navigationExplorer = navigationExplorer;
    }

    /// <summary>
    /// Enabled through CanStopAction, so cancelling is offered only while a job is processing and
    /// not yet completed.
    /// </summary>
    public SimpleAsyncDelegateCommand StopActionCommand => GetAsyncCommand(() => StopActionCommand, StopAction, CanStopAction);

    public long CompletedItemsCount
    {
        get => _completedItemsCount;
        set => SetProperty(() => CompletedItemsCount, ref _completedItemsCount, value);
    }

    public long AllItemsCount
    {
        get => _allItemsCount;
        set => SetProperty(() => AllItemsCount, ref _allItemsCount, value);
    }

    /// <summary>
    /// Set directly without SetProperty; CanSave and CanStopAction read this flag.
    /// </summary>
    public bool Processing
    {
        get => _processing;
        set => _processing = value;
    }

    /// <summary>
    /// Latched by CheckState and set by StopAction; it blocks both saving again and stopping.
    /// </summary>
    public bool Completed
    {
        get => _completed;
        set => _completed = value;
    }

    public string ProgressMessage
    {
        get => _progressMessage;
        set => SetProperty(() => ProgressMessage, ref _progressMessage, value);
    }

    protected Guid ActionIdentifier { get; set; }
    protected BulkActionProgressModel ActionProgressModel { get; set; }
    protected IList<CustomerExcelInfo> InputModel { get; set; }

    /// <summary>
    /// Takes the rows under the key "InputModel" and the job identifier under "InputParameter".
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        InputModel = ViewParams.Get<IList<CustomerExcelInfo>>(nameof(InputModel));
        ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
    }

    /// <summary>
    /// Saving is allowed once, before the job starts, and only when there is at least one row; for
    /// example, an empty upload gives AllItemsCount 0 and keeps Save disabled.
    /// </summary>
    protected override bool CanSave(BaseChildControl window)
    {
        return !Processing && AllItemsCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        AllItemsCount = InputModel.Count;
        return true;
    }

    protected override void DestroyInternal()
    {
        StopTimer();
        base.DestroyInternal();
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Declining the confirmation returns false before anything is started.
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, type: MessageType.Question,
                button: MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return false;
        }

        Processing = true;
        // Polling starts before the bulk call is awaited, so progress can be shown while that call
        // runs.
        StartTimer();

        var models = await _customerService.BulkCreate(new BulkCreateCustomersProgressBarModel
        {
            Items = InputModel,
            ActionIdentifier = ActionIdentifier,
        });

        // When any returned model has Error set, the returned list replaces the rows under the
        // same key so the failed rows stay reachable; true is returned either way.
        if (models.Any(x => x.Error))
        {
            ViewParams[nameof(InputModel)] = models;
        }

        return true;
    }

    private void StartTimer()
    {
        // Repeated starts are no-ops, which also prevents subscribing the handler twice.
        if (_timer.Enabled)
        {
            return;
        }

        _timer.Enabled = true;
        _timer.Elapsed += OnTimerElapsed;
        // An immediate check shows a first status without waiting for the first 3-second tick.
        CheckState().Forget();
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
        // The check is fired without being awaited, so a slow status call can still be running
        // when the next tick starts another one.
        CheckState().Forget();
    }

    private async Task CheckState()
    {
        // Only the first entry is used; a null result keeps the previously stored model.
        var models = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
        if (models != null)
        {
            ActionProgressModel = models.FirstOrDefault();
        }

        if (ActionProgressModel == null)
        {
            ProgressMessage = "Preparing data";
        }

        // A job already running for this screen's data is followed by switching ActionIdentifier
        // to the linked job's identifier, so later polls and a cancel target that job. The error
        // dialog is shown on every tick that still reports SameActionAlreadyRunning.
        if (ActionProgressModel?.Status == BulkBackgroundActionStatus.SameActionAlreadyRunning)
        {
            // With a linked identifier, polling and cancelling follow the running job; without
            // one, polling ends and the screen returns to its idle state.
            if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
            {
                ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
                var activeModels = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
                if (activeModels != null)
                {
                    ActionProgressModel = activeModels.FirstOrDefault();
                }
            }
            else
            {
                StopTimer();
                Processing = false;
                ProgressMessage = string.Empty;
            }
            _messageDialog.Show("Bulk approve action already running", type: MessageType.Error);
        }
        else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
        {
            StopTimer();
            ProgressMessage = "Canceled";
        }
        else
        {
            if (ActionProgressModel != null)
            {
                CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
                AllItemsCount = ActionProgressModel.AllTransactionCount;
                ProgressMessage = $"Bulk import customers: {CompletedItemsCount} of {AllItemsCount}";
            }

            // A missing model counts as not completed; Completed never resets once true, even if a
            // later status reports otherwise.
            var isCompleted = ActionProgressModel?.IsCompleted ?? false;
            Completed = Completed || isCompleted;

            if (isCompleted)
            {
                StopTimer();
                ProgressMessage = "Operation Completed";
            }
        }
    }

    /// <summary>
    /// Cancels only after confirmation and marks the job completed, which disables both commands;
    /// the timer keeps polling until a Canceled or completed status stops it.
    /// </summary>
    private async Task StopAction()
    {
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, type: MessageType.Question,
                button: MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
            Completed = true;
        }
    }

    private bool CanStopAction()
    {
        return Processing && !Completed;
    }
}
