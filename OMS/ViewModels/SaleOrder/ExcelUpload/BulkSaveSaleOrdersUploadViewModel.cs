/*
 * Runs a confirmed bulk creation of sale orders from uploaded rows and shows its progress by
 * polling a status service every three seconds. Save asks for confirmation, marks the view as
 * processing, starts the timer and launches the create call without awaiting it. Timer ticks call
 * CheckState, which lets only one poll run at a time; CheckStateCore reads the status for
 * ActionIdentifier and updates the counts, the message and the completed flag, and it stops the
 * timer when the action is canceled or finished. StopAction asks the service to cancel the action
 * identified by ActionIdentifier.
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
using OMS.Models.Shared;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.SaleOrder.CreateNewSaleOrder;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.ExcelUpload;

public class BulkSaveSaleOrdersUploadViewModel : EditViewModel
{
	private readonly OrderBulkActionStatusService _orderBulkActionStatusService;

	private readonly MessageDialog _messageDialog;

	private readonly SaleOrderService _saleOrderService;

	private readonly Timer _timer;

	private long _completedItemsCount;

	private long _allItemsCount;

	private bool _processing;

	private bool _completed;

	private string _progressMessage;

	/// <summary>
	/// Reentrancy flag for CheckState: 1 while a poll is running, 0 otherwise.
	/// </summary>
	private int _checkingState;

	public DelegateCommand StopActionCommand => GetCommand<DelegateCommand>(() => StopActionCommand, StopAction, CanStopAction);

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

	protected Guid ActionIdentifier { get; set; }

	protected BulkActionProgressModel ActionProgressModel { get; set; }

	protected IList<SaleOrderInfo> InputModel { get; set; }

	public BulkSaveSaleOrdersUploadViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog, SaleOrderService saleOrderService)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_orderBulkActionStatusService = orderBulkActionStatusService;
		_messageDialog = messageDialog;
		// Created disabled; StartTimer enables it and attaches the Elapsed handler.
		_timer = new Timer
		{
			Interval = 3000.0
		};
		_saleOrderService = saleOrderService;
	}

	protected override void InitViewParamsInternal()
	{
		InputModel = ViewParams.Get<IList<SaleOrderInfo>>("InputModel");
		ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
	}

	protected override bool CanSave(BaseChildControl window)
	{
		if (!Processing && AllItemsCount > 0)
		{
			// Saving is allowed only when nothing is running, there is at least one order, and no
			// run has completed yet.
			return !Completed;
		}
		return false;
	}

	protected override async Task<bool> InitializeInternal()
	{
		await base.InitializeInternal();
		// Counts distinct order numbers rather than rows, so 5 rows spread over 2 SONumber values
		// give 2; polling later replaces this with the server's transaction count.
		AllItemsCount = InputModel.GroupBy((SaleOrderInfo x) => x.SONumber).Count();
		return true;
	}

	protected override void DestroyInternal()
	{
		// Detaches the tick handler so that polling stops once the view is destroyed.
		StopTimer();
		base.DestroyInternal();
	}

	protected override Task<bool> Save(BaseChildControl window)
	{
		if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
		{
			// Any answer other than Yes leaves the state untouched and reports that nothing was
			// saved.
			return Task.FromResult(result: false);
		}
		Processing = true;
		// Polling starts before the create call is launched, so status checks begin right away.
		StartTimer();
		// The task is not awaited, so Save returns true at once; failures are handled inside
		// RunBulkCreateAsync.
		RunBulkCreateAsync(new BulkCreateSaleOrdersProgressBarModel
		{
			Items = InputModel,
			ActionIdentifier = ActionIdentifier
		}).Forget();
		return Task.FromResult(result: true);
	}

	private async Task RunBulkCreateAsync(BulkCreateSaleOrdersProgressBarModel model)
	{
		try
		{
			await _saleOrderService.BulkCreate(model);
		}
		catch (Exception ex)
		{
			// On failure the view returns to an idle state, so CanSave allows another attempt.
			StopTimer();
			Processing = false;
			ProgressMessage = string.Empty;
			_messageDialog.Show(ex.Message, MessageType.Warning);
		}
	}

	private void StartTimer()
	{
		// The guard keeps the handler from being attached twice when StartTimer runs again.
		if (!_timer.Enabled)
		{
			_timer.Enabled = true;
			_timer.Elapsed += OnTimerElapsed;
			// Polls once right away instead of waiting for the first three-second tick.
			CheckState();
		}
	}

	private void StopTimer()
	{
		if (_timer.Enabled)
		{
			_timer.Elapsed -= OnTimerElapsed;
			_timer.Enabled = false;
		}
	}

	private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
	{
		CheckState();
	}

	private async void CheckState()
	{
		// If a previous poll is still awaiting, this tick is skipped rather than overlapping it.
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
			// A failed poll is retried on the next tick.
		}
		finally
		{
			// Cleared in finally, so the next tick can poll even after an exception.
			System.Threading.Interlocked.Exchange(ref _checkingState, 0);
		}
	}

	private async Task CheckStateCore()
	{
		IList<BulkActionProgressModel> models = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
		if (models != null)
		{
			// When the service returns null, the previous snapshot is kept.
			ActionProgressModel = models.FirstOrDefault();
		}
		if (ActionProgressModel == null)
		{
			ProgressMessage = "Preparing data";
		}
		if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Pending)
		{
			// A linked identifier replaces ActionIdentifier, so later polls and StopAction use the
			// linked action; the warning below is shown on both branches.
			if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
			{
				ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
				models = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
				if (models != null)
				{
					ActionProgressModel = models.FirstOrDefault();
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
			StopTimer();
			ProgressMessage = "Canceled";
		}
		else
		{
			if (ActionProgressModel != null)
			{
				// For example, a snapshot with 3 completed of 10 shows "Bulk create/update sale
				// orders: 3 of 10".
				CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
				AllItemsCount = ActionProgressModel.AllTransactionCount;
				ProgressMessage = $"Bulk create/update sale orders: {CompletedItemsCount} of {AllItemsCount}";
			}
			var isCompleted = ActionProgressModel?.IsCompleted ?? false;
			// Latches: once Completed is true, a later snapshot cannot reset it.
			Completed = Completed || isCompleted;
			if (isCompleted)
			{
				StopTimer();
				ProgressMessage = "Operation Completed";
			}
		}
	}

	private async void StopAction()
	{
		if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
		{
			await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
			// Marking the run completed disables both the stop command and saving.
			Completed = true;
		}
	}

	private bool CanStopAction()
	{
		if (!Completed)
		{
			// Stopping is offered only while a run is in progress and not yet completed.
			return Processing;
		}
		return false;
	}
}
