/*
 * Lets the user run a bulk create of dimension records and follow its progress. Save asks for
 * confirmation, starts a 3-second polling timer, and then sends InputModel to the dimension
 * service under ActionIdentifier. Each poll asks the bulk action status service about that
 * identifier and updates the counts and ProgressMessage. StopAction asks the same service to
 * cancel. InitializeInternal reads InputModel.Count, so InitViewParamsInternal must have loaded
 * the view params first, or that read fails on a null list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Timers;
using Timer = System.Timers.Timer;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core;
using OMS.Domain;
using OMS.Models.Shared;

using OMS.Models.Shared.Item.Dimensions;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;

using OMS.ViewModels.Core.Navigation;
using OMS.Shared.Common;

using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.Remote.Services.Item;

namespace OMS.ViewModels.Item.Dimensions
{
    public class BulkSaveDimensionsUploadViewModel : EditViewModel
    {
        #region services

        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly MessageDialog _messageDialog;
        private readonly DimensionService _dimensionService;
        #endregion

        #region Members
        private readonly System.Timers.Timer _timer;
        private long _completedItemsCount;
        private long _allItemsCount;
        private bool _processing;
        private bool _completed;
        private string _progressMessage;

        #endregion

        #region Properties
        public MireDex.Client.Commands.DelegateCommand StopActionCommand
        {
            get
            {
                return base.GetCommand<MireDex.Client.Commands.DelegateCommand>(() => StopActionCommand,
                    this.StopAction, this.CanStopAction);
            }
        }

        public long CompletedItemsCount { get => _completedItemsCount; private set => SetProperty(() => CompletedItemsCount, ref _completedItemsCount, value); }
        public long AllItemsCount { get => _allItemsCount; private set => SetProperty(() => AllItemsCount, ref _allItemsCount, value); }
        public bool Processing => _processing;
        public bool Completed => _completed;
        public string ProgressMessage
        {
            get => _progressMessage;
            private set => SetProperty(() => ProgressMessage, ref _progressMessage, value);
        }

        protected Guid ActionIdentifier { get; set; }
        protected IList<BulkCreateDimensionsModel> InputModel { get; set; }
        protected BulkActionProgressModel ActionProgressModel { get; set; }

        #endregion
        public BulkSaveDimensionsUploadViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger,
            OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog,
            DimensionService dimensionService) : base(validationManager,
            viewParams, navigationManager, messenger)
        {
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _messageDialog = messageDialog;
            // The interval is in milliseconds, so polls come every 3 seconds. The timer is created
            // disabled, and only StartTimer turns it on.
            _timer = new Timer { Interval = 3000 };
            _dimensionService = dimensionService;
        }


        #region Override methods


        protected override void InitViewParamsInternal()
        {
            this.InputModel = this.ViewParams.Get<IList<BulkCreateDimensionsModel>>("InputModel");
            this.ActionIdentifier = this.ViewParams.Get<Guid>("InputParameter");
        }




        protected override bool CanSave(BaseChildControl window)
        {
            // Save is allowed only before processing begins, only when there is at least one item,
            // and never after completion. An empty input list gives a count of 0, so saving stays
            // disabled.
            return !Processing && this.AllItemsCount > 0 && !Completed;
        }


        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // This writes the backing field, so no change notification is raised for the initial
            // count. Polls later overwrite it with the server's AllTransactionCount.
            this._allItemsCount = this.InputModel.Count;
            return true;
        }

        protected override void DestroyInternal()
        {

            this.StopTimer();
            base.DestroyInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question,
                    MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return false;
            }

            // The timer starts before BulkCreate is awaited, so the first poll runs right away. If
            // the server does not yet know the action, that poll shows "Preparing data".
            _processing = true;
            this.StartTimer();
            await this._dimensionService.BulkCreate(new BulkCreateDimensionsProgressBarModel
            {
                Items = this.InputModel,
                ActionIdentifier = ActionIdentifier
            });
            return true;

        }


        #endregion

        #region Timer methods

        private void StartTimer()
        {
            // This guard keeps Elapsed from being subscribed twice.
            if (_timer.Enabled)
            {
                return;
            }
            _timer.Enabled = true;
            _timer.Elapsed += this.OnTimerElapsed;
            // The direct call makes the first poll happen now instead of after the first 3-second
            // interval.
            this.CheckState();
        }

        private void StopTimer()
        {
            if (!_timer.Enabled)
            {
                return;
            }
            _timer.Elapsed -= this.OnTimerElapsed;
            _timer.Enabled = false;
        }

        /// <summary>
        /// No SynchronizingObject is set on the timer, so Elapsed is raised on a thread-pool
        /// thread, and CheckState starts there.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            this.CheckState();
        }

        private async void CheckState()
        {
            var actionStatuses = await this._orderBulkActionStatusService
                .GetBulkActionStatus(this.ActionIdentifier);
            if (actionStatuses != null)
            {
                // A null result keeps the previous model. An empty list makes FirstOrDefault
                // return null, which leads to the "Preparing data" message below.
                ActionProgressModel = actionStatuses.FirstOrDefault();
            }
            if (ActionProgressModel == null)
            {
                ProgressMessage = "Preparing data";
            }

            // For an obsoleted action with a linked identifier, polling switches to that
            // identifier and fetches it at once. Without a link, polling stops and processing
            // resets. The warning is shown in both cases.
            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Obsoleted)
            {
                if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
                {
                    this.ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
                    actionStatuses = await this._orderBulkActionStatusService
                        .GetBulkActionStatus(this.ActionIdentifier);
                    if (actionStatuses != null)
                    {
                        ActionProgressModel = actionStatuses.FirstOrDefault();
                    }
                }
                else
                {
                    this.StopTimer();
                    _processing = false;
                    ProgressMessage = string.Empty;
                }
                
                _messageDialog.Show("Bulk approve action already running", MessageType.Warning);
            }
            else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
            {
                this.StopTimer();
                ProgressMessage = "Canceled";
            }
            else
            {
                if (ActionProgressModel != null)
                {
                    // For example, a server report of 40 done out of 100 sets both properties and
                    // gives "Bulk create/update items: 40 of 100". SetProperty has already updated
                    // the backing fields used in the message.
                    CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
                    AllItemsCount = ActionProgressModel.AllTransactionCount;
                    ProgressMessage = $"Bulk create/update items: {_completedItemsCount} of {_allItemsCount}";
                }

                var isCompleted = ActionProgressModel?.IsCompleted ?? false;
                // Completion is kept once set. A later poll that reports not completed does not
                // clear it.
                _completed = _completed || isCompleted;
                if (isCompleted)
                {
                    this.StopTimer();
                    ProgressMessage = "Operation Completed";
                }
            }

        }

        #endregion

        private async void StopAction()
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                await this._orderBulkActionStatusService.CancelAction(this.ActionIdentifier);
                // This disables Stop and Save at once. The timer keeps polling until the server
                // reports Canceled.
                _completed = true;
            }
        }

        private bool CanStopAction()
        {
            // Stopping is offered only while a run is in progress and not yet completed or
            // cancelled.
            return !Completed && Processing;
        }
    }
}
