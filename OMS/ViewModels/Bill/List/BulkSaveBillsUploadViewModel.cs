/*
 * Submits a batch of bill-creation items to a bill service and then polls a status service every
 * three seconds to show progress. Save asks for confirmation, sets Processing, starts the timer
 * (which also polls once at once) and fires the bulk create without awaiting it. Each poll reads
 * the action's progress model, may switch to a linked action identifier, and stops the timer on
 * cancellation, on completion, or on a running action with no linked identifier. StopAction asks
 * for confirmation and cancels the action under its current identifier. Destroying the view
 * unsubscribes and disables the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared;
using OMS.Models.Shared.Bill;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.Bill;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using UserMessages = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Bill.List
{
  public class BulkSaveBillsUploadViewModel : EditViewModel
  {
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly MessageDialog _messageDialog;
    private readonly BillService _billService;
    private readonly Timer _timer;

    public BulkSaveBillsUploadViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, 
      OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog, BillService billService)
      : base(validationManager, viewParams, navigationManager, messenger)
    {
      _orderBulkActionStatusService = orderBulkActionStatusService;
      _messageDialog = messageDialog;
      // The timer is created disabled and is subscribed only while enabled.
      _timer = new Timer
      {
        Interval = 3000,
      };
      _billService = billService;
    }

    public DelegateCommand StopActionCommand =>
      GetCommand(
        () => StopActionCommand,
        StopAction,
        CanStopAction
      );

    private long _completedItemsCount;
    public long CompletedItemsCount { get => _completedItemsCount; private set => SetProperty(() => CompletedItemsCount, ref _completedItemsCount, value); }

    private long _allItemsCount;
    public long AllItemsCount { get => _allItemsCount; private set => SetProperty(() => AllItemsCount, ref _allItemsCount, value); }

    /// <summary>
    /// Processing becomes true in Save and becomes false only when a poll finds a running action
    /// with no linked identifier.
    /// </summary>
    public bool Processing { get; private set; }

    /// <summary>
    /// Once true, Completed stays true, because StopAction sets it and CheckState only ORs into it.
    /// </summary>
    public bool Completed { get; private set; }

    private string _progressMessage;
    public string ProgressMessage { get => _progressMessage; private set => SetProperty(() => ProgressMessage, ref _progressMessage, value); }

    /// <summary>
    /// Starts as the view parameter but may be replaced by a linked identifier during polling, and
    /// cancellation uses whichever value is current.
    /// </summary>
    protected Guid ActionIdentifier { get; set; }

    protected BulkActionProgressModel ActionProgressModel { get; set; }

    protected IList<BulkCreateBillsModel> InputModel { get; set; }

    protected override void InitViewParamsInternal()
    {
      InputModel = ViewParams.Get<IList<BulkCreateBillsModel>>("InputModel");
      ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
    }

    protected override bool CanSave(BaseChildControl window)
    {
      // Saving is allowed only before processing starts, with at least one group, and before
      // completion.
      return !Processing && AllItemsCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
      await base.InitializeInternal();

      // Counts distinct BillNumber and VendorId pairs, so three items where two share both values
      // give 2. Later polls overwrite this with the server's AllTransactionCount.
      AllItemsCount = InputModel
        .GroupBy(x => new
        {
          x.BillNumber,
          x.VendorId
        })
        .Count();

      return true;
    }

    protected override void DestroyInternal()
    {
      StopTimer();
      base.DestroyInternal();
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
      var result = _messageDialog.Show(UserMessages.m_areYouSure, MessageType.Question);

      // Any answer other than Yes returns false without starting anything.
      if (result != System.Windows.MessageBoxResult.Yes)
        return Task.FromResult(false);

      Processing = true;

      StartTimer();

      // The create task is discarded by Forget, so this view sees its progress only through
      // polling.
      _billService.BulkCreate(new BulkCreateBillsProgressBarModel
      {
        Items = InputModel,
        ActionIdentifier = ActionIdentifier
      }).Forget();

      return Task.FromResult(true);
    }

    private void StartTimer()
    {
      // This guard keeps OnTimerElapsed from being subscribed twice.
      if (_timer.Enabled)
        return;

      _timer.Enabled = true;
      _timer.Elapsed += OnTimerElapsed;

      // Polls at once instead of waiting for the first three-second tick.
      CheckState().Forget();
    }

    private void StopTimer()
    {
      if (!_timer.Enabled)
        return;

      _timer.Elapsed -= OnTimerElapsed;
      _timer.Enabled = false;
    }

    private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
    {
      CheckState().Forget();
    }

    /// <summary>
    /// Runs on the timer thread as well as on the caller's thread. Its callers forget the task, so
    /// an exception from the status service ends only that poll and the next tick polls again.
    /// </summary>
    private async Task CheckState()
    {
      var actions = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

      // A null result keeps the previous model, while an empty list yields null.
      if (actions != null)
        ActionProgressModel = actions.FirstOrDefault();

      if (ActionProgressModel == null)
      {
        ProgressMessage = "Preparing data";
      }

      if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Running)
      {
        // A running action with a linked identifier switches polling to that action and fetches
        // its status at once, and the timer keeps running.
        if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
        {
          ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;

          var newActions = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

          if (newActions != null)
            ActionProgressModel = newActions.FirstOrDefault();
        }
        else
        {
          StopTimer();
          Processing = false;
          ProgressMessage = string.Empty;
        }

        // This warning appears on every poll that sees Running, in both branches.
        _messageDialog.Show("Bulk import action already running", MessageType.Warning);
      }
      else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
      {
        StopTimer();
        ProgressMessage = "Canceled";
      }
      else
      {
        // Any other status, or no model at all, lands here.
        if (ActionProgressModel != null)
        {
          CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
          AllItemsCount = ActionProgressModel.AllTransactionCount;

          ProgressMessage = $"Bulk create bills: {CompletedItemsCount} of {AllItemsCount}";
        }

        var isCompleted = ActionProgressModel?.IsCompleted ?? false;
        Completed = Completed || isCompleted;

        // The timer stops only on this poll's completion flag, not on the latched Completed value.
        if (isCompleted)
        {
          StopTimer();
          ProgressMessage = "Operation Completed";
        }
      }
    }

    private async void StopAction()
    {
      var result = _messageDialog.Show(UserMessages.m_areYouSure, MessageType.Question);

      if (result != System.Windows.MessageBoxResult.Yes)
        return;

      // Completed is set only after the cancel call returns. Because the method is async void,
      // nothing awaits it.
      await _orderBulkActionStatusService.CancelAction(ActionIdentifier);

      Completed = true;
    }

    private bool CanStopAction()
    {
      // Stopping is offered only while processing and not yet completed.
      return !Completed && Processing;
    }

  }
}
