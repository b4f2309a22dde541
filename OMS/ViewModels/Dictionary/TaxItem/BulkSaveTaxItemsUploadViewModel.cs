/*
 * Runs and monitors a server-side bulk create/update of imported tax items. InitViewParamsInternal
 * takes the rows and an action identifier from the view parameters. After a Yes confirmation, Save
 * starts polling and sends all rows in one BulkCreateAsync call. Polling runs CheckState at once
 * and then every 3 seconds. CheckState reads the action's status, follows a linked action
 * identifier when a New status carries one, and updates the counts, message and Completed flag
 * that the commands' can-execute checks read. StopAction asks the server to cancel the current
 * identifier. The timer stops on completion, on cancellation, on a New status without a linked
 * action, or when the view is destroyed.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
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
using TimerElapsedEventArgs = System.Timers.ElapsedEventArgs;

namespace OMS.ViewModels.Dictionary.TaxItem
{
	public class BulkSaveTaxItemsUploadViewModel : EditViewModel
	{
		private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
		private readonly MessageDialog _messageDialog;
		private readonly TaxItemService _taxItemService;

		/// <summary>
		/// The server action being tracked; CheckState may replace it with a linked identifier,
		/// after which polling and cancellation both use the new one.
		/// </summary>
		private Guid _actionIdentifier;
		/// <summary>
		/// Polls every 3000 ms while enabled; StartTimer and StopTimer change the Elapsed
		/// subscription together with Enabled, so the handler is attached at most once.
		/// </summary>
		private readonly Timer _timer;

		/// <summary>
		/// Last status read from the server; it is kept when a poll returns null, so CheckState
		/// then works from the previous status.
		/// </summary>
		private BulkActionProgressModel _actionProgressModel;
		private IList<TaxItemExcelDto> _inputModel;

		private long _completedItemsCount;
		private long _allItemsCount;

		private bool _processing;
		private bool _completed;
		private string _progressMessage;

		public BulkSaveTaxItemsUploadViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger
			, OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog, TaxItemService taxItemService)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_orderBulkActionStatusService = orderBulkActionStatusService;
			_messageDialog = messageDialog;
			_taxItemService = taxItemService;
			_timer = new Timer { Interval = 3000 };
		}

		public DelegateCommand StopActionCommand => GetCommand(() => StopActionCommand, StopAction, CanStopAction);


		public long CompletedItemsCount
		{
			get => _completedItemsCount;
			private set => SetProperty(ref _completedItemsCount, value);
		}

		public long AllItemsCount
		{
			get => _allItemsCount;
			private set => SetProperty(ref _allItemsCount, value);
		}

		public bool Processing
		{
			get => _processing;
			private set => SetProperty(ref _processing, value);
		}

		public bool Completed
		{
			get => _completed;
			private set => SetProperty(ref _completed, value);
		}

		public string ProgressMessage
		{
			get => _progressMessage;
			private set => SetProperty(ref _progressMessage, value);
		}

		protected override void InitViewParamsInternal()
		{
			_inputModel = ViewParams.Get<IList<TaxItemExcelDto>>("InputModel");
			_actionIdentifier = ViewParams.Get<Guid>("InputParameter");
		}

		protected override async Task<bool> InitializeInternal()
		{
			await base.InitializeInternal();
			// Seeds the total from the imported rows, so CanSave allows a save only when there is
			// at least one row; polling later overwrites it with the server's count.
			AllItemsCount = _inputModel.Count;
			return true;
		}

		protected override void DestroyInternal()
		{
			// Stops polling so no status request starts after the view is gone.
			StopTimer();
			base.DestroyInternal();
		}

		protected override async Task<bool> Save(BaseChildControl window)
		{
			var result = _messageDialog.Show(OMS.Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo);
			if (result != MessageBoxResult.Yes)
			{
				return false;
			}

			// Set before the request so that Save is disabled and Stop enabled while the bulk call
			// is still running.
			Processing = true;

			// Polling starts before BulkCreateAsync is awaited, so progress shows while the
			// request runs.
			StartTimer();

			await _taxItemService.BulkCreateAsync(new BulkCreateTaxItemsDto
			{
				TaxItems = _inputModel,
				ActionIdentifier = _actionIdentifier
			});

			return true;
		}


		protected override bool CanSave(BaseChildControl window)
		{
			return !Processing && AllItemsCount > 0 && !Completed;
		}


		private void StartTimer()
		{
			// A second call while running returns here, which keeps Elapsed from getting a second
			// handler.
			if (_timer.Enabled) { return; }

			_timer.Enabled = true;
			_timer.Elapsed += OnTimerElapsed;
			// Polls once right away instead of waiting out the first 3-second interval.
			CheckState().Forget();
		}

		private void StopTimer()
		{
			if (!_timer.Enabled) { return; }

			_timer.Elapsed -= OnTimerElapsed;
			_timer.Enabled = false;
		}

		private void OnTimerElapsed(object sender, TimerElapsedEventArgs elapsedEventArgs)
		{
			CheckState().Forget();
		}

		private async Task CheckState()
		{
			var transactionStatusModels = await _orderBulkActionStatusService.GetBulkActionStatus(_actionIdentifier);

			if (transactionStatusModels != null)
			{
				_actionProgressModel = transactionStatusModels.FirstOrDefault();
			}

			if (_actionProgressModel == null)
			{
				ProgressMessage = "Preparing data";
			}

			// New with a linked identifier means the work continues under another action, which is
			// fetched at once. Without one, this branch ends processing, clears the message and
			// warns that an action is already running.
			if (_actionProgressModel?.Status == BulkBackgroundActionStatus.New)
			{
				if (_actionProgressModel.LinkedActionIdentifier != Guid.Empty)
				{
					_actionIdentifier = _actionProgressModel.LinkedActionIdentifier;
					transactionStatusModels = await _orderBulkActionStatusService.GetBulkActionStatus(_actionIdentifier);

					if (transactionStatusModels != null)
					{
						_actionProgressModel = transactionStatusModels.FirstOrDefault();
					}
				}
				else
				{
					StopTimer();
					Processing = false;
					ProgressMessage = string.Empty;

					_messageDialog.Show("Bulk approve action already running", MessageType.Warning);
				}
			}
			else if (_actionProgressModel?.Status == BulkBackgroundActionStatus.Stopped)
			{
				StopTimer();
				ProgressMessage = "Canceled";
			}
			else
			{
				if (_actionProgressModel != null)
				{
					CompletedItemsCount = _actionProgressModel.CompletedTransactionCount;
					// Replaces the row count taken from the input with the server's total.
					AllItemsCount = _actionProgressModel.AllTransactionCount;
					ProgressMessage = $"Bulk create/update tax items: {CompletedItemsCount} of {AllItemsCount}";
				}

				var isCompleted = _actionProgressModel?.IsCompleted ?? false;
				// Completed only goes from false to true here, so a later poll without a completed
				// status cannot clear it; StopAction also sets it.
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
			var result = _messageDialog.Show(OMS.Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo);
			if (result != MessageBoxResult.Yes) { return; }

			// Cancels whatever identifier is current, which may be the linked one adopted by
			// CheckState; Completed then disables both Stop and Save.
			await _orderBulkActionStatusService.CancelAction(_actionIdentifier);
			Completed = true;
		}

		private bool CanStopAction()
		{
			return !Completed && Processing;
		}


	}
}
