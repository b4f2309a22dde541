/*
 * Turns INotificationManager into one-line toast calls with a fixed title. Warning, Error and both
 * Info forms expire after ten seconds, while Success passes no expiration. The display tasks are
 * discarded rather than awaited, so each call returns before its toast appears. An Info call with
 * an identifier first closes the earlier toast that has the same identifier. ShowDialogAsync
 * stores the user's answer for the interface's NotificationType. The two resend methods resolve a
 * service from the container and report the result as Success or Error.
 */
using OMS.View.Core.Controls.Notification;
using OMS.ViewModels.Core.Helpers.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;
using OMS.Shared.Common.Enums;
using System.Threading.Tasks;
using System.Linq;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Core.Helpers
{
    public class SendNotificationManager : ISendNotificationManager
    {
        private readonly INotificationManager _notificationManager;
        /// <summary>
        /// Written only by ShowDialogAsync and read only through the interface.
        /// </summary>
        private SendNotificationType _notificationType;

        public SendNotificationManager(INotificationManager notificationManager)
        {
            _notificationManager = notificationManager;
        }

        SendNotificationType ISendNotificationManager.NotificationType => _notificationType;

        /// <summary>
        /// What the notifications are sent for.
        /// </summary>
        public SendNotificationSettings Settings { get; } = new();

        /// <summary>
        /// Asks whether the statement of the period, for the customer at the given addresses, is
        /// printed; a No leaves NotificationType at None. True when the user chose to print.
        /// </summary>
        public Task<bool> ShowDialogAsync(IList<string> emails, DateTime startDate, DateTime endDate, long? customerId)
        {
            // The dates use the current culture's short date format. The addresses are joined with
            // ", ", so an empty list leaves nothing after "for".
            var message = $"Print the statement from {startDate:d} to {endDate:d} for {string.Join(", ", emails)}?";
            // The dialog blocks, so the returned task has already completed.
            var answer = new MessageDialog().Show(message, MessageType.Question, MessageBoxButton.YesNo);
            // Yes maps to Print and any other answer maps to None, which makes the result false.
            _notificationType = answer == MessageBoxResult.Yes ? SendNotificationType.Print : SendNotificationType.None;
            return Task.FromResult(_notificationType != SendNotificationType.None);
        }

        public void Info(string message, Guid? replaceIdentifier = null)
        {
            if (replaceIdentifier.HasValue)
            {
                _ = ReplaceAsync(
                    replaceIdentifier.Value,
                    message,
                    NotificationType.Info,
                    expirationTime: TimeSpan.FromSeconds(10));

                return;
            }

            Show(message, NotificationType.Info, TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Goes through the manager directly, because Show cannot attach onClick.
        /// </summary>
        public void Info(string title, string message, Action onClick)
        {
            _ = _notificationManager.ShowAsync(
                new NotificationContent
                {
                    Title = title,
                    Message = message,
                    Type = NotificationType.Info,
                },
                expirationTime: TimeSpan.FromSeconds(10),
                onClick: onClick);
        }

        public void Success(string message)
        {
            // Passes a null expiration, so the manager's own default applies.
            Show(message, NotificationType.Success);
        }

        public void Warning(string message)
        {
            Show(message, NotificationType.Warning, TimeSpan.FromSeconds(10));
        }

        public void Error(string message)
        {
            Show(message, NotificationType.Error, TimeSpan.FromSeconds(10));
        }

        private async Task ReplaceAsync(Guid identifier, string message, NotificationType notificationType, TimeSpan expirationTime)
        {
            // The close is awaited before the show, so the new toast is not closed along with the
            // old one.
            await _notificationManager.CloseAsync(identifier);
            await _notificationManager.ShowAsync(
                identifier,
                new NotificationContent
                {
                    Title = "BradeRo",
                    Message = message,
                    Type = notificationType,
                },
                expirationTime: expirationTime);
        }

        /// <summary>
        /// The sale orders' status goes to the channel through the sale order server client.
        /// </summary>
        public async Task ReSendShipOrderNotification(IList<long> saleOrderIds)
        {
            // Resolved from the static container on every call.
            var saleOrderService = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderService>();
            var sent = await saleOrderService.ReSyncEcpOrders(saleOrderIds.ToList());
            Notify(sent);
        }

        /// <summary>
        /// The shipped message goes to the channel through the ship order server client.
        /// </summary>
        public async Task ReSendEcommerceNotification(IList<long> shipOrderIds)
        {
            var shipOrderService = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderService>();
            var sent = await shipOrderService.ResendShippedMessage(shipOrderIds);
            Notify(sent);
        }

        /// <summary>
        /// Both resend paths report their result with the same wording.
        /// </summary>
        private void Notify(bool sent)
        {
            if (sent)
            {
                Success("The selected orders have been re-synced.");
            }
            else
            {
                Error("The selected orders could not be re-synced.");
            }
        }

        private void Show(string message, NotificationType notificationType, TimeSpan? expirationTime = null)
        {
           _ = _notificationManager.ShowAsync(
                new NotificationContent
                {
                    Title = "BradeRo",
                    Message = message,
                    Type = notificationType,
                },
                expirationTime: expirationTime);
        }
    }
}
