using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base.Security;
using OMS.Domain.Extensions;
using OMS.ViewModels.Core.Helpers.Interfaces;

namespace OMS.ViewModels.Notification;

/// <summary>
/// Shows the notifications of the main view's checks and records each one in the local
/// notification history. The notifications shown in this run are kept for all observers.
/// </summary>
public class NotificationHistoryObserver
{
    private static readonly List<NotificationHistoryEntity> Shown = new();

    private readonly IRepositoryFactory _repositoryFactory;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly SecurityManager _securityManager;

    public NotificationHistoryObserver(IRepositoryFactory repositoryFactory, ISendNotificationManager sendNotificationManager, SecurityManager securityManager)
    {
        _repositoryFactory = repositoryFactory;
        _sendNotificationManager = sendNotificationManager;
        _securityManager = securityManager;
    }

    /// <summary>
    /// The notifications shown in this run (a copy).
    /// </summary>
    public static IList<NotificationHistoryEntity> NotificationsShown
    {
        get
        {
            lock (Shown)
            {
                return Shown.ToList();
            }
        }
    }

    /// <summary>
    /// Shows the message under the kind's title (a click runs itemClick) and records the
    /// notification for the signed-in user.
    /// </summary>
    public async Task PushNotificationsAsync(NotificationHistoryEntity notification, NotificationHistoryType notificationHistoryType, string message, Action itemClick = null)
    {
        notification.NotificationHistoryType = notificationHistoryType;
        notification.RemoteUserId ??= _securityManager.CurrentUser?.Id;

        _sendNotificationManager.Info(notificationHistoryType.GetDescription(), message, itemClick);

        using var factoryResult = _repositoryFactory.CreateInstance<ITransactionProvider, INotificationHistoryRepository>();
        factoryResult.Instance.BeginTransaction();
        await factoryResult.Instance2.SaveInTransaction(notification);
        await factoryResult.Instance.CommitTransaction(true);

        lock (Shown)
        {
            Shown.Add(notification);
        }
    }
}
