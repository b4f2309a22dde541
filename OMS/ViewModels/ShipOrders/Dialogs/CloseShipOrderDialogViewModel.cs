/*
 * Runs a bulk close of the ship orders passed in through view parameters, either closing them only
 * or closing them and creating a sale order, and shows progress while the server works. Either
 * close command marks the dialog as processing, starts a three-second polling timer and fires the
 * service call without awaiting it, so the command returns at once. Each poll asks the bulk action
 * status service about the current action identifier and turns the first status returned into
 * counts and a progress message, following a linked identifier when the action was handed to
 * another run. Completion, cancellation or a failed close call stop the timer, and the stop
 * command cancels the action on the server after a yes answer.
 */
using MireDex.Client.Commands;
using OMS.Core.Helpers;
using OMS.Models.Shared;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.ShipOrders.Dialogs.Models;
using OMS.View.Core.Controls.Dialog;
using OMS.Resources;

namespace OMS.ViewModels.ShipOrders.Dialogs;

public class CloseShipOrderDialogViewModel : EditViewModel
    {
        private readonly OMS.Remote.Services.Orders.ShipOrder.ShipOrderService _shipOrderService;
        private readonly OMS.Remote.Services.Orders.OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly OMS.ViewModels.Core.Helpers.MessageDialog _messageDialog;
        /// <summary>
        /// Polling timer whose Elapsed handler is attached only while it is enabled; StartTimer and
        /// StopTimer keep the subscription and Enabled in step, so a second start adds no second
        /// handler.
        /// </summary>
        private readonly System.Timers.Timer _timer;

        private bool _hasLinkedPickOrder;
        private IList<long> _ids;
        /// <summary>
        /// Identifies this dialog's bulk action to the server; it is created once per view model
        /// and sent with the close call, and a poll replaces it with a linked identifier so that
        /// later polls and a cancel target that action.
        /// </summary>
        private Guid _actionIdentifier;
        /// <summary>
        /// Last status seen, kept across polls: a poll that gets a null list keeps the previous
        /// value, while an empty list sets it to null.
        /// </summary>
        private BulkActionProgressModel? _actionProgressModel;
        private long _completedOrdersCount;
        private long _allOrdersCount;
        private bool _processing;
        private bool _completed;
        private string _progressMessage;
        private readonly string _closeTag = "CloseTag";

        public CloseShipOrderDialogViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ShipOrderService shipOrderService, OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _shipOrderService = shipOrderService;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _messageDialog = messageDialog;
            _ids = new List<long>();
            _actionIdentifier = Guid.NewGuid();
            _timer = new System.Timers.Timer { Interval = 3000 };
        }

        /// <summary>
        /// Both close commands are enabled only while neither Processing nor Completed is set, so a
        /// click, which sets Processing, disables them for the rest of the run.
        /// </summary>
        public AsyncDelegateCommand<OMS.View.Core.Controls.Dialog.BaseDialogContent> CloseAndCreateSoCommand => GetAsyncCommand<AsyncDelegateCommand<OMS.View.Core.Controls.Dialog.BaseDialogContent>, OMS.View.Core.Controls.Dialog.BaseDialogContent>(() => CloseAndCreateSoCommand, CloseAndCreateSo, _ => !Completed && !Processing);

        public AsyncDelegateCommand<OMS.View.Core.Controls.Dialog.BaseDialogContent> CloseOnlyCommand => GetAsyncCommand<AsyncDelegateCommand<OMS.View.Core.Controls.Dialog.BaseDialogContent>, OMS.View.Core.Controls.Dialog.BaseDialogContent>(() => CloseOnlyCommand, CloseOnly, _ => !Completed && !Processing);

        /// <summary>
        /// Enabled only while the polling timer runs; each poll, a failed close and StopActionAsync
        /// call RaiseCanExecuteChanged so the button follows _timer.Enabled.
        /// </summary>
        public SimpleAsyncDelegateCommand StopActionCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => StopActionCommand, StopActionAsync, () => _timer.Enabled);

        public long CompletedOrdersCount
        {
            get { return _completedOrdersCount; }
            private set
            {
                if (!Set(ref _completedOrdersCount, value)) return;
                RaisePropertyChanged(nameof(CompletedOrdersCount));
            }
        }

        public long AllOrdersCount
        {
            get { return _allOrdersCount; }
            private set
            {
                if (!Set(ref _allOrdersCount, value)) return;
                RaisePropertyChanged(nameof(AllOrdersCount));
            }
        }

        public bool Processing
        {
            get { return _processing; }
            private set
            {
                if (!Set(ref _processing, value)) return;
                RaisePropertyChanged(nameof(Processing));
            }
        }

        public bool Completed
        {
            get { return _completed; }
            private set
            {
                if (!Set(ref _completed, value)) return;
                RaisePropertyChanged(nameof(Completed));
            }
        }

        public string ProgressMessage
        {
            get { return _progressMessage; }
            private set
            {
                if (!Set(ref _progressMessage, value)) return;
                RaisePropertyChanged(nameof(ProgressMessage));
            }
        }

        public bool HasLinkedPickOrder
        {
            get { return _hasLinkedPickOrder; }
            private set
            {
                if (!Set(ref _hasLinkedPickOrder, value)) return;
                RaisePropertyChanged(nameof(HasLinkedPickOrder));
            }
        }

        /// <summary>
        /// Falls back to 0 whenever IsNotEmpty reports false for the id list.
        /// </summary>
        public int ShipOrdersCount => _ids.IsNotEmpty() ? _ids.Count : 0;

        public CloseShipOrderDialogInputModel? InputParam { get; set; }

        protected override void InitViewParamsInternal()
        {
            // Without an "InputParameter" entry InputParam stays null and InitializeInternal keeps
            // the empty id list created in the constructor.
            if (ViewParams.HasValue<CloseShipOrderDialogInputModel>("InputParameter"))
                InputParam = ViewParams.Get<CloseShipOrderDialogInputModel>("InputParameter");
        }

        protected override void DestroyInternal()
        {
            StopTimer();
            base.DestroyInternal();
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            if (InputParam != null)
            {
                // The ids must be set here before either close command runs, since both send _ids
                // to the service.
                _ids = InputParam.ShipOrderIds;
                HasLinkedPickOrder = InputParam.HasLinkedPickOrder;
            }

            return true;
        }

        /// <summary>
        /// Polling starts before the close call is fired so progress shows while the server works;
        /// the call is not awaited, so the command finishes at once and results arrive only through
        /// the timer.
        /// </summary>
        private Task<bool> CloseAndCreateSo(OMS.View.Core.Controls.Dialog.BaseDialogContent dialog)
        {
            Processing = true;
            StartTimer();
            RunCloseAsync(_shipOrderService.CloseAndCreateSaleOrderAsync(_ids, _actionIdentifier)).Forget();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Same flow as CloseAndCreateSo, but calls the close-only service method with the same ids
        /// and action identifier.
        /// </summary>
        private Task<bool> CloseOnly(OMS.View.Core.Controls.Dialog.BaseDialogContent dialog)
        {
            Processing = true;
            StartTimer();
            RunCloseAsync(_shipOrderService.CloseAsync(_ids, _actionIdentifier)).Forget();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Awaits a close call already started by a command; on failure it stops polling, clears
        /// Processing so the close commands re-enable, shows the exception message as progress text
        /// and refreshes the stop command before rethrowing.
        /// </summary>
        private async Task RunCloseAsync(Task closeTask)
        {
            try
            {
                await closeTask;
            }
            catch (Exception ex)
            {
                StopTimer();
                Processing = false;
                ProgressMessage = ex.Message;
                StopActionCommand.RaiseCanExecuteChanged();
                throw;
            }
        }

        private void StartTimer()
        {
            if (_timer.Enabled) return;

            _timer.Enabled = true;
            _timer.Elapsed += OnTimerElapsed;

            // One status check runs at once instead of waiting for the first three-second
            // interval.
            CheckStateAsync().Forget();
        }

        private void OnTimerElapsed(object? sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            CheckStateAsync().Forget();
        }

        private void StopTimer()
        {
            if (!_timer.Enabled) return;

            _timer.Elapsed -= OnTimerElapsed;
            _timer.Enabled = false;
        }

        /// <summary>
        /// Reads the status for the current action identifier and takes one of three paths: handed
        /// to another run, canceled, or normal progress.
        /// </summary>
        private async Task CheckStateAsync()
        {
            var state = await _orderBulkActionStatusService.GetBulkActionStatus(_actionIdentifier);
            if (state != null)
                _actionProgressModel = state.FirstOrDefault();

            // No status is known yet, either before the server has recorded the action or after an
            // empty reply.
            if (_actionProgressModel == null)
                ProgressMessage = "Preparing data";

            if (_actionProgressModel?.Status == BulkBackgroundActionStatus.SkippedToOtherThread)
            {
                // A non-empty linked identifier means this close joined an action already running;
                // polling switches to that identifier and reads its status in the same pass, while
                // the timer keeps going.
                if (_actionProgressModel.LinkedActionIdentifier != Guid.Empty)
                {
                    _actionIdentifier = _actionProgressModel.LinkedActionIdentifier;

                    state = await _orderBulkActionStatusService.GetBulkActionStatus(_actionIdentifier);

                    if (state != null)
                        _actionProgressModel = state.FirstOrDefault();
                }
                else
                {
                    // With no linked identifier there is nothing to follow, so polling stops and
                    // the dialog returns to idle, which re-enables the close commands.
                    StopTimer();
                    Processing = false;
                    ProgressMessage = string.Empty;
                }

                _messageDialog.Show("Bulk close action already running", MessageType.Info);
            }
            else if (_actionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
            {
                // Cancel stops polling but leaves Processing and Completed as they are.
                StopTimer();
                ProgressMessage = "Canceled";
            }
            else
            {
                if (_actionProgressModel != null)
                {
                    // Example: a status with CompletedTransactionCount 4 and AllTransactionCount
                    // 10 gives the message "Bulk close orders: 4 of 10".
                    CompletedOrdersCount = _actionProgressModel.CompletedTransactionCount;
                    AllOrdersCount = _actionProgressModel.AllTransactionCount;
                    ProgressMessage = $"Bulk close orders: {CompletedOrdersCount} of {AllOrdersCount}";
                }

                // A poll only sets Completed, never clears it, so a later poll that reports
                // IsCompleted false keeps it.
                if (_actionProgressModel?.IsCompleted ?? false)
                {
                    Completed = true;
                    StopTimer();
                    ProgressMessage = "Operation Completed";
                }
            }

            // Needed after every branch because the stop command's can-execute reads
            // _timer.Enabled, which the branches above may have changed.
            StopActionCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Asks for confirmation; on yes it cancels whatever identifier is current, which may be a
        /// linked one taken over by a poll, and marks the dialog completed so the close commands
        /// stay disabled.
        /// </summary>
        private async Task StopActionAsync()
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                await _orderBulkActionStatusService.CancelAction(_actionIdentifier);
                Completed = true;
                Processing = false;
            }

            StopActionCommand.RaiseCanExecuteChanged();
        }
    }
