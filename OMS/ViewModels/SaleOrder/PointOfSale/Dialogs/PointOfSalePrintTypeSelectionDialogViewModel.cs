/*
 * Lets the user pick which point-of-sale documents to print or email after a transaction, and how
 * many copies to print. InitViewParamsInternal reads the return and bulk-print flags from
 * ViewParams. InitializeInternal then combines those flags with the company settings to build
 * PrintTypesList. The view binds to that list and to LabelsCount. SaveDialog closes the dialog
 * with the chosen print types, email types and copy count, and CancelDialog closes it with a null
 * result.
 */
using OMS.Core.Providers;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.Orders;
using OMS.Models.Shared.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSalePrintTypeSelectionDialogViewModel : EditViewModel
    {
        private readonly CompanySettingsProvider _companySettingsProvider;

        private List<PrintOrderTypeSelectionModel> _printTypesList;
        /// <summary>
        /// Becomes CopiesCount in the saved result. It starts at 1, Decrement never takes it below
        /// 1, and Increment has no upper bound.
        /// </summary>
        private int _labelsCount = 1;
        private bool _containsReturn;
        private bool _fullReturn;
        /// <summary>
        /// When true, every entry is built with CanSendEmail false, so a bulk print offers printing
        /// but no email.
        /// </summary>
        private bool _isBulkPrint;

        public PointOfSalePrintTypeSelectionDialogViewModel(IValidationManager validationManager,
                                                            ViewParams viewParams,
                                                            NavigationManager navigationManager,
                                                            Messenger messenger,
                                                            CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _companySettingsProvider = companySettingsProvider;
        }

        public DelegateCommand IncrementCountCommand => GetCommand(() => IncrementCountCommand, Increment);

        public DelegateCommand DecrementCountCommand => GetCommand(() => DecrementCountCommand, Decrement);

        /// <summary>
        /// The command parameter is the dialog content that hosts this view model. Both Cancel and
        /// Save close the dialog through its DialogContainer, and both do nothing when the
        /// parameter is null.
        /// </summary>
        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);

        public List<PrintOrderTypeSelectionModel> PrintTypesList
        {
            get => _printTypesList;
            private set => _printTypesList = value;
        }

        public int LabelsCount
        {
            get => _labelsCount;
            set => SetProperty(() => LabelsCount, ref _labelsCount, value);
        }

        /// <summary>
        /// A missing key leaves its flag false. InitializeInternal reads these flags when it builds
        /// the list, so they have to be set before it runs.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<bool>("ContainsReturn"))
            {
                _containsReturn = ViewParams.Get<bool>("ContainsReturn");
            }

            if (ViewParams.HasValue<bool>("FullReturn"))
            {
                _fullReturn = ViewParams.Get<bool>("FullReturn");
            }

            if (ViewParams.HasValue<bool>("IsBulkPrint"))
            {
                _isBulkPrint = ViewParams.Get<bool>("IsBulkPrint");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var companySettings = await _companySettingsProvider.Get();
            // A new list is built on each initialization, and every entry starts unselected with a
            // fresh Guid. The order of the checks below fixes the order of the lists SaveDialog
            // returns. For example, with receipt and receipt PDF enabled, on a full return that
            // contains a return, the list is Receipt, Invoice, CustomerCredit.
            PrintTypesList = new List<PrintOrderTypeSelectionModel>();

            if (companySettings.POSShowPrintReceipt)
            {
                PrintTypesList.Add(new PrintOrderTypeSelectionModel
                {
                    Id = Guid.NewGuid(),
                    IsSelected = false,
                    Value = OrderPrintDialogTypes.Receipt,
                    CanSendEmail = !_isBulkPrint
                });
            }

            if (companySettings.POSShowPrintReceiptPDF)
            {
                PrintTypesList.Add(new PrintOrderTypeSelectionModel
                {
                    Id = Guid.NewGuid(),
                    IsSelected = false,
                    Value = OrderPrintDialogTypes.Invoice,
                    CanSendEmail = !_isBulkPrint
                });
            }

            // On a full return, the gift receipt, packing slip, receipt PDF and pick list are left
            // out. The receipt, invoice and customer credit are still offered when their conditions
            // hold.
            if (companySettings.POSShowPrintGiftReceipt && _fullReturn == false)
            {
                PrintTypesList.Add(new PrintOrderTypeSelectionModel
                {
                    Id = Guid.NewGuid(),
                    IsSelected = false,
                    Value = OrderPrintDialogTypes.GiftReceipt,
                    CanSendEmail = !_isBulkPrint
                });
            }

            if (companySettings.POSShowPrintPackingSlip && _fullReturn == false)
            {
                PrintTypesList.Add(new PrintOrderTypeSelectionModel
                {
                    Id = Guid.NewGuid(),
                    IsSelected = false,
                    Value = OrderPrintDialogTypes.PackingSlip,
                    CanSendEmail = !_isBulkPrint
                });
            }

            // The POSShowPrintInvoice setting controls the receipt PDF entry, not the Invoice entry.
            // The Invoice entry comes from POSShowPrintReceiptPDF.
            if (companySettings.POSShowPrintInvoice && _fullReturn == false)
            {
                PrintTypesList.Add(new PrintOrderTypeSelectionModel
                {
                    Id = Guid.NewGuid(),
                    IsSelected = false,
                    Value = OrderPrintDialogTypes.OrderPdf,
                    CanSendEmail = !_isBulkPrint
                });
            }

            if (companySettings.POSShowPrintPickList && _fullReturn == false)
            {
                PrintTypesList.Add(new PrintOrderTypeSelectionModel
                {
                    Id = Guid.NewGuid(),
                    IsSelected = false,
                    Value = OrderPrintDialogTypes.PickList,
                    CanSendEmail = !_isBulkPrint
                });
            }

            // The customer credit ignores company settings. It appears whenever the transaction
            // contains a return, including a full return.
            if (_containsReturn)
            {
                PrintTypesList.Add(new PrintOrderTypeSelectionModel
                {
                    Id = Guid.NewGuid(),
                    IsSelected = false,
                    Value = OrderPrintDialogTypes.CustomerCredit,
                    CanSendEmail = !_isBulkPrint
                });
            }

            return true;
        }

        /// <summary>
        /// A null result lets the caller tell a cancel apart from a save, because a save always
        /// passes a result object.
        /// </summary>
        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }

        private void SaveDialog(BaseDialogContent dialog)
        {
            // Printing and emailing are chosen separately, so a type can be emailed without being
            // printed. Saving with nothing chosen still returns a result, with both lists empty.
            var printTypes = PrintTypesList.Where(x => x.IsSelected).Select(x => x.Value).ToList();
            var emailTypes = PrintTypesList.Where(x => x.SendEmail).Select(x => x.Value).ToList();

            // LabelsCount is passed as it stands. After pressing increment twice from the start,
            // CopiesCount is 3.
            dialog?.DialogContainer.SetResult(new PointOfSaleTransactionCompletedDialogResultModel { ToEmail = emailTypes, ToPrint = printTypes, CopiesCount = LabelsCount });
        }

        private void Decrement()
        {
            // The check keeps at least one copy: at 1 a decrement does nothing, and at 3 it gives
            // 2.
            if (LabelsCount > 1)
            {
                LabelsCount--;
            }
        }

        private void Increment()
        {
            LabelsCount++;
        }
    }
}
