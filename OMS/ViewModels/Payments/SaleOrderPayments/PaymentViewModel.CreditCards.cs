/*
 * Sets up the sale-order payment screen and turns an entered credit-card amount, or a merchant
 * transaction result, into a new credit-card payment part. InitializeInternal initializes the
 * credit payments view model, subscribes to gift card change messages, loads company settings for
 * an eligible user, then runs the base initialization. CommonCreditCardWork guards itself through
 * the command execution manager under the AddCreditCardCommand name, may require admin approval
 * above the POS limit, and records a refund check for negative amounts. It then builds the part,
 * appends it to Cards and AddedPayments, and resets the entry fields to the remaining available
 * amount. Its finally block marks the command finished on every exit, including the early returns.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
    {
        protected override async Task<bool> InitializeInternal()
        {
            await CreditPaymentsViewModel.Initialize();

            // This instance is passed as the recipient of the gift card editor's status change messages.
            Messenger.Register<GiftCardDto>(EventMessageTypes.GiftCardChanged, GiftCardChanged, this);

            // Settings are read only for a current user that has an Id and is not locked;
            // otherwise CreditCardFeeItemName and CanViewDepositTo keep whatever values they
            // already had.
            if (_securityManager.CurrentUser is not null && _securityManager.CurrentUser.Id is not null && !_securityManager.CurrentUser.IsLockedUser)
            {
                var companySettings = await _companySettingsProvider.Get();

                if (companySettings.UseCreditCardFee)
                    CreditCardFeeItemName = await _itemService.GetItemName(companySettings.CreditCardFeeItemId);
                else
                    CreditCardFeeItemName = null;

                // The non-short-circuit & evaluates both sides, and the deposit receiver choice is
                // shown only when the company setting is on and the user holds the role; a missing
                // user or role list yields false.
                CanViewDepositTo = companySettings.ViewDepositToDropdownOnPaymentPart & (_securityManager?.CurrentUser?.Roles.Contains(UserRoles.CustomerDepositAllowChoosingDepositReceiver) ?? false);
            }

            ShowGiveChange = true;

            return await base.InitializeInternal();
        }

        private async Task<bool> CommonCreditCardWork(MerchantOperationResult? merchantTransactionInfo, CreditCardTypes? cardType, BaseDialogContent? dialog)
        {
            try
            {
                // While another run of the add-card command is in progress, nothing is added and
                // false is returned; marking the command running makes a second invocation fail
                // this check until the finally block clears it.
                if (!_commandExecutionManager.CheckCommandCanExecute(nameof(AddCreditCardCommand)))
                    return false;
                _commandExecutionManager.SetCommandRunning(nameof(AddCreditCardCommand));

                // A positive amount on a part that must be negative is flipped, so 50 becomes -50
                // and then takes the refund branch below.
                if (PaymentPartShouldBeNegative && CreditCardAmount > 0)
                    CreditCardAmount = -CreditCardAmount;

                // A negative amount never exceeds the limit, and once an override is granted the
                // dialog is skipped. For example, a limit of 500 with 600 entered opens the admin
                // dialog, and any result other than true cancels the add.
                if (PosMaxCreditCardPayment != null && CreditCardAmount > PosMaxCreditCardPayment && CreditCardPaymentOverriden == false)
                {
                    _viewParams["Id"] = null;
                    _viewParams["InputParameter"] = PaymentType;
                    _viewParams["InputModel"] = new AdminOverridePaymentModel { Type = OMS.Shared.Common.Enums.PaymentType.CreditCard, Total = PosMaxCreditCardPayment.Value };
                    var result = _navigationExplorer.ShowAdminVerificationDialog();
                    if (result.Result != true)
                        return false;
                    CreditCardPaymentOverriden = true;
                }

                CheckModel? checkModel = null;
                if (CreditCardAmount < 0)
                {
                    var refundType = CreditCardType?.MapToRefundType() ?? RefundType.OtherPayment;
                    // Uses the negated merchant amount when a merchant result exists; otherwise it
                    // uses CreditCardAmount, which is already negative here.
                    var amount = -merchantTransactionInfo?.Amount ?? CreditCardAmount!.Value;
                    checkModel = await CreateRefundModel(refundType, amount, merchantTransactionInfo?.AuthCode, null, merchantTransactionInfo?.TransactionId);
                    CheckRefunds.Add(checkModel);
                }

                var paymentPart = DependencyLocatorBase.DependencyContainer.Resolve<PaymentCreditCardViewModel>();

                paymentPart.ParentViewModel = this;
                paymentPart.CardType = cardType ?? CreditCardType.GetValueOrDefault();
                paymentPart.DisplayName = SelectedCreditCard?.DisplayName;
                paymentPart.VendorCreditCardChartOfAccount = SelectedVendorCreditCardChartOfAccount;
                paymentPart.CreditCardId = SelectedCreditCard?.Id;
                paymentPart.CreateDate = DateTime.Now;
                paymentPart.AddedByUserName = _securityManager.CurrentUser?.FullName;
                paymentPart.PaymentDate = PaymentPartDate;
                paymentPart.SendEmail = SendEmail;
                paymentPart.Model.Memo = CreditCardMemo;
                paymentPart.CreditCardChargePercent = CreditCardChargePercent;
                paymentPart.Model.DepositToChartOfAccountId = SelectedCustomerDepositCreditCardChartOfAccount?.Id;
                paymentPart.Model.DepositVendorId = SelectedCustomerDepositCreditCardVendor?.Id;

                if (merchantTransactionInfo is not null)
                {
                    // A refund check exists only for negative amounts, so the merchant's figures
                    // are negated to match. For example, an amount of 30 with a 1 fee gives Amount
                    // -30 and CreditCardChargeAmount -1.
                    if (checkModel is not null)
                    {
                        paymentPart.CreditCardChargeAmount = -merchantTransactionInfo.CChargeFeeAmount;
                        paymentPart.Amount = -merchantTransactionInfo.Amount;
                    }
                    else
                    {
                        paymentPart.CreditCardChargeAmount = merchantTransactionInfo.CChargeFeeAmount;
                        paymentPart.Amount = merchantTransactionInfo.Amount;
                    }
                }
                else
                {
                    // Without a merchant result, the fee is derived from the difference, so 103
                    // with the fee against 100 entered gives a fee of 3 and an Amount of 103; a
                    // null fee-inclusive total gives an Amount of 0.
                    paymentPart.CreditCardChargeAmount = CreditCardAmountWithChargeFeeAmount - CreditCardAmount;
                    paymentPart.Amount = CreditCardAmountWithChargeFeeAmount ?? 0;
                }

                if (merchantTransactionInfo is not null)
                {
                    if (merchantTransactionInfo.MerchantPaymentInfo is not null)
                    {
                        if (merchantTransactionInfo.MerchantPaymentInfo.ReceivePaymentId is not null)
                            paymentPart.Model.ReceivePaymentId = merchantTransactionInfo.MerchantPaymentInfo.ReceivePaymentId.Value;

                        if (merchantTransactionInfo.MerchantPaymentInfo.ReceivePaymentPartId is not null)
                        {
                            paymentPart.Model.Id = merchantTransactionInfo.MerchantPaymentInfo.ReceivePaymentPartId;
                        }
                    }

                    paymentPart.Model.MerchantTransactionId = merchantTransactionInfo.TransactionId;
                    paymentPart.Model.MerchantAccessSettingId = merchantTransactionInfo.AccessSettingId;
                    paymentPart.Model.MerchantProviderType = merchantTransactionInfo.ProviderType;
                    paymentPart.Model.MerchantInfo = merchantTransactionInfo;
                }

                // Links the refund check to the part through its unique identifier so the two can
                // be matched later.
                if (checkModel is not null)
                    checkModel.PaymentPartIdentifier = paymentPart.Model.UniqueIdentifier;

                paymentPart.RecentlyAdded = true;
                Cards.Add(paymentPart);
                AddedPayments.Add(paymentPart);

                if (merchantTransactionInfo is not null)
                {
                    MerchantOperationInfo.Add(merchantTransactionInfo);
                }

                // Index is the part's 1-based position in Cards.
                paymentPart.Index = Cards.IndexOf(paymentPart) + 1;

                // Resets the entry fields for the next card and prefills the amount with what
                // remains to be paid.
                CreditCardType = CreditCardTypes.Visa;
                SelectedCreditCard = null;
                CreditCardAmount = AvailableAmount;
                SelectedVendorCreditCardChartOfAccount = null;
                SelectedCustomerDepositCreditCardChartOfAccount = null;
                SelectedCustomerDepositCreditCardVendor = null;
                PaymentPartDate = null;
                SendEmail = false;
                CreditCardMemo = null;

                // Once nothing remains to be paid, the payment panel is hidden and any supplied
                // dialog is closed with a true result.
                if (CreditCardAmount == new decimal(0.00))
                {
                    ParentViewModel.HidePaymentPanel();
                    dialog?.DialogContainer.SetResult(true);
                }

                UpdateTotal(false);

                return true;
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished(nameof(AddCreditCardCommand));
            }
        }

    }
}
