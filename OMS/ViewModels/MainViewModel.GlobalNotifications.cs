/*
 * Polls the server for per-user order statistics and turns each list in them into notifications,
 * and separately checks sync status and company settings to show warning dialogs. Each order pass
 * follows one path: return false when offline or without an unlocked user that has an id, fetch
 * the statistics model, turn a thrown exception or a null model into false, then read the user's
 * stored notification count and hand every list in the model to SendNotification with its history
 * type, pattern and argument selector. One count serves all lists of a pass, so they share the
 * same initNotifications flag. True means the statistics arrived and every send was awaited.
 */
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Domain.Models.User;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Reports;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels
{
    public partial class MainViewModel : BaseViewModel
    {
        #region Methods

        /// <summary>
        /// Notifies about created and then approved item receipts; each send is awaited before the
        /// next starts, so the created list is always handled first.
        /// </summary>
        public async Task<bool> ProcessItemReceiptGlobalNotifications()
        {
            // Returns false before any network call; the later Id!.Value relies on this check
            // having seen a non-null id.
            if (IsOffline || _securityManager.CurrentUser?.Id == null || _securityManager.CurrentUser.IsLockedUser)
            {
                return false;
            }

            ItemReceiptStatisticsModel itemReceiptStatisticsModel;
            try
            {
                // Any exception from the fetch is swallowed below and reported as false, the same
                // result as the offline guard, so a caller cannot tell the two apart.
                itemReceiptStatisticsModel = await _itemReceiptService.GetItemReceiptStatisticsForUser();
            }
            catch
            {
                return false;
            }

            if (itemReceiptStatisticsModel == null)
            {
                return false;
            }

            // The repository wrapper is disposed when the method returns, which is after both
            // sends have been awaited.
            using var notificationHistoryRepositoryResult = _repositoryFactory.CreateInstance<INotificationHistoryRepository>();

            // isExist is true when the stored count for this user is above zero; a count of 0
            // makes isExist false, so every send below gets initNotifications true.
            var isExist = await notificationHistoryRepositoryResult.Instance.ExistNotificationsCount(_securityManager.CurrentUser.Id!.Value) > 0;

            // The selector supplies the receipt name for {0} and the warehouse name for {1}, so
            // receipt R-1 at warehouse Main pairs with "Item Receipt {0} was created for {1}" as
            // R-1 and Main.
            await SendNotification(itemReceiptStatisticsModel.NewItemReceipts, NotificationHistoryType.ItemReceiptWasCreated,
                "Item Receipt {0} was created for {1}", !isExist,
                itemReceipt => new object[] { itemReceipt.Name, itemReceipt.WarehouseName });

            await SendNotification(itemReceiptStatisticsModel.ApprovedItemReceipts, NotificationHistoryType.ItemReceiptWasReceived,
                "Item Receipt {0} was approved for {1}", !isExist,
                itemReceipt => new object[] { itemReceipt.Name, itemReceipt.WarehouseName });

            return true;
        }

        /// <summary>
        /// Notifies about pick orders saved with Not Found, Not in stock and PO-requested items, in
        /// that order, under the same guards and return rules as the item receipt pass.
        /// </summary>
        public async Task<bool> ProcessPickOrderGlobalNotifications()
        {
            if (IsOffline || _securityManager.CurrentUser?.Id == null || _securityManager.CurrentUser.IsLockedUser)
            {
                return false;
            }

            ShortPickOrderStatisticsModel pickOrderStatisticsModel;
            try
            {
                pickOrderStatisticsModel = await _pickOrderService.GetPickOrderStatisticsForUser();
            }
            catch
            {
                return false;
            }

            if (pickOrderStatisticsModel == null)
            {
                return false;
            }

            using var notificationHistoryRepositoryResult = _repositoryFactory.CreateInstance<INotificationHistoryRepository>();

            // The single count read here decides the initNotifications flag for all three pick
            // order lists.
            var isExist = await notificationHistoryRepositoryResult.Instance.ExistNotificationsCount(_securityManager.CurrentUser.Id!.Value) > 0;

            await SendNotification(pickOrderStatisticsModel.NotFoundPickedPickOrders, NotificationHistoryType.PickOrderItemNotFound,
                "Pick Order {0} was saved with “Not Found” item for {1}", !isExist,
                pickOrder => new object[] { pickOrder.Name, pickOrder.WarehouseName });

            await SendNotification(pickOrderStatisticsModel.NotInStockPickedPickOrders, NotificationHistoryType.PickOrderItemNotInStock,
                "Pick Order {0} was saved with “Not in stock” item for {1}", !isExist,
                pickOrder => new object[] { pickOrder.Name, pickOrder.WarehouseName });

            // All three pick order patterns take the same two arguments, name then warehouse.
            await SendNotification(pickOrderStatisticsModel.PoRequestedPickedPickOrders, NotificationHistoryType.PickOrderItemPoRequested,
                "Pick Order {0} was saved with the item, with the created PO request for {1}", !isExist,
                pickOrder => new object[] { pickOrder.Name, pickOrder.WarehouseName });

            return true;
        }

        /// <summary>
        /// Sends seven sale order lists in sequence: created, on hold, processed, ready to ship,
        /// partially ready to ship, shipped and shipped from the app.
        /// </summary>
        public async Task<bool> ProcessSaleOrderGlobalNotifications()
        {
            if (IsOffline || _securityManager.CurrentUser?.Id == null || _securityManager.CurrentUser.IsLockedUser)
            {
                return false;
            }

            SaleOrderStatisticsModel saleOrderStatisticsModel;
            try
            {
                saleOrderStatisticsModel = await _saleOrderService.GetSaleOrderStatisticsForUser();
            }
            catch
            {
                return false;
            }

            if (saleOrderStatisticsModel == null)
            {
                return false;
            }

            using var notificationHistoryRepositoryResult = _repositoryFactory.CreateInstance<INotificationHistoryRepository>();

            // The count is read once, before the first of the seven sends, and the same flag is
            // passed to each of them.
            var isExist = await notificationHistoryRepositoryResult.Instance.ExistNotificationsCount(_securityManager.CurrentUser.Id!.Value) > 0;

            await SendNotification(saleOrderStatisticsModel.NewSaleOrders, NotificationHistoryType.SaleOrderWasCreated,
                "Sales Order {0} was created for {1}", !isExist,
                saleOrder => new object[] { saleOrder.Name, saleOrder.WarehouseName });

            await SendNotification(saleOrderStatisticsModel.OnHoldSaleOrders, NotificationHistoryType.SaleOrderIsOnHold,
                "Sales Order {0} was put on Hold for {1}", !isExist,
                saleOrder => new object[] { saleOrder.Name, saleOrder.WarehouseName });

            await SendNotification(saleOrderStatisticsModel.ProcessedSaleOrders, NotificationHistoryType.SaleOrderWasProcessed,
                "Sales Order {0} was processed for {1}", !isExist,
                saleOrder => new object[] { saleOrder.Name, saleOrder.WarehouseName });

            // This pattern and the next use three placeholders: {0} the order name, {1} the
            // customer name and {2} the warehouse name, so the selector returns three values in
            // that order.
            await SendNotification(saleOrderStatisticsModel.ReadyToShipSaleOrders, NotificationHistoryType.SaleOrderIsReadyToShip,
                "Sales Order {0} was processed and Ready to Ship for {1} and for {2}", !isExist,
                saleOrder => new object[] { saleOrder.Name, saleOrder.CustomerName, saleOrder.WarehouseName });

            await SendNotification(saleOrderStatisticsModel.PartiallyReadyToShipSaleOrders, NotificationHistoryType.SaleOrderIsPartiallyReadyToShip,
                "Sales Order {0} is Partially Ready to Ship for {1} and for {2}", !isExist,
                saleOrder => new object[] { saleOrder.Name, saleOrder.CustomerName, saleOrder.WarehouseName });

            // For shipped orders {1} is the order's user name instead of the customer, with the
            // warehouse still in {2}.
            await SendNotification(saleOrderStatisticsModel.ShippedSaleOrders, NotificationHistoryType.SaleOrderWasShipped,
                "Sales Order {0} was shipped by {1} for {2}", !isExist,
                saleOrder => new object[] { saleOrder.Name, saleOrder.UserName, saleOrder.WarehouseName });

            await SendNotification(saleOrderStatisticsModel.ShippedSaleOrdersFromApp, NotificationHistoryType.SaleOrderWasShippedFromApp,
                "Sales Order {0} was shipped from App by {1} for {2}", !isExist,
                saleOrder => new object[] { saleOrder.Name, saleOrder.UserName, saleOrder.WarehouseName });

            return true;
        }

        /// <summary>
        /// Ship order statistics come from the ship order service; the guard and return rules are
        /// those of the item receipt pass.
        /// </summary>
        public async Task<bool> ProcessShipOrderGlobalNotifications()
        {
            if (IsOffline || _securityManager.CurrentUser?.Id == null || _securityManager.CurrentUser.IsLockedUser)
            {
                return false;
            }

            ShipOrderStatisticsModel shipOrderStatisticsModel;
            try
            {
                shipOrderStatisticsModel = await _shipOrderService.GetShipOrderStatisticsAsync();
            }
            catch
            {
                return false;
            }

            if (shipOrderStatisticsModel == null)
            {
                return false;
            }
            // Disposed at method end, after both ship order sends are awaited.
            using var notificationHistoryRepositoryResult = _repositoryFactory.CreateInstance<INotificationHistoryRepository>();

            var isExist = await notificationHistoryRepositoryResult.Instance.ExistNotificationsCount(_securityManager.CurrentUser.Id!.Value) > 0;
            // The message pattern object carries both its text and its argument selector, so this
            // call goes through the private generic overload below instead of passing a pattern
            // string and selector separately.
            await SendNotification(shipOrderStatisticsModel.NewShipOrders, NotificationHistoryType.OutboundNewShipOrder,
                ShipOrderMessage.GetNewShipOrderMessage(
                    shipOrder => new object[] { shipOrder.Name, shipOrder.WarehouseName }), !isExist);

            // Ready-to-ship ship orders take the same name and warehouse arguments as new ship
            // orders.
            await SendNotification(shipOrderStatisticsModel.ReadyToShipOrders, NotificationHistoryType.OutboundReadyToShipOrder,
                ShipOrderMessage.GetReadyToShipOrderMessage(
                    shipOrder => new object[] { shipOrder.Name, shipOrder.WarehouseName }), !isExist);
            return true;
        }

        /// <summary>
        /// Checks the settings syncer and then warns about the serial-to-SKU approval type. Unlike
        /// the other passes it only needs a signed-in user, not an unlocked user with an id.
        /// </summary>
        public async Task<bool> ProcessSettingsNotifications()
        {
            if (IsOffline || _securityManager.CurrentUser == null)
            {
                return false;
            }

            // This call is not wrapped in try, so an exception from it reaches the caller, unlike
            // the statistics fetches in the order passes.
            var syncStatus = await _qBNotificationService.GetQBNotificationInfo();

            // Any status other than Synchronized shows a warning and stops here, so company
            // settings are never read while the syncer is not synchronizing.
            if (syncStatus != SyncerStatus.SyncerRunning)
            {
                // Every status other than SyncerRunning reaches this warning and returns false, so
                // company settings are read only when the status equals SyncerRunning.
                _messageDialog.Show(Language.Shell_SyncSettingsError, Language.AlertDialog_WarningTitle);
                return false;
            }

            var companySettings = await _companySettingsProvider.GetCompanySettings();

            // None shows nothing; SystemNotAllowed and NotRequestable each show one warning, and
            // all three still return true.
            switch (companySettings.SnToSkuChangeRequestApprovalType)
            {
                case SnToSkuChangeRequestApprovalType.None:
                    break;
                case SnToSkuChangeRequestApprovalType.SystemNotAllowed:
                    _messageDialog.Show(Language.Shell_SNtoSKU_NotAllowed, Language.Shell_AlertDialog_WarningTitle);
                    break;
                case SnToSkuChangeRequestApprovalType.NotRequestable:
                    _messageDialog.Show(Language.Shell_NotRequestable_SNtoSKU, Language.Shell_AlertDialog_WarningTitle);
                    break;
                default:
                    // Any enum value outside the three listed throws, so the method never returns
                    // true for it.
                    throw new ArgumentOutOfRangeException();
            }

            return true;
        }
        /// <summary>
        /// Sends the orders' notifications with a message pattern that carries its own arguments.
        /// </summary>
        private Task SendNotification<T>(IList<T> orders, NotificationHistoryType notificationHistoryType, NotificationMessagePattern<T> message, bool initNotifications)
            where T : OMS.Models.Shared.Interfaces.INotificationInfoModel
        {
            return SendNotification(orders, notificationHistoryType, message.Pattern, initNotifications, message.GetFormatArgs);
        }
        #endregion
    }
}
