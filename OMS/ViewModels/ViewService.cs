using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels
{
    /// <summary>
    /// The screens that hand input to the order editors' logger: which document an input came from.
    /// </summary>
    public enum LoggerListenerType
    {
        TransferOrder = 0,
    }

    /// <summary>
    /// The kinds of records whose status history is shown.
    /// </summary>
    public enum EntityAuditType
    {
        TransferOrder = 0,
    }

    /// <summary>
    /// The kinds of service tickets an order line is handled by.
    /// </summary>
    public enum TicketType
    {
        RemoveSerialNumberItem = 0,
        RemoveSerialNumberPackageItem = 1,
    }

    /// <summary>
    /// The names and texts the order screens show about an order.
    /// </summary>
    public static class OrderResources
    {
        public const string ShipOrder = "Ship Order";

        public const string DeleteWithChangesMessage = "The order has changes that are not saved. Do you want to delete it anyway?";
    }

    /// <summary>
    /// The common texts of the message dialogs.
    /// </summary>
    public static class MessageResources
    {
        public static string Cancel => OMS.Resources.Dictionary.m_Cancel;
    }

    /// <summary>
    /// The dialogs and windows the order editors open through one door. Texts written as "{{Key}}" are
    /// the resource texts of that key, or the key in words when there is none.
    /// </summary>
    public static class ViewService
    {
        private static NavigationExplorer Navigation => DependencyLocatorBase.Resolve<NavigationExplorer>();

        private static MessageDialog MessageDialog => DependencyLocatorBase.Resolve<MessageDialog>();

        private static ViewParams ViewParams => DependencyLocatorBase.Resolve<ViewParams>();

        /// <summary>
        /// The text of a "{{Key}}" template; any other text as it is.
        /// </summary>
        public static string ResolveText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return Regex.Replace(text, @"\{\{(\w+)\}\}", m =>
                OMS.Resources.Dictionary.ResourceManager.GetString(m.Groups[1].Value)
                ?? Regex.Replace(m.Groups[1].Value, "(?<=[a-z])(?=[A-Z])", " "));
        }

        /// <summary>
        /// Asks for the values of the fields (prefilled with the values given) and gives the first one
        /// back; null when the dialog is cancelled.
        /// </summary>
        public static Task<string> ShowInputGroupPopupAsync(string title, string message, string[] labels, IList<object> values)
        {
            var items = labels
                .Select((label, i) => (EditListItemViewModel)new EditListItemViewModel<string>
                {
                    Name = ResolveText(label),
                    Value = values != null && i < values.Count ? values[i]?.ToString() : null
                })
                .ToList();

            var confirmed = MessageDialog.ShowEditList(new EditListRequestModel { Items = items });

            return Task.FromResult(confirmed == true ? items.FirstOrDefault()?.GetValue()?.ToString() : null);
        }

        /// <summary>
        /// Asks a yes/no question; true when the user answers yes.
        /// </summary>
        public static Task<bool> ShowConfirmationMessageAsync(string title, string message)
        {
            return MessageDialog.ShowYesNoQuestion(ResolveText(message), ResolveText(title));
        }

        /// <summary>
        /// Opens the named options window of an order. The items barcodes window prints the labels of
        /// the items on the transfer order's lines.
        /// </summary>
        public static async Task ShowOptionsDialogCommand(string windowName, long orderId, bool enterDifference, LoggerListenerType listenerType)
        {
            var order = await DependencyLocatorBase.Resolve<TransferOrderService>().Load(orderId);

            ViewParams["Ids"] = order?.Items?
                .Where(x => x.Item?.Id != null)
                .Select(x => x.Item.Id.Value)
                .Distinct()
                .ToList() ?? new List<long>();

            Navigation.ShowPrintItemLabelsWithBarcodeSelectionDialog();
        }

        /// <summary>
        /// Deletes the transfer order after the user confirms it.
        /// </summary>
        public static async Task ShowDeleteTransferOrderDialogCommand(long transferOrderId)
        {
            if (await MessageDialog.DeleteConfirmation())
            {
                await DependencyLocatorBase.Resolve<TransferOrderService>().Delete(transferOrderId);
            }
        }

        /// <summary>
        /// Shows the change history of the record in a message window, one change a line (date, user,
        /// what changed).
        /// </summary>
        public static async Task ShowStatusHistoryWindowCommand(long id, EntityAuditType auditType)
        {
            var logs = await DependencyLocatorBase.Resolve<TransferOrderService>().LoadTransferOrderLogs(id);

            var text = logs == null || logs.Count == 0
                ? "No changes are recorded."
                : string.Join(Environment.NewLine, logs.OrderBy(x => x.CreateDate).Select(x => $"{x.CreateDate:g}  {x.UserName}  {x.Reason}"));

            MessageDialog.ShowMessageWindow(text, "Status History");
        }

        /// <summary>
        /// Opens a service ticket for a line of the order on the server and gives its id back (0 when
        /// none was opened).
        /// </summary>
        public static async Task<long> CreateTicket(long orderId, bool enterDifference, TicketType ticketType, long itemId, long? packageId, LoggerListenerType listenerType)
        {
            return await DependencyLocatorBase.Resolve<TransferOrderService>().CreateTicket(orderId, enterDifference, ticketType.ToString(), itemId, packageId) ?? 0;
        }

        /// <summary>
        /// Asks for the number of the barcode box the user puts the line's units in; null when the
        /// dialog is cancelled or no number is given.
        /// </summary>
        public static Task<decimal?> OpenSafeBoxCommand(long? userId, bool required, bool allowZero)
        {
            var item = new EditListItemViewModel<string> { Name = "Barcode box" };
            var confirmed = MessageDialog.ShowEditList(new EditListRequestModel { Items = new List<EditListItemViewModel> { item } });

            if (confirmed == true && decimal.TryParse(item.GetValue()?.ToString(), out var box) && (allowZero || box != 0))
            {
                return Task.FromResult<decimal?>(box);
            }

            return Task.FromResult<decimal?>(null);
        }

        /// <summary>
        /// Turns the barcode scanner input on (true) or off. The scanner is a device outside the
        /// program, so its state is only announced to the screens listening for scans.
        /// </summary>
        public static Task ScannerServiceCommand(bool enabled)
        {
            DependencyLocatorBase.Resolve<OMS.Utils.Helpers.Messenger.Messenger>().Send(OMS.Utils.Helpers.Messenger.EventMessageTypes.ScanItemsCompleted, !enabled);
            return Task.CompletedTask;
        }
    }
}
