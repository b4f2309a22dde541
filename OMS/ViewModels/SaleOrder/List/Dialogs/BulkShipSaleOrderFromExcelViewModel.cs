/*
 * Runs a bulk ship of sale order items from Excel rows as a confirmable dialog action and polls
 * the server for its progress. The input rows come from view parameters, and initialization
 * assigns a fresh action identifier that ties the ship request to its status queries and to
 * cancellation. Save asks for confirmation, starts a three-second polling timer, sends every row
 * with that identifier, and opens the import message dialog if any returned row is flagged as an
 * error. Each poll updates the counts and the message, follows a linked action when the server
 * reports the same action already running, and stops the timer on cancellation or completion.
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
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.ImportMessage;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.SaleOrder.BulkActions;
using OMS.Navigation;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Resources;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using ViewParams = MireDex.Client.Utils.ViewParams;

namespace OMS.ViewModels.SaleOrder.List.Dialogs
{
    public class BulkShipSaleOrderFromExcelViewModel : EditViewModel
    {
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly MessageDialog _messageDialog;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Polls every 3000 ms. Its Elapsed handler is attached only between StartTimer and
        /// StopTimer.
        /// </summary>
        private readonly Timer _timer;

        private long _completedItemsCount;
        private long _allItemsCount;
        private bool _processing;
        private bool _completed;
        private string? _progressMessage;

        public BulkShipSaleOrderFromExcelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, OrderBulkActionStatusService orderBulkActionStatusService,
            MessageDialog messageDialog, SaleOrderItemService saleOrderItemService, NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _messageDialog = messageDialog;
            _timer = new()
            {
                Interval = 3000
            };
            _saleOrderItemService = saleOrderItemService;
            _navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// The stop command is enabled only while processing is under way and the action has not
        /// completed.
        /// </summary>
        public SimpleAsyncDelegateCommand StopActionCommand => GetAsyncCommand(() => StopActionCommand, StopAction, CanStopAction);

        public long CompletedItemsCount { get => _completedItemsCount; set { _completedItemsCount = value; RaisePropertyChanged(nameof(CompletedItemsCount), false); } }

        public long AllItemsCount { get => _allItemsCount; set { _allItemsCount = value; RaisePropertyChanged(nameof(AllItemsCount), false); } }

        public bool Processing { get => _processing; set { _processing = value; RaisePropertyChanged(nameof(Processing), false); } }

        public bool Completed { get => _completed; set { _completed = value; RaisePropertyChanged(nameof(Completed), false); } }

        public string? ProgressMessage { get => _progressMessage; set { _progressMessage = value; RaisePropertyChanged(nameof(ProgressMessage), false); } }

        /// <summary>
        /// CheckState can replace this identifier with a linked one, and later polls and
        /// cancellation then use that new value.
        /// </summary>
        protected Guid ActionIdentifier { get; set; }

        protected BulkActionProgressModel? ActionProgressModel { get; set; }

        protected IList<ShipSaleOrderByExcelInfo> InputModel { get; set; }

        protected override void InitViewParamsInternal()
        {
            InputModel = ViewParams.Get<IList<ShipSaleOrderByExcelInfo>>("InputModel");
            // InitializeInternal also assigns ActionIdentifier, using a new Guid.
            ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Blocks Save while a run is in progress, after completion, and when there is nothing
            // to ship. For example, an empty input list gives AllItemsCount 0, so Save stays
            // disabled.
            return !Processing && AllItemsCount > 0 && !Completed;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            ActionIdentifier = Guid.NewGuid();
            // This is the initial total taken from the input rows. Polls later overwrite it with
            // the server's AllTransactionCount.
            AllItemsCount = InputModel.Count;

            return true;
        }

        protected override void DestroyInternal()
        {
            // Stopping the timer here detaches the handler, so no further polls start after the
            // view is destroyed.
            StopTimer();
            base.DestroyInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // Declining the confirmation returns false and sends nothing to the server.
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return false;
            }

            Processing = true;
            // The timer starts before the ship request is awaited, so progress is polled while the
            // server works. StartTimer also runs one check immediately.
            StartTimer();
            IList<ShipSaleOrderByExcelInfo>? invalidInfo = await _saleOrderItemService.BulkShipFromExcel(new BulkShipSaleOrderItemsFromExcelModel() { Items = InputModel, ActionIdentifier = ActionIdentifier });

            // Only rows whose Error equals true count as failures. When there are none, no dialog
            // is shown.
            if (invalidInfo.Any(x => x.Error == true))
            {
                var importResult = new ImportMessageModel()
                {
                    Type = ExcelUploadObjectType.ShipSaleOrderByExcel,
                    ErrorMessage = Resources.Dictionary.m_ImportShipSaleOrderItemByExcelErrorMessage,
                    BaseErrorMessage = Resources.Dictionary.m_BaseImportShipSaleOrderItemByExcelOErrorMessage,
                    ImportResult = invalidInfo
                };

                // The error result replaces the input rows under the same "InputModel" key in this
                // view's parameters, and then the dialog is opened.
                ViewParams["InputModel"] = importResult;
                _navigationExplorer.ShowImportMessageDialog();
            }


            // Returns true even when errors were reported. Polling keeps running until a poll sees
            // cancellation or completion.
            return true;
        }

        private void StartTimer()
        {
            // Returning early here keeps OnTimerElapsed from being subscribed twice.
            if (_timer.Enabled)
            {
                return;
            }

            _timer.Enabled = true;
            _timer.Elapsed += OnTimerElapsed;
            // The first check runs right away and is not awaited, so the first status does not
            // have to wait the full interval.
            _ = CheckState();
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

        private void OnTimerElapsed(object? sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Each tick starts a check without awaiting it.
            _ = CheckState();
        }

        private async Task CheckState()
        {
            var status = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

            if (status != null)
            {
                // When the service returns null, the previous progress model is kept; otherwise
                // the first entry is used.
                ActionProgressModel = status.FirstOrDefault();
            }

            if (ActionProgressModel == null)
            {
                // There is no status yet, so the dialog shows a placeholder message and polling
                // continues.
                ProgressMessage = @"Preparing data";
                return;
            }

            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.SameActionAlreadyRunning)
            {
                // With a linked identifier, this instance switches to tracking the action that is
                // already running and fetches its status at once. With Guid.Empty there is nothing
                // to follow, so polling stops and Processing is reset, which re-enables Save.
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

                // The message is shown in both branches, and the rest of the poll is skipped.
                _messageDialog.Show("Bulk ship action already running", MessageType.Info);
                return;
            }

            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
            {
                StopTimer();
                ProgressMessage = @"Canceled";
                return;
            }

            if (ActionProgressModel != null)
            {
                // For example, 40 completed of 120 gives the message "Bulk Ship SO Items: 40 of
                // 120".
                CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
                AllItemsCount = ActionProgressModel.AllTransactionCount;
                ProgressMessage = $"Bulk Ship SO Items: {CompletedItemsCount} of {AllItemsCount}";
            }

            var isCompleted = ActionProgressModel?.IsCompleted ?? false;
            // Once Completed is true, whether set by StopAction or by an earlier poll, it stays
            // true even if a later status is not complete.
            Completed = Completed || isCompleted;
            if (isCompleted)
            {
                StopTimer();
                ProgressMessage = "Operation Completed";
            }
        }

        private async Task StopAction()
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // Completed is set after the cancel request, which disables both commands. The timer
            // keeps running until a poll reports the Canceled status.
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
            Completed = true;
        }

        private bool CanStopAction()
        {
            return !Completed && Processing;
        }
    }
}
