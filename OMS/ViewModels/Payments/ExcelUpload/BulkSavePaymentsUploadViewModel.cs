/*
 * Starts a bulk create of payments on the server and follows its progress by polling. Save asks
 * for confirmation, sets Processing, starts a 3-second timer and fires the BulkCreate call without
 * awaiting it. Each timer tick, plus one check right away, runs CheckState. CheckState lets only
 * one status request run at a time and copies counts, message and the completion flag from the
 * first status model returned. A conflict switches to a linked action identifier when one is
 * given, and a cancel or completion stops the timer. The stop command asks for confirmation,
 * cancels the action through the status service and marks the upload completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.View.Core.UserControls.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Payment.Params;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Payments.ExcelUpload;

public class BulkSavePaymentsUploadViewModel : EditViewModel
{
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;

    private readonly MessageDialog _messageDialog;

    private readonly PaymentService _paymentService;

    /// <summary>
    /// Fires every 3000 ms once started. Elapsed is subscribed only while the timer is enabled, so
    /// StartTimer and StopTimer must stay paired.
    /// </summary>
    private readonly Timer _timer;

    private long _completedItemsCount;


    private long _allItemsCount;


    private bool _processing;


    private bool _completed;

    private string _progressMessage;

    /// <summary>
    /// 0 while no status check is running and 1 while one is. It is swapped atomically in
    /// CheckState, so a tick that arrives during a slow request is dropped instead of overlapping
    /// it.
    /// </summary>
    private int _checkingState;
    /// <summary>
    /// Identifies the server-side bulk action for creating, polling and cancelling. It starts from
    /// the view params and can be replaced by a linked identifier when the server reports a
    /// conflict.
    /// </summary>
    protected Guid ActionIdentifier { get; set; }

    /// <summary>
    /// Last status read from the server. A null response leaves it unchanged, so the previous
    /// progress stays on screen.
    /// </summary>
    protected BulkActionProgressModel ActionProgressModel { get; set; }
    protected IList<BulkCreatePaymentsModel> InputModel { get; set; }

    public BulkSavePaymentsUploadViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        OrderBulkActionStatusService orderBulkActionStatusService,
        MessageDialog messageDialog,
        PaymentService paymentService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _messageDialog = messageDialog;
        _timer = new Timer { Interval = 3000 };
        _paymentService = paymentService;
    }

    public SimpleAsyncDelegateCommand StopActionCommand => GetAsyncCommand(() => StopActionCommand, StopActionAsync, CanStopAction);

    public long CompletedItemsCount
    {
        get => _completedItemsCount;
        private set
        {
            _completedItemsCount = value;
            RaisePropertyChanged(() => CompletedItemsCount);
        }
    }

    public long AllItemsCount
    {
        get => _allItemsCount;
        private set
        {
            _allItemsCount = value;
            RaisePropertyChanged(() => AllItemsCount);
        }
    }

    public bool Processing
    {
        get => _processing;
        private set
        {
            _processing = value;
            RaisePropertyChanged(() => Processing);
        }
    }

    public bool Completed
    {
        get => _completed;
        private set
        {
            _completed = value;
            RaisePropertyChanged(() => Completed);
        }
    }

    public string? ProgressMessage
    {
        get => _progressMessage;
        private set
        {
            _progressMessage = value;
            RaisePropertyChanged(() => ProgressMessage);
        }
    }

    protected override void InitViewParamsInternal()
    {
        InputModel = ViewParams.Get<IList<BulkCreatePaymentsModel>>("InputModel");
        // Both values come from view params under the keys "InputModel" and "InputParameter". Both
        // must be set before navigation.
        ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Save can run at most once per upload. With 0 items it is disabled, and after Save sets
        // Processing it stays disabled unless a conflict without a linked action clears
        // Processing.
        return !Processing && AllItemsCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Initial total taken from the input list. Later it is overwritten by the server's
        // AllTransactionCount.
        AllItemsCount = InputModel.Count;
        return true;
    }

    protected override void DestroyInternal()
    {
        // The timer is stopped first, so no tick can fire a status request after the view is torn
        // down.
        StopTimer();

        base.DestroyInternal();
    }

    protected override Task<bool> Save(BaseChildControl? window)
    {
        var result = _messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Warning, MessageBoxButton.YesNo);

        if (result != MessageBoxResult.Yes)
        {
            return Task.FromResult(false);
        }

        Processing = true;

        StartTimer();
        // Not awaited: Save returns true at once and all progress comes from polling the action
        // identifier.
        _paymentService.BulkCreate(new BulkCreatePaymentsProgressBarModel
        {
            Items = InputModel,
            ActionIdentifier = ActionIdentifier
        }).Forget();

        return Task.FromResult(true);
    }

    private void StartTimer()
    {
        // Prevents a second subscription to Elapsed, which would run CheckState twice per tick.
        if (_timer.Enabled)
        {
            return;
        }

        _timer.Enabled = true;
        _timer.Elapsed += OnTimerElapsed;

        // Checks once immediately, so the first status does not wait a full 3-second interval.
        CheckState();
    }

    private void StopTimer()
    {
        if (_timer.Enabled == false)
        {
            return;
        }

        _timer.Elapsed -= OnTimerElapsed;
        _timer.Enabled = false;
    }

    private void OnTimerElapsed(object? sender, ElapsedEventArgs elapsedEventArgs)
    {
        CheckState();
    }
    /// <summary>
    /// Async void, so exceptions from the status call are caught here and polling retries on the next tick.
    /// </summary>
    private async void CheckState()
    {
        // Exchange returns the old value. If it was already 1, another check is still in flight
        // and this one exits.
        if (System.Threading.Interlocked.Exchange(ref _checkingState, 1) == 1)
        {
            return;
        }

        try
        {
            await CheckStateCoreAsync();
        }
        catch (Exception)
        {
            // The status is requested again on the next tick.
        }
        finally
        {
            // Reset in finally, so a failed request cannot block every later tick.
            System.Threading.Interlocked.Exchange(ref _checkingState, 0);
        }
    }

    private async Task CheckStateCoreAsync()
    {
        var result = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

        if (result != null)
        {
            // An empty list makes this null, which shows "Preparing data" until the server has a
            // record.
            ActionProgressModel = result.FirstOrDefault();
        }

        if (ActionProgressModel is null)
        {
            ProgressMessage = "Preparing data";
        }

        if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Conflict)
        {
            // With a linked action, polling continues against that identifier and the timer keeps
            // running. Without one, polling stops and Processing is cleared so Save can be used
            // again. The warning is shown in both cases.
            if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
            {
                ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;

                result = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
                if (result != null)
                {
                    ActionProgressModel = result.FirstOrDefault();
                }
            }
            else
            {
                StopTimer();

                Processing = false;
                ProgressMessage = string.Empty;
            }
            _messageDialog.Show("Bulk create action already running", MessageType.Warning);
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
                // For example, 40 done out of 100 gives "Bulk create/update payments: 40 of 100".
                ProgressMessage = $"Bulk create/update payments: {CompletedItemsCount} of {AllItemsCount}";
            }

            var isCompleted = ActionProgressModel?.IsCompleted ?? false;
            // Latched: once any tick reports completion, Completed never returns to false here.
            Completed = Completed || isCompleted;
            if (isCompleted)
            {
                StopTimer();

                ProgressMessage = "Operation Completed";
            }
        }
    }
    
    private async Task StopActionAsync()
    {
        var result = _messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Warning, MessageBoxButton.YesNo);
        if (result == MessageBoxResult.Yes)
        {
            // After the cancel request, Completed disables both Stop and Save. The timer keeps
            // polling until the server reports Canceled or completion.
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);

            Completed = true;
        }
    }

    private bool CanStopAction()
    {
        // Stop is available only between a confirmed Save and completion or cancellation.
        return !Completed && Processing;
    }
}
