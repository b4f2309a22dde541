using System;
using System.Collections.Concurrent;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    /// <summary>
    /// A screen line of an open order that a purchase order line can be created from: the item it
    /// holds, and the new-PO-request quantity it keeps up to date.
    /// </summary>
    public interface IBaseOpenOrder
    {
        SellingItemModel ItemDataModel { get; }

        /// <summary>
        /// Recounts the quantity still to be requested on new purchase orders.
        /// </summary>
        void UpdateNewPoRequestsQty();
    }

    /// <summary>
    /// What the user chose the last time a line was added to an order: the quantity.
    /// </summary>
    public class UserSettingsModel
    {
        public decimal? Qty { get; set; }
    }

    /// <summary>
    /// The choices remembered per order for the lines added to it, for this run of the program.
    /// </summary>
    public static class UserSettingsManager
    {
        private static readonly ConcurrentDictionary<long, UserSettingsModel> Models = new ConcurrentDictionary<long, UserSettingsModel>();

        /// <summary>
        /// The choices remembered for the order, or null.
        /// </summary>
        public static UserSettingsModel GetModel(long? orderId)
        {
            return orderId.HasValue && Models.TryGetValue(orderId.Value, out var model) ? model : null;
        }

        /// <summary>
        /// Remembers the choices for the order.
        /// </summary>
        public static void SetModel(long? orderId, UserSettingsModel model)
        {
            if (orderId.HasValue && model != null)
            {
                Models[orderId.Value] = model;
            }
        }
    }

    /// <summary>
    /// The outcome of preparing a line for the order: success, or the error that stopped it.
    /// </summary>
    public class PurchaseOrderItemPreparationResult
    {
        public bool Success { get; set; }

        public Exception Error { get; set; }
    }

    /// <summary>
    /// Shows the tip on scheduling new lines the first time a line is created from another screen
    /// in this run of the program.
    /// </summary>
    public class CreateNewPurchaseOrderItemTipManager
    {
        private static bool _shown;
        private readonly MessageDialog _messageDialog;

        public CreateNewPurchaseOrderItemTipManager(MessageDialog messageDialog)
        {
            _messageDialog = messageDialog;
        }

        public void ShowScheduleTipOnFirstCreateNewPurchaseOrderItemIfNeeded()
        {
            if (_shown)
            {
                return;
            }

            _shown = true;
            _messageDialog.Show(OMS.Resources.Dictionary.m_newPurchaseOrderItemScheduleTip, MessageType.Info);
        }
    }

    /// <summary>
    /// One quick filter over the order's lines, on or off.
    /// </summary>
    public class OrderQuickFilterItem : NotificationObject
    {
        private bool _value;

        public string Name { get; set; }

        public bool Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }
    }

    /// <summary>
    /// A custom list of items: the ids of the items it holds, comma separated.
    /// </summary>
    public class CustomItemListModel : NotificationObject
    {
        private string _filterIds;

        public string Name { get; set; }

        public string FilterIds
        {
            get => _filterIds;
            set => SetProperty(ref _filterIds, value);
        }
    }

    /// <summary>
    /// One metal certificate offered for allocation to a line: its picture in the widget's list.
    /// </summary>
    public class MetalCertifiedWidgetImageListItemViewModel : NotificationObject
    {
        public MetalCertifiedWidgetImageListItemViewModel(ShortMetalCertificateModel model)
        {
            Model = model;
        }

        public ShortMetalCertificateModel Model { get; }

        public long? Id => Model?.Id;

        public string Name => Model?.Name;

        public string ImageUrl => Model?.ImageUrl;
    }
}
