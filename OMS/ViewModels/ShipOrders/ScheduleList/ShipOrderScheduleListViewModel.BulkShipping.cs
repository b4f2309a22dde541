/*
 * Runs the bulk actions of the ship order schedule list over the applicable rows from
 * GetApplicableShipOrderModels, and feeds the search pickers of its filters. The actions cover
 * landed cost, splitting into pick orders, send to pick, ship or in-transit and print, shipping
 * locks and overrides, resync and deleting schedules. Most actions call the services row by row or
 * in one batch and gather failures into message lists instead of stopping. They then broadcast
 * ShipOrderSaved for the affected ship orders, reload with RefreshData and report through
 * ShowMessageWithWarnings. The lock flows share PromptOrderLockReason and a debt-hold check. Every
 * paged search replaces its collection when Skip is 0, appends otherwise, and returns whether the
 * page held any item.
 */
using MireDex.Client.Utils;
using NLog;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.View.Email.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Customer.CustomerAccountVerification;
using OMS.ViewModels.Dialogs.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Utils.Exceptions;
using OMS.Navigation;
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses, IListViewModel
    {
        /// <summary>
        /// A null id does nothing. Otherwise, once the current quick view may be left, the setting
        /// chooses between the pick order quick view panel and navigation to the full pick order
        /// editor.
        /// </summary>
        public void ShowPickOrderQuickView(long? id)
        {
            if (id == null)
            {
                return;
            }

            // Stops here when TryLeaveDirtyQuickView returns false, and the current quick view
            // stays as it is.
            if (!TryLeaveDirtyQuickView())
            {
                return;
            }

            // In the panel path, the other quick view panels are hidden so that only the pick
            // order panel shows.
            if (OpenPickOrderQuickViewByClickingOnPickOrderStatus)
            {
                PickOrderQuickViewDetailedPanel.Show(id.Value);
                HideOtherQuickViewPanels(BusinessObjectType.PickOrder);
            }
            else
            {
                // The editor opened next reads its id from ViewParams, so the id must be set
                // before the navigation call.
                ViewParams["Id"] = id;
                _navigationExplorer.ShowPickOrderEdit();
            }
        }

        private bool CanViewItems()
        {
            return HasApplicableShipOrders();
        }

        private bool CanMergeShipOrders()
        {
            return IsAnyItemSelected();
        }

        /// <summary>
        /// Paged customer lookup. A first page (Skip 0) replaces Customers, so a new search text
        /// starts fresh. Later pages (for example Skip 20) append. A false return means the last
        /// page came back empty, so the picker can stop asking for more.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var items = await _customerService.SearchCustomersByName(filter, true, showDisplayName: ShowCustomerDisplayName);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(items);
            }
            else
            {
                Customers.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Adds each customer's landed cost to the split of the selected orders. The split is
        /// computed once, before the loop, and each group's landed cost is put on all its orders
        /// and saved. Failures per group go into errorMessages, and the loop moves on to the next
        /// group.
        /// </summary>
        private async Task AddLandedCost()
        {
            // For the Zalreza tenant, error messages are separated by a blank line. Other tenants
            // use a comma.
            var delim = TenantResources.IsZalreza ? $"{Environment.NewLine}{Environment.NewLine}" : ", ";

            var errorMessages = new List<string>();
            // Holds the ship orders whose save went through. Its count alone decides whether the
            // success notice may show.
            var successDto = new List<NameDto>();
            var orders = GetApplicableShipOrderModels();

            // Only rows whose source order has an id add to the sale order ids. Rows without one
            // are left out of the split request.
            var saleOrdersIds = orders.Where(x => x.SourceOrder?.Id != null).Select(x => x.SourceOrder.Id.Value).ToList() ?? new List<long>();
            var shipOrdersIds = orders.Where(x => x.ShipOrder.Id != null).Select(x => x.ShipOrder.Id.Value).ToList() ?? new List<long>();
            // The split is requested once for the whole selection. Its Orders list is reused and
            // saved again by every group in the loop below.
            var delivery = await _shippingService.SplitScheduledOrders(saleOrdersIds, shipOrdersIds, Warehouse, SelectedDriver, false);
            // Keeps one representative per customer, purchase order and object type.
            // For example, three rows for customer 7 on PO "A" with the same type and cost result
            // in only one lookup and one save.
            var items = orders.GroupBy(x => new { x.Customer.Id, x.CustomerPO, x.SourceOrderType }).Select(x => x.First()).ToList();

            foreach (var model in items)
            {
                try
                {
                    var customerName = model.Customer.Name;
                    // A group without a customer id can't have a landed cost looked up. It is
                    // reported with its document type and PO, then skipped.
                    if (model.Customer.Id == null)
                    {
                        errorMessages.Add($"{model.DocumentType} #{model.CustomerPO} {customerName} has empty {Dictionary.m_customer}");
                        continue;
                    }

                    // The lookup key is the customer together with the source order type, so one
                    // customer can have different landed costs per type.
                    var landedCost = await _landedCostService.GetLandedCostFromCustomer(model.Customer.Id.Value, model.SourceOrderType);

                    // A missing landed cost is reported by customer name, and nothing is saved for
                    // that group.
                    if (landedCost == null)
                    {
                        errorMessages.Add($"Not found {customerName} LandedCost Customer");
                        continue;
                    }

                    _logger.Debug("Adding LandedCost {@Id} name {@Name} to {@Type} {@Number} with value {@Value}", landedCost.Id, landedCost.Name, model.DocumentType, model.CustomerPO, landedCost.Value);

                    // Applies this group's landed cost to every order of the shared split, then
                    // saves the whole split with the current warehouse and driver.
                    delivery.Orders.ForEach(x => x.LandedCost = landedCost);
                    await _shippingService.SplitSave(delivery.Orders, Warehouse?.Id, SelectedDriver?.Id);
                    successDto.Add(model.ShipOrder);
                }
                catch (RequestException apiEx)
                {
                    // Server errors are reported with their own message, and the loop goes on with
                    // the next group.
                    errorMessages.Add($"{apiEx.Message}{delim}");
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Add LandedCost error");

                    // The inner exception's message is preferred. The outer message is used when
                    // there is no inner exception, or when the inner message starts with "Options"
                    // (case-insensitive, current culture).
                    if (ex.InnerException != null && !ex.InnerException.Message.StartsWith("Options", StringComparison.CurrentCultureIgnoreCase))
                    {
                        errorMessages.Add($"{ex.InnerException.Message}{delim}");
                    }
                    else
                    {
                        errorMessages.Add($"{ex.Message}{delim}");
                    }
                }
            }

            // Other open views are told about the ship orders before the list reloads.
            TryToApplyRelatedOperations();

            await RefreshData();

            // Any warning replaces the success notice. The notice shows only when no warnings
            // remain and at least one group was saved.
            ShowMessageWithWarnings(errorMessages, $" {Dictionary.m_errorAddLandedCost}", successDto.Count > 0);
        }

        /// <summary>
        /// Opens the customer account verification dialog for the selected row. Only an explicit
        /// true from that dialog overrides the ship order. The selected row must have a customer id
        /// and an id, because both are read with Value. The busy indicator is on from Wait() until
        /// Wait(false).
        /// </summary>
        private async Task CustomerAccountVerification()
        {
            if (SelectedModel == null)
            {
                return;
            }

            Wait();

            // The dialog reads its input from ViewParams["InputParameter"], so the parameter must
            // be set before the dialog is shown.
            ViewParams["InputParameter"] = new CustomerAccountVerificationInputModel
            {
                SaleOrderId = SelectedModel.SourceOrder?.Id,
                CustomerId = SelectedModel.Customer.Id.Value,
                OrderId = SelectedModel.Id,
                OrderNumber = SelectedModel.ShipOrder.Name,
                Type = BusinessObjectType.ShipOrder,
                OpenFromTheList = true
            };

            var result = _navigationExplorer.ShowCustomerAccountVerificationDialog();

            // The result is a nullable bool. False, or a dialog closed without an answer, leaves
            // the order untouched.
            if (result.Result != null)
            {
                if (result.Result.Value == true)
                {
                    await _shipOrderService.Override(SelectedModel.Id.Value);
                }
            }

            Wait(false);

            await RefreshData();
        }

        private bool CanSendToPick() => HasApplicableShipOrders();

        /// <summary>
        /// Splits the applicable ship orders into pick orders after a confirmation, saves the split
        /// and reports the result. The confirmation names the single order ("#" and its number)
        /// when there is one, and uses the generic "selected" text for two or more.
        /// </summary>
        private async void SplitShipOrders()
        {
            var orders = GetApplicableShipOrderModels();

            if (!await _dialogHelper.ShowConfirmationQuestion(string.Format(Dictionary.m_deliveryPickOrderConfirmationMessage, orders.Count > 1 ? Dictionary.m_theSelectedShipOrders : string.Format(Dictionary.m_shipOrderWithNumber, $" #{orders[0].ShipOrder.Name}"))))
            {
                return;
            }

            var errorMessages = new List<string>();

            // Only rows whose source order has an id add a sale order id. Every row must have a
            // ship order id, because the next line reads it with Value.
            var saleOrdersIds = orders.Where(x => x.SourceOrder?.Id.HasValue ?? false).Select(x => x.SourceOrder.Id.Value).ToList() ?? new List<long>();
            var shipOrdersIds = orders.Select(x => x.ShipOrder.Id.Value).ToList() ?? new List<long>();

            // Unlike the landed cost and send to pick calls, this one leaves the last optional
            // argument at its default.
            var delivery = await _shippingService.SplitScheduledOrders(saleOrdersIds, shipOrdersIds, Warehouse, SelectedDriver);
            // The saved results are kept so that ShowViewMessageIfNeed can show the server's
            // messages about each pick order afterwards.
            var savedOrders = await _shippingService.SplitSave(delivery.Orders, Warehouse?.Id, SelectedDriver?.Id);

            // Success is judged by how many orders the split produced, not by what the save
            // returned.
            var successDto = delivery.Orders.Select(x => x.PickOrder).ToList();

            TryToApplyRelatedOperations();

            await RefreshData();

            // With an empty message list, this shows the save notice when the split had at least
            // one order, and nothing otherwise.
            ShowMessageWithWarnings(errorMessages, $" {Dictionary.m_errorPickOrderCreation}", successDto.Count > 0);

            ShowViewMessageIfNeed(savedOrders);
        }
        
        /// <summary>
        /// Lets the user review the split of the applicable orders in the pick orders dialog, then
        /// saves what the dialog returns.
        /// </summary>
        private async Task SendToPick()
        {
            if (!HasApplicableShipOrders())
            {
                return;
            }

            // This answer is not a cancel. Yes or no is passed to SplitSave as the choice to
            // delete existing pick orders.
            var pickOrdersToDelete = await _dialogHelper.ShowConfirmationQuestion(Dictionary.m_deletePickOrders, null, MessageBoxOptions.ServiceNotification);
            var orders = GetApplicableShipOrderModels();

            // A row that has a source order must have a source order id, and a row that has a ship
            // order must have a ship order id. Both are read with Value.
            var saleOrdersIds = orders.Where(x => x.SourceOrder != null).Select(x => x.SourceOrder.Id.Value).ToList();
            var shipOrdersIds = orders.Where(x => x.ShipOrder != null).Select(x => x.ShipOrder.Id.Value).ToList();

            var ask = await _shippingService.SplitScheduledOrders(saleOrdersIds, shipOrdersIds, Warehouse, SelectedDriver, false);
            // The selected ship orders go to SplitSave alongside the edited pick orders.
            var selectedDto = orders.Select(x => x.ShipOrder).ToList();

            if (ask.Orders.Any())
            {
                // The dialog gets the computed split. Only the list it returns is saved, not the
                // original split.
                var pickOrdersResult = _navigationExplorer.ShowPickOrdersDialog(ask.Orders);

                // A dialog closed without a result saves nothing, and other views are not
                // notified.
                if (pickOrdersResult.HasResult && pickOrdersResult.Result != null)
                {
                    await _shippingService.SplitSave(pickOrdersResult.Result.ToList(), Warehouse?.Id, SelectedDriver?.Id, pickOrdersToDelete, selectedDto);
                    TryToApplyRelatedOperations();
                }

                // The list reloads whether or not the dialog saved anything.
                await RefreshData();
            }
            else
            {
                // An empty split means none of the selected orders has anything to ship.
                _dialogHelper.ShowDialog(Dictionary.m_nothingToShipInSelectOrders, (int)MessageType.Info);
            }
        }

        private bool CanBulkShipAndPrint() => HasApplicableShipOrders();

        /// <summary>
        /// After a confirmation, walks the applicable ship orders in batches of 100. It then
        /// notifies other views, reloads, reports failures and prints the rows in createdItems that
        /// can create a label.
        /// </summary>
        public async Task BulkShipAndReceiveTransfers()
        {
            var orders = GetApplicableShipOrderModels();

            // One order gets a text prefixed with a space and its "#number". Two or more get the
            // plain text, and string.Format fills in the count.
            var validToShipOrText = orders.Count > 1 ? Dictionary.m_validToShip : $" {Dictionary.m_validToShip} #{orders[0].ShipOrder.Name}";
            var validToShip = string.Format(validToShipOrText, Math.Abs(orders.Count));

            // Stops when the user declines the confirmation.
            if (orders.Count < 1 || !await _dialogHelper.ShowConfirmationQuestion(validToShip, null, MessageBoxOptions.ServiceNotification))
            {
                return;
            }

            var shipMessages = new List<string>();
            var shipSuccessDto = new List<ShipOrderScheduleListItemModel>();

            // The batch size for the loop below.
            const int count = 100;
            var createdItems = new List<ShipOrderScheduleListItemModel>();
            // The loop runs Ceiling(n / 100) times. For example, 250 orders give Ceiling(2.5) = 3
            // passes, i = 0, 1 and 2, covering 100, 100 and 50 orders.
            for (var i = 0; i <= Math.Ceiling(orders.Count / (decimal)count) - 1; ++i)
            {
                try
                {
                    // Each pass takes the ship order ids of its slice. Every row needs a ship
                    // order id.
                    var ids = orders.Skip(i * count).Take(count).Select(x => x.ShipOrder.Id.Value).ToList() ?? new List<long>();
                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    // Cancellation is rethrown above. Any other error is recorded, and the next
                    // batch still runs.
                    shipMessages.Add(ex.Message);
                }
            }

            TryToApplyRelatedOperations();

            await RefreshData();

            ShowMessageWithWarnings(shipMessages, Dictionary.m_actionErrorRelatedToOrders, shipSuccessDto.Count != 0);

            // Only rows whose CanCreateLabel is set are printed, by their ids.
            var created = createdItems.Where(x => x.CanCreateLabel).Select(x => x.Id.Value);
            if (created != null && created.Any())
            {
                _printPreviewHelper.Print(created, BusinessObjectType.ShipOrder);
            }
        }

        /// <summary>
        /// Shows one dialog when any ship result is account-lock-blocked, and returns whether it
        /// did. A null or empty list returns false.
        /// </summary>
        private bool ShowShippingLockBlockIfAny(IList<ShipOrderSaveResult?>? shipResults)
        {
            var blockedResults = shipResults?.Where(x => x != null && x.AccountLockBlocked).ToList() ?? new List<ShipOrderSaveResult?>();
            if (blockedResults.Count == 0)
            {
                return false;
            }

            // Uses the first non-blank block message among the blocked results, or the generic
            // shipping override text when all of them are blank.
            var reason = blockedResults.Select(x => x!.AccountLockBlockMessage).FirstOrDefault(x => !string.IsNullOrWhiteSpace(x))
                         ?? Dictionary.m_accountLockedForShippingRequiresOverride;

            _messageDialog.Show(reason!, MessageType.Info);
            return true;
        }

        /// <summary>
        /// Checks the customers of the given orders for debt holds. It returns whether any customer
        /// is held, together with the customers that are not held. When any customer is held, it
        /// shows one message.
        /// </summary>
        private async Task<(bool blocked, HashSet<long> allowedCustomerIds)> ResolveScheduleShippingLocksAsync(
            IList<ShipOrderScheduleListItemModel> orders)
        {
            // Null, zero and negative customer ids are ignored, and duplicates are counted once.
            // With no customer left, nothing is blocked and the allowed set is empty.
            var customerIds = orders
                .Select(x => x.Customer?.Id)
                .Where(x => x.HasValue && x.Value > 0)
                .Select(x => x!.Value)
                .Distinct()
                .ToList();

            if (customerIds.Count == 0)
            {
                return (false, new HashSet<long>());
            }

            var debtHoldCustomerIds = new HashSet<long>();
            // Without a debt-hold service, no customer is treated as held.
            if (DebtHoldService != null)
            {
                try
                {
                    var ids = await DebtHoldService.ListCurrentHoldingCustomerIds(customerIds);
                    // A null or empty answer becomes an empty set.
                    debtHoldCustomerIds = ids is { Count: > 0 } set ? new HashSet<long>(set) : new HashSet<long>();
                }
                catch (Exception ex)
                {
                    // A failed check is logged and treated as "no holds", so shipping is not
                    // blocked by the failure.
                    _logger.Warn(ex, "ResolveScheduleShippingLocksAsync: debt-hold precheck failed");
                    debtHoldCustomerIds = new HashSet<long>();
                }
            }

            // Allowed means all checked customers minus the held ones. For example, customers 5, 7
            // and 9 with 7 held give blocked = true and allowed = {5, 9}.
            var allowed = new HashSet<long>(customerIds);
            allowed.ExceptWith(debtHoldCustomerIds);
            var blocked = debtHoldCustomerIds.Count > 0;

            if (blocked)
            {
                _messageDialog.Show(Dictionary.m_customerHeldDebtCannotShipMessage, MessageType.Info);
            }

            return (blocked, allowed);
        }

        /// <summary>
        /// Enabled only when the selected row has both a ship order id and a customer id, because
        /// the override reads both.
        /// </summary>
        private bool CanOverrideShippingSchedule()
            => SelectedModel?.ShipOrder?.Id != null
               && SelectedModel.Customer?.Id != null;

        /// <summary>
        /// Acts on the selected row's RestrictionRow. When that row is null, the override returns
        /// without doing anything.
        /// </summary>
        private Task OverrideShippingSchedule()
            => OverrideShippingScheduleFor(SelectedModel?.RestrictionRow);

        /// <summary>
        /// Overrides the shipping lock or hold of one row. It returns true once it has locked or
        /// re-locked, and false when ids are missing, the customer is held for debt, or the user
        /// declines or cancels. A row that is neither held nor locked is handed to
        /// LockShippingSchedule(false), which works on SelectedModel, not on target. A held or
        /// locked row is unlocked and then locked again in the same mode with a new reason.
        /// </summary>
        private async Task<bool> OverrideShippingScheduleFor(ShipOrderScheduleListItemModel? target)
        {
            if (target?.ShipOrder?.Id == null || target.Customer?.Id == null)
            {
                return false;
            }

            var targetId = target.ShipOrder.Id.Value;
            var customerId = target.Customer.Id.Value;

            // A customer held for debt blocks the override with a warning.
            if (DebtHoldService != null)
            {
                try
                {
                    if (await DebtHoldService.IsCustomerHeldForDebt(customerId))
                    {
                        _messageDialog.Show(
                            string.Format(Dictionary.m_shippingScheduleHoldDebtBlocked, target.Customer?.Name ?? string.Empty, string.Empty),
                            MessageType.Warning);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // A failed debt-hold check is logged, and the override goes ahead.
                    _logger.Error(ex, "OverrideShippingScheduleFor: failed to check debt hold (allowing override)");
                }
            }

            // TransferLockMode is compared with "held" ignoring case, so "Held" and "HELD" both
            // count as a hold.
            var targetIsHeld = string.Equals(target.TransferLockMode, "held", StringComparison.OrdinalIgnoreCase);
            var targetIsLocked = target.TransferLocked;
            var lockLabel = targetIsHeld ? Dictionary.m_holdFromScheduleList : Dictionary.m_lockFromScheduleList;

            // With no existing hold or lock, there is nothing to override, so the plain lock
            // toggle runs instead.
            if (!targetIsHeld && !targetIsLocked)
            {
                await LockShippingSchedule(false);
                return true;
            }

            if (!await _dialogHelper.ShowConfirmationQuestion(Dictionary.m_shippingScheduleOverrideConfirmation, null, MessageBoxOptions.ServiceNotification))
            {
                return false;
            }

            // The lock message names the ship order, or falls back to the customer id as text.
            var lockMessage = target.ShipOrder?.Name ?? customerId.ToString();
            var reason = await PromptOrderLockReason(lockLabel);
            if (reason == null)
            {
                return false;
            }

            // Removes the current lock for this customer and ship order only (false), so the new
            // reason replaces the old one.
            await _orderLockService.UnlockTransferByShipOrder(customerId, targetId, false);

            // Keeps the kind of restriction: a held row is locked again with "hold", a locked row
            // with "lock".
            await _orderLockService.LockTransferByShipOrder(
                customerId,
                targetId,
                lockMessage,
                ApplyAllTenants: false,
                Reason: reason,
                Mode: targetIsHeld ? "hold" : "lock");

            _messageDialog.Show($"{Dictionary.m_shippingScheduleLockedShippingSchedule}; {Dictionary.m_lockReason}", MessageType.Info);
            return true;
        }

        /// <summary>
        /// Toggles the shipping lock of the selected row. When a lock is found, or the user applies
        /// the action to all tenants' orders, it confirms and then unlocks. Otherwise it asks for a
        /// reason and then locks. Errors while reading the purchase order or the lock state are
        /// shown, and the method stops without reloading.
        /// </summary>
        private async Task LockShippingSchedule(bool applyToAll)
        {
            if (SelectedModel == null)
            {
                return;
            }

            // For the tenants flagged here, the row's purchase order is refreshed from the saved
            // record before the lock changes.
            var savePurchaseOrder = TenantResources.IsPZ || TenantResources.IsMelvoRa || TenantResources.IsRaltaRo || TenantResources.IsValdeVik;

            #region Purchase Order
            if (savePurchaseOrder)
            {
                ListCurrentSsPoDto? savedPurchaseOrder = null;
                if (SelectedModel.ShipOrder.Id != null)
                {
                    try
                    {
                        savedPurchaseOrder = await _listCurrentShipPoService.GetByShipOrderId(SelectedModel.ShipOrder.Id.Value);
                    }
                    catch (Exception ex)
                    {
                        _messageDialog.Show(ex.GetResponseExceptionMessage(), MessageType.Error);
                        return;
                    }
                }

                // The row's PurchaseOrder becomes the saved name. It becomes null when nothing was
                // found, or when the row has no ship order id to look it up by.
                SelectedModel.Model.PurchaseOrder = savedPurchaseOrder?.Name;
            }
            #endregion

            bool isLocked;
            try
            {
                // The lock state is read by tenant id, not by order.
                isLocked = await _orderLockService.IsLocked(TenantId);
            }
            catch (Exception ex)
            {
                _messageDialog.Show(ex.GetResponseExceptionMessage(), MessageType.Error);
                return;
            }

            // The lock message is the ship order's number, or the customer id as text when there
            // is no ship order.
            var message = SelectedModel.ShipOrder?.Name ?? SelectedModel.Customer.Id.ToString();

            // When the user agrees to apply the action to all tenants' orders, the row is treated
            // as locked, so the unlock path below runs with applyToAll true.
            if (applyToAll)
            {
                var applyToAllTenantsOrders = await _dialogHelper.ShowConfirmationQuestion(Dictionary.m_applyToAllTenantsOrders, null, MessageBoxOptions.ServiceNotification);
                if (applyToAllTenantsOrders)
                {
                    isLocked = true;
                }
            }

            if (isLocked)
            {
                var confirm = await _dialogHelper.ShowConfirmationQuestion(Dictionary.m_shippingScheduleOverrideConfirmation, null, MessageBoxOptions.ServiceNotification);

                if (!confirm)
                {
                    return;
                }

                // The customer id and the ship order id must both be set, because both are read
                // with Value.
                await _orderLockService.UnlockTransferByShipOrder(SelectedModel.Customer.Id.Value, SelectedModel.ShipOrder.Id.Value, applyToAll);
            }
            else
            {
                // A null reason means the user cancelled the reason dialog, so no lock is made.
                var reason = await PromptOrderLockReason(Dictionary.m_lockFromScheduleList);
                if (reason == null)
                {
                    return;
                }

                await _orderLockService.LockTransferByShipOrder(
                    SelectedModel.Customer.Id.Value,
                    SelectedModel.ShipOrder.Id.Value,
                    message,
                    applyToAll,
                    Reason: reason);
                _messageDialog.Show($"{Dictionary.m_shippingScheduleLockedShippingSchedule}; {Dictionary.m_lockReason}", MessageType.Info);
            }

            // The list reloads only after a lock or an unlock. Every early return skips the
            // reload.
            await RefreshData();
        }

        /// <summary>
        /// Asks for a lock reason of up to 500 characters in the action reason dialog, with the
        /// action label as title and button text. A null result or a cancel returns null, which
        /// callers treat as "stop". A result that is not a string returns an empty string.
        /// </summary>
        private async Task<string?> PromptOrderLockReason(string actionLabel)
        {
            // The reason limits are passed through ViewParams before the dialog opens, so the
            // dialog can read them.
            ViewParams["InputParameter"] = new ActionReasonDialogInitModel
            {
                ReasonMaxLength = 500,
                IsReasonIsRequired = true
            };

            var result = await new DialogControl<CloseParameter<string>>(typeof(OMS.UserControls.ActionReasonDialogControl))
                .ShowDialog(new ActionReasonInitModel
                {
                    Title = actionLabel,
                    ButtonName = actionLabel
                });

            if (result == null || result.IsCancel)
            {
                return null;
            }

            return result.Result as string ?? string.Empty;
        }

        /// <summary>
        /// Runs the override for the hold detail row. The detail is reloaded only when the override
        /// succeeded and the detail still shows the order that was captured before the await. For
        /// example, with 42 captured and the user switching to 43 during the dialogs, nothing
        /// reloads.
        /// </summary>
        private async Task OverrideFromHold()
        {
            var capturedId = _holdDetailOrderId;
            var ok = await OverrideShippingScheduleFor(_holdRow);
            if (ok && capturedId.HasValue && _holdDetailOrderId == capturedId)
            {
                await LoadHoldDetail(capturedId.Value);
            }
        }

        /// <summary>
        /// Enabled when at least one applicable row comes from a transfer order.
        /// </summary>
        private bool CanBulkShipAndReceive() => GetApplicableShipOrderModels().Any(x => x.SourceOrder?.BusinessObjectType == BusinessObjectType.TransferOrder);

        /// <summary>
        /// A row qualifies when it has a ship order id, is not a layaway, and is in Hold,
        /// ReadyForPick or Pick status. A New row qualifies only as a vendor pickup or when
        /// negative inventory is supported.
        /// </summary>
        private bool CanTransitShipAndPrint() => GetApplicableShipOrderModels().Any(x =>
            (x.ShipOrderStatus == ShipOrderStatus.New && (x.VendorPickUpOrder || SupportNegativeInventory)
            || x.ShipOrderStatus == ShipOrderStatus.Hold
            || x.ShipOrderStatus == ShipOrderStatus.ReadyForPick
            || x.ShipOrderStatus == ShipOrderStatus.Pick) && !x.Layaway && x.ShipOrder?.Id != null);

        private async Task BulkShipAndPrint()
        {
            await BulkShipAndPrintInternal(false);
        }

        private async Task BulkInTransitAndPrint()
        {
            await BulkShipAndPrintInternal(true);
        }

        /// <summary>
        /// Ships the applicable orders, or sets them in transit, one at a time, then prints. First
        /// it rejects related orders in bulk picking, confirms, asks for a reason and stops on any
        /// debt hold. Each row then gets a ship order if it lacks one. It is shipped under a forced
        /// lock when the pick edit setting is on and nothing is picked, or it is auto-picked when
        /// eligible and then shipped. Failures go to the packing messages. A customer-on-hold error
        /// ends the loop.
        /// </summary>
        public async Task BulkShipAndPrintInternal(bool inTransit)
        {
            var orders = GetApplicableShipOrderModels();

            // Every row with a ship order must have its id, because it is read with Value.
            var relatedShipOrders = orders
                .Where(x => x.ShipOrder != null)
                .Select(x => x.ShipOrder.Id.Value)
                .ToList();

            // When any related ship order is in bulk picking, the whole run stops before the
            // confirmation.
            if (await _shipOrderService.TestRelatedShipOrdersBulkPicking(relatedShipOrders))
            {
                _dialogHelper.ShowDialog(Dictionary.m_relatedShipOrdersBulkPickingMessage, (int)MessageType.Error);
                return;
            }

            // Same wording rule as in the transfer run: one order gets " text #number", and two or
            // more get the text with the count filled in.
            var validToShipOrText = orders.Count > 1 ? (inTransit ? Dictionary.m_validToTransit : Dictionary.m_validToShip) : $" {(inTransit ? Dictionary.m_validToTransit : Dictionary.m_validToShip)} #{orders[0].ShipOrder.Name}";
            var validToShip = string.Format(validToShipOrText, Math.Abs(orders.Count));

            if (orders.Count < 1 || !await _dialogHelper.ShowConfirmationQuestion(validToShip, null, MessageBoxOptions.ServiceNotification))
            {
                return;
            }

            // Each kind of failure has its own list, so it gets its own dialog with its own
            // heading after the loop.
            var packingMessages = new List<string>();
            var packingDto = new List<ShipOrderScheduleListItemModel>();

            var pickingMessages = new List<string>();
            var pickDto = new List<ShipOrderScheduleListItemModel>();

            var qtyMessages = new List<string>();
            var qtyDto = new List<ShipOrderScheduleListItemModel>();

            var shipMessages = new List<string>();
            var shipSuccessDto = new List<ShipOrderScheduleListItemModel>();

            // A sales receipt is printed only when really shipping, not when setting in transit.
            var printSalesReceipt = !inTransit;
            // The reason is asked once for the whole run, before anything ships. The forced-lock
            // path uses it as lock owner name and message.
            var lockReason = await PromptOrderLockReason(inTransit ? Dictionary.m_inTransitAndPrint : Dictionary.m_shipAndPrint);
            if (lockReason == null)
            {
                return;
            }

            // Any debt-held customer stops the whole run. The message has already been shown.
            var (shippingLockBlocked, allowedCustomerIds) = await ResolveScheduleShippingLocksAsync(orders);
            if (shippingLockBlocked)
            {
                return;
            }

            var savedOrders = new List<ShipOrderSaveResult?>();

            foreach (var item in orders)
            {
                try
                {
                    // Skips a row only when the allowed set is not empty, the row's customer id is
                    // positive and that id is not in the set. Rows without a customer pass.
                    if (allowedCustomerIds.Count > 0 && item.Customer?.Id is > 0 && !allowedCustomerIds.Contains(item.Customer.Id.Value))
                    {
                        continue;
                    }

                    List<long> poldIds;

                    // Converted once. The same model is used to create the ship order and to ship
                    // it.
                    var targetEntity = ViewModelReferenceEntityExtension.ConvertToSmallModel(item);
                    // A row with no ship order has one created first, and the new id is copied
                    // into the source order, so the row must have a source order. A new order has
                    // no packing labels yet.
                    if (item.ShipOrder.Id == null)
                    {
                        (item.Id, item.ShipOrder, item.Subject) = await SaveShipOrder(targetEntity, item.Id, ViewModelConvertDefaultOperations.SaveShipOrderInModule);
                        item.SourceOrder.Id = item.Id;
                        poldIds = [];
                    }
                    else
                    {
                        // For an existing order, collects the current user's packing label ids for
                        // the row's sale order.
                        poldIds =
                        [
                            ..(
                                await _orderPackingLabelInfoService.List(new ListFilter
                                {
                                    UserId = _securityManager.CurrentUser?.Id ?? 0,
                                    SaleOrderId = item.SourceOrder.Id
                                })
                            ).Select(
                                x => x.Id
                            )
                        ];
                    }

                    // With this company setting, an order that is still unpicked skips picking and
                    // is shipped under a forced lock.
                    if (PickWithoutPackForEditPickRequired)
                    {
                        var userPickAndPackListInfoList = await _orderPackingListInfoService.List
                        (
                            new ListFilter
                            {
                                UserId = _securityManager.CurrentUser!.Id!.Value,
                                ShipOrderId = item.ShipOrder.Id
                            }
                        );

                        // Nothing picked: the row is marked as manually processed and shipped with
                        // the lock mode "locked" and the run's reason. The continue then moves to
                        // the next row, skipping the normal path.
                        if (GetPickedQty(userPickAndPackListInfoList) == 0)
                        {
                            item.ManuallyProcessed = true;

                            var (savedResults, statusMessageResults) = await _shipOrderService.ShipOrders(
                                orders: [targetEntity],
                                inTransit: inTransit,
                                printSalesReceipt: printSalesReceipt,
                                returnHiddenModel: true,
                                forceShippingLock: true,
                                transferLockMode: "locked",
                                lockOwnerName: lockReason,
                                lockMessage: lockReason);

                            savedOrders.AddRange(savedResults);
                            // Adds the row once for each message of each status entry whose first
                            // order id matches a saved result with the row's id. For example,
                            // result 10 with one status for [10] carrying two messages adds the
                            // row twice. A status entry with no messages adds nothing.
                            shipSuccessDto.AddRange(from savedOrder in savedResults where item.Id == savedOrder!.Id from statusMessage in statusMessageResults where savedOrder.Id == statusMessage.OrderIds.FirstOrDefault() from message in statusMessage.Messages select item);
                            // All status messages of the call, for every order, are kept for the
                            // ship warning dialog.
                            shipMessages.AddRange(from ordersStatusMessageResult in statusMessageResults from message in ordersStatusMessageResult.Messages select message);
                            continue;
                        }
                    }

                    // The row's pick status decides whether it can be picked automatically.
                    var statusModel = await _shipOrderService.GetOrderPackingListInfoStatusModel(item.ShipOrder.Id.Value);

                    // Auto-pick runs only when the status reports 0 items to pick, the row has no
                    // packing labels and the product setting is on. A null status never matches.
                    if (statusModel?.ItemsToPick == 0 && poldIds.Count == 0 && TenantSettings.ProductSettings.HideAndRenameBulkPickButton)
                    {
                        var additionalInfo = await _pickOrderService.Get(new EntityFilter { Id = item.Id });

                        // The row's packing note is kept and written back after the pick calls.
                        var packingNote = item.PackingNote;

                        await _pickOrderService.AddItemToPick(
                            modelsToFind: ViewModelReferenceEntityExtension.ConvertToSmallModel(item),
                            pickOrder: additionalInfo,
                            warehouseOut: Warehouse,
                            driver: SelectedDriver);

                        // The pick order is read again by the row id after the item is added, so
                        // the pick step works on its full current state.
                        var fullPickOrder = await _pickOrderService.GetByShipOrderId(item.Id.Value);

                        if (fullPickOrder != null)
                        {
                            // ELROTIX picks the whole pick order in one call. Other tenants set
                            // each pick line's quantity and inches to their totals and bulk-update
                            // them.
                            if (TenantResources.IsPZ)
                            {
                                await _pickOrderService.PickAll(fullPickOrder);
                            }
                            else
                            {
                                var listFilter = new ListFilter
                                {
                                    PickOrderId = fullPickOrder.Id.Value
                                };

                                var pickOrders = await _orderPickListInfoService.List(listFilter);

                                foreach (var pickList in pickOrders)
                                {
                                    pickList.QtyInInches = pickList.GetTotalPickInch;
                                    pickList.Qty = pickList.GetTotalPickQty;
                                }

                                await _orderPickListInfoService.BulkUpdate(pickOrders);
                            }
                        }

                        item.PackingNote = packingNote;
                    }

                    // The normal path ships without a forced lock, using the same in-transit and
                    // receipt choices.
                    var (results, statusMessages) = await _shipOrderService.ShipOrders(
                        orders: [targetEntity],
                        inTransit: inTransit,
                        printSalesReceipt: printSalesReceipt,
                        returnHiddenModel: true);

                    savedOrders.AddRange(results);
                    shipSuccessDto.AddRange(from savedOrder in results where item.Id == savedOrder!.Id from statusMessage in statusMessages where savedOrder.Id == statusMessage.OrderIds.FirstOrDefault() from message in statusMessage.Messages select item);
                    shipMessages.AddRange(from ordersStatusMessageResult in statusMessages from message in ordersStatusMessageResult.Messages select message);
                }
                catch (OperationCanceledException) { throw; }
                catch (RequestException arex)
                {
                    // Customer on hold: the row's message, and one for each row of the same
                    // customer (the row itself included), go to the packing messages. Duplicates
                    // are dropped when shown. The break then ends the loop, so no later row ships.
                    if (arex.ErrorCode == ErrorCode.CustomerOnHoldMode)
                    {
                        _logger.Error(arex, "ShipOrder blocked: customer on hold.");

                        var message = GetResponseExceptionMessage(item, arex);
                        packingMessages.Add(message);

                        foreach (var result in orders.Where(x => x.Customer?.Id == item.Customer?.Id))
                        {
                            packingMessages.Add(GetResponseExceptionMessage(result, arex));
                            _logger.Error(arex, "ShipOrder blocked: customer on hold.");
                        }

                        break;
                    }

                    // Any other server error is reported with the row's ship order number, and the
                    // loop continues.
                    _logger.Error(arex, "Unexpected error while processing the Pack and Ship log.");

                    var exceptionMessage = GetResponseExceptionMessage(item, arex);
                    packingMessages.Add(exceptionMessage);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "ShipOrder ShipOrders error");
                    packingMessages.Add(ex.Message);
                }
            }

            await RefreshData();

            TryToApplyRelatedOperations();

            // These lists never bring the success notice. Only the ship list below can show it.
            ShowMessageWithWarnings(packingMessages, $" {Dictionary.m_errorPackingAction}", false, MessageBoxOptions.ServiceNotification);
            ShowMessageWithWarnings(pickingMessages, $" {Dictionary.m_errorPickingAction}", false, MessageBoxOptions.ServiceNotification);
            ShowMessageWithWarnings(qtyMessages, $" {Dictionary.m_errorQtyAction}", false, MessageBoxOptions.ServiceNotification);
            ShowMessageWithWarnings(shipMessages, $" {Dictionary.m_errorShip}", shipSuccessDto.Count > 0);

            // Only the in-transit run gathers orders to print from the save results. A ship run
            // passes an empty list.
            var ordersForPrint = inTransit
                ? savedOrders.Where(x => x?.OrdersForPrint is { Count: > 0 }).SelectMany(x => x!.OrdersForPrint!).ToList()
                : [];

            // Closes the recently opened orders for the print list before the print step.
            await ShippingHoldOpenOrderCloseHelper.CloseRecentlyOpenedOrdersAsync(ordersForPrint);

            if (inTransit)
            {
                await _printPreviewHelper.PrintInTranzitAndSaveDeliveryNotePdf(ordersForPrint);
            }
            else
            {
                await _printPreviewHelper.SaveForPrintAndDeliveryNotePdf(ordersForPrint);
            }

            // The user's activity records on the selected ship orders are removed at the end of
            // the run.
            UnlockCustomersInModule();
        }

        /// <summary>
        /// Resyncs each order in the cancellable progress host. The steps are an optional
        /// floorplanner pull for RaltaRo, the plan pick import, the pack list sync, and then the
        /// ship order resync. The maximum is set to four steps per order.
        /// </summary>
        private async Task BulkReSync()
        {
            var orders = GetApplicableShipOrderModels();

            // Cancellable progress, so the user can stop between orders.
            var oProgress = new ProgressState(
                initial: $"{Dictionary.m_startingShipOrdersSyncProcess}",
                max: orders.Count * 4,
                cancellable: true
            );

            _navigationExplorer.NavigateToProgressHost(
                state: oProgress,
                title: Dictionary.m_resyncShipOrders,
                waitForCompleteness: true
            );

            foreach (var item in orders)
            {
                // Checked at the start of each order. A cancel throws out of the loop, and the
                // notify and reload steps after it are skipped.
                oProgress.ExecutionToken.ThrowIfCancellationRequested();
                
                // The sync is keyed by the name of the source order, or of the transportation
                // order when there is no source order. Rows without an id or such an order are
                // skipped.
                var model = item.SourceOrder ?? item.TransportationOrder;

                if (item.Id == null)
                {
                    continue;
                }
                
                if (model == null)
                {
                    continue;
                }
                if (TenantResources.IsRaltaRo)
                {
                    await _pickingImportService.PullFromFloorplanner(item.Id.Value, ProductPickImportType.ByPickOrderForFloorPlanner);
                }

                // The name is used with the null-forgiving operator, so the order must have a
                // name.
                await _shippingService.AsyncUpdateSyncProgress(oProgress,"Importing plan pick ..." + model.Name);
                await _pickingImportService.Import(model.Name!);

                await _shippingService.AsyncUpdateSyncProgress(oProgress,"Syncing pack list ..." + model.Name);
                await _shippingService.SyncPackList(model.Name!);
                
                await _shippingService.AsyncUpdateSyncProgress(oProgress,"Refreshing order (ShipOrder)...");
                // The ship order resync runs last, after the pick import and the pack list sync
                // for the same name.
                await _shipOrderService.ReSync(item.Id.Value);
            }

            TryToApplyRelatedOperations();
            await RefreshData();
        }

        /// <summary>
        /// Sends each applicable ship order to the e-commerce resync in its own call, so that one
        /// failure is logged and the others still go. Progress reports the running count, starting
        /// at 1. Every row needs an id. The list reloads at the end.
        /// </summary>
        private async Task BulkReSyncToECommerce()
        {
            var orders = GetApplicableShipOrderModels();

            _navigationExplorer.NavigateToProgressHost(orders.Count * 4, true, Dictionary.m_resyncShipOrdersToECommerce);

            var i = 1;
            foreach (var item in orders.Select(x => x.Id.Value))
            {
                try
                {
                    ShowLoadingProgress(i++);

                    await _shipOrderService.ReSyncToECommerce(new List<long> { item });
                }
                catch(Exception ex)
                {
                    _logger.Error(ex, $"{nameof(ShipOrderScheduleListViewModel)}.{nameof(BulkReSyncToECommerce)}");
                }
            }

            await RefreshData();
        }

        /// <summary>
        /// Deletes the scheduling of the applicable orders in two phases. First it lists the
        /// selection filtered by the granted delete-unavailability statuses, and sets status 0 on
        /// those whose status is outside that set. Then it confirms and deletes the rows not
        /// handled in the first phase. Rows that fail in either phase stay selected afterwards.
        /// </summary>
        private async Task DeleteScheduling()
        {
            var orders = GetApplicableShipOrderModels();
            var shipOrderStatusAccessToDelete = _listParameterAggregator.GrantShippingDeleteUnavailabilityOrders;

            var failedOrderIds = new List<long>();
            var checkedOrderIds = new List<long>();
            try
            {
                // Each progress host call starts a new run with its own maximum and title.
                _navigationExplorer.NavigateToProgressHost(orders.Count * 2, false, "Checking orders");
                // Every applicable row must have an id. The filter limits the check to the granted
                // statuses.
                var ordersForCheck = await _shipOrderService.List(new ShipOrderFilter { Ids = orders.Select(x => x.Id!.Value).ToList(), ShipOrderStatus = shipOrderStatusAccessToDelete });
                checkedOrderIds.AddRange(ordersForCheck.Select(x => x.Id!.Value));
                _navigationExplorer.NavigateToProgressHost(ordersForCheck.Count, false, Dictionary.m_deletingActiveOrders);

                foreach (var item in ordersForCheck)
                {
                    try
                    {
                        // Status 0, set through SetStatus with pick order deletion allowed, is
                        // applied only to orders whose status is outside the granted set.
                        if (item.Id.HasValue && !shipOrderStatusAccessToDelete.Contains(item.ShipOrderStatus.GetValueOrDefault()))
                        {
                            item.Status = 0;
                            _ = await _shipOrderService.SetStatus(item, null, SetShipOrderStatusServiceParameters.DefaultWithAllowPickOrderDeletion);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, "ShipOrder Delete error");

                        // A failed status change is recorded by id so the row is selected again
                        // later.
                        failedOrderIds.Add(item.Id!.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // An error in the check phase is logged, and the second phase still runs with
                // whatever was checked so far.
                _logger.Error(ex, "ShipOrder Delete error");
            }

            TryToApplyRelatedOperations();
            await RefreshData();

            // Rows already checked or already failed are excluded. For example, with a selection
            // of 1, 2 and 3, where 2 was checked and none failed, 1 and 3 remain.
            var listToIgnore = checkedOrderIds.Concat(failedOrderIds).ToList();
            var activeOrders = orders.Where(x => x.Id != null && !listToIgnore.Contains(x.Id.Value));

            // With nothing left to delete, the user is told and the method stops before the
            // confirmation.
            if (!activeOrders.Any())
            {
                _messageDialog.Show(Dictionary.m_atLeastOneOrderWillBeRemoved);
                return;
            }

            if (!await _dialogHelper.ShowConfirmationQuestion(Dictionary.m_schedulingOrdersConfirmation, null, MessageBoxOptions.ServiceNotification))
            {
                return;
            }

            _navigationExplorer.NavigateToProgressHost(activeOrders.Count(), false, Dictionary.m_deletingScheduleOrders);
            foreach (var item in activeOrders)
            {
                try
                {
                    // Each row is deleted on its own. A failure is recorded, and the loop goes on.
                    await _shipOrderService.DeleteObject(item.Id!.Value, BusinessObjectType.ShipOrder);
                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    _logger.Error(ex, "ShipOrder Delete error");

                    failedOrderIds.Add(item.Id!.Value);
                }
            }

            TryToApplyRelatedOperations();
            // The calendar entries are emptied before the reload, so deleted orders don't stay on
            // screen.
            Appointments = new List<ShipOrderScheduleListAppointmentModel>(new ObservableRangeCollection<ShipOrderScheduleListAppointmentModel>());
            // This starts a reload without waiting for it. The awaited reload at the end follows
            // it.
            SelectedDatesChanged();

            // Failed rows are looked up among the rows applicable after the refresh.
            var failedOrders = GetApplicableShipOrderModels().Where(x => failedOrderIds.Contains(x.Id.Value));
            if (failedOrders.Any())
            {
                SelectedModel = null;
                // The failed rows are kept selected by id, and the single selected row is cleared.
                SelectionModel = failedOrders.Select(x => new ListEntityModel(x.Id, x.ShortName, x.ObjectType)).ToObservableCollection();
            }
            else
            {
                SelectedClear();
            }

            await RefreshData();
        }

        #region Select truck type
        /// <summary>
        /// Paged truck type lookup by name: Skip 0 replaces the list, later pages append.
        /// </summary>
        private async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
        {
            var items = await _truckTypeService.Search(filter.GetNameFilter());

            if (filter.Skip == 0)
            {
                TruckTypes = new ObservableRangeCollection<NameDto>(items);
            }
            else
            {
                TruckTypes.AddRange(items);
            }

            return items.Any();
        }
        #endregion

        #region Select driver
        private async Task<bool> SearchDriversByName(SearchFilterModel filter)
        {
            // Only active drivers are searched, with the picker's text and paging.
            var items = await _driverService.Search(new DriverFilter
            {
                Name = filter.Search,
                ActiveState = ActiveState.Active,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                Drivers = new ObservableRangeCollection<DriverListDto>(items);
            }
            else
            {
                Drivers.AddRange(items);
            }

            return items.Any();
        }
        #endregion

        #region Select payment term
        /// <summary>
        /// Paged payment term lookup using the same replace-or-append rule.
        /// </summary>
        private async Task<bool> SearchPaymentTerms(SearchFilterModel arg)
        {
            var list = await _paymentTermService.Search(arg);

            if (arg.Skip == 0)
            {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(list);
            }
            else
            {
                PaymentTerms.AddRange(list);
            }

            return list.Any();
        }
        #endregion

        #region Select customer
        /// <summary>
        /// Paged customer type lookup by name using the same replace-or-append rule.
        /// </summary>
        private async Task<bool> SearchCustomerTypes(SearchFilterModel arg)
        {
            var list = await _customerTypeService.Search(new CustomerTypeFilter(arg.GetNameFilter()));

            if (arg.Skip == 0)
            {
                CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(list);
            }
            else
            {
                CustomerTypes.AddRange(list);
            }

            return list.Any();
        }
        #endregion


        #region Select warehouse

        /// <summary>
        /// Warehouse lookup with the allocation-store sales type exclusion setting. Any positive
        /// Skip appends, and Skip 0 or less replaces.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var skip = filter.Skip;

            var items = await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores, true);

            if (skip > 0)
            {
                Warehouses.AddRange(items);
            }
            else
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(items);
            }

            return items.Any();
        }
        #endregion

        private bool CanShowSendEmailToTrackingCompaniesPanel()
        {
            var orders = GetApplicableShipOrderModels();

            // The scheduler view needs at least one applicable row. The list view also accepts a
            // selected ship order row.
            return SelectedListContentViewType == ListContentViewType.Scheduler
                ? orders.Any()
                : orders.Any() || (SelectedModel?.IsShipOrderRow ?? false);
        }

        private void ShowSendEmailToTrackingCompaniesPanel()
        {
            // One email entry per applicable row, each with the fixed owner id 0 and owner name.
            var orders = GetApplicableShipOrderModels().Select(x => new BulkSendEmailOrderModel
            {
                OwnerId = 0,
                OwnerName = "Trucking Company",
                OrderId = x.ShipOrder?.Id,
                OrderNumber = x.ShipOrder?.Name
            }).ToList();

            // With no applicable rows, the selected row is used. Without one, the user is asked to
            // pick at least one order.
            if(!orders.Any())
            {
                if((SelectedModel != null))
                {
                    orders.Add(new BulkSendEmailOrderModel
                    {
                        OwnerId = 0,
                        OwnerName = "Trucking Company",
                        OrderId = SelectedModel.ShipOrder?.Id,
                        OrderNumber = SelectedModel.ShipOrder?.Name
                    });
                }
                else
                {
                    _messageDialog.Show(Dictionary.m_atleastOneOrder);
                    return;
                }
            }

            // The panel hides the template and the add-contact button and skips loading contact
            // cards.
            SendEmailToTrackingCompaniesPanel.Show(new BulkSendEmailModel
            {
                Orders = orders,
                ObjectType = BusinessObjectType.ShipOrder,
                EmailTemplateActionType = EmailTemplateActionType.Email,
                HideEmailTemplate = true,
                HideAddContactButton = true,
                DoNotLoadContactCards = true
            });
        }

        private bool CanShowSendToPick(BaseChildControl? window)
        {
            var orders = GetApplicableShipOrderModels();

            // When nothing is applicable, the check falls back to all calendar entries in the
            // scheduler view, or all rows in the list view.
            if (orders?.Count == 0 && SelectedListContentViewType == ListContentViewType.Scheduler)
            {
                orders = Appointments.Select(x => x.Model).ToList();
            }
            else
            if (orders?.Count == 0 && SelectedListContentViewType == ListContentViewType.List)
            {
                orders = Items.Select(x => x.Model).ToList();
            }

            // The action is available when any of those rows can create a label.
            return orders?.Any(x => x.CanCreateLabel) ?? false;
        }

        /// <summary>
        /// Opens the ship-and-print dialog for the applicable rows, or for all entries of the
        /// current view when none are applicable. The window is closed when the dialog is declined,
        /// or when it is confirmed but there is nothing to ship. It always returns true.
        /// </summary>
        private async Task<bool> ShowSendToPick(BaseChildControl window)
        {
            DialogResult result;

            var orders = GetApplicableShipOrderModels();

            if (orders?.Count == 0 && SelectedListContentViewType == ListContentViewType.Scheduler)
            {
                orders = Appointments.Select(x => x.Model).ToList();
            }
            else
            if (orders?.Count == 0 && SelectedListContentViewType == ListContentViewType.List)
            {
                orders = Items.Select(x => x.Model).ToList();
            }

            // The warehouse ids of the rows, in ship order id order, go to the dialog. Every row
            // must have a ship order.
            var allow = orders.OrderBy(x => x.ShipOrder.Id).Select(x => x.WarehouseId).ToList();
            // The first argument is true when negative inventory is not supported.
            result = _navigationExplorer.ShowShipAndPrintDialog((!SupportNegativeInventory), allow);

            // A confirmation with no rows at all closes the window and tells the user there is
            // nothing to ship.
            if(result.Result.HasValue && result.Result.Value && orders?.Count == 0)
            {
                _navigationExplorer.EndNavigateFromControl(window, false, false);

                _dialogHelper.ShowDialog(Dictionary.m_nothingToShipInSelectOrders, (int)MessageType.Info);
            }
            else if (result.Result != true)
            {
                // A false or empty result closes the window without shipping.
                _navigationExplorer.EndNavigateFromControl(window, false, false);
            }

            return true;
        }

        #region Select carrier
        /// <summary>
        /// Ignores the picker's paging: every matching carrier is loaded and replaces Carriers on
        /// each call.
        /// </summary>
        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            List<CarrierType>? types = null;

            // Unless all carriers are shown, only pickup and LTL carriers are listed. Otherwise no
            // type list is passed.
            if (!ShowAllCarriers)
            {
                types = new List<CarrierType>
                {
                    CarrierType.PickupCarrier,
                    CarrierType.LTLShipping
                };
            }

            var items = (await _carrierService.Search(new NameFilter { Skip = 0, Take = int.MaxValue }, types)).ToList();

            Carriers = new ObservableRangeCollection<CarrierDto>(items);

            return items.Any();
        }

        /// <summary>
        /// Loads every SCAC number entry of the dynamic dictionary in one call and replaces
        /// ScacCodes.
        /// </summary>
        private async Task<bool> SearchScacCodesByName()
        {
            var items = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter { DictionaryType = DynamicDictionaryType.ScacNumber, Skip = 0, Take = int.MaxValue });

            ScacCodes = new ObservableRangeCollection<DynamicDictionaryItemDto>(items);

            return items.Any();
        }
        #endregion

        #region Bulk run support

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private System.Collections.ObjectModel.ObservableCollection<ListEntityModel> _selectionModel;

        /// <summary>
        /// The rows kept selected by id after a bulk run (those that failed, to retry).
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ListEntityModel> SelectionModel
        {
            get => _selectionModel;
            // Raises the change notice so the view re-applies the kept selection.
            set { _selectionModel = value; RaisePropertyChanged(() => SelectionModel); }
        }

        /// <summary>
        /// The tenant (company) the list works for.
        /// </summary>
        private long? TenantId => _companySettingsProvider.GetCached()?.Id;

        /// <summary>
        /// The company setting: orders picked without packing need their pick edited first.
        /// </summary>
        private bool PickWithoutPackForEditPickRequired => _companySettingsProvider.GetCached()?.PickWithoutPackForEditPickRequired == true;

        /// <summary>
        /// Tells the other open views (editors, quick views) that the selected ship orders changed.
        /// </summary>
        private void TryToApplyRelatedOperations()
        {
            // Each distinct ship order id gets one message, and rows without one are skipped. For
            // example, rows with ids 5, 5 and 8 send two messages.
            foreach (var shipOrderId in GetApplicableShipOrderModels().Where(x => x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id.Value).Distinct())
            {
                Messenger.Send(EventMessageTypes.ShipOrderSaved, shipOrderId);
            }
        }

        /// <summary>
        /// Shows the warnings of a bulk run under their heading, or, when there are none and
        /// something succeeded, that the run went through.
        /// </summary>
        private void ShowMessageWithWarnings(IList<string> messages, string header, bool anySucceeded, MessageBoxOptions options = MessageBoxOptions.None)
        {
            // Blank and duplicate messages are dropped, and a null list counts as empty. For
            // example, "a", "", "a" and "b" show "a" and "b" on two lines.
            var warnings = messages?.Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList() ?? new List<string>();
            if (warnings.Count > 0)
            {
                // Any warning is shown alone, under the trimmed heading, and the success notice is
                // skipped.
                MessageBox.Show(string.Join(Environment.NewLine, warnings), header?.Trim() ?? string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, options);
                return;
            }

            // With no warnings, the save notice shows only when the caller reports a success.
            if (anySucceeded)
            {
                _messageDialog.Show(Dictionary.m_Save, MessageType.Info);
            }
        }

        /// <summary>
        /// Shows the server's messages about the pick orders a split save made, when it has any.
        /// </summary>
        private void ShowViewMessageIfNeed(IList<SplitSavedOrderDto> savedOrders)
        {
            // Only non-blank messages are shown, joined into one dialog. A null or empty list
            // shows nothing.
            var messages = savedOrders?.Where(x => !string.IsNullOrWhiteSpace(x.Message)).Select(x => x.Message).ToList();
            if (messages is { Count: > 0 })
            {
                _messageDialog.Show(string.Join(Environment.NewLine, messages), MessageType.Info);
            }
        }

        /// <summary>
        /// Creates the ship order of a row that has none yet; gives back its id, its number and
        /// its subject.
        /// </summary>
        private async Task<(long? Id, NameDto ShipOrder, string Subject)> SaveShipOrder(ShipOrderReferenceModel order, long? id,
            ViewModelConvertDefaultOperations operation)
        {
            // The given id only fills a missing order id. It never replaces an existing one.
            order.Id ??= id;
            var saved = await _shipOrderService.SaveShipOrderInModule(order);
            // When the save returns null, the given id comes back with a null ship order and
            // subject.
            return (saved?.Id ?? id, saved?.ShipOrder, saved?.Subject);
        }

        /// <summary>
        /// What the user picked of the pack list.
        /// </summary>
        private static decimal GetPickedQty(IList<OrderPackingListInfoDto> packList)
        {
            // Sums PickedQty over the pack list. A null list gives 0, the same as nothing picked.
            return packList?.Sum(x => x.PickedQty) ?? 0;
        }

        /// <summary>
        /// Ends this user's work on the selected orders in the shipping module: they no longer show
        /// the user among those viewing them.
        /// </summary>
        private void UnlockCustomersInModule()
        {
            foreach (var shipOrderId in GetApplicableShipOrderModels().Where(x => x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id.Value).Distinct())
            {
                // The removals are started without being awaited, so the loop doesn't wait on the
                // server.
                _userOrderActivityService.DeleteUserOrderActivity(BusinessObjectType.ShipOrder, shipOrderId).Forget();
            }
        }

        /// <summary>
        /// Reports how far the run shown in the progress host got.
        /// </summary>
        private void ShowLoadingProgress(int value)
        {
            // Does nothing when no progress host run is active.
            _navigationExplorer.CurrentProgress?.Report(value);
        }

        /// <summary>
        /// Reloads the list (and the calendar drawn from it) for the dates chosen.
        /// </summary>
        private void SelectedDatesChanged()
        {
            // The reload is started and not awaited, so callers go on at once.
            RefreshData().Forget();
        }

        /// <summary>
        /// Clears the selection: rows, calendar entries and rows kept by id.
        /// </summary>
        private void SelectedClear()
        {
            // Unticks only the rows that are ticked.
            foreach (var item in Items.Where(x => x.Selected))
            {
                item.Selected = false;
            }

            // Both the calendar selection and the rows kept by id are reset.
            SelectedAppointments = new List<ShipOrderScheduleListAppointmentModel>();
            SelectionModel = null;
        }

        /// <summary>
        /// The message of a failed server call about a row, naming the row's ship order.
        /// </summary>
        private static string GetResponseExceptionMessage(ShipOrderScheduleListItemModel item, Exception exception)
        {
            var message = exception.GetResponseExceptionMessage();
            // Prefixes the message with the ship order number and a colon when the row has one.
            // Otherwise the plain server message is returned.
            return item?.ShipOrder?.Name == null ? message : $"{item.ShipOrder.Name}: {message}";
        }

        #endregion
    }
}
