using System;
using System.Threading.Tasks;
using DevExpress.Xpf.Core;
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
        /// Adds one cheque payment part, either typed in by staff (merchantTransactionInfo null) or
        /// produced by a successful terminal charge. Returns false when the command is already
        /// running, the admin override is refused, a refund model cannot be built, or the POS
        /// bank-account check fails; true once the part is added.
        /// </summary>
        private async Task<bool> AddCheck(BaseDialogContent dialog, MerchantOperationResult merchantTransactionInfo)
        {
            try
            {
                // Guards against re-entry while an earlier AddCheck is still awaiting; the finally
                // block always marks the command finished, including on every early return.
                if (!_commandExecutionManager.CheckCommandCanExecute("AddCheckCommand"))
                    return false;

                _commandExecutionManager.SetCommandRunning("AddCheckCommand");

                // A null PosMaxCheckPayment means no limit. Above the limit an admin must approve;
                // only an explicit false result cancels, so a null dialog result lets the payment
                // proceed.
                if (PosMaxCheckPayment != null && CheckAmount > PosMaxCheckPayment)
                {
                    _viewParams[ViewParams.InputParameter] = PaymentType;

                    _viewParams[ViewParams.InputModel] = new AdminOverridePaymentModel { Total = PosMaxCheckPayment.Value, Type = OMS.Shared.Common.Enums.PaymentType.Check };

                    var adminVerifyDialogInfo = _navigationExplorer.ShowAdminVerificationDialog();
                    if (adminVerifyDialogInfo.Result != null && adminVerifyDialogInfo.Result.Value == false)
                    {
                        return false;
                    }
                }

                // Forces the sign so refund mode always yields a negative amount, e.g. 25 typed
                // becomes -25, which then takes the refund branch below.
                if (PaymentPartShouldBeNegative)
                {
                    if (CheckAmount > 0)
                        CheckAmount = -CheckAmount;
                }

                // A number returned by the terminal takes precedence over the one typed on the
                // form.
                var checkNumber = merchantTransactionInfo?.CheckNumber ?? CheckNumber;
                CheckModel refundCheckModel = null;

                // Negative amounts create a refund record first; if it cannot be created nothing
                // is added to Checks.
                if (CheckAmount < 0)
                {
                    refundCheckModel = await CreateRefundModel(RefundType.CheckOrCash, CheckAmount.Value, checkNumber, PaymentPartDate, null);

                    if (refundCheckModel == null)
                        return false;

                    CheckRefunds.Add(refundCheckModel);
                }
                else if (ParentViewModel.UserType == UserType.Customer && ParentViewModel.IsPos)
                {
                    var checkBankAccountResult = await _cashRegisterManager.CheckBankAccount(null, false, true);

                    if (!checkBankAccountResult)
                        return false;
                }

                var checkViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PaymentCheckViewModel>();

                checkViewModel.ParentViewModel = this;
                checkViewModel.PaymentDate = PaymentPartDate;
                checkViewModel.CheckNumber = checkNumber;
                checkViewModel.VendorBankChartOfAccount = SelectedVendorCheckBankChartOfAccount;
                checkViewModel.CreateDate = DateTime.Now;
                checkViewModel.AddedByUserName = _securityManager.CurrentUser?.FullName;
                checkViewModel.SendEmail = SendEmail;

                checkViewModel.Model.Memo = CheckMemo;
                checkViewModel.Model.DepositToChartOfAccountId = SelectedCustomerDepositCheckBankChartOfAccount?.Id;
                checkViewModel.Model.DepositVendorId = SelectedCustomerDepositCheckVendor?.Id;

                // Links the refund to this payment part through the part's unique identifier,
                // which exists only after the view model is resolved, hence this order.
                if (refundCheckModel != null)
                    refundCheckModel.PaymentPartIdentifier = checkViewModel.Model.UniqueIdentifier;

                // For terminal charges the amount actually charged is used rather than
                // CheckAmount, and any server ids already assigned to the payment and part are
                // carried over so the part maps to the existing records.
                if (merchantTransactionInfo != null)
                {
                    checkViewModel.Amount = merchantTransactionInfo.Amount;

                    if (merchantTransactionInfo.MerchantPaymentInfo != null)
                    {
                        if (merchantTransactionInfo.MerchantPaymentInfo.ReceivePaymentId != null)
                            checkViewModel.Model.ReceivePaymentId = merchantTransactionInfo.MerchantPaymentInfo.ReceivePaymentId.Value;

                        if (merchantTransactionInfo.MerchantPaymentInfo.ReceivePaymentPartId != null)
                            checkViewModel.Model.Id = merchantTransactionInfo.MerchantPaymentInfo.ReceivePaymentPartId;
                    }

                    checkViewModel.Model.MerchantTransactionId = merchantTransactionInfo.TransactionId;
                    checkViewModel.Model.MerchantAccessSettingId = merchantTransactionInfo.AccessSettingId;
                    checkViewModel.Model.MerchantProviderType = merchantTransactionInfo.ProviderType;
                    checkViewModel.Model.MerchantInfo = merchantTransactionInfo;
                }
                else
                {
                    checkViewModel.Amount = CheckAmount.GetValueOrDefault();
                }

                Checks.Add(checkViewModel);
                // Index is 1-based and taken after Add, e.g. the third cheque gets Index 3.
                checkViewModel.Index = Checks.IndexOf(checkViewModel) + 1;

                if (merchantTransactionInfo != null)
                    MerchantOperationInfo.Add(merchantTransactionInfo);

                // Set CheckAmount default value and reset every control value.
                CheckAmount = AvailableAmount;
                SelectedCustomerAchCheck = null;
                CheckNumber = null;
                PaymentPartDate = null;
                SelectedVendorCheckBankChartOfAccount = null;
                SelectedCustomerDepositCheckBankChartOfAccount = null;
                SelectedCustomerDepositCheckVendor = null;
                SendEmail = false;
                CheckMemo = null;
                UpdateTotal();

                // After the reset CheckAmount holds the remaining AvailableAmount, so zero means
                // the balance is fully paid: the panel is hidden and the dialog closed with
                // success.
                if (CheckAmount == 0.0m)
                {
                    ((IEditViewModelWithPayment)ParentViewModel).HidePaymentPanel();

                    dialog?.DialogContainer.SetResult(true);
                }

                return true;
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished("AddCheckCommand");
            }
        } // End AddCheck method.

        /// <summary>
        /// async void because it runs as a command handler; exceptions are not observable by the
        /// caller. The running flag is cleared on the override-refused path explicitly, since that
        /// return happens before the try block.
        /// </summary>
        private async void AddCheckWithMerchantPaymentDialog(BaseDialogContent baseDialog)
        {
            if (!_commandExecutionManager.CheckCommandCanExecute("AddCheckWithMerchantPaymentDialogCommand"))
                return;

            _commandExecutionManager.SetCommandRunning("AddCheckWithMerchantPaymentDialogCommand");

            // Same limit rule as in AddCheck: only an explicit false from the admin dialog stops
            // the charge.
            if (PosMaxCheckPayment != null && CheckAmount > PosMaxCheckPayment)
            {
                _viewParams[ViewParams.InputParameter] = PaymentType;

                _viewParams[ViewParams.InputModel] = new AdminOverridePaymentModel { Total = PosMaxCheckPayment.Value, Type = OMS.Shared.Common.Enums.PaymentType.Check };

                var adminVerifyDialogInfo = _navigationExplorer.ShowAdminVerificationDialog();
                if (adminVerifyDialogInfo.Result != null && adminVerifyDialogInfo.Result.Value == false)
                {
                    _commandExecutionManager.SetCommandFinished("AddCheckWithMerchantPaymentDialogCommand");
                    return;
                }
            }

            try
            {
                Wait(true);

                // The order must be saved before charging so the payment can be tied to it; a
                // failed save closes the dialog with a null result.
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
                    // A null init model ends the flow without touching the dialog result.
                    var inputModel = await CreateMerchantPaymentInitModel(baseDialog != null, CheckAmount, MerchantPaymentType.CheckPayment);
                    if (inputModel == null)
                        return;

                    ViewParams[ViewParams.InputParameter] = inputModel;

                    var result = await new DialogControl<object>(typeof(PosChargePaymentDialog)).ShowDialog<object>(null, Dictionary.t_ChargePayment);

                    MerchantOperationResult merchantTransactionInfo;
                    var merchantResult = result as ChargePaymentResultModel;
                    // Any result other than ChargePaymentResultModel, including a closed dialog,
                    // is treated as cancel.
                    if (merchantResult != null)
                        merchantTransactionInfo = merchantResult.MerchantOperationResult;
                    else
                    {
                        baseDialog?.DialogContainer.SetResult(false);
                        return;
                    }

                    // Returning without setting a result keeps the charge dialog available to be
                    // opened again.
                    if (merchantTransactionInfo == null || merchantTransactionInfo.OpenChargePayment) // Do nothing to open charge dialog again
                        return;

                    if (!merchantTransactionInfo.IsSuccess)
                    {
                        // Unknown provider errors are shown and the dialog stays open for retry;
                        // user cancels and known messages close it with false.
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

                    // Only sale orders and quotes record a cheque part locally; for other object
                    // types the charge alone completes the dialog.
                    if (inputModel.BusinessObjectType is BusinessObjectType.SaleOrder or BusinessObjectType.Quoting)
                        await AddCheck(baseDialog, merchantTransactionInfo);
                    else
                        baseDialog?.DialogContainer.SetResult(true);

                    // Raised for every approved charge, after the cheque part, if any, has been
                    // added.
                    ChargePaymentApproved?.Raise(this, new ChargePaymentApprovedEventArgs(merchantTransactionInfo.TransactionId, merchantTransactionInfo.TransactionStatus, merchantTransactionInfo.Amount));
                }
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished("AddCheckWithMerchantPaymentDialogCommand");
                Wait(false);
            }
        }
    }
}
