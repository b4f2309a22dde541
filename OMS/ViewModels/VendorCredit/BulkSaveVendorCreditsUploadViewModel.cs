/*
 * Runs one bulk creation of vendor credits in the background and shows its progress until it
 * completes, is cancelled or is found to duplicate a running action. Save asks for confirmation,
 * starts the timer and fires the bulk create without waiting for it. The timer then polls the
 * status service every three seconds through CheckState and CheckStateCore. Those polls update the
 * counters, the progress message and the Completed flag. ActionIdentifier ties the create request,
 * every status poll and the cancel request to the same action. InitializeInternal reads
 * InputModel.Count, so InputModel must already be set by InitViewParamsInternal.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared;
using OMS.Models.Shared.VendorCredit;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.VendorCredit;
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
using System.Windows;
using Timer = System.Timers.Timer;

namespace OMS.ViewModels.VendorCredit;

public class BulkSaveVendorCreditsUploadViewModel : EditViewModel
{
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly MessageDialog _messageDialog;
    /// <summary>
    /// Created disabled, so nothing polls until StartTimer. Its Elapsed handler runs apart from the
    /// UI flow, so ticks can overlap.
    /// </summary>
    private readonly Timer _timer;
    private readonly VendorCreditService _vendorCreditService;

    private long _completedItemsCount;
    private long _allItemsCount;
    private bool _processing;
    private bool _completed;
    private string _progressMessage;
    /// <summary>
    /// 0 means no poll is running and 1 means a poll is in progress; it is switched only through
    /// Interlocked.Exchange.
    /// </summary>
    private int _checkingState;

    public BulkSaveVendorCreditsUploadViewModel(IValidationManager validationManager, 
        ViewParams viewParams, 
        NavigationManager navigationManager, 
        Messenger messenger, 
        OrderBulkActionStatusService orderBulkActionStatusService,
        MessageDialog messageDialog, 
        VendorCreditService vendorCreditService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _messageDialog = messageDialog;
        _timer = new Timer
        {
            Interval = 3000,
        };
        _vendorCreditService = vendorCreditService;
    }

    /// <summary>
    /// Enabled only while a run is processing and not yet completed (CanStopAction).
    /// </summary>
    public DelegateCommand StopActionCommand => GetCommand(() => StopActionCommand, StopAction, CanStopAction);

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

    public string ProgressMessage
    {
        get => _progressMessage;
        private set
        {
            _progressMessage = value;
            RaisePropertyChanged(() => ProgressMessage);
        }
    }

    /// <summary>
    /// Sent with the bulk create and used for every status query and cancel; CheckStateCore can
    /// replace it with a linked action's identifier.
    /// </summary>
    protected Guid ActionIdentifier { get; set; }

    protected BulkActionProgressModel ActionProgressModel { get; set; }

    protected IList<BulkCreateVendorCreditsModel> InputModel { get; set; }

    protected override void InitViewParamsInternal()
    {
        InputModel = ViewParams.Get<IList<BulkCreateVendorCreditsModel>>("InputModel");
        ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
    }

    protected override bool CanSave(BaseChildControl? window)
    {
        // Save can run once only: it is disabled during processing, after completion, or when the
        // input list is empty.
        return !Processing && AllItemsCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        // Gives the total before the server reports; later polls overwrite it with
        // AllTransactionCount.
        AllItemsCount = InputModel.Count;
        return true;
    }

    protected override void DestroyInternal()
    {
        // Unsubscribes the handler, so no poll runs after the view is destroyed.
        StopTimer();
        base.DestroyInternal();
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question,
                MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            // Answering No starts nothing and leaves the timer off.
            return await Task.FromResult(false);
        }

        Processing = true;

        // Started before the request, so the first poll may find no status yet and show "Preparing
        // data".
        StartTimer();

        // Not awaited: Save returns right after dispatch, and progress is known only from polling.
        _vendorCreditService.BulkCreate(new BulkCreateVendorCreditsProgressBarModel
        {
            Items = InputModel,
            ActionIdentifier = ActionIdentifier
        }).Forget();
        return await Task.FromResult(true);
    }

    private void StartTimer()
    {
        // Guards against subscribing OnTimerElapsed twice when StartTimer is called again.
        if (_timer.Enabled)
        {
            return;
        }
        _timer.Enabled = true;

        _timer.Elapsed += OnTimerElapsed;

        // Polls once at once instead of waiting for the first 3-second tick.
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

    /// <summary>
    /// async void: exceptions from the status service end only the current poll, and a tick that
    /// comes while a poll still runs is skipped. An earlier ActionProgressModel is kept when the
    /// service returns null.
    /// </summary>
    private async void CheckState()
    {
        // Exchange returns the old value; 1 means another poll holds the flag, so this call
        // returns without polling.
        if (System.Threading.Interlocked.Exchange(ref _checkingState, 1) == 1)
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
            // Reset in finally, so a failed poll cannot block all later polls.
            System.Threading.Interlocked.Exchange(ref _checkingState, 0);
        }
    }

    private async Task CheckStateCore()
    {
        // Holds status models despite its name; only the first entry is used.
        var actionIdentifiers = await _orderBulkActionStatusService.GetBulkActionStatus( ActionIdentifier);

        if (actionIdentifiers != null)
        {
            ActionProgressModel = actionIdentifiers
                .FirstOrDefault();
        }

        if (ActionProgressModel == null)
        { 
            ProgressMessage = "Preparing data";
        }

        if (ActionProgressModel?.Status == BulkBackgroundActionStatus.SameActionAlreadyRunning)
        {
            // The duplicate run is followed: later polls and StopAction target the linked action,
            // and its status is fetched at once. The timer keeps running.
            if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
            {
                ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;

                actionIdentifiers = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

                if (actionIdentifiers != null)
                {
                    ActionProgressModel = actionIdentifiers.FirstOrDefault();
                }
            }
            else
            {
                // With no linked action there is nothing to follow, so polling ends and the view
                // returns to its idle state.
                StopTimer();
                Processing = false;
                ProgressMessage = string.Empty;
            }

            _messageDialog.Show("Bulk import action already running", MessageType.Warning);
        }
        else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
        {
            // Polling ends; counts keep their last values.
            StopTimer();
            ProgressMessage = "Canceled";
        }
        else
        {
            if (ActionProgressModel != null)
            {
                CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
                AllItemsCount = ActionProgressModel.AllTransactionCount;
                // Example: 40 completed of 100 gives "Bulk create vendor credits: 40 of 100".
                ProgressMessage = $"Bulk create vendor credits: {CompletedItemsCount} of {AllItemsCount}";
            }

            var isCompleted = ActionProgressModel?.IsCompleted ?? false;
            // Sticky: once true it stays true even if a later status is not completed. A null
            // status counts as not completed.
            Completed = Completed || isCompleted;
            if (isCompleted)
            {
                StopTimer();
                // Replaces the count message set just above.
                ProgressMessage = "Operation Completed";
            }
        }
    }

    private async void StopAction()
    {
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question,
                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
            // Set only after CancelAction returns; this disables StopActionCommand and Save, while
            // the timer keeps polling until a Canceled status stops it.
            Completed = true;
        }
    }

    private bool CanStopAction()
    {
        return !Completed && Processing;
    }
}
