/*
 * Takes a cheque or card payment through the merchant charge flow and, once the charge is
 * approved, adds the matching payment part to the order and raises ChargePaymentApproved. Each
 * path first asks for admin approval when the amount is above the POS limit, then quick-saves the
 * parent order if it supports that, then builds a merchant init model and places it in the shared
 * view parameters for the charge step to read. The merchant result decides the outcome: reopening
 * the charge, showing an error, closing the surrounding dialog with false, or adding the part.
 * Wait(true) and Wait(false) bracket the work in try/finally, so the busy state is cleared on
 * every exit from the try.
 */
using System;
using System.Threading.Tasks;
using DevExpress.Xpf.Core;
using JALNOTIA.Managers.DevicePayment;
using MireDex.Client.Utils;
using OMS.Controls;
using OMS.Domain;
using OMS.Domain.Extensions;
using OMS.Domain.Helpers;
using OMS.Domain.Models;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Managers;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Remote;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
    {
        /// <summary>
        /// Void-returning wrapper for callers that need that signature; the caller cannot await it,
        /// and the work runs in the Task method below.
        /// </summary>
        private async void AddCheckWithMerchantPaymentDialog(BaseDialogContent baseDialog) => await AddCheckWithMerchantPaymentDialogAsync(baseDialog);

        private async Task AddCheckWithMerchantPaymentDialogAsync(BaseDialogContent baseDialog)
        {
            // A run that is still marked as running blocks a second start, which prevents double
            // charging from repeated clicks.
            if (!_commandExecutionManager.CheckCommandCanExecute("AddCheckWithMerchantPaymentDialogCommand"))
                return;

            // Everything after this point must end in SetCommandFinished: the approval refusal
            // below calls it directly because it returns before the try, and the finally covers
            // the rest.
            _commandExecutionManager.SetCommandRunning("AddCheckWithMerchantPaymentDialogCommand");

            if (PosMaxCheckPayment != null && CheckAmount > PosMaxCheckPayment)
            {
                _viewParams[ViewParams.InputParameter] = PaymentType;

                // Total is the POS limit, not the entered amount: with a limit of 500 and a cheque
                // of 600, approval is asked with Total 500.
                _viewParams[ViewParams.InputModel] = new AdminOverridePaymentModel { Total = PosMaxCheckPayment.Value, Type = OMS.Shared.Common.Enums.PaymentType.Check };

                var adminVerifyDialogInfo = _navigationExplorer.ShowAdminVerificationDialog();
                // Only an explicit false stops the command, so a null dialog result lets the
                // charge go ahead.
                if (adminVerifyDialogInfo.Result != null && adminVerifyDialogInfo.Result.Value == false)
                {
                    _commandExecutionManager.SetCommandFinished("AddCheckWithMerchantPaymentDialogCommand");
                    return;
                }
            }

            try
            {
                Wait(true);

                // Saving first lets the payment be tied to a stored order; a failed save closes
                // the dialog with null, which is kept apart from the false used for a declined
                // charge.
                if (ParentViewModel.ParentViewModel is IQuickSaveOrderViewModel quickSaveOrderViewModel)
                {
                    bool quickSaveOrderResult = await quickSaveOrderViewModel.QuickSave();

                    if (!quickSaveOrderResult)
                    {
                        baseDialog?.DialogContainer.SetResult(null);
                        return;
                    }
                }

                // Receive payment
                if (ParentViewModel.ParentViewModel is ICustomerPaymentBasedViewModel)
                {
                    // The inDialog flag passed here is true whenever a surrounding dialog exists;
                    // a null model ends the command with the dialog left as it is.
                    var inputModel = await CreateMerchantPaymentInitModel(baseDialog != null, CheckAmount, MerchantPaymentType.Check);
                    if (inputModel == null)
                        return;

                    ViewParams[ViewParams.InputParameter] = inputModel;

                    var result = await new DialogControl<object>(typeof(PosChargePaymentDialog)).ShowDialog<object>(null, Dictionary.t_ChargePayment);

                    MerchantOperationResult merchantTransactionInfo;
                    // Any dialog result other than a ChargePaymentResultModel, including null,
                    // counts as a failed charge and closes the surrounding dialog with false.
                    var merchantResult = result as ChargePaymentResultModel;
                    if (merchantResult != null)
                        merchantTransactionInfo = merchantResult.MerchantOperationResult;
                    else
                    {
                        baseDialog?.DialogContainer.SetResult(false);
                        return;
                    }

                    if (merchantTransactionInfo == null || merchantTransactionInfo.OpenChargePayment) // Do nothing to open charge dialog again
                        return;

                    if (!merchantTransactionInfo.IsSuccess)
                    {
                        // An unexpected failure is shown to the user and the surrounding dialog
                        // stays open for another try; a cancel or a recognised message closes it
                        // with false and shows nothing.
                        if (!merchantTransactionInfo.UserCanceled && !merchantTransactionInfo.IsKnownExternalMessage())
                        {
                            _messageDialog.Show(merchantTransactionInfo.ExternalMessage, MessageType.Error);
                        }
                        else
                        {
                            baseDialog?.DialogContainer.SetResult(false);
                        }

                        return;
                    }

                    // Only sale orders and quotes receive a cheque part; other business objects
                    // just close the dialog with true.
                    if (inputModel.BusinessObjectType is BusinessObjectType.SaleOrder or BusinessObjectType.Quoting)
                        await AddCheck(baseDialog, merchantTransactionInfo);
                    else
                        baseDialog?.DialogContainer.SetResult(true);

                    // Raised only after the approved part is added or the dialog is closed, so
                    // listeners see the transaction id, status and amount of a charge already
                    // accepted.
                    ChargePaymentApproved?.Raise(this, new ChargePaymentApprovedEventArgs(merchantTransactionInfo.TransactionId, merchantTransactionInfo.TransactionStatus, merchantTransactionInfo.Amount));
                }
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished("AddCheckWithMerchantPaymentDialogCommand");
                Wait(false);
            }
        }

        /// <summary>
        /// Both entry points share ChargeCreditCardWithMerchant and differ only in the inDialog
        /// flag passed to the init model.
        /// </summary>
        private Task<bool> AddCreditCardWithMerchantPayment(BaseDialogContent dialog) => ChargeCreditCardWithMerchant(dialog, false);

        private Task<bool> AddCreditCardWithMerchantPaymentDialog(BaseDialogContent dialog) => ChargeCreditCardWithMerchant(dialog, true);

        /// <summary>
        /// Charges the card through the charge dialog (with the charge popup off, on the terminal
        /// picked for it, without the dialog) and, once the charge is approved, adds the card part
        /// with the merchant result, as the cheque variant does. The order is saved
        /// first so the payment can be tied to it.
        /// </summary>
        private async Task<bool> ChargeCreditCardWithMerchant(BaseDialogContent baseDialog, bool inDialog)
        {
            // As the check does: approval above the POS card limit is asked before the card is charged, so a declined
            // approval charges nothing; AddCreditCard then does not ask again.
            if (PosMaxCreditCardPayment != null && CreditCardAmount > PosMaxCreditCardPayment && CreditCardPaymentOverriden == false)
            {
                _viewParams["InputParameter"] = PaymentType;
                _viewParams["InputModel"] = new AdminOverridePaymentModel { Type = OMS.Shared.Common.Enums.PaymentType.CreditCard, Total = PosMaxCreditCardPayment.Value };
                // A null dialog result stops the charge here, as a false one does.
                if (_navigationExplorer.ShowAdminVerificationDialog().Result != true)
                    return false;
                // Setting the flag keeps a second charge in the same session from asking for
                // approval again.
                CreditCardPaymentOverriden = true;
            }

            try
            {
                Wait(true);

                if (ParentViewModel.ParentViewModel is IQuickSaveOrderViewModel quickSaveOrderViewModel)
                {
                    if (!await quickSaveOrderViewModel.QuickSave())
                    {
                        baseDialog?.DialogContainer.SetResult(null);
                        return false;
                    }
                }

                var inputModel = await CreateMerchantPaymentInitModel(inDialog, CreditCardAmount, MerchantPaymentType.Payment);
                if (inputModel == null)
                    return false;

                // Clears any Id entry left in the shared view parameters before the charge step
                // reads them.
                ViewParams["Id"] = null;
                ViewParams[ViewParams.InputParameter] = inputModel;

                // With the popup off, the save model is sent straight to the selected Terminal;
                // otherwise the charge dialog runs. In both cases the outcome is a
                // MerchantOperationResult or null.
                var merchantTransactionInfo = DoNotShowChargePaymentPopup
                    ? await DevicePaymentService.Pay<CustomerCreditCardDto>(PosChargePaymentDialogViewModel.CreateSaveModel(inputModel), Terminal)
                    : (await new DialogControl<object>(typeof(PosChargePaymentDialog)).ShowDialog<object>(null, Dictionary.t_ChargePayment) as ChargePaymentResultModel)?.MerchantOperationResult;
                if (merchantTransactionInfo == null)
                {
                    baseDialog?.DialogContainer.SetResult(false);
                    return false;
                }

                // Returning without a result keeps the charge dialog available to be opened again.
                if (merchantTransactionInfo.OpenChargePayment)
                    return false;

                // As in the cheque flow: a cancel or a known message closes the dialog with false,
                // any other failure shows its external message and leaves the dialog open.
                if (!merchantTransactionInfo.IsSuccess)
                {
                    if (!merchantTransactionInfo.UserCanceled && !merchantTransactionInfo.IsKnownExternalMessage())
                    {
                        _messageDialog.Show(merchantTransactionInfo.ExternalMessage, MessageType.Error);
                    }
                    else
                    {
                        baseDialog?.DialogContainer.SetResult(false);
                    }

                    return false;
                }

                // The card part is added only after approval, using CreditCardType and the
                // merchant result.
                await AddCreditCard(baseDialog, merchantTransactionInfo, CreditCardType);

                ChargePaymentApproved?.Raise(this, new ChargePaymentApprovedEventArgs(merchantTransactionInfo.TransactionId, merchantTransactionInfo.TransactionStatus, merchantTransactionInfo.Amount));
                // True means charged and added; every other path returns false.
                return true;
            }
            finally
            {
                // Only the busy state is reset here, because this path does not register with the
                // command execution manager.
                Wait(false);
            }
        }
    }
}
