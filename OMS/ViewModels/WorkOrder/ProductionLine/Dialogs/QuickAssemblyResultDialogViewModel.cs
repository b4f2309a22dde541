/*
 * Backs the dialog shown after a work order is quickly completed, exposing the completion result
 * and an optional message to the view. A caller fills it through SetData. Each of the four open
 * commands passes one id from Result to the transaction navigation helper, together with the
 * matching business object type. The close command ends the dialog with no result, and every
 * command comes from GetCommand keyed by its own property expression.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.WorkOrder;

namespace OMS.ViewModels.WorkOrder.ProductionLine.Dialogs
{
    /// <summary>
    /// Input model for quick assembly result dialog.
    /// </summary>
    public class QuickAssemblyResultDialogInputModel
    {
        /// <summary>
        /// Quick complete result.
        /// </summary>
        public QuickCompleteWorkOrderResult Result { get; set; }

        /// <summary>
        /// Additional message.
        /// </summary>
        public string AdditionalMessage { get; set; }
    }

    /// <summary>
    /// QuickAssemblyResultDialogViewModel
    /// </summary>
    public partial class QuickAssemblyResultDialogViewModel : BaseViewModel
    {
        /// <summary>
        /// Supplied by the constructor and used by every open command to open a transaction
        /// recorded in the completion result.
        /// </summary>
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        private QuickCompleteWorkOrderResult _result;
        private string _additionalMessage;

        public QuickAssemblyResultDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ITransactionNavigationHelper transactionNavigationHelper)
            : base(navigationManager, messenger, viewParams)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        /// <summary>
        /// CloseDialogCommand.
        /// </summary>
        public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

        /// <summary>
        /// OpenItemReceiptCommand.
        /// </summary>
        public DelegateCommand OpenItemReceiptCommand => GetCommand(() => OpenItemReceiptCommand, OpenItemReceipt);

        /// <summary>
        /// OpenTransferOrderCommand.
        /// </summary>
        public DelegateCommand OpenTransferOrderCommand => GetCommand(() => OpenTransferOrderCommand, OpenTransferOrder);

        /// <summary>
        /// OpenShipOrderCommand.
        /// </summary>
        public DelegateCommand OpenShipOrderCommand => GetCommand(() => OpenShipOrderCommand, OpenShipOrder);

        /// <summary>
        /// OpenDestinationItemReceiptCommand.
        /// </summary>
        public DelegateCommand OpenDestinationItemReceiptCommand => GetCommand(() => OpenDestinationItemReceiptCommand, OpenDestinationItemReceipt);

        /// <summary>
        /// Quick complete result.
        /// </summary>
        public QuickCompleteWorkOrderResult Result
        {
            get => _result;
            set => SetField(ref _result, value);
        }

        /// <summary>
        /// Additional message.
        /// </summary>
        public string AdditionalMessage
        {
            get => _additionalMessage;
            set => SetField(ref _additionalMessage, value);
        }

        /// <summary>
        /// Set dialog data.
        /// </summary>
        public void SetData(QuickCompleteWorkOrderResult result, string additionalMessage = null)
        {
            // Both values go through the property setters, so SetField runs for each. Leaving out
            // additionalMessage resets any earlier message to null.
            Result = result;
            AdditionalMessage = additionalMessage;
        }

        private void OpenItemReceipt()
        {
            // With no Result set, the id passed is null; how that is handled is left to the
            // helper.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ItemReceipt, Result?.ItemReceiptId);
        }

        private void OpenTransferOrder()
        {
            // Same pattern as OpenItemReceipt, with the TransferOrder type and the result's
            // TransferOrderId.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.TransferOrder, Result?.TransferOrderId);
        }

        private void OpenShipOrder()
        {
            // Passes the ShipOrder type with the result's ShipOrderId, or null when no result is
            // set.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, Result?.ShipOrderId);
        }

        private void OpenDestinationItemReceipt()
        {
            // Uses the same ItemReceipt type as OpenItemReceipt and differs only in taking
            // DestinationItemReceiptId from the result.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ItemReceipt, Result?.DestinationItemReceiptId);
        }

        private void CloseDialog(BaseDialogContent dialog)
        {
            // The dialog content arrives as the command parameter. A null parameter does nothing;
            // otherwise the container is given a null result.
            dialog?.DialogContainer.SetResult(null);
        }
    }
}
