/*
 * Backs a dialog that asks for a new invoice date and whether ship order dates should change with
 * it. Cancel completes the dialog container with a null result. Save is enabled only once a date
 * is chosen, and it completes the container with a BulkChangeInvoiceDateModel holding both values.
 */
using System;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Invoice;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Invoice.Dialogs
{
    public class BulkInvoiceDateChangeDialogViewModel : EditViewModel
    {
        #region "Ctor"

        public BulkInvoiceDateChangeDialogViewModel(
            IValidationManager validationManager
            , ViewParams viewParams
            , NavigationManager navigationManager
            , Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion

        #region Command

        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        /// <summary>
        /// CanSave takes the dialog argument only to fit the command signature; InvoiceDate alone
        /// decides.
        /// </summary>
        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSave);

        #endregion

        #region Parameters

        private DateTime? _invoiceDate;

        public DateTime? InvoiceDate { get => _invoiceDate; set => SetProperty(() => InvoiceDate, ref _invoiceDate, value); }

        private bool _changeShipOrderDate;

        public bool ChangeShipOrderDate { get => _changeShipOrderDate; set => SetProperty(() => ChangeShipOrderDate, ref _changeShipOrderDate, value); }

        #endregion

        #region Methods

        private void CancelDialog(BaseDialogContent dialog)
        {
            // A null result marks cancellation, distinct from the model SaveDialog sets; a null
            // dialog does nothing.
            dialog?.DialogContainer.SetResult(null);
        }

        private bool CanSave(BaseDialogContent dialog)
        {
            return InvoiceDate.HasValue;
        }

        private void SaveDialog(BaseDialogContent dialog)
        {
            // Date stays a DateTime?, and it has a value whenever CanSave allowed the command.
            dialog?.DialogContainer.SetResult(new BulkChangeInvoiceDateModel
            {
                Date = InvoiceDate,
                ChangeShipOrderDate = ChangeShipOrderDate
            });
        }
        #endregion
    }
}
