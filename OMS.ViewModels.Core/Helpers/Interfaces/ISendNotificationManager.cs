using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Helpers.Interfaces;

public interface ISendNotificationManager
{
    void Info(string message, Guid? replaceIdentifier = null);

    /// <summary>
    /// An information notice with its own title; onClick runs when the user clicks it.
    /// </summary>
    void Info(string title, string message, Action onClick);

    void Success(string message);

    void Warning(string message);

    void Error(string message);

    /// <summary>
    /// What the user chose in the last dialog; None when it was dismissed.
    /// </summary>
    SendNotificationType NotificationType { get; }

    /// <summary>
    /// What the notifications are sent for.
    /// </summary>
    SendNotificationSettings Settings { get; }

    Task<bool> ShowDialogAsync(IList<string> emails, DateTime startDate, DateTime endDate, long? customerId);

    /// <summary>
    /// Re-syncs the shipment status of the sale orders to their e-commerce channel and tells the
    /// outcome in a notice.
    /// </summary>
    Task ReSendShipOrderNotification(IList<long> saleOrderIds);

    /// <summary>
    /// Sends the shipped message of the ship orders to their e-commerce channel again and tells
    /// the outcome in a notice.
    /// </summary>
    Task ReSendEcommerceNotification(IList<long> shipOrderIds);
}

public enum SendNotificationType
{
    None,
    Print
}

/// <summary>
/// What notifications are sent for: whether the users viewing an order are told to each other.
/// Off until the program turns it on.
/// </summary>
public class SendNotificationSettings
{
    public bool EnableSendNotificationViewingUsers { get; set; }
}
