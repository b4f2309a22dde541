/*
 * Keeps the current user's notifications loaded from UserNotificationService. It changes local
 * read and archived state only after the service reports success. It opens referenced documents in
 * quick-view panels or through the web portal helper. Initialize must run first: it copies the
 * injected pick and ship panels into their public properties, registers the messenger handlers and
 * does the first load. Every load clears and rebuilds Notifications through MapNotifications; a
 * refresh or the panel-opened message also marks the loaded unread items as read. Before showing a
 * quick view, each opener hides the other panels, and any exception while opening is logged and
 * turned into a false result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Helpers;
using OMS.Models.Shared.Hubs;
using OMS.Models.Shared.Notification;
using OMS.Remote.Services.Notification;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.PickOrder.DetailPanels;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Notification
{
    public class NotificationListViewModel : BaseViewModel
    {
        private readonly UserNotificationService _userNotificationService;
        private readonly LoggerFactory _loggerFactory;
        private readonly PickOrderQuickViewDetailedPanelViewModel _pickOrderQuickViewDetailedPanel;
        private readonly ShipOrderQuickViewPanelViewModel _shipOrderQuickViewDetailedPanel;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ITagNotificationQuickViewResolver _tagQuickViewResolver;
        /// <summary>
        /// Created once and never changed in this class, so every search sends the same filter.
        /// </summary>
        private readonly UserNotificationFilter _filter;

        /// <summary>
        /// These backing fields stay null until Initialize copies the injected panels in. The null
        /// checks in CloseNotificationQuickViewsExcept cover that window.
        /// </summary>
        private PickOrderQuickViewDetailedPanelViewModel _pickOrderQuickViewPanel;
        private ShipOrderQuickViewPanelViewModel _shipOrderQuickViewPanel;
        /// <summary>
        /// The tag panel shown last by OpenTagDocument, remembered so it can be hidden when another
        /// panel opens.
        /// </summary>
        private DetailedPanelViewModel _activeTagQuickViewPanel;
        private ObservableCollection<NotificationItemViewModel> _notifications;
        private bool _hasNotifications;

        public NotificationListViewModel(ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, UserNotificationService userNotificationService, LoggerFactory loggerFactory, PickOrderQuickViewDetailedPanelViewModel pickOrderQuickViewDetailedPanel, ShipOrderQuickViewPanelViewModel shipOrderQuickViewDetailedPanel, WebPortalNavigationHelper webPortalNavigationHelper, ITransactionNavigationHelper transactionNavigationHelper, ITagNotificationQuickViewResolver tagQuickViewResolver) : base(navigationManager, messenger, viewParams)
        {
            _userNotificationService = userNotificationService;
            _loggerFactory = loggerFactory;
            _pickOrderQuickViewDetailedPanel = pickOrderQuickViewDetailedPanel;
            _shipOrderQuickViewDetailedPanel = shipOrderQuickViewDetailedPanel;
            _webPortalNavigationHelper = webPortalNavigationHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _tagQuickViewResolver = tagQuickViewResolver;

            _filter = new UserNotificationFilter();
            _notifications = new ObservableCollection<NotificationItemViewModel>();
        }

        public SimpleAsyncDelegateCommand MarkAllAsReadCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => MarkAllAsReadCommand, MarkAllAsRead);
        public SimpleAsyncDelegateCommand RefreshCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => RefreshCommand, RefreshNotifications);
        public AsyncDelegateCommand<NotificationItemViewModel> OpenPickOrderCommand => GetAsyncCommand<AsyncDelegateCommand<NotificationItemViewModel>, NotificationItemViewModel>(() => OpenPickOrderCommand, OpenPickOrder);
        public AsyncDelegateCommand<NotificationItemViewModel> OpenShipOrderCommand => GetAsyncCommand<AsyncDelegateCommand<NotificationItemViewModel>, NotificationItemViewModel>(() => OpenShipOrderCommand, OpenShipOrder);
        public DelegateCommand OpenUserTaskCommand => GetCommand<DelegateCommand, NotificationItemViewModel>(() => OpenUserTaskCommand, OpenUserTask);
        public AsyncDelegateCommand<NotificationItemViewModel> OpenTagDocumentCommand => GetAsyncCommand<AsyncDelegateCommand<NotificationItemViewModel>, NotificationItemViewModel>(() => OpenTagDocumentCommand, OpenTagDocument);
        public DelegateCommand OpenTagRouteCommand => GetCommand<DelegateCommand, NotificationItemViewModel>(() => OpenTagRouteCommand, OpenTagRoute);
        public DelegateCommand OpenTagTaskCommand => GetCommand<DelegateCommand, NotificationItemViewModel>(() => OpenTagTaskCommand, OpenTagTask);

        public PickOrderQuickViewDetailedPanelViewModel PickOrderQuickViewDetailedPanel
        {
            get => _pickOrderQuickViewPanel;
            set => _pickOrderQuickViewPanel = value;
        }
        public ShipOrderQuickViewPanelViewModel ShipOrderQuickViewDetailedPanel
        {
            get => _shipOrderQuickViewPanel;
            set => _shipOrderQuickViewPanel = value;
        }
        public DetailedPanelViewModel ActiveTagQuickViewPanel
        {
            get => _activeTagQuickViewPanel;
            // Unlike the other panel properties, this one goes through SetProperty when it
            // changes.
            set => SetProperty(() => ActiveTagQuickViewPanel, ref _activeTagQuickViewPanel, value);
        }
        public ObservableCollection<NotificationItemViewModel> Notifications
        {
            get => _notifications;
        }
        public bool HasNotifications
        {
            get => _hasNotifications;
            set => _hasNotifications = value;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            PickOrderQuickViewDetailedPanel = _pickOrderQuickViewDetailedPanel;
            ShipOrderQuickViewDetailedPanel = _shipOrderQuickViewDetailedPanel;
            // Both handlers are registered with this instance as the recipient. A new notification
            // only reloads the list, while the list-opened message reloads it and also marks items
            // as read.
            Messenger.Register<UserNotificationHubModel>(EventMessageTypes.UserNotificationReceived, OnNotificationReceived, this);
            Messenger.Register<bool>(EventMessageTypes.UserNotificationListOpened, OnPanelOpened, this);
            await LoadNotifications();
        }

        private async Task LoadNotifications(bool markAsRead = false)
        {
            // The result goes to MapNotifications, which replaces the whole collection, including
            // items marked locally.
            var result = await _userNotificationService.SearchAsync(_filter);
            MapNotifications(result);
            if (markAsRead)
            {
                // Runs after mapping, so it sees only the freshly loaded items.
                await MarkVisibleUnreadAsRead();
            }
        }
        private Task RefreshNotifications()
        {
            return LoadNotifications(true);
        }
        private async Task MarkAllAsRead()
        {
            // Local flags are flipped only after the server reports success. On failure the list
            // is left exactly as it was.
            var isSuccess = await _userNotificationService.MarkAllAsReadAsync();
            if (!isSuccess)
            {
                return;
            }
            foreach (var notification in Notifications)
            {
                notification.IsRead = true;
            }
        }
        public async Task MarkAsRead(NotificationItemViewModel item)
        {
            // Items already read, or without an Id, return before any service call is made.
            if (item.IsRead || !item.Id.HasValue)
            {
                return;
            }
            var isSuccess = await _userNotificationService.MarkAsReadAsync(new List<long> { item.Id.Value });
            if (!isSuccess)
            {
                return;
            }
            item.IsRead = true;
        }
        public async Task Archive(NotificationItemViewModel item)
        {
            if (!item.Id.HasValue)
            {
                return;
            }
            var isSuccess = await _userNotificationService.ArchiveAsync(new List<long> { item.Id.Value });
            if (!isSuccess)
            {
                return;
            }
            // The item is removed only after the server accepts the archive. Removing the last
            // item makes HasNotifications false.
            Notifications.Remove(item);
            HasNotifications = Notifications.Count > 0;
        }
        
        private async Task<bool> OpenPickOrder(NotificationItemViewModel item)
        {
            try
            {
                // The pick panel is passed as the one to keep, so it is not hidden. A null
                // ReferenceId makes .Value throw, which the catch logs before false is returned.
                CloseNotificationQuickViewsExcept(_pickOrderQuickViewDetailedPanel);
                _pickOrderQuickViewDetailedPanel.PickOrderId = item.ReferenceId.Value;
                await _pickOrderQuickViewDetailedPanel.ReloadView();
                // Visibility is set only after ReloadView returns without throwing.
                _pickOrderQuickViewDetailedPanel.IsVisiblePanel = true;
                return true;
            }
            catch (Exception exception)
            {
                _loggerFactory.Logger.Error(exception);
            }
            return false;
        }
        private async Task<bool> OpenShipOrder(NotificationItemViewModel item)
        {
            try
            {
                CloseNotificationQuickViewsExcept(_shipOrderQuickViewDetailedPanel);
                _shipOrderQuickViewDetailedPanel.ShipOrderId = item.ReferenceId.Value;
                await _shipOrderQuickViewDetailedPanel.ReloadView();
                _shipOrderQuickViewDetailedPanel.IsVisiblePanel = true;
                return true;
            }
            catch (Exception exception)
            {
                _loggerFactory.Logger.Error(exception);
            }
            return false;
        }
        private void OpenUserTask(NotificationItemViewModel item)
        {
            // A missing item or ReferenceId returns silently, without navigating or logging.
            if (item == null || !item.ReferenceId.HasValue)
            {
                return;
            }
            try
            {
                _webPortalNavigationHelper.NavigateToUserTask(item.ReferenceId.Value);
            }
            catch (Exception exception)
            {
                _loggerFactory.Logger.Error(exception);
            }
        }
        private async Task<bool> OpenTagDocument(NotificationItemViewModel item)
        {
            // All three checks run before any panel is touched, so a bad item leaves the current
            // panels as they are.
            if (item == null || item.TagReferenceId == null || item.TagDocumentType == null)
            {
                return false;
            }
            try
            {
                // Passing null keeps nothing, so the pick, ship and current tag panels are all
                // hidden.
                CloseNotificationQuickViewsExcept(null);
                // The resolver returns null for document types it has no factory for. In that case
                // false is returned with every panel already hidden.
                var panel = _tagQuickViewResolver.Resolve(item.TagDocumentType.Value);
                if (panel == null)
                {
                    return false;
                }
                // The reference id is set before the panel is made visible.
                await panel.SetReferenceId(item.TagReferenceId);
                panel.IsVisiblePanel = true;
                // The resolver caches panels per type, so reopening the same document type returns
                // the same instance, and it is left visible. A different previous panel is hidden.
                if (ActiveTagQuickViewPanel != null && !ReferenceEquals(ActiveTagQuickViewPanel, panel))
                {
                    ActiveTagQuickViewPanel.IsVisiblePanel = false;
                }
                ActiveTagQuickViewPanel = panel;
                return true;
            }
            catch (Exception exception)
            {
                _loggerFactory.Logger.Error(exception);
            }
            return false;
        }
        private void CloseNotificationQuickViewsExcept(DetailedPanelViewModel keep)
        {
            // ReferenceEquals compares identity. After Initialize these properties hold the same
            // objects as the injected fields, so passing a field here keeps that panel.
            if (!ReferenceEquals(PickOrderQuickViewDetailedPanel, keep) && PickOrderQuickViewDetailedPanel != null)
            {
                PickOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            }
            if (!ReferenceEquals(ShipOrderQuickViewDetailedPanel, keep) && ShipOrderQuickViewDetailedPanel != null)
            {
                ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            }
            if (ActiveTagQuickViewPanel != null && !ReferenceEquals(ActiveTagQuickViewPanel, keep))
            {
                ActiveTagQuickViewPanel.IsVisiblePanel = false;
            }
        }
        private void OpenTagRoute(NotificationItemViewModel item)
        {
            if (item == null || !item.TagRouteId.HasValue)
            {
                return;
            }
            _webPortalNavigationHelper.OpenRoute(item.TagRouteId.Value);
        }
        private void OpenTagTask(NotificationItemViewModel item)
        {
            if (item == null || !item.TagTaskId.HasValue)
            {
                return;
            }
            _webPortalNavigationHelper.NavigateToUserTask(item.TagTaskId.Value);
        }
        
        private async Task MarkVisibleUnreadAsRead()
        {
            // The ids are captured before the await. The later loop uses this list, not the
            // collection's state at that point.
            var ids = Notifications
                .Where(n => !n.IsRead && n.Id.HasValue)
                .Select(n => n.Id.Value)
                .ToList();
            // With nothing unread there is no service call and no UserNotificationsMarkedAsRead
            // message.
            if (ids.Count == 0)
            {
                return;
            }
            var isSuccess = await _userNotificationService.MarkAsReadAsync(ids);
            if (!isSuccess)
            {
                return;
            }
            // On success, only the unread items whose Id was sent are flipped. Items loaded while
            // the request was pending keep their state.
            foreach (var notification in Notifications.Where(n => !n.IsRead && n.Id.HasValue && ids.Contains(n.Id.Value)))
            {
                notification.IsRead = true;
            }
            // Sent only after a successful call that had at least one id.
            Messenger.Send(EventMessageTypes.UserNotificationsMarkedAsRead, true);
        }
        /// <summary>
        /// The whole list is fetched again on the application dispatcher, so Notifications is
        /// changed on the UI thread. This path does not mark anything as read.
        /// </summary>
        private async void OnNotificationReceived(UserNotificationHubModel model)
        {
            await Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                await LoadNotifications();
            });
        }
        private async void OnPanelOpened(bool args)
        {
            // Reloads and marks the loaded unread items as read, as RefreshCommand does.
            await LoadNotifications(true);
        }
        private void MapNotifications(IList<UserNotificationDto> result)
        {
            // The clear happens first, so a null or empty result leaves an empty list with
            // HasNotifications false.
            Notifications.Clear();
            if (result == null || result.Count == 0)
            {
                HasNotifications = false;
                return;
            }
            foreach (var item in result)
            {
                // Each DTO is wrapped in a new item view model. Item instances from the previous
                // load are dropped.
                Notifications.Add(new NotificationItemViewModel
                {
                    Model = item
                });
            }
            HasNotifications = true;
        }
    }
}
