/*
 * Runs a bulk delete of purchase order requests from a progress dialog and polls the server for
 * its progress. InitViewParamsInternal takes the input model and action id from the view params,
 * and InitializeInternal sets the starting item count. After a confirmation, Save starts the
 * delete without awaiting it and starts a 3-second timer. Each tick, plus one immediate call at
 * start, runs CheckState, which reads the action's status by ActionIdentifier and updates the
 * counts, the message and the Processing and Completed flags that CanSave and CanStopAction read.
 * Polling stops on completion, on cancellation, on a duplicate action with no linked id, or when
 * the view is destroyed.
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
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Helpers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Contact;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Tag;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Messaging;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Warehouse;

namespace OMS.ViewModels.PurchaseOrder.RequestsList;
using Dictionary = OMS.Resources.Dictionary;

public class BulkDeletePurchaseOrderRequestsViewModel : EditViewModel
{
    /// <summary>
    /// Reads and cancels background bulk actions by identifier; CheckState and StopAction are its
    /// only users here.
    /// </summary>
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly MessageDialog _messageDialog;
    private readonly PurchaseOrderRequestService _purchaseOrderRequestService;
    /// <summary>
    /// Polling timer with a 3000 ms interval; it is enabled only between StartTimer and StopTimer,
    /// and AutoReset keeps its default of true, so it fires repeatedly.
    /// </summary>
    private readonly Timer _timer;

    /// <summary>
    /// Both counts start from the local item count and are overwritten with the server's
    /// transaction counts once a status arrives.
    /// </summary>
    private long _completedItemsCount;

    private long _allItemsCount;

    /// <summary>
    /// Set by Save when the delete starts; cleared only when the server reports a duplicate action
    /// that has no linked action.
    /// </summary>
    private bool _processing;

    /// <summary>
    /// Set by a completed status or by StopAction and never reset in this class; once set, it
    /// disables both Save and Stop.
    /// </summary>
    private bool _completed;

    private string _progressMessage;

    public BulkDeletePurchaseOrderRequestsViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog, PurchaseOrderRequestService purchaseOrderRequestService) : base(
        validationManager, viewParams, navigationManager, messenger)
    {
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _messageDialog = messageDialog;
        _purchaseOrderRequestService = purchaseOrderRequestService;
        _timer = new Timer
        {
            Interval = 3000
        };
    }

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
    /// Starts as the id from the input model; CheckState may replace it with a linked action's id,
    /// after which every poll and cancel uses the new id.
    /// </summary>
    protected Guid ActionIdentifier { get; set; }

    protected BulkActionProgressModel ActionProgressModel { get; set; }

    protected BulkDeletePurchaseOrderRequestsProgressBarModel InputModel { get; set; }

    /// <summary>
    /// InitializeInternal reads InputModel.Items, so the caller must supply an "InputModel"
    /// parameter; without it both properties keep their defaults.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<BulkDeletePurchaseOrderRequestsProgressBarModel>("InputModel"))
        {
            InputModel = ViewParams.Get<BulkDeletePurchaseOrderRequestsProgressBarModel>("InputModel");
            ActionIdentifier = InputModel.ActionIdentifier;
        }
    }

    /// <summary>
    /// Requires at least one item and no running or finished action. With 0 items, or once Save has
    /// set Processing, this returns false.
    /// </summary>
    protected override bool CanSave(BaseChildControl window)
    {
        return !Processing && AllItemsCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Initial total from the local selection; it is shown until the first status replaces it
        // with AllTransactionCount.
        AllItemsCount = InputModel.Items.Count;

        return true;
    }

    protected override void DestroyInternal()
    {
        StopTimer();

        base.DestroyInternal();
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
        // Declining returns false and leaves every flag and the timer untouched.
        if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return Task.FromResult(false);
        }

        Processing = true;

        // StartTimer runs one CheckState right away, before BulkDelete is called. If that first
        // status is null, it shows "Preparing data".
        StartTimer();

        // Forget starts the delete without awaiting it, so Save returns true at once and progress
        // is known only through polling.
        _purchaseOrderRequestService.BulkDelete(InputModel).Forget();

        return Task.FromResult(true);
    }

    private void StartTimer()
    {
        // Guard against a second start, which would subscribe OnTimerElapsed twice and poll twice
        // per tick.
        if (_timer.Enabled)
        {
            return;
        }

        // The first Elapsed comes only after the 3000 ms interval, so subscribing right after
        // enabling misses nothing; the direct CheckState call covers the wait.
        _timer.Enabled = true;
        _timer.Elapsed += OnTimerElapsed;

        CheckState();
    }

    private void StopTimer()
    {
        // Makes repeated calls from CheckState and DestroyInternal harmless.
        if (!_timer.Enabled)
        {
            return;
        }

        _timer.Elapsed -= OnTimerElapsed;
        _timer.Enabled = false;
    }

    /// <summary>
    /// With no SynchronizingObject set, System.Timers.Timer raises Elapsed on a thread-pool thread,
    /// so CheckState and the notifications it raises run off the UI thread.
    /// </summary>
    private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
    {
        CheckState();
    }

    /// <summary>
    /// async void, so the timer does not wait for it. The checks run in this order: missing status,
    /// duplicate action, cancellation, then progress and completion.
    /// </summary>
    private async void CheckState()
    {
        var progressModel = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

        // A null reply keeps the previous ActionProgressModel, while an empty list sets it to
        // null.
        if (progressModel != null)
        {
            ActionProgressModel = progressModel.FirstOrDefault();
        }

        if (ActionProgressModel == null)
        {
            ProgressMessage = "Preparing data";
        }

        // Another run of the same action exists. With a linked id, polling follows that action
        // from now on; without one, polling ends and the dialog returns to idle. In both cases an
        // info message is shown and this tick skips the count update.
        if (ActionProgressModel?.Status == BulkBackgroundActionStatus.SameActionAlreadyRunning)
        {
            if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
            {
                ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;

                progressModel = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

                if (progressModel != null)
                {
                    ActionProgressModel = progressModel.FirstOrDefault();
                }
            }
            else
            {
                StopTimer();
                Processing = false;
                ProgressMessage = string.Empty;
            }

            _messageDialog.Show($"Bulk delete action already running", MessageType.Info);

            return;
        }

        // Cancellation stops polling and changes the message, but leaves Processing as it was.
        if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
        {
            StopTimer();
            ProgressMessage = "Canceled";

            return;
        }

        // Example: 40 of 120 transactions done gives "Bulk delete Requests: 40 of 120".
        if (ActionProgressModel != null)
        {
            CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
            AllItemsCount = ActionProgressModel.AllTransactionCount;
            ProgressMessage = $"Bulk delete Requests: {CompletedItemsCount} of {AllItemsCount}";
        }

        // Completed stays set once Stop set it; a missing status counts as not completed.
        var isCompleted = ActionProgressModel?.IsCompleted ?? false;
        Completed = Completed || isCompleted;

        if (isCompleted)
        {
            StopTimer();
            ProgressMessage = "Operation Completed";
        }
    }

    /// <summary>
    /// Sets Completed only after the cancel call returns, and does not stop the timer; the next
    /// poll still runs and keeps Completed set.
    /// </summary>
    private async void StopAction()
    {
        if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);

            Completed = true;
        }
    }

    /// <summary>
    /// Stop is available only between Save and completion. Once StopAction sets Completed, it turns
    /// off even before the server reports the cancellation.
    /// </summary>
    private bool CanStopAction()
    {
        return !Completed && Processing;
    }
}
