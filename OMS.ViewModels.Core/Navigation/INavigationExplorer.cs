/*
 * Declares the screens view models can open. Members returning DialogResult hand the user's answer
 * back to the caller, while void members such as ShowSaleOrder or ShowWorkOrder give nothing back.
 * Apart from the generic container's optional settings, the only inputs passed in are a title, an
 * item name, a chart of account name or a data context; all other members take no arguments.
 */
using OMS.View.Core.Models;
using OMS.View.Core;
using OMS.Models.Shared.Contact;

namespace OMS.ViewModels.Core.Navigation
{
    /// <summary>
    /// Opens the application's dialogs and windows; dialog methods return the user's result.
    /// </summary>
    public interface INavigationExplorer
    {
        /// <summary>
        /// Generic entry point that shows any child control type in a dialog container.
        /// </summary>
        DialogResult ShowDialogContainer<T>(OpenDialogSettings dialogSettings = null) where T : IBaseChildControl;
        DialogResult ShowVendorContactCardEditDialog();
        DialogResult ShowAcknowledgementEditDialog(string title);
        void ShowSaleOrder();
        void ShowAssemblyOrderEdit();
        /// <summary>
        /// Unlike most dialogs here, this one takes an argument: the item name.
        /// </summary>
        DialogResult ShowPurchaseOrderListDialog(string itemName);
        void ShowPurchaseOrder();
        void ShowLandedCost();
        DialogResult ShowPurchaseOrderProfitAndLossDialog();
        DialogResult ShowScanShippingItemsDialog();
        DialogResult ShowScanShippingBoxDialog();
        void ShowItemSellingPriceHistory();
        void ShowNotificationSettings();
        DialogResult ShowShowSuggestStockDates();
        DialogResult ShowScanItems();
        DialogResult ShowSearchBarcode();
        DialogResult ShowCamera();
        DialogResult ShowVendorEditDialog();
        DialogResult ShowNoteOrderEditDialog();
        DialogResult ShowOrderAddressEditDialog();
        DialogResult ShowItemEditDialog();
        DialogResult ShowDepartmentEditDialog();

        /// <summary>
        /// The explicit public modifier is allowed on interface members from C# 8 and means the
        /// same as the implicit default the other members use.
        /// </summary>
        public DialogResult ShowCountDialog();

        DialogResult ShowItemSelectorWindow();

        DialogResult ShowPerformerEditDialog();

        DialogResult ShowChartOfAccountEditDialog(string chartOfAccountName);
        DialogResult ShowAddCustomerTypeDialog();
        DialogResult ShowEmailTemplateEditDialog();
        DialogResult ShowLabelEditDialog();

        DialogResult ShowEditContactDialog();
        DialogResult ShowCustomDictionaryDialog();
        /// <summary>
        /// The data context is typed as object, so callers can pass any type with no compile-time
        /// check.
        /// </summary>
        DialogResult ShowApproveQuoteEmail(object dataContext);
        DialogResult ShowShipOrderGenericLabel();
        DialogResult ShowReserveLabelCountDialog();
        DialogResult ShowAttachFileDialog();
        void ShowWorkOrder();
        DialogResult ShowFlowDetailsDialog();
        void ShowCustomerList();
        void ShowItemReceipt();
        DialogResult ShowItemReceiptDialog();
        DialogResult ShowItemReceiptScanItemsDialog();
        DialogResult ShowScanLogsDialog();
    }
}
