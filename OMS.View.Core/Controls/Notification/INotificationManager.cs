/*
 * Declares how notifications are shown and closed. Six ShowAsync overloads take plain text, a
 * NotificationContent or a view model. Each comes in two forms: one without a Guid, whose click
 * and close callbacks take no arguments, and one keyed by a Guid, whose callbacks receive that
 * Guid. Every overload also takes an optional area name, expiration time and cancellation token.
 */
using System;
using System.Threading.Tasks;

namespace OMS.View.Core.Controls.Notification
{
    public interface INotificationManager
    {
        void Clear();

        Task ShowAsync(string text, string areaName = null, TimeSpan? expirationTime = null,
            Action onClick = null, Action onClose = null, 
            System.Threading.CancellationToken token = default);
        /// <summary>
        /// The callbacks receive this identifier, and CloseAsync later takes the same Guid.
        /// </summary>
        Task ShowAsync(Guid identifier, string text, string areaName = null, TimeSpan? expirationTime = null,
            Action<Guid> onClick = null, Action<Guid> onClose = null, 
            System.Threading.CancellationToken token = default);
        Task ShowAsync(NotificationContent content, string areaName = null, TimeSpan? expirationTime = null,
            Action onClick = null, Action onClose = null, 
            System.Threading.CancellationToken token = default);
        Task ShowAsync(Guid identifier, NotificationContent content, string areaName = null,
            TimeSpan? expirationTime = null,
            Action<Guid> onClick = null, Action<Guid> onClose = null, 
            System.Threading.CancellationToken token = default);
        /// <summary>
        /// TViewModel must implement INotificationViewModel.
        /// </summary>
        Task ShowAsync<TViewModel>(TViewModel viewModel, string areaName = null,
            TimeSpan? expirationTime = null,
            Action onClick = null, Action onClose = null, 
            System.Threading.CancellationToken token = default) where TViewModel : INotificationViewModel;
        Task ShowAsync<TViewModel>(Guid identifier, TViewModel viewModel, string areaName = null,
            TimeSpan? expirationTime = null,
            Action<Guid> onClick = null, Action<Guid> onClose = null, 
            System.Threading.CancellationToken token = default) where TViewModel : INotificationViewModel;

        /// <summary>
        /// Closes the notification shown under this Guid. A notification shown through an overload
        /// without a Guid has no identifier to pass here.
        /// </summary>
        Task CloseAsync(Guid identifier);
        Task CloseAllAsync();
    }
}
