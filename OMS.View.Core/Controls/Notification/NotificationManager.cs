/*
 * Shows notifications in WPF notification areas and tracks each one by a Guid in a table that is
 * only touched on the dispatcher thread. Show puts the element in place, waits for the expiry time
 * or for the token to be cancelled, then closes it. Clicks, CloseAsync, CloseAllAsync and Clear
 * can close it earlier. Close is the single exit point: it removes the entry, hides the overlay
 * window once nothing is left, and runs onClose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using OMS.View.Core.Controls.Notification.Controls;

namespace OMS.View.Core.Controls.Notification
{
    /// <summary>
    /// Shows each notification in a NotificationArea: the one named by areaName in an open window, else
    /// the area of a transparent overlay window over the work area. A notification closes when it is
    /// clicked, when its time runs out, when its token is cancelled or through CloseAsync/Clear; onClose
    /// runs once when it closes.
    /// </summary>
    public class NotificationManager : INotificationManager
    {
        /// <summary>
        /// Used when the caller passes no expiration time, so a notification shown without one
        /// closes after 5 seconds.
        /// </summary>
        private static readonly TimeSpan DefaultExpirationTime = TimeSpan.FromSeconds(5);

        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Maps each identifier to the area, the element and the onClose of the notification
        /// currently shown under it.
        /// </summary>
        private readonly Dictionary<Guid, ShownNotification> _shown = new Dictionary<Guid, ShownNotification>();
        private NotificationsOverlayWindow _overlayWindow;

        public NotificationManager()
        {
            // The application's dispatcher when there is one, else the dispatcher of the thread
            // that builds the manager.
            _dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        public void Clear()
        {
            // The keys are copied first because Close removes entries from the dictionary during
            // the loop. Invoke blocks the caller until every notification is closed.
            _dispatcher.Invoke(() => _shown.Keys.ToList().ForEach(Close));
        }

        public Task ShowAsync(string text, string areaName = null, TimeSpan? expirationTime = null,
            Action onClick = null, Action onClose = null, CancellationToken token = default)
        {
            return ShowAsync(new NotificationContent { Message = text }, areaName, expirationTime, onClick, onClose, token);
        }

        public Task ShowAsync(Guid identifier, string text, string areaName = null, TimeSpan? expirationTime = null,
            Action<Guid> onClick = null, Action<Guid> onClose = null, CancellationToken token = default)
        {
            return ShowAsync(identifier, new NotificationContent { Message = text }, areaName, expirationTime, onClick, onClose, token);
        }

        public Task ShowAsync(NotificationContent content, string areaName = null, TimeSpan? expirationTime = null,
            Action onClick = null, Action onClose = null, CancellationToken token = default)
        {
            // A fresh Guid that the caller never learns. Such a notification closes only by click,
            // by timeout, by its token, or through Clear or CloseAllAsync. The callbacks are
            // wrapped so that they ignore the identifier.
            return Show(Guid.NewGuid(), content, areaName, expirationTime, _ => onClick?.Invoke(), _ => onClose?.Invoke(), token);
        }

        public Task ShowAsync(Guid identifier, NotificationContent content, string areaName = null,
            TimeSpan? expirationTime = null, Action<Guid> onClick = null, Action<Guid> onClose = null,
            CancellationToken token = default)
        {
            return Show(identifier, content, areaName, expirationTime, onClick, onClose, token);
        }

        public Task ShowAsync<TViewModel>(TViewModel viewModel, string areaName = null, TimeSpan? expirationTime = null,
            Action onClick = null, Action onClose = null, CancellationToken token = default)
            where TViewModel : INotificationViewModel
        {
            return ShowAsync(Guid.NewGuid(), viewModel, areaName, expirationTime, _ => onClick?.Invoke(), _ => onClose?.Invoke(), token);
        }

        public Task ShowAsync<TViewModel>(Guid identifier, TViewModel viewModel, string areaName = null,
            TimeSpan? expirationTime = null, Action<Guid> onClick = null, Action<Guid> onClose = null,
            CancellationToken token = default) where TViewModel : INotificationViewModel
        {
            // The view model is given the identifier it is shown under before it goes on screen.
            viewModel.SetNotificationIdentifier(identifier);
            return Show(identifier, viewModel, areaName, expirationTime, onClick, onClose, token);
        }

        public Task CloseAsync(Guid identifier)
        {
            return _dispatcher.InvokeAsync(() => Close(identifier)).Task;
        }

        public Task CloseAllAsync()
        {
            return _dispatcher.InvokeAsync(() => _shown.Keys.ToList().ForEach(Close)).Task;
        }

        /// <summary>
        /// The returned task finishes only after the notification is closed. For example, with no
        /// expirationTime and no cancellation, awaiting ShowAsync takes about 5 seconds.
        /// </summary>
        private async Task Show(Guid identifier, object content, string areaName, TimeSpan? expirationTime,
            Action<Guid> onClick, Action<Guid> onClose, CancellationToken token)
        {
            await _dispatcher.InvokeAsync(() =>
            {
                // Showing again under an identifier that is still shown first closes the old
                // notification and runs its onClose, so each identifier has at most one element on
                // screen.
                Close(identifier);

                var element = new Border { Child = CreateContent(content), Tag = identifier };
                // A click runs onClick first, then Close, which removes the element and runs
                // onClose.
                element.MouseLeftButtonUp += (_, _) =>
                {
                    onClick?.Invoke(identifier);
                    Close(identifier);
                };

                var area = GetArea(areaName);
                area.Items.Add(element);
                _shown[identifier] = new ShownNotification(area, element, onClose);
            });

            try
            {
                // Cancelling the token ends the wait early. The exception is swallowed so that
                // cancellation closes the notification instead of faulting the returned task.
                await Task.Delay(expirationTime ?? DefaultExpirationTime, token);
            }
            catch (TaskCanceledException)
            {
            }

            // Also runs when the notification was already closed. If nothing is shown under the
            // identifier any more, Close finds no entry and does nothing.
            await CloseAsync(identifier);
        }

        private static UIElement CreateContent(object content)
        {
            if (content is NotificationContent notificationContent)
            {
                // With a title, the title and the message go on separate lines; for example, Title
                // "Saved" and Message "Order 5" give two lines. Without a title, only the message
                // is shown.
                var text = string.IsNullOrEmpty(notificationContent.Title)
                    ? notificationContent.Message
                    : notificationContent.Title + Environment.NewLine + notificationContent.Message;

                return new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap };
            }

            // Any other content, such as a view model, is placed in a ContentControl for WPF to
            // present.
            return new ContentControl { Content = content };
        }

        private NotificationArea GetArea(string areaName)
        {
            // The first open window whose names include areaName as a NotificationArea wins. A
            // name that belongs to an element of another type is passed over, and an unmatched
            // name falls back to the overlay.
            if (!string.IsNullOrEmpty(areaName) && Application.Current != null)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.FindName(areaName) is NotificationArea namedArea)
                    {
                        return namedArea;
                    }
                }
            }

            // The overlay is built once, on first need. It is borderless, transparent, topmost and
            // never activated, and it is sized to the work area as it is at that moment.
            if (_overlayWindow == null)
            {
                var workArea = SystemParameters.WorkArea;
                _overlayWindow = new NotificationsOverlayWindow
                {
                    WindowStyle = WindowStyle.None,
                    AllowsTransparency = true,
                    Background = null,
                    ShowInTaskbar = false,
                    Topmost = true,
                    ShowActivated = false,
                    Left = workArea.Left,
                    Top = workArea.Top,
                    Width = workArea.Width,
                    Height = workArea.Height
                };
            }

            // Shown again here after Close hid it when the last notification went away.
            if (!_overlayWindow.IsVisible)
            {
                _overlayWindow.Show();
            }

            // The overlay window must contain a NotificationArea under this name.
            return (NotificationArea)_overlayWindow.FindName("NotificationsOverlayWindow_NotifyArea");
        }

        private void Close(Guid identifier)
        {
            // An unknown or already closed identifier returns here, so a notification's onClose
            // runs at most once.
            if (!_shown.Remove(identifier, out var notification))
            {
                return;
            }

            notification.Area.Items.Remove(notification.Element);
            // The count covers notifications in named areas too, so the overlay stays visible
            // while any notification is shown anywhere.
            if (_overlayWindow != null && _shown.Count == 0)
            {
                _overlayWindow.Hide();
            }

            // Runs last, after the element has left its area and the entry is gone.
            notification.OnClose?.Invoke(identifier);
        }

        private sealed record ShownNotification(NotificationArea Area, FrameworkElement Element, Action<Guid> OnClose);
    }
}
