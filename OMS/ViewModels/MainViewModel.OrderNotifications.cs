/*
 * Raises desktop notifications about the current user's ship and transfer orders and records each
 * one in a local notification history, so an order is announced only once per user and
 * notification kind. It also saves an Excel deploy report to a path the user picks. The two
 * Send…Notification methods check that the client is online and the user is known and unlocked,
 * fetch statistics from a service, and pass each list of orders on. SendNotification loads the
 * existing history, shows the new orders through ShowNotification and writes their history entries
 * in one transaction.
 */
using System.IO;
using System.Runtime.ExceptionServices;
using System.Windows.Threading;

using DevExpress.Xpf.Docking.Base;

using Flurl.Http;

using NLog;

using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Domain;
using OMS.Domain.Extensions;
using OMS.Domain.Models.User;
using OMS.Models.Shared;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.TransferOrder;
using OMS.Server.ApiResponse.Shared;
using OMS.View;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Notification;

using HttpStatusCode = System.Net.HttpStatusCode;

namespace OMS.ViewModels;

public partial class MainViewModel : BaseViewModel
{
    private async Task<bool> SendShipOrderNotification()
    {
        // The user pattern check also ensures CurrentUser.Id has a value, which the later
        // Id!.Value reads rely on.
        if (this.IsOffline || this._securityManager.CurrentUser is not { Id: not null } || this._securityManager.CurrentUser.IsLockedUser)
            return false;
        
        ShipOrderStatisticsModel statistics;
        try
        {
            statistics = await this._shipOrderService.GetShipOrderStatisticsAsync();
        }
        catch 
        {
            // Any failure of the statistics call, such as a network or server error, reaches the
            // caller only as false, the same result as being offline.
            return false;
        }

        if (statistics == null)
            return false;

        {
            using var factoryResult = this._repositoryFactory.CreateInstance<INotificationHistoryRepository>();
            // Counts all history records of this user, whatever their kind. Zero means the user
            // has never been notified, and that is passed on as initNotifications.
            var exist = await factoryResult.Instance.ExistNotificationsCount(this._securityManager.CurrentUser.Id!.Value);

            // Only shipped orders are announced. Each message is filled with the order's name and
            // warehouse name, so order "SO-5" at "Main" gives "Ship Order SO-5 was shipped for
            // Main".
            await this.SendNotification(statistics.Shipped, NotificationHistoryType.StatusChange, "Ship Order {0} was shipped for {1}", exist == 0, order => new object[] { order.Name, order.WarehouseName });
        }
        
        // True means the statistics were fetched and processed, even when no order was new.
        return true;
    }
    
    private async Task<bool> SendTransferOrderNotification()
    {
        if (this.IsOffline || this._securityManager.CurrentUser is not { Id: not null } || this._securityManager.CurrentUser.IsLockedUser)
            return false;
        
        ShortOpenTransferStatisticsModel transferStatistics;
        try
        {
            transferStatistics = await this._transferOrderService.GetOpenTransferStatisticsForUser();
        }
        catch 
        {
            return false;
        }

        if (transferStatistics == null)
            return false;

        {
            using var factoryResult = this._repositoryFactory.CreateInstance<INotificationHistoryRepository>();
            
            // Counted once, so all eight calls below get the same initNotifications flag, even
            // after earlier calls have added records.
            long exist = await factoryResult.Instance.ExistNotificationsCount(this._securityManager.CurrentUser.Id!.Value);

            // Each list is announced separately, in From/To pairs for outgoing and incoming
            // orders, with the pattern and kind set per stage: request, draft, processed and in
            // transit. All of them use the one warehouse name from the statistics.
            await this.SendTransferNotification(transferStatistics.FromTransferOrderRequest, NotificationHistoryType.TransferRequestWasCreated, "Transfer Request {0} was created from {1}", transferStatistics.WarehouseName, exist == 0);
            await this.SendTransferNotification(transferStatistics.ToTransferOrderRequest, NotificationHistoryType.TransferRequestWasCreated, "Transfer Request {0} was created to {1}", transferStatistics.WarehouseName, exist == 0);
        
            await this.SendTransferNotification(transferStatistics.FromTransferOrderDraft, NotificationHistoryType.TransferOrderWasCreated, "Transfer Order {0} was created from {1}", transferStatistics.WarehouseName, exist == 0);
            await this.SendTransferNotification(transferStatistics.ToTransferOrderDraft, NotificationHistoryType.TransferOrderWasCreated, "Transfer Order {0} was created to {1}", transferStatistics.WarehouseName, exist == 0);
            
            await this.SendTransferNotification(transferStatistics.FromTransferOrderProcessed, NotificationHistoryType.TransferOrderWasProcessed, "Transfer Order {0} from {1} was processed", transferStatistics.WarehouseName, exist == 0);
            await this.SendTransferNotification(transferStatistics.ToTransferOrderProcessed, NotificationHistoryType.TransferOrderWasProcessed, "Transfer Order {0} to {1} was processed", transferStatistics.WarehouseName, exist == 0); 
            
            await this.SendTransferNotification(transferStatistics.FromTransferOrderInTransit, NotificationHistoryType.TransferOrderWasShipped, "Transfer Order {0} was shipped from {1}", transferStatistics.WarehouseName, exist == 0);
            await this.SendTransferNotification(transferStatistics.ToTransferOrderInTransit, NotificationHistoryType.TransferOrderWasShipped, "Transfer Order {0} was shipped to {1}", transferStatistics.WarehouseName, exist == 0);
        }
        
        return true;
    }

    private async Task AdminReportExcel()
    {
        // The default name carries a timestamp down to the minute, so exports made in different
        // minutes get different names.
        var saveFileDialog = new Microsoft.Win32.SaveFileDialog
        {
            FileName = $"Deploy_Cheker_{DateTime.Now:yyyy-MM-dd-hh_mm}.xlsx",
            Filter = "XLSX|*.xlsx"
        };
        var res = saveFileDialog.ShowDialog();
        // ShowDialog returns a nullable bool. Both null and false (cancelled) end the export
        // before any report is built.
        if (res != true)
            return;
        
        var stream = await this._testStatusService.BuildTestDeployExcelReport().ShowLoading(this.Wait);
        // File.Create replaces an existing file of the same name. The await using closes the file
        // before its folder is opened.
        await using (var file = System.IO.File.Create(saveFileDialog.FileName))
        {
            // Rewinds the stream, which may still be positioned at its end after being written, so
            // that CopyToAsync copies the whole report.
            stream.Seek(0, SeekOrigin.Begin);
            await stream.CopyToAsync(file);
        }

        this._dialogHelper.OpenFolder(saveFileDialog.FileName, true);
    }
    
    private async Task SendNotification<T>(IList<T> orders, NotificationHistoryType notificationHistoryType, string messagePattern, bool initNotifications, Func<T, object[]> getFormatArgs)
        where T: INotificationInfoModel
    {
        var now = DateTime.Now;
        using var factoryResult = this._repositoryFactory.CreateInstance<ITransactionProvider, INotificationHistoryRepository>();
        // Existing history is fetched in one query for the distinct order ids, this user and this
        // kind. Every order must have an Id, or .Value throws InvalidOperationException.
        var existNotifications = await factoryResult.Instance2.Load(orders.Select(o => o.Id!.Value).Distinct().ToList(), this._securityManager.CurrentUser.Id!.Value, notificationHistoryType);
        // The history entries of the batch are saved together and committed at the end.
        factoryResult.Instance.BeginTransaction();
        foreach (var order in orders)
        {
            var args = getFormatArgs(order);
            // An order counts as already notified when a loaded entry has its id as RemoteId.
            var notification = ShowNotification(order.Id!.Value, notificationHistoryType, new { now }, new(notificationHistoryType.GetDescription(), messagePattern, args), existNotifications.FirstOrDefault(o => o.RemoteId == order.Id.Value));
            // Orders that were already notified produce no entry, so nothing is saved for them.
            if (notification == null)
                continue;
            
            await factoryResult.Instance2.SaveInTransaction(notification);
        }

        // With an empty order list, the transaction is still opened and committed with nothing
        // saved.
        await factoryResult.Instance.CommitTransaction(true);
    }

    /// <summary>
    /// Shows the notification of one order unless the user was already told about it under this
    /// kind (lastNotification), and returns the history entry to record, or null when nothing was
    /// shown. The context is the state of the pass that raised it.
    /// </summary>
    private NotificationHistoryEntity ShowNotification(long orderId, NotificationHistoryType notificationHistoryType, object context, HistoryNotificationMessage message, NotificationHistoryEntity lastNotification)
    {
        if (lastNotification != null)
            return null;

        this._sendNotificationManager.Info(message.Title, message.Text, null);

        // The entry stores the order id, user id and kind, which are the keys SendNotification's
        // Load filters on. On a later pass this order is found and skipped.
        return new NotificationHistoryEntity
        {
            RemoteId = orderId,
            RemoteUserId = this._securityManager.CurrentUser.Id,
            NotificationHistoryType = notificationHistoryType
        };
    }
}
