/*
 * Raises in-app notices for transfer orders the current user has not yet been told about, and
 * restores a user's print settings. NotifyAboutNewTransferOrders reads the per-user notification
 * history for the given orders, records each order it announces inside one transaction and commits
 * at the end, so an order is not announced again for that user and history type.
 * ResetUserPrintSettings clears printers and warehouse through the user service, then merges the
 * user's own event settings into the security manager's print actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.Editors;
using MireDex.Client.Commands;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Controls;
using OMS.Controls.Helpers.HotKeys;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Domain.Models.User;
using OMS.ECommerce.Models;
using OMS.ECommerce.Models.Enums;
using OMS.Extensions;
using OMS.Helpers;
using OMS.Managers;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.TransferOrder;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Quoting.Models;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.View.Core;
using OMS.ViewModels.Core.Base;
using System.Security.Cryptography;

namespace OMS.ViewModels
{
    public partial class MainViewModel : BaseViewModel
    {

        private async Task NotifyAboutNewTransferOrders(IList<ShortTransferInfoDto> orders, NotificationHistoryType notificationHistoryType, bool initNotifications, string messagePattern, string warehouseName)
        {
            // Nothing is done for a null or empty list or when no user is signed in, because
            // history entries are keyed by the user's id.
            if (orders != null && orders.Count != 0 && _securityManager.CurrentUser?.Id != null)
            {
                var now = DateTime.Now;
                // Cut-off for the initial pass: with now at 10:00 it is 09:55, so only orders last
                // updated before 09:55 count as old.
                var totalMinutes = now.AddMinutes(-5);
                var repositoryFactoryResult = _repositoryFactory
                    .CreateInstance<ITransactionProvider, INotificationHistoryRepository>();
                try
                {
                    var transactionProvider = repositoryFactoryResult.Instance;
                    var notificationHistoryRepository = repositoryFactoryResult.Instance2;
                    // History is loaded once for the distinct non-null order ids. The list is then
                    // extended in memory, so the second loop also sees the entries added by the
                    // first loop.
                    var notifications = await notificationHistoryRepository.Load(orders.Where((ShortTransferInfoDto x) => x.Id.HasValue)
                        .Select((ShortTransferInfoDto x) => x.Id.Value)
                        .Distinct()
                        .ToList(),
                        _securityManager.CurrentUser.Id.Value,
                        notificationHistoryType);
                    transactionProvider.BeginTransaction();
                    ShortTransferInfoDto order;
                    // On an initial run, orders older than the cut-off are recorded without a
                    // notice, so only recent changes are announced. Adding each entry to the
                    // loaded list makes the second loop skip that order.
                    if (initNotifications)
                    {
                        using (IEnumerator<ShortTransferInfoDto> enumerator = orders.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                order = enumerator.Current;
                                if (order.UpdateDate < totalMinutes)
                                {
                                    NotificationHistoryEntity notificationHistoryEntityResult = new NotificationHistoryEntity
                                    {
                                        RemoteId = order.Id,
                                        RemoteUserId = _securityManager.CurrentUser.Id,
                                        NotificationHistoryType = notificationHistoryType
                                    };
                                    await notificationHistoryRepository.SaveInTransaction(notificationHistoryEntityResult);
                                    notifications.Add(notificationHistoryEntityResult);
                                    notificationHistoryEntityResult = null;
                                }
                            }
                        }
                    }
                    using (IEnumerator<ShortTransferInfoDto> enumerator = orders.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            order = enumerator.Current;
                            // An order is announced only when no history entry with its id exists;
                            // messagePattern receives the order name as {0} and the warehouse name
                            // as {1}.
                            if (notifications.Count((NotificationHistoryEntity x) => x.RemoteId == order.Id) <= 0)
                            {
                                _sendNotificationManager.Info(string.Format(messagePattern, order.Name, warehouseName), null);
                                await notificationHistoryRepository.SaveInTransaction(new NotificationHistoryEntity
                                {
                                    RemoteId = order.Id,
                                    RemoteUserId = _securityManager.CurrentUser.Id,
                                    NotificationHistoryType = notificationHistoryType
                                });
                            }
                        }
                    }

                    // Entries saved above become permanent only here. If any earlier step throws,
                    // the commit is skipped and the finally block still disposes the repositories.
                    await transactionProvider.CommitTransaction(true);
                }
                finally
                {
                    repositoryFactoryResult?.Dispose();
                }
            }
        }

        private async Task ResetUserPrintSettings(UserModel userModel)
        {
            await _userService.ResetUserPrintersAndWarehouseAsync(userModel.Id);
            // A user with no event settings yields an empty list, so the lookup below finds no
            // match.
            List<PrintActionDto> eventSettings = userModel.GetEventSettings() ?? new List<PrintActionDto>();
            // When print actions are already loaded, each keeps its own entry and takes only the
            // printers of the first event setting with the same Action. Otherwise the event
            // settings become the print actions.
            if (_securityManager.PrintActions != null && _securityManager.PrintActions.Any())
            {
                List<PrintActionDto> printActions = _securityManager.PrintActions;
                foreach (PrintActionDto printAction in printActions)
                {
                    PrintActionDto printActionDto = eventSettings.FirstOrDefault((PrintActionDto x) => x.Action == printAction.Action);
                    if (printActionDto != null)
                    {
                        printAction.Printers = printActionDto.Printers;
                    }
                }
            }
            else
            {
                _securityManager.SetPrintActions(eventSettings);
            }
        }
    }
}
