/*
 * Polls the transfer, sale order, item receipt, pick order, ship order, QuickBooks and user
 * notification services on a timer, and turns orders not seen on the previous poll into desktop
 * notifications. It also exposes shell commands that mostly forward to _explorer, and report-group
 * visibility flags built from the current user's roles. NotificationTimerOnTick runs seven checks
 * side by side. Each check returns false instead of throwing, and any failure pauses polling for
 * ten minutes. Each order check keeps the ids it saw last time in its own array and notifies only
 * for ids missing from it. The shared _notificationsInited flag picks a first-run path that passes
 * whole lists, with true, to the list-sending helpers.
 */
using MireDex.Client.Commands;
using Flurl.Http;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Core.Base.Helpers;
using OMS.Core.Base.Security;
using OMS.Measurements;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Reports.DailyTransactionReport;
using OMS.View.Core.Helpers.Settings;
using System;
using System.Collections;
using Nest;
using OMS.Client.Data.Repositories;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using System.Collections.Generic;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.TransferOrder;
using OMS.Reports;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using NLog;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Reports;
using OMS.Domain.Extensions;
using OMS.ViewModels.Notification;
using ItemReceiptTypes = OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptStatus;
using PickOrderTypes = OMS.Shared.Common.Enums.PickOrder.PickOrderStatus;
using TransferOrderTypes = OMS.Shared.Common.Enums.TransferOrder.TransferOrderStatus;

namespace OMS.ViewModels
{
    public partial class MainViewModel : BaseViewModel
    {
        #region Common
        /// <summary>
        /// Static NLog logger under the CallPanel name, shared by every MainViewModel instance.
        /// </summary>
        private static readonly Logger _callLog = LogManager.GetLogger("CallPanel");

        /// <summary>
        /// Each command property hands GetCommand an expression naming the property itself together
        /// with the action to run. The lambda forms forward straight to _explorer.
        /// </summary>
        public DelegateCommand OpenReleaseNotesCommand => GetCommand(() => OpenReleaseNotesCommand, OpenReleaseNotes);

        public DelegateCommand ChooseCashRegisterCommand => GetCommand(() => ChooseCashRegisterCommand, () => _explorer.ShowChooseCashRegisterDialog());

        public DelegateCommand ShowEndOfDayCashRegisterReportCommand => GetCommand(() => ShowEndOfDayCashRegisterReportCommand, () => _explorer.ShowEndOfDayCashRegisterReport());

        public DelegateCommand ShowEndOfDayCashRegisterDetailReportCommand => GetCommand(() =>ShowEndOfDayCashRegisterDetailReportCommand, () => _explorer.ShowEndOfDayCashRegisterDetailReport());

        public DelegateCommand ShowPayOutsCommand => GetCommand(() => ShowPayOutsCommand, () => _explorer.ShowPayOutsDialog());

        public DelegateCommand ShowEndOfRegisterDayCommand => GetCommand(() => ShowEndOfRegisterDayCommand, () => _explorer.ShowEndOfRegisterDayDialog());
        public DelegateCommand ShowQuickSearchCommand => GetCommand(() => ShowQuickSearchCommand, () => _explorer.ShowQuickSearch());

        public DelegateCommand GoToWebPortalCommand => GetCommand(() => GoToWebPortalCommand, GoToWebPortal);

        public DelegateCommand OpenSupportLinkCommand => GetCommand(() => OpenSupportLinkCommand, OpenSupportLink);

        public DelegateCommand OpenRemoteConnectLinkCommand => GetCommand(() => OpenRemoteConnectLinkCommand, OpenRemoteConnectLink);

        /// <summary>
        /// The generic form passes the command parameter, typed as a Window, on to LockScreen.
        /// </summary>
        public DelegateCommand LockScreenCommand => GetCommand<Window>(() => LockScreenCommand, LockScreen);

        /// <summary>
        /// Built with GetAsyncCommand from the CloseActiveWindow method group, which yields a
        /// SimpleAsyncDelegateCommand rather than a DelegateCommand.
        /// </summary>
        public SimpleAsyncDelegateCommand CloseActiveWindowCommand => GetAsyncCommand(() => CloseActiveWindowCommand, _explorer.CloseActiveWindow);

        public DelegateCommand ShowOrderDeleteLogsReportCommand => GetCommand(() => ShowOrderDeleteLogsReportCommand, () => _explorer.ShowOrderDeleteLogsReport());

        public DelegateCommand ShowDepositListCommand => GetCommand(() => ShowDepositListCommand, () => _explorer.ShowDepositList());

        public DelegateCommand OpenSerialNumbersCommand => GetCommand(() => OpenSerialNumbersCommand, () => _explorer.ShowSearchSerialNumbersDialog());

        public DelegateCommand ShowReportBuilder => GetCommand(() => ShowReportBuilder, () => _explorer.ShowReportDesigner());

        private void ShowDailyTransactionReport(DailyTransactionReportMode mode)
        {
            // The mode is written into the shared ViewParams entry "ViewMode" before the report
            // opens, overwriting whatever an earlier call left there, and is also passed directly
            // to the explorer.
            ViewParams["ViewMode"] = mode;
            _explorer.ShowDailyTransactionReport(mode);
        }

        private void CollectMemory()
        {
            // Measured without forcing a collection, so the figure still includes unreclaimed
            // garbage. Dividing by 1024 twice turns bytes into megabytes, e.g. 52,428,800 bytes
            // gives 50.00.
            var beforeMb = GC.GetTotalMemory(false) / 1024.0 / 1024;

            // A full blocking collection, then explicit generation 0, 1 and 2 passes. Optimized
            // lets the runtime decide whether a pass is worth doing, while Aggressive on
            // generation 2 asks it to compact and give back as much memory as it can.
            GC.Collect();
            GC.Collect(0, GCCollectionMode.Optimized);
            GC.Collect(1, GCCollectionMode.Optimized);
            GC.Collect(2, GCCollectionMode.Aggressive);

            // Finalizers queued by the passes above run here, and the objects they release only
            // become collectable afterwards, which is why generation 2 is collected once more.
            GC.WaitForPendingFinalizers();

            GC.Collect(2, GCCollectionMode.Aggressive);

            // Passing true lets GetTotalMemory wait for collection and finalization before it
            // reports.
            var afterMb = GC.GetTotalMemory(true) / 1024.0 / 1024;

            // The #,#.00 format groups thousands and keeps two decimals, e.g. 1234.5 shows as
            // 1,234.50. Because # is an optional digit, a value below one such as 0.5 shows as
            // .50.
            MessageBox.Show($"Before: {beforeMb:#,#.00} MB\nAfter: {afterMb:#,#.00} MB");
        }
        #endregion

        #region Notification checkers

        /// <summary>
        /// False until the first run of the checks has posted its summaries.
        /// </summary>
        private bool _notificationsInited;

        /// <summary>
        /// The ids each check saw on its last poll, so the next poll can tell which orders are new.
        /// </summary>
        private long[] _pendingTransfersIds = Array.Empty<long>();
        private long[] _pendingSalesOrdersIds = Array.Empty<long>();
        private long[] _pendingItemReceiptsIds = Array.Empty<long>();
        private long[] _pendingPickOrdersIds = Array.Empty<long>();
        private long[] _pendingShipOrdersIds = Array.Empty<long>();

        /// <summary>
        /// Runs every check once per tick. After a tick in which any check failed, later ticks
        /// return at once until ten minutes have passed: a failure at t skips a tick at t+5 min,
        /// and a tick at t+10 min polls again because the test is strictly less than.
        /// </summary>
        private async void NotificationTimerOnTick(object sender, EventArgs e)
        {
			if (_lastFailedCheckTime.HasValue && DateTime.Now - _lastFailedCheckTime.Value < TimeSpan.FromMinutes(10))
				return;

			// All seven checks are started before any is awaited, so they run side by side and
			// share _notificationsInited and the other fields. Each catches its own exceptions and
			// reports false, so WhenAll yields one bool per check instead of throwing.
			var checkResults = await Task.WhenAll(CheckTransferNotifications(), CheckSaleOrderNotifications(), CheckItemReceiptNotifications(), CheckPickOrderNotifications(), CheckShipOrderNotifications(), CheckQBLastConnection(), CheckUnreadNotificationsCount());
			// Any false stamps the time that starts the ten-minute pause. A tick where every check
			// succeeds clears it to null, so the next tick polls normally.
			_lastFailedCheckTime = checkResults.Any(result => !result) ? DateTime.Now : null;
		}

        /// <summary>
        /// Reads transfer orders in six statuses, tracks their ids between polls and sends
        /// receiving and fulfillment notifications for the ones that are new.
        /// </summary>
        private async Task<bool> CheckTransferNotifications()
        {
            try
            {
                // Pending orders are fetched and tracked but match neither status filter further
                // down, so after the first run they only affect the stored id list.
                var pendingTransferTypes = new[]
                {
                    TransferOrderTypes.Pending,
                    TransferOrderTypes.InProcess,
                    TransferOrderTypes.InTransit,
                    TransferOrderTypes.Received,
                    TransferOrderTypes.Rejected,
                    TransferOrderTypes.PartiallyInTransit
                };
                var pendingTransfers = await _transferOrderService.GetPendingTransfersOrdersAsync(pendingTransferTypes);

                // The flag is shared by every check and is read only after this check's service
                // call returns. A check that reaches this point after another check has set it
                // skips its first-run sends.
                if (!_notificationsInited)
                {
                    // Both first-run calls get the whole pending list, not a status subset, and
                    // pass true, so only an empty list stops them. The warehouse name comes from
                    // the first transfer and is null on an empty list, in which case nothing is
                    // sent anyway.
                    await SendTransferNotification(pendingTransfers, NotificationHistoryType.PendingReceivingTransfers, "Transfer Order {0} requires Receiving Confirmation", pendingTransfers.FirstOrDefault()?.WarehouseInName, true);
                    await SendTransferNotification(pendingTransfers, NotificationHistoryType.PendingFulFillmentTransfers, "You have new transfer {0} awaiting approval for FulFillment", pendingTransfers.FirstOrDefault()?.WarehouseOutName, true);
                    _notificationsInited = true;
                }

                // Worked case: previous ids {1, 2} and pending now {2, 3}. Id 2 stays visible, 3
                // is new, and the stored ids become {2, 3}. Id 1 is dropped, so if it returns
                // later it counts as new again.
                var currentVisibleTransfers = pendingTransfers.Where(t => _pendingTransfersIds.Contains(t.Id!.Value));
                // .Value assumes every returned transfer carries an id. A null id throws, and the
                // check then returns false.
                var newTransfers = pendingTransfers.Where(t => !_pendingTransfersIds.Contains(t.Id!.Value)).ToArray();
                _pendingTransfersIds = currentVisibleTransfers.Concat(newTransfers).Select(t => t.Id!.Value).ToArray();

                // Only ids are compared, so a known transfer that moves to another status raises
                // nothing new.
                if (newTransfers.Length == 0)
                    return true;
                
                // In-process, in-transit and partially-in-transit orders raise the receiving
                // notification; received and partially-in-transit ones raise the fulfillment
                // notification, so a partially-in-transit order appears in both. The warehouse
                // name still comes from the first transfer of the full pending list, not of this
                // subset.
                await SendTransferNotification(newTransfers.Where(o =>
                        o.Type == TransferOrderTypes.InProcess
                        || o.Type == TransferOrderTypes.InTransit
                        || o.Type == TransferOrderTypes.PartiallyInTransit).Distinct().ToArray(),
                    NotificationHistoryType.PendingReceivingTransfers, "Transfer Order {0} requires Receiving Confirmation", pendingTransfers.FirstOrDefault()?.WarehouseInName);
                
                await SendTransferNotification(newTransfers.Where(o => 
                    o.Type == TransferOrderTypes.Received
                    || o.Type == TransferOrderTypes.PartiallyInTransit).Distinct().ToArray(), 
                    NotificationHistoryType.PendingFulFillmentTransfers, "You have new transfer {0} awaiting approval for FulFillment", pendingTransfers.FirstOrDefault()?.WarehouseOutName);
                return true;
            }
            catch
            {
                // Any exception from the service call or the sends is swallowed here. The false
                // result is what starts the timer's ten-minute pause.
                return false;
            }
        }

        /// <summary>
        /// Reads the user's sale order statistics and compares the ids across all eight state lists
        /// with those seen on the last poll. It then sends one notification for each list a new
        /// order belongs to.
        /// </summary>
        private async Task<bool> CheckSaleOrderNotifications()
        {
            try
            {
                // Every state list comes from the user's sale order statistics, read once.
                var statistics = await _saleOrderService.GetSaleOrderStatisticsForUser() ?? new SaleOrderStatisticsModel();
                // Each of these lists feeds exactly one notification type below, with the same
                // pattern on the first-run path and the later path.
                var pendingTransfers = statistics.NewSaleOrders;
                var pendingPdTransfers = statistics.PendingFulfillmentSaleOrders;
                var openRoTransfers = statistics.ApprovedForProductionSaleOrders;
                var openProdRoTransfers = statistics.BackOrderedSaleOrders;
                var openSdTransfers = statistics.ReadyToShipSaleOrders;
                var invoicedFailedTransfers = statistics.InvoiceFailedSaleOrders;
                var invoicedFailedQtTransfers = statistics.QuickBooksInvoiceFailedSaleOrders;
                var invoicedFailedQtEComTransfers = statistics.QuickBooksEcommerceInvoiceFailedSaleOrders;

                if (!_notificationsInited)
                {
                    // The first run goes through the notification history, so orders the user was
                    // already told about in an earlier session stay quiet.
                    await SendNotification(pendingTransfers, NotificationHistoryType.SaleOrderWasCreated, "You have new transfer order '{0}' for '{1}' on Awaiting Approval tab", true, o => new object[] { o.Name, o.WarehouseName });
                    await SendNotification(pendingPdTransfers, NotificationHistoryType.SaleOrdersPD, "Transfer order '{0}' awaiting approval for FulFillment", true, o => new object[] { o.Name, o.WarehouseName });
                    await SendNotification(openRoTransfers, NotificationHistoryType.SaleOrdersRO, "{0} has been approved for ToBeBuilt production for '{1}'", true, o => new object[] { o.Name, o.WarehouseName });
                    await SendNotification(openProdRoTransfers, NotificationHistoryType.SaleOrdersProdRO, "{0} has been back ordered for '{1}'", true, o => new object[] { o.Name, o.WarehouseName });
                    await SendNotification(openSdTransfers, NotificationHistoryType.SaleOrderIsReadyToShip, "{0} has been approved for Shipping for '{1}'", true, o => new object[] { o.Name, o.WarehouseName });
                    await SendNotification(invoicedFailedTransfers, NotificationHistoryType.InvoicedFailed, "Transfer order '{0}' failed to Invoice for '{1}'", true, o => new object[] { o.Name, o.WarehouseName });
                    await SendNotification(invoicedFailedQtTransfers, NotificationHistoryType.InvoicedFailedQT, "{0} failed to generate Quickbooks Invoice", true, o => new object[] { o.Name });
                    await SendNotification(invoicedFailedQtEComTransfers, NotificationHistoryType.InvoicedFailedQTEcom, "{0} failed to generate Quickbooks Invoice from Ecommerce", true, o => new object[] { o.Name });

                    _notificationsInited = true;
                }

                // Worked case: previous ids {5}, the new list now holds {5, 6} and the
                // ready-to-ship list {7}. Orders 6 and 7 are new, and the stored ids become {5, 6,
                // 7}. The concatenation is lazy, so it is enumerated again for each of the two
                // lines below.
                var currentVisibleTransfers = pendingTransfers.Concat(pendingPdTransfers).Concat(openRoTransfers).Concat(openProdRoTransfers)
                    .Concat(openSdTransfers).Concat(invoicedFailedTransfers).Concat(invoicedFailedQtTransfers).Concat(invoicedFailedQtEComTransfers);
                var newTransfers = currentVisibleTransfers.Where(t => !_pendingSalesOrdersIds.Contains(t.Id!.Value)).ToArray();
                // Ids that leave every list are forgotten, so an order that later re-enters a list
                // notifies again.
                _pendingSalesOrdersIds = currentVisibleTransfers.Select(t => t.Id!.Value).ToArray();

                // Every new order is tested against each list, so an order listed under two states
                // yields two notifications, one per type. The warehouse name argument has no
                // effect on these calls because args is always supplied.
                foreach (var newTransfer in newTransfers)
                {
                    if (pendingTransfers.Any(x => x.Id == newTransfer.Id))
                        await SendNotification(NotificationHistoryType.SaleOrderWasCreated, "You have new transfer order '{0}' for '{1}' on Awaiting Approval tab", newTransfer.WarehouseName, new object[] { newTransfer.Name, newTransfer.WarehouseName });

                    if (pendingPdTransfers.Any(x => x.Id == newTransfer.Id))
                        await SendNotification(NotificationHistoryType.SaleOrdersPD, "Transfer order '{0}' awaiting approval for FulFillment", newTransfer.WarehouseName, new object[] { newTransfer.Name, newTransfer.WarehouseName });

                    if (openRoTransfers.Any(x => x.Id == newTransfer.Id))
                        await SendNotification(NotificationHistoryType.SaleOrdersRO, "{0} has been approved for ToBeBuilt production for '{1}'", newTransfer.WarehouseName, new object[] { newTransfer.Name, newTransfer.WarehouseName });

                    if (openProdRoTransfers.Any(x => x.Id == newTransfer.Id))
                        await SendNotification(NotificationHistoryType.SaleOrdersProdRO, "{0} has been back ordered for '{1}'", newTransfer.WarehouseName, new object[] { newTransfer.Name, newTransfer.WarehouseName });

                    if (openSdTransfers.Any(x => x.Id == newTransfer.Id))
                        await SendNotification(NotificationHistoryType.SaleOrderIsReadyToShip, "{0} has been approved for Shipping for '{1}'", newTransfer.WarehouseName, new object[] { newTransfer.Name, newTransfer.WarehouseName });

                    if (invoicedFailedTransfers.Any(x => x.Id == newTransfer.Id))
                        await SendNotification(NotificationHistoryType.InvoicedFailed, "Transfer order '{0}' failed to Invoice for '{1}'", newTransfer.WarehouseName, new object[] { newTransfer.Name, newTransfer.WarehouseName });

                    // The QuickBooks patterns contain only {0}, so their args carry just the order
                    // name.
                    if (invoicedFailedQtTransfers.Any(x => x.Id == newTransfer.Id))
                        await SendNotification(NotificationHistoryType.InvoicedFailedQT, "{0} failed to generate Quickbooks Invoice", newTransfer.WarehouseName, new object[] { newTransfer.Name });

                    if (invoicedFailedQtEComTransfers.Any(x => x.Id == newTransfer.Id))
                        await SendNotification(NotificationHistoryType.InvoicedFailedQTEcom, "{0} failed to generate Quickbooks Invoice from Ecommerce", newTransfer.WarehouseName, new object[] { newTransfer.Name });
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same poll-and-compare flow as the sale order check, but only over the user's
        /// new item receipts. A null statistics result becomes an empty list, which clears the
        /// stored ids.
        /// </summary>
        private async Task<bool> CheckItemReceiptNotifications()
        {
            try
            {
                var statistics = await _itemReceiptService.GetItemReceiptStatisticsForUser();
                // CheckUnreadNotificationsCount writes UnreadNotificationsCount in the same tick,
                // so the value left after a tick is whichever of the two writes runs last.
                if (statistics != null)
                {
                    // The count shown is the number of open (new) item receipts.
                    UnreadNotificationsCount = statistics.NewItemReceipts.Count;
                }

                // The open item receipts are the new ones of the user's statistics.
                var pendingTransfers = statistics?.NewItemReceipts ?? new List<ShortItemReceiptInfoDto>();

                if (!_notificationsInited)
                {
                    // On the first run, every item receipt status is passed over the same open
                    // list. Each status is mapped to its notification type, and the notification
                    // history keeps an order from being told twice under one type.
                    foreach(var type in Enum.GetValues(typeof(ItemReceiptTypes)).Cast<ItemReceiptTypes>())
                        await SendNotification(pendingTransfers, type.ToNotificationHistoryType(), "You have new transfer order '{0}' for '{1}' on Awaiting Approval tab", true, o => new object[] { o.Name, o.WarehouseName });

                    _notificationsInited = true;
                }

                var currentVisibleTransfers = pendingTransfers;
                var newTransfers = currentVisibleTransfers.Where(t => !_pendingItemReceiptsIds.Contains(t.Id!.Value)).ToArray();
                _pendingItemReceiptsIds = currentVisibleTransfers.Select(t => t.Id!.Value).ToArray();

                foreach (var newTransfer in newTransfers)
                {
                    // The notification type follows the receipt's own status through
                    // ToNotificationHistoryType. Every new receipt was taken from
                    // pendingTransfers, so each one gets exactly one notification here.
                    if (pendingTransfers.Any(x => x.Id == newTransfer.Id))
                        await SendNotification(newTransfer.Type.ToNotificationHistoryType(), "You have new transfer order '{0}' for '{1}' on Awaiting Approval tab", newTransfer.WarehouseName, new object[] { newTransfer.Name, newTransfer.WarehouseName });
                }

                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Pushes one summary notification for the whole batch, whose pattern gets e.g. "3
        /// Transfers" and whose click opens all their ids. It then pushes one notification per
        /// order not yet in NotificationsShown, whose click opens that order alone.
        /// </summary>
        private async Task SendTransferNotification(IList<ShortTransferInfoDto> orders, NotificationHistoryType notificationHistoryType, string messagePattern, string warehouseName, bool initNotifications = false)
        {
            // Outside the first run, a batch whose orders all appear in the shown history is
            // skipped. With 3 orders, all 3 already shown, nothing is sent; with 2 of the 3 shown,
            // the summary and one single notification go out. With initNotifications true, only an
            // empty list stops the sends.
            if (orders.Count == 0 || (!initNotifications && orders.Count(o => NotificationHistoryObserver.NotificationsShown.Any(x => x.RemoteId == o.Id)) == orders.Count))
                return;

            await _notificationObserver.PushNotificationsAsync(new NotificationHistoryEntity(),
                notificationHistoryType, string.Format(messagePattern, $"{orders.Count} Transfers", warehouseName),
                itemClick: () => _dispatchInvoker.Invoke(async () => await _explorer.OpenTransferId(orders.Select(x => x.Id!.Value).ToArray())));

            // The shown history is read once here, after the summary push, and the same reference
            // is tested for every order below.
            var notificationsShowed = NotificationHistoryObserver.NotificationsShown;
            foreach (var order in orders)
            {
                if(notificationsShowed.Any(x => x.RemoteId == order.Id))
                    continue;

                await _notificationObserver.PushNotificationsAsync(new NotificationHistoryEntity(),
                    notificationHistoryType, string.Format(messagePattern, order.Name, warehouseName),
                    itemClick: () => _dispatchInvoker.Invoke(async () => await _explorer.OpenTransferId(order.Id!.Value)));
            }
        }

        /// <summary>
        /// Shows one notification under the kind's title: the pattern filled with the arguments,
        /// or with the warehouse name when no arguments are given.
        /// </summary>
        private Task SendNotification(NotificationHistoryType notificationHistoryType, string messagePattern, string warehouseName, object[] args = null)
        {
            // The title is the description of the enum value. When args is null the warehouse name
            // fills {0}; a pattern with no placeholder, such as the QuickBooks message, comes out
            // unchanged.
            _sendNotificationManager.Info(notificationHistoryType.GetDescription(), string.Format(messagePattern, args ?? new object[] { warehouseName }), null);
            // Returns an already completed task, so awaiting it never yields.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Tracks open pick orders with the same id comparison as the transfer check. On the first
        /// run it sends the whole list through the list overload with true, and on later polls it
        /// sends only the new orders with false.
        /// </summary>
        private async Task<bool> CheckPickOrderNotifications()
        {
            try
            {
                var pendingTransferTypes = new[]
                {
                    PickOrderTypes.Open
                };
                var pendingTransfers = await _pickOrderService.GetPendingPickOrdersAsync(pendingTransferTypes);

                if (!_notificationsInited)
                {
                    await SendNotification(pendingTransfers, NotificationHistoryType.OpenPickOrders, "You have {0} Pick Lists for '{1}' with open status.", true, o => new object[] { o.Name, o.WarehouseName });

                    _notificationsInited = true;
                }

                var currentVisibleTransfers = pendingTransfers.Where(t => _pendingPickOrdersIds.Contains(t.Id!.Value));
                var newTransfers = pendingTransfers.Where(t => !_pendingPickOrdersIds.Contains(t.Id!.Value)).ToArray();
                _pendingPickOrdersIds = currentVisibleTransfers.Concat(newTransfers).Select(t => t.Id!.Value).ToArray();

                if (newTransfers.Length == 0)
                    return true;

                await SendNotification(newTransfers.Where(o =>
                        o.Type == PickOrderTypes.Open).Distinct().ToArray(),
                    NotificationHistoryType.OpenPickOrders, "You have {0} Pick Lists for '{1}' with open status.", false, o => new object[] { o.Name, o.WarehouseName });

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same flow as the item receipt check, fed by the new ship orders of the ship
        /// order statistics. A null result becomes an empty list and clears the stored ids.
        /// </summary>
        private async Task<bool> CheckShipOrderNotifications()
        {
            try
            {
                // The open ship orders are the new ones of the user's ship order statistics.
                var pendingTransfers = (await _shipOrderService.GetShipOrderStatisticsAsync())?.NewShipOrders ?? new List<ShipOrderShortInfoDto>();

                if (!_notificationsInited)
                {
                    await SendNotification(pendingTransfers, NotificationHistoryType.OpenShipOrders, "You have {0} Ship Orders for '{1}' with open status.", true, o => new object[] { o.Name, o.WarehouseName });

                    _notificationsInited = true;
                }

                var currentVisibleTransfers = pendingTransfers;
                var newTransfers = currentVisibleTransfers.Where(t => !_pendingShipOrdersIds.Contains(t.Id!.Value)).ToArray();
                _pendingShipOrdersIds = currentVisibleTransfers.Select(t => t.Id!.Value).ToArray();

                foreach (var newTransfer in newTransfers)
                {
                    // The pattern's {0} receives the order name here, so the text names the order
                    // rather than a count.
                    if (pendingTransfers.Any(x => x.Id == newTransfer.Id))
                        await SendNotification(NotificationHistoryType.OpenShipOrders, "You have {0} Ship Orders for '{1}' with open status.", newTransfer.WarehouseName, new object[] { newTransfer.Name, newTransfer.WarehouseName });
                }

                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Announces the last QuickBooks connection time and stores it in local UI settings. After
        /// that, a notification goes out only when the fetched time differs from the stored one.
        /// </summary>
        private async Task<bool> CheckQBLastConnection()
        {
            try
            {
                var qbLastConnection = await _qBNotificationService.GetLastQBConnection();

                if (!_notificationsInited)
                {
                    // On the first run the time is announced whatever is stored, and the
                    // comparison below still runs afterwards. The g format gives the culture's
                    // short date and short time.
                    await SendNotification(NotificationHistoryType.QBLastConnectionTime, $"Last Quickbooks Connection at {qbLastConnection:g}", null);
                    _notificationsInited = true;
                }

                var lastOnlineTime = _uiSettingStorage.GetLocalData<DateTime?>(SettingsConstants.QuickBooksLastOnline);
                // If nothing is stored yet, or a different time is stored, the new time is saved
                // and announced. If the same time is stored, the check ends quietly, so an
                // unchanged connection time is announced once per stored value.
                if (lastOnlineTime != null && lastOnlineTime.Value == qbLastConnection)
                    return true;

                // The time is saved before the send, so if the send throws the new time stays
                // stored and is not announced again on a later tick.
                _uiSettingStorage.SetLocalData(SettingsConstants.QuickBooksLastOnline, qbLastConnection);

                await SendNotification(NotificationHistoryType.QBLastConnectionTime, $"Last Quickbooks Connection at {qbLastConnection:g}", null);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Refreshes the unread count from the user notification service, narrowing the returned
        /// number to int. It returns true only when that call did not throw.
        /// </summary>
        private async Task<bool> CheckUnreadNotificationsCount()
        {
            try
            {
                UnreadNotificationsCount = (int)await _userNotificationService.GetUnreadCountAsync();
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Permissions for Reports

        /// <summary>
        /// Sets each report-group flag from the current user: a flag is true when
        /// DisableIfRestricted is set or the user holds any listed role.
        /// ShowPaymentsByCustomerReports and ShowCommissionReports ignore DisableIfRestricted and
        /// depend on roles alone.
        /// </summary>
        private void InitReports()
        {
            var roles = _securityManager.CurrentUser.Roles;
            var disableIfRestricted = _securityManager.CurrentUser.DisableIfRestricted;

            ShowPosSalesReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowSalesSummaryReport)
                || roles.Contains(UserRoles.ShowDailyEOMTransactionReport)
                || roles.Contains(UserRoles.ShowMonthlySummaryOfSalesAndDeposits)
                || roles.Contains(UserRoles.ShowMonthlySummaryOfSalesAndDepositsPos)
                || roles.Contains(UserRoles.ShowCashFlowAnalysis)
                || roles.Contains(UserRoles.ShowCashRegisterVariance)
                || roles.Contains(UserRoles.ShowOutgoingPayment)
                || roles.Contains(UserRoles.ShowSalesByPaymentTypeReport)
                || roles.Contains(UserRoles.ShowBillablesReport)
                || roles.Contains(UserRoles.ShowOutgoingPaymentSummary);

            ShowOpenSalesOrderReports = disableIfRestricted 
                || roles.Contains(UserRoles.ShowOpenSaleOrders);

            ShowSalesReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowGrossSalesByShipToState)
                || roles.Contains(UserRoles.ShowHistoricalSales)
                || roles.Contains(UserRoles.ShowBRSPotentialCanceledOrder)
                || roles.Contains(UserRoles.ShowBRSItemsNotNetting)
                || roles.Contains(UserRoles.ShowBRSCreditCardSaleToSavingsInspection);
                
            ShowSalesByItemsReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowPlantNurseryOutputReport)
                || roles.Contains(UserRoles.ShowSalesOutputReport)
                || roles.Contains(UserRoles.ShowTraySize)
                || roles.Contains(UserRoles.ShowDiscountsGivenOnSale)
                || roles.Contains(UserRoles.ShowPotsUsed)
                || roles.Contains(UserRoles.ShowGroundUsed)
                || roles.Contains(UserRoles.ShowNoPricesTicketsOnPending)
                || roles.Contains(UserRoles.ShowLocalDeliveredItems);

            // ShowDepositsByCustomersReport and ShowSalesByDepositsRepsReport also appear under
            // ShowPaymentsByCustomerReports, so either role turns on both groups.
            ShowSalesByRepsReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowSalesByRepsReport)
                || roles.Contains(UserRoles.ShowSalesByTotalAndCategoryRepsReport)
                || roles.Contains(UserRoles.ShowDepositsByCustomersReport)
                || roles.Contains(UserRoles.ShowSalesByDepositsRepsReport);

            ShowAccountReceivableReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowAccountReceivable)
                || roles.Contains(UserRoles.ShowPastDueOnAccount)
                || roles.Contains(UserRoles.ShowDetailedPastDueOnAccount)
                || roles.Contains(UserRoles.ShowMonthlyInvoiceHistory);

            ShowPaymentsByCustomerReports = roles.Contains(UserRoles.ShowDepositsFromCustomers)
                || roles.Contains(UserRoles.ShowCustomer)
                || roles.Contains(UserRoles.ShowSalesByReps)
                || roles.Contains(UserRoles.ShowDepositsByCustomersReport)
                || roles.Contains(UserRoles.ShowSalesByDepositsRepsReport)
                || roles.Contains(UserRoles.ShowSalesByDepositsReps)
                || roles.Contains(UserRoles.ShowSalesReturn);

            ShowCommissionReports = roles.Contains(UserRoles.ShowCommission)
                || roles.Contains(UserRoles.ShowCommissionHoldingItems)
                || roles.Contains(UserRoles.ShowCommissionSpecialPrice)
                || roles.Contains(UserRoles.ShowCommissionPay)
                || roles.Contains(UserRoles.ShowCommissionSummary);

            ShowInventoryReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowInventoryAgingReport);

            ShowPurchaseOrdersReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowOpenPurchaseOrder)
                || roles.Contains(UserRoles.ShowApprovedPurchaseOrder)
                || roles.Contains(UserRoles.ShowPurchaseOrderAwaitingForApproval);

            ShowShipmentLoadTrackingReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowShipmentLoadTracking)
                || roles.Contains(UserRoles.ShowScheduledDeliveryList);

            ShowReceivingReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowPendingReceipts)
                || roles.Contains(UserRoles.ShowOpenReceipts);

            ShowAccountPayableReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowAccountPayable)
                || roles.Contains(UserRoles.ShowPastDueToVendor);

            ShowPaymentsByVendorsReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowDepositsToVendors)
                || roles.Contains(UserRoles.ShowVendor)
                || roles.Contains(UserRoles.ShowPurchasesReturn);

            ShowQuickBooksReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowQuickBooks_Report)
                || roles.Contains(UserRoles.ShowQuickBooks_Order_Sync_Log_Report)
                || roles.Contains(UserRoles.ShowQuickBooks_BillPayment_Sync_Log_Report)
                || roles.Contains(UserRoles.ShowQuickBooks_Error_Log_Report)
                || roles.Contains(UserRoles.ShowQuickBooks_Item_Sync_Report)
                || roles.Contains(UserRoles.ShowQuickBooks_Item_Sync_Log_Report);

            // ShowOrderDeleteLogsReport counts here and also drives the dedicated flag below, so
            // that one role turns on both.
            ShowOtherReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowZippyTaxable_Ledger)
                || roles.Contains(UserRoles.ShowMonarchInventoryTransactionListing)
                || roles.Contains(UserRoles.ShowEscheatAgingReport)
                || roles.Contains(UserRoles.ShowEscheatAgedPayableLedger)
                || roles.Contains(UserRoles.ShowEscheatTransactionHistoryReport)
                || roles.Contains(UserRoles.ShowOrderDeleteLogsReport)
                || roles.Contains(UserRoles.ShowVolumeDiscount);

            ShowOrderDeleteLogsReports = disableIfRestricted
                || roles.Contains(UserRoles.ShowOrderDeleteLogsReport);
        }

        /// <summary>
        /// Each flag's setter only stores its backing field and raises no change event itself; the
        /// values are written by InitReports.
        /// </summary>
        public bool ShowPosSalesReports { get => _showPosSalesReports; private set => _showPosSalesReports = value; }

        public bool ShowOpenSalesOrderReports { get => _showOpenSalesOrderReports; private set => _showOpenSalesOrderReports = value; }

        public bool ShowSalesReports { get => _showSalesReports; private set => _showSalesReports = value; }

        public bool ShowSalesByItemsReports { get => _showSalesByItemsReports; private set => _showSalesByItemsReports = value; }

        public bool ShowSalesByRepsReports { get => _showSalesByRepsReports; private set => _showSalesByRepsReports = value; }

        public bool ShowAccountReceivableReports { get => _showAccountReceivableReports; private set => _showAccountReceivableReports = value; }

        public bool ShowPaymentsByCustomerReports { get => _showPaymentsByCustomerReports; private set => _showPaymentsByCustomerReports = value; }

        public bool ShowCommissionReports { get => _showCommissionReports; private set => _showCommissionReports = value; }

        public bool ShowInventoryReports { get => _showInventoryReports; private set => _showInventoryReports = value; }

        public bool ShowPurchaseOrdersReports { get => _showPurchaseOrdersReports; private set => _showPurchaseOrdersReports = value; }

        public bool ShowShipmentLoadTrackingReports { get => _showShipmentLoadTrackingReports; private set => _showShipmentLoadTrackingReports = value; }

        public bool ShowReceivingReports { get => _showReceivingReports; private set => _showReceivingReports = value; }

        public bool ShowAccountPayableReports { get => _showAccountPayableReports; private set => _showAccountPayableReports = value; }

        public bool ShowPaymentsByVendorsReports { get => _showPaymentsByVendorsReports; private set => _showPaymentsByVendorsReports = value; }

        public bool ShowQuickBooksReports { get => _showQuickBooksReports; private set => _showQuickBooksReports = value; }

        public bool ShowOtherReports { get => _showOtherReports; private set => _showOtherReports = value; }

        public bool ShowOrderDeleteLogsReports { get => _showOrderDeleteLogsReports; private set => _showOrderDeleteLogsReports = value; }

        #endregion
    }
}
