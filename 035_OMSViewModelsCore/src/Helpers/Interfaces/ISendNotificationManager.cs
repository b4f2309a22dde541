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

    Task<bool> ShowDialogAsync(IList<string> emails, DateTime startDate, DateTime endDate, long? customerId);
}

public enum SendNotificationType
{
    None,
    Print
}
