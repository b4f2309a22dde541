/*
 * Lets the user choose a production-ready e-commerce channel and create listings for the selected
 * items, either as drafts or published. InitData loads the items passed in as the parameter,
 * together with the channel list. Save or SaveAndPublish goes to SaveListings, which maps each
 * item, creates a new ActionIdentifier, starts a 3-second polling timer and submits the container.
 * Each tick runs CheckState, which polls the bulk action status for ActionIdentifier until the run
 * is completed, cancelled or obsoleted. On completion, BuildCompletionMessage turns the result
 * JSON into a summary. The parent view model is held weakly and is told about command-state
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core;
using OMS.Domain.Models;
using MireDex.Client.Utils;
using OMS.Core;
using OMS.Domain;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Orders;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Ecommerce;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Item.Ecommerce
{
    public class CreateListingsByItemsDetailedViewModel : DetailedPanelViewModel
    {

        #region Services

        private readonly ItemService _itemService;
        private readonly ECommerceChannelService _eCommerceChannelService;
        private readonly EcommerceChannelListingService _ecommerceChannelListingService;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;

        #endregion

        #region Members

        /// <summary>
        /// A weak reference means this panel does not keep the parent alive. Once the parent is
        /// collected, ParentViewModel returns null.
        /// </summary>
        private WeakReferenceEx<ItemEditViewModel> _parentViewModel;
        private ObservableCollection<OMS.Domain.Models.Item.ItemListModel> _selectedItems;

        private readonly OMS.Remote.Mappers.Ecommerce.ListingMapper _listingMapper;
        private readonly MessageDialog _messageDialog;

        private Guid ActionIdentifier { get; set; }
        private readonly System.Timers.Timer _timer;

        #endregion

        #region Properties

        public ItemEditViewModel ParentViewModel
        {
            get
            {
                return this._parentViewModel?.Target;
            }
            set
            {
                this._parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
            }
        }

        private ObservableCollection<OMS.ECommerce.Models.Channel.ECommerceChannelListItemDto> _channels;
        public ObservableCollection<OMS.ECommerce.Models.Channel.ECommerceChannelListItemDto> Channels
        {
            get
            {
                return _channels;
            }
            private set
            {
                _channels = value;
                RaisePropertyChanged(() => Channels);
            }
        }

        private OMS.ECommerce.Models.Channel.ECommerceChannelListItemDto _selectedChannel;
        public OMS.ECommerce.Models.Channel.ECommerceChannelListItemDto SelectedChannel
        {
            get => _selectedChannel;
            // This setter raises no change notification. CanSave reads the field directly.
            set => _selectedChannel = value;
        }

        public ObservableCollection<OMS.Domain.Models.Item.ItemListModel> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            private set
            {
                _selectedItems = value;
            }
        }

        private long _completedOrdersCount;
        /// <summary>
        /// The order counts are updated only through their backing fields, so views get no change
        /// notification for them.
        /// </summary>
        public long CompletedOrdersCount => _completedOrdersCount;

        private long _allOrdersCount;
        public long AllOrdersCount => _allOrdersCount;

        private bool _processing;
        public bool Processing
        {
            get => _processing;
            private set => _processing = value;
        }

        private bool _completed;
        public bool Completed => _completed;

        private string _progressMessage;
        public string ProgressMessage
        {
            get => _progressMessage;
            private set { _progressMessage = value; RaisePropertyChanged(() => ProgressMessage); }
        }
        public OMS.Models.Shared.BulkActionProgressModel ActionProgressModel { get; set; }

        #endregion



        public CreateListingsByItemsDetailedViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService, ECommerceChannelService eCommerceChannelService,
            EcommerceChannelListingService ecommerceChannelListingService,
            OMS.Remote.Mappers.Ecommerce.ListingMapper listingMapper,
            MessageDialog messageDialog,
            OrderBulkActionStatusService orderBulkActionStatusService) : base(validationManager,
                    viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _eCommerceChannelService = eCommerceChannelService;
            _ecommerceChannelListingService = ecommerceChannelListingService;
            _listingMapper = listingMapper;
            _messageDialog = messageDialog;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            // The interval is 3000 ms. The timer stays disabled until StartTimer runs.
            _timer = new System.Timers.Timer { Interval = 3000 };
        }



        #region Methods

        protected override async Task InitData(object param)
        {
            // A parameter that is null or is not an item sequence gives an empty list. Saving
            // still goes ahead and submits a container with no models.
            SelectedItems = new ObservableCollection<OMS.Domain.Models.Item.ItemListModel>(param as IEnumerable<OMS.Domain.Models.Item.ItemListModel> ?? new List<OMS.Domain.Models.Item.ItemListModel>());

            OMS.ECommerce.Models.Channel.ECommerceChannelListRequestModel request = new OMS.ECommerce.Models.Channel.ECommerceChannelListRequestModel();
            // Turning off paging returns every production-ready channel in one call.
            request.NoPaging = true;
            request.State =
                OMS.ECommerce.Models.Channel.ECommerceChannelState.ProductionReady;
            var channels = await _eCommerceChannelService.GetList(request);
            Channels = new ObservableCollection<OMS.ECommerce.Models.Channel.ECommerceChannelListItemDto>(channels);
        }

        protected override async Task Save()
        {

            // Without a selected channel, Save does nothing. CanSave also blocks that case.
            if (SelectedChannel != null)
            {
                await SaveListings();
            }

        }

        protected async Task SaveAndPublish()
        {
            if (SelectedChannel != null)
            {
                await SaveListings(true);
            }
        }

        /// <summary>
        /// Maps every selected item to a listing in the chosen state, Draft by default or Publish
        /// when publish is true. It then sends the whole set as one container, tagged with the
        /// channel id and a new action identifier.
        /// </summary>
        private async Task SaveListings(bool publish = false)
        {
            var container =
                new OMS.ECommerce.Models.ChannelListing.CreateECommerceChannelListingContainerModel();

            Shared.Common.Enums.Ecommerce.ECommerceListingState state = Shared.Common.Enums.Ecommerce.ECommerceListingState.Draft;
            if (publish)
            {
                state = Shared.Common.Enums.Ecommerce.ECommerceListingState.Publish;
            }

            var listings = SelectedItems
                .Select(x => _listingMapper.Map(x, state))
                .ToList();

            container.Models = listings;
            container.ChannelId = SelectedChannel.Id.Value;
            // A new Guid for each submission means polling follows only this run. The same value
            // goes into the container so the server can record status under it.
            ActionIdentifier = Guid.NewGuid();
            container.ActionIdentifier = ActionIdentifier;
            // Processing is set and the timer started before the call. CanSave is therefore false
            // during submission, and the first poll runs at once.
            Processing = true;
            StartTimer();
            try
            {
                await _ecommerceChannelListingService.CreateListings(container);
            }
            catch (Exception)
            {
                // If the submission fails, polling stops and Processing is reset so the user can
                // try again. A bare throw rethrows the exception to the caller with its stack
                // trace kept.
                StopTimer();
                Processing = false;
                throw;
            }
        }


        private void StartTimer()
        {
            if (_timer.Enabled)
            {
                return;
            }
            _timer.Enabled = true;
            // WeakEventManager holds the handler weakly, so the timer subscription does not keep
            // this view model alive. RemoveHandler must be given the same handler.
            System.Windows.WeakEventManager<System.Timers.Timer, System.Timers.ElapsedEventArgs>
                .AddHandler(_timer, "Elapsed", OnTimerElapsed);
            this.CheckState();
        }

        private void StopTimer()
        {
            if (!_timer.Enabled)
            {
                return;
            }
            System.Windows.WeakEventManager<System.Timers.Timer, System.Timers.ElapsedEventArgs>
                .RemoveHandler(_timer, "Elapsed", OnTimerElapsed);
            _timer.Enabled = false;
        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            this.CheckState();
        }

        /// <summary>
        /// Runs on the timer's thread-pool thread as async void, so ticks can overlap; an
        /// exception from the status call is caught and the next tick polls again.
        /// </summary>
        private async void CheckState()
        {
            try
            {
                await CheckStateCore();
            }
            catch (Exception)
            {
                // The next tick polls again.
            }
        }

        /// <summary>
        /// Fetches the status for ActionIdentifier and follows one of three paths: obsoleted,
        /// cancelled, or progress and completion.
        /// </summary>
        private async Task CheckStateCore()
        {
            var actionStatuses = await this._orderBulkActionStatusService.GetBulkActionStatus(this.ActionIdentifier);
            if (actionStatuses != null)
            {
                // A null result keeps the previous model. An empty list sets it to null, which
                // shows the preparing-data message.
                ActionProgressModel = actionStatuses.FirstOrDefault();
            }
            if (ActionProgressModel == null)
            {
                ProgressMessage = Resources.Dictionary.l_createListingsPreparingData;
            }
            if (ActionProgressModel?.Status == OMS.Shared.Common.Enums.BulkBackgroundActionStatus.Obsoleted)
            {
                // A linked identifier replaces ActionIdentifier, so this poll and later ones
                // follow the linked action. Without a link, polling stops and processing resets.
                // The warning is shown in both cases.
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
                    StopTimer();
                    Processing = false;
                    ProgressMessage = string.Empty;
                }
                _messageDialog.Show("Bulk approve action already running", MessageType.Warning);
            }
            else if (ActionProgressModel?.Status == OMS.Shared.Common.Enums.BulkBackgroundActionStatus.Canceled)
            {
                StopTimer();
                // Resetting Processing lets CanSave allow a new submission after a cancellation.
                Processing = false;
                ProgressMessage = "Canceled";
            }
            else
            {
                if (ActionProgressModel != null)
                {
                    // For example, 40 done out of 100 are passed as the first and second format
                    // arguments of the progress text.
                    _completedOrdersCount = ActionProgressModel.CompletedTransactionCount;
                    _allOrdersCount = ActionProgressModel.AllTransactionCount;
                    ProgressMessage =
                        string.Format(Resources.Dictionary.l_createListingsProgress,
                            _completedOrdersCount, _allOrdersCount);
                }

                // This is a plain assignment, so every poll recomputes it from the latest model. A
                // null model counts as not completed.
                _completed = ActionProgressModel?.IsCompleted ?? false;
                if (_completed)
                {
                    StopTimer();

                    // Zbudovat message z JSON výsledku
                    ProgressMessage = this.BuildCompletionMessage(ActionProgressModel?.ResultJson);
                }
            }

        }

        /// <summary>
        /// Blank JSON, JSON that deserializes to null, and JSON that fails with a JsonException all
        /// give the no-result message. Otherwise Created, Updated, Queued and Unchanged become
        /// format arguments 0 to 3. Other exception types are not caught here.
        /// </summary>
        private string BuildCompletionMessage(string resultJson)
        {
            if (string.IsNullOrWhiteSpace(resultJson))
            {
                return Resources.Dictionary.m_createListingsNoResult;
            }

            try
            {
                var result = Newtonsoft.Json.JsonConvert
                    .DeserializeObject<OMS.Models.Shared.Ecommerce.CreateListingsResult>(resultJson);

                if (result == null)
                {
                    return Resources.Dictionary.m_createListingsNoResult;
                }

                return string.Format(
                    Resources.Dictionary.m_createListingsCompleted,
                    result.Created,
                    result.Updated,
                    result.Queued,
                    result.Unchanged);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return Resources.Dictionary.m_createListingsNoResult;
            }
        }

        protected override void DestroyInternal()
        {
            StopTimer();
            base.DestroyInternal();
        }

        protected override void ClearDataInternal()
        {
            // The channel and processing fields are written directly, so only the Channels reset
            // raises a change notification.
            SelectedItems = new ObservableCollection<OMS.Domain.Models.Item.ItemListModel>();
            Channels = new ObservableCollection<OMS.ECommerce.Models.Channel.ECommerceChannelListItemDto>();
            _selectedChannel= null;
            _processing = false;
        }

        protected override void ClosePanel()
        {
            base.ClearData();

            base.ClosePanel();
        }

        protected override bool CanSave()
        {
            // Blocks saving while a job is being submitted or polled; only the canceled,
            // obsoleted-without-link or failed-request paths reset Processing.
            if (this.Processing)
            {
                return false;
            }

            // Saving needs the base checks to pass and a channel to be selected.
            var canSave =  base.CanSave();
            return canSave &&
                SelectedChannel != null;
        }

        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            // Passes the command-state refresh on to the parent, but only while it is still alive.
            ParentViewModel?.RaiseCanExecuteChangedParentViewModel();
        }
        #endregion
    }
}
