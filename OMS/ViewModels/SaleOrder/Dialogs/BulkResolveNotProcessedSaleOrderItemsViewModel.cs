/*
 * Confirms with the user, starts a bulk resolve of not-processed sale order items, and then polls
 * its status until the work ends. Save does not wait for the service call. It starts a
 * three-second timer whose handler, plus one call made right away, runs CheckState. CheckState
 * reads the status entries for ActionIdentifier, one for the inventory adjustment part and one for
 * the sale order part, and turns them into counts, a progress message and the Completed flag.
 * Polling stops on completion, on cancel, on a token mismatch with no linked action, or when the
 * view is destroyed. StopAction asks the service to cancel and marks the dialog completed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Core.Providers;
using OMS.Models.Shared;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.ReserveInfo;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Dialogs.Models;

namespace OMS.ViewModels.SaleOrder.Dialogs
{
    public class BulkResolveNotProcessedSaleOrderItemsViewModel : EditViewModel<NotReservedSaleOrdersTotalInfo>
    {
        private readonly SaleOrderService _saleOrderService;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Fires every 3000 ms. Its Elapsed handler is attached only while polling is active.
        /// </summary>
        private readonly Timer _timer;
        private BulkProcessSaleOrderItemsAction _bulkProcessSaleOrderItemsAction;
        private long _completedOrdersCount;
        private long _allOrdersCount;
        private bool _processing;
        private bool _completed;
        private string _progressMessage;

        public BulkResolveNotProcessedSaleOrderItemsViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Utils.Helpers.Messenger.Messenger messenger,
            NavigationManager navigationManager,
            SaleOrderService saleOrderService,
            MessageDialog messageDialog,
            SaleOrderItemService saleOrderItemService,
            OrderBulkActionStatusService orderBulkActionStatusService,
            CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _saleOrderService = saleOrderService;
            _saleOrderItemService = saleOrderItemService;
            _messageDialog = messageDialog;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _companySettingsProvider = companySettingsProvider;

            _timer = new System.Timers.Timer
            {
                Interval = 3000
            };
        }

        public DelegateCommand StopActionCommand =>
            GetCommand<DelegateCommand>(() => StopActionCommand, StopAction, CanStopAction);

        public long NotReservedOrdersCount => Model.NotReservedOrdersCount;

        public long NotReservedOrdersItemsCount => Model.NotReservedOrdersItemsCount;

        /// <summary>
        /// The private setter writes through to Model and raises a change notification. CheckState
        /// uses it to show the adjustment total reported by the server.
        /// </summary>
        public long NotReservedInventoryItemsCount
        {
            get => Model.NotReservedInventoryItemsCount;
            private set => SetProperty(() => NotReservedInventoryItemsCount, () => Model.NotReservedInventoryItemsCount, Model, value);
        }

        public long InventoryAdjustmentsCount => Model.InventoryAdjustmentsCount;

        public BulkProcessSaleOrderItemsAction BulkProcessSaleOrderItemsAction => _bulkProcessSaleOrderItemsAction;

        public long CompletedOrdersCount
        {
            get => _completedOrdersCount;
            private set => SetProperty(() => CompletedOrdersCount, ref _completedOrdersCount, value);
        }

        public long AllOrdersCount
        {
            get => _allOrdersCount;
            private set => SetProperty(() => AllOrdersCount, ref _allOrdersCount, value);
        }

        /// <summary>
        /// Processing and Completed gate the save and stop commands through CanSave and
        /// CanStopAction.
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

        private BulkResolveNotProcessedSaleOrderItemsInputModel InputModel { get; set; }
        /// <summary>
        /// Sent with the bulk request and used for every status query and for cancel. When the
        /// server reports a token mismatch, it is replaced with the linked action identifier.
        /// </summary>
        protected Guid ActionIdentifier { get; set; }

        protected BulkActionProgressModel AdjustmentActionProgressModel { get; set; }

        protected BulkActionProgressModel SaleOrderActionProgressModel { get; set; }

        protected override void InitViewParamsInternal()
        {
            // Save reads SaleOrderIds and IsAttention from this, so the "InputModel" view param
            // must be supplied before Save runs.
            InputModel = ViewParams.Get<BulkResolveNotProcessedSaleOrderItemsInputModel>("InputModel");
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Example: with NotReservedOrdersCount 0, save stays disabled. It is also disabled
            // while a run is in progress and after any run has completed.
            return !Processing && NotReservedOrdersCount > 0L && !Completed;
        }

        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();
            return result;
        }

        protected override void DestroyInternal()
        {
            StopTimer();
            base.DestroyInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // Answering anything but Yes starts nothing and returns false.
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return false;
            }

            // Set before the settings await, so CanSave refuses a second start while the await is
            // pending.
            Processing = true;

            var settings = await _companySettingsProvider.Get();
            // The timer starts before the request is sent, so the first status read may find no
            // entries yet and show "Preparing data".
            StartTimer();
            // Not awaited: progress is known only through polling. AutoShipOrders is true only
            // when the input is an attention bucket and the company setting allows auto-shipping
            // from it.
            _saleOrderItemService.BulkResolveNotProcessedOrderItems(new BulkResolveSaleOrderItemsModel(ActionIdentifier)
            {
                BulkProcessSaleOrderItemsAction = BulkProcessSaleOrderItemsAction,
                OrderIds = InputModel.SaleOrderIds,
                AutoShipOrders = InputModel.IsAttention && settings.AutoShipOrderReadyToShipFromAttentionBucket,
                TotalInfo = Model
            }).Forget();

            // True means the request was dispatched, not that the work finished.
            return true;
        }

        private void StartTimer()
        {
            // This guard keeps the handler from being attached twice, which would double the
            // polling.
            if (_timer.Enabled)
            {
                return;
            }

            _timer.Enabled = true;
            _timer.Elapsed += OnTimerElapsed;

            CheckState().Forget();
        }

        private void StopTimer()
        {
            if (!_timer.Enabled)
            {
                return;
            }

            // Detaching the handler first means no further ticks reach CheckState after this
            // point.
            _timer.Elapsed -= OnTimerElapsed;
            _timer.Enabled = false;
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Each tick starts a new check without waiting for the previous one, so checks can
            // overlap when the service takes longer than the interval.
            CheckState().Forget();
        }

        private async Task CheckState()
        {
            var bulkActionStatuses = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

            // A null status list leaves the progress models from the previous pass in place.
            if (bulkActionStatuses != null)
            {
                AdjustmentActionProgressModel = bulkActionStatuses.FirstOrDefault(x => x.OrderType == BusinessObjectType.InventoryAdjustment);
                SaleOrderActionProgressModel = bulkActionStatuses.FirstOrDefault(x => x.OrderType == BusinessObjectType.SaleOrder);
            }

            // This message holds only if no later branch in the same pass overwrites it, for
            // example when one entry has already started.
            if (AdjustmentActionProgressModel == null || SaleOrderActionProgressModel == null)
            {
                ProgressMessage = "Preparing data";
            }

            // A mismatch on either part means another bulk resolve is already running. The
            // adjustment entry's linked identifier is preferred over the sale order entry's.
            if (AdjustmentActionProgressModel?.Status == BulkBackgroundActionStatus.FailedTaskTokenMismatch ||
                SaleOrderActionProgressModel?.Status == BulkBackgroundActionStatus.FailedTaskTokenMismatch)
            {
                var mismatchToken = Guid.Empty;

                if (AdjustmentActionProgressModel != null && AdjustmentActionProgressModel.LinkedActionIdentifier != Guid.Empty)
                {
                    mismatchToken = AdjustmentActionProgressModel.LinkedActionIdentifier;
                }
                else if (SaleOrderActionProgressModel != null && SaleOrderActionProgressModel.LinkedActionIdentifier != Guid.Empty)
                {
                    mismatchToken = SaleOrderActionProgressModel.LinkedActionIdentifier;
                }

                if (mismatchToken != Guid.Empty)
                {
                    // Polling switches to the running action, so this pass and later ticks report
                    // its progress.
                    ActionIdentifier = mismatchToken;
                    
                    bulkActionStatuses = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

                    if (bulkActionStatuses != null)
                    {
                        AdjustmentActionProgressModel = bulkActionStatuses.FirstOrDefault(x => x.OrderType == BusinessObjectType.InventoryAdjustment);
                        SaleOrderActionProgressModel = bulkActionStatuses.FirstOrDefault(x => x.OrderType == BusinessObjectType.SaleOrder);
                    }

                    // The adjustment entry's AdditionalInfo is preferred over the sale order
                    // entry's. If both are empty, Model is left unchanged.
                    var totalInfo = string.Empty;

                    if (AdjustmentActionProgressModel != null && !string.IsNullOrEmpty(AdjustmentActionProgressModel.AdditionalInfo))
                    {
                        totalInfo = AdjustmentActionProgressModel.AdditionalInfo;
                    }
                    else if (SaleOrderActionProgressModel != null && !string.IsNullOrEmpty(SaleOrderActionProgressModel.AdditionalInfo))
                    {
                        totalInfo = SaleOrderActionProgressModel.AdditionalInfo;
                    }

                    if (!string.IsNullOrEmpty(totalInfo))
                    {
                        // Model is replaced through the UI dispatcher because this code may run on
                        // a timer thread; the copy carries the totals with the new progress text.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Model = new NotReservedSaleOrdersTotalInfo
                            {
                                NotReservedOrdersCount = Model.NotReservedOrdersCount,
                                NotReservedOrdersItemsCount = Model.NotReservedOrdersItemsCount,
                                NotReservedInventoryItemsCount = Model.NotReservedInventoryItemsCount,
                                InventoryAdjustmentsCount = Model.InventoryAdjustmentsCount,
                                TotalInfo = totalInfo
                            };
                        });
                    }
                }
                else
                {
                    // With no linked action to follow, polling ends and Processing resets, which
                    // lets CanSave allow another attempt.
                    StopTimer();
                    Processing = false;
                    ProgressMessage = string.Empty;
                }

                // The warning appears in both branches, and the pass returns before any progress
                // or completion checks.
                _messageDialog.Show("Bulk resolve action already running", MessageType.Warning);

                return;
            }

            // A cancel on either part stops polling. Completed is not changed here, so only
            // StopAction or an earlier completion sets it.
            if (AdjustmentActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled ||
                SaleOrderActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
            {
                StopTimer();
                ProgressMessage = "Canceled";
                return;
            }

            // Sale order progress wins when both parts are active, and a status of None counts as
            // not started. Example: 3 of 10 completed shows "Reserve sale orders: 3 of 10".
            if (SaleOrderActionProgressModel != null && SaleOrderActionProgressModel.Status != BulkBackgroundActionStatus.None)
            {
                CompletedOrdersCount = SaleOrderActionProgressModel.CompletedTransactionCount;
                AllOrdersCount = SaleOrderActionProgressModel.AllTransactionCount;
                ProgressMessage = $"Reserve sale orders: {CompletedOrdersCount} of {AllOrdersCount}";
            }
            else if (AdjustmentActionProgressModel != null && AdjustmentActionProgressModel.Status != BulkBackgroundActionStatus.None)
            {
                CompletedOrdersCount = AdjustmentActionProgressModel.CompletedTransactionCount;
                // The adjustment total is also written to NotReservedInventoryItemsCount, so the
                // displayed count follows the server.
                NotReservedInventoryItemsCount = AllOrdersCount = AdjustmentActionProgressModel.AllTransactionCount;
                ProgressMessage = $"Create adjustments: {CompletedOrdersCount} of {AllOrdersCount}";
            }

            bool isCompleted;
            // Completion depends on the chosen action. CreateAdjustments waits for adjustments,
            // UseInStock waits for sale orders, and any other value needs both. A missing entry
            // counts as not completed.
            if (BulkProcessSaleOrderItemsAction == BulkProcessSaleOrderItemsAction.CreateAdjustments)
            {
                isCompleted = AdjustmentActionProgressModel?.IsCompleted ?? false;
            }
            else if (BulkProcessSaleOrderItemsAction == BulkProcessSaleOrderItemsAction.UseInStock)
            {
                isCompleted = SaleOrderActionProgressModel?.IsCompleted ?? false;
            }
            else
            {
                isCompleted = (SaleOrderActionProgressModel?.IsCompleted ?? false) &&
                              (AdjustmentActionProgressModel?.IsCompleted ?? false);
            }

            // Once Completed is true it stays true, even if a later pass reads an incomplete
            // status.
            Completed = Completed || isCompleted;
            if (isCompleted)
            {
                StopTimer();
                ProgressMessage = "Operation Completed";
            }
        }

        /// <summary>
        /// After a confirmed cancel request, Completed is set, which disables both commands. The
        /// timer keeps running until a Canceled status stops it.
        /// </summary>
        private async void StopAction()
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) ==
                MessageBoxResult.Yes)
            {
                await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
                Completed = true;
            }
        }

        private bool CanStopAction()
        {
            // Stopping is possible only while a run is in progress and not yet complete.
            return !Completed && Processing;
        }
    }
}
