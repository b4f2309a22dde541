/*
 * Handles shipping a ship order before it is printed or emailed. IsRequired decides whether that
 * step applies. The two Confirm methods show the same question dialog, each with a different
 * action text. ShipAsync first asks the service whether the order can ship, then ships it through
 * the bulk endpoint as a one-item list. Failures are reported in an error message box, and success
 * in a notification.
 */
using OMS.Core.Base.Security;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions.ShipOrder;
using OMS.UserControls.Ship.Dialogs;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.ShipOrders;
public class ShipBeforePrintManager
{
    private readonly SecurityManager? _securityManager;
    private readonly NavigationManager _navigationManager;
    private readonly ShipOrderService _shipOrderService;
    private readonly MessageDialog _messageDialog;
    private readonly ISendNotificationManager _sendNotificationManager;
    /// <summary>
    /// These texts are the dialog input, telling AskShipBeforePrintMessageDialog which action
    /// follows the ship.
    /// </summary>
    private const string ShipAndPrint = "SHIP AND PRINT";
    private const string ShipAndSendEmail = "SHIP AND SEND EMAIL";
    public ShipBeforePrintManager(
        SecurityManager? securityManager,
        NavigationManager navigationManager,
        ShipOrderService shipOrderService,
        MessageDialog messageDialog,
        ISendNotificationManager sendNotificationManager)
    {
        _securityManager = securityManager;
        _navigationManager = navigationManager;
        _shipOrderService = shipOrderService;
        _messageDialog = messageDialog;
        _sendNotificationManager = sendNotificationManager;
    }

    /// <summary>
    /// True only when the current user has the IsShipOrderUser role and the bucket is not
    /// completed. A null security manager, user or role list makes the chain null, and null
    /// compared with true gives false.
    /// </summary>
    public bool IsRequired(ShipOrderBucket bucket) =>
        _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.IsShipOrderUser) == true
        && !bucket.IsCompleted();

    public async Task<bool> ConfirmPrintAsync()
    {
        var result = await _navigationManager.ShowDialogControl<string, bool, AskShipBeforePrintMessageDialog>(
            ShipAndPrint, "SquidERP");

        return result ? true : false;
    }

    public async Task<bool> ConfirmEmailAsync()
    {
        var result = await _navigationManager.ShowDialogControl<string, bool, AskShipBeforePrintMessageDialog>(
            ShipAndSendEmail, "SquidERP");

        return result ? true : false;
    }

    public async Task<bool> ShipAsync(long shipOrderId)
    {
        // A null check result lets shipping go ahead. Only an explicit CanShip of false stops here
        // and shows the service's formatted error text.
        var checkResult = await _shipOrderService.CanShip(shipOrderId);

        if (checkResult is not null && !checkResult.CanShip)
        {
            ShowNotShippedMessage(checkResult.FormattedErrorMessage);
            return false;
        }

        // BulkShip takes a list of ids, so the single order is wrapped in a one-element list.
        var shipResult = await _shipOrderService.BulkShip(new Models.Shared.ShipOrder.BulkShipShipOrdersModel
        {
            Ids = new List<long> { shipOrderId }
        });

        // Finds the entry for this id in the bulk response. A null response, no matching entry, or
        // IsShipped false all count as not shipped and show the generic message.
        var shipped = shipResult?.FirstOrDefault(x => x.ShipOrderId == shipOrderId)?.IsShipped ?? false;
        if (!shipped)
        {
            ShowNotShippedMessage();
            return false;
        }

        _sendNotificationManager.Success(Resources.Dictionary.m_ShipOrderWasShipped);
        return true;
    }

    private void ShowNotShippedMessage(string? reason = null)
    {
        // Falls back to the generic not-shipped text when the reason is null or empty, for example
        // after a failed BulkShip.
        var message = string.IsNullOrEmpty(reason) ? Resources.Dictionary.m_ShipOrderWasNotShipped : reason;
        _messageDialog.Show(message, MessageType.Error, MessageBoxButton.OK);
    }
}
