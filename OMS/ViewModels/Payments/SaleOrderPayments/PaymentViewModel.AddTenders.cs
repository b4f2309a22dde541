/*
 * Adds tender lines (gift cards, vouchers, cash and credit cards) to a payment, and decides when
 * each add command may run. The gift card, voucher and cash add methods share one flow. They block
 * re-entry through the command execution manager, apply a company or per-type POS limit check that
 * can require admin verification, resolve a child view model from the dependency container and
 * append it with a 1-based Index. They then refill the entry field from AvailableAmount, hide the
 * payment panel and close the dialog when nothing is left, and call UpdateTotal. The Can methods
 * gate those commands on the entered fields, the parent's user type and the overpayment settings,
 * while credit card adding is handed to CommonCreditCardWork.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.CashRegister;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Extensions;
using System.IO;
using OMS.Resources;
using OMS.Core.Models;
using ePaymentType = OMS.Shared.Common.Enums.PaymentType;

namespace OMS.ViewModels.Payments.SaleOrderPayments;

public partial class PaymentViewModel :  EditViewModel<ReceivePaymentModel> , IPaymentViewModel
{
    /// <summary>
    /// Add gift card
    /// </summary>
    private void AddGiftCard(BaseDialogContent dialog)
    {
        // The finally block marks the command finished on every exit path, including the early
        // returns below and any exception, so the command is not left flagged as running.
        try
        {
            // Returns when the execution manager says the command cannot run; marking it running
            // straight after keeps a second trigger from adding the same gift card twice while
            // this one is in progress.
            if (!_commandExecutionManager.CheckCommandCanExecute(nameof(AddGiftCardCommand))) return;
            _commandExecutionManager.SetCommandRunning(nameof(AddGiftCardCommand));

            // The company check runs before any state is touched, so a refused card leaves the
            // entry fields and collection unchanged.
            if (!CanUseGiftCard())
            {
                _messageDialog.Show("You can’t use gift card for different companies", MessageType.Warning);
                return;
            }

            // An amount above the POS gift card limit needs admin verification; the dialog reads
            // its payment type and the limit from _viewParams. For example, with a limit of 100 an
            // amount of 150 opens the dialog, while 100 does not.
            if (PosMaxGiftCardPayment != null && (GiftCardAmount > PosMaxGiftCardPayment))
            {
                _viewParams[nameof(ViewParams.InputParameter)] = PaymentType;
                _viewParams[nameof(ViewParams.InputModel)] = new AdminOverridePaymentModel
                {
                    Type = ePaymentType.GiftCard, Total = PosMaxGiftCardPayment.Value
                };

                var res = _navigationExplorer.ShowAdminVerificationDialog();
                {
                    // Only an explicit false cancels the add; a null result lets it continue.
                    if (res.Result != null && !res.Result.Value) return;
                }
            }

            // The selected card is checked only after the limit dialog, so with no card chosen the
            // method returns quietly.
            if (GiftCardId == null) return;

            var giftCard = DependencyLocatorBase.DependencyContainer.Resolve<PaymentGiftCardViewModel>();
            giftCard.Model = new PaymentGiftCardModel();
            giftCard.ParentViewModel = this;
            giftCard.Amount = GiftCardAmount ?? 0m;
            giftCard.GiftCardId = GiftCardId.Value;
            giftCard.GiftCardNumber = GiftCardNumber;
            giftCard.Balance = GiftCardBalance;
            giftCard.CreateDate = DateTime.Now;

            GiftCards.Add(giftCard);
            // Index is the line's 1-based position in GiftCards at the moment it is added.
            giftCard.Index = GiftCards.IndexOf(giftCard) + 1;

            // The next amount is refilled from AvailableAmount but clamped at zero, so an overpaid
            // remainder never prefills a negative gift card amount.
            GiftCardAmount = AvailableAmount < 0m ? 0m : AvailableAmount;
            if (GiftCardAmount == 0.0m)
            {
                // Nothing left to pay: the panel is hidden and the dialog, when there is one, is
                // closed with a true result.
                ParentViewModel.HidePaymentPanel();
                dialog?.DialogContainer.SetResult(true);
            }

            UpdateTotal();

            // Clearing the selected card makes CanAddGiftCard false until another card is chosen.
            GiftCardId = null;
        }
        finally
        {
            _commandExecutionManager.SetCommandFinished(nameof(AddGiftCardCommand));
        }
    }

    /// <summary>
    /// Check can add gift card
    /// </summary>
    private bool CanAddGiftCard(BaseDialogContent dialog, string commandName)
    {
        if (!string.IsNullOrEmpty(commandName) && !_commandExecutionManager.CheckCommandCanExecute(commandName))
        {
            return false;
        }

        // Allowed only for customers with an active selected card that passes field validation.
        // Unless DisableAmountValidation is set, the amount must be positive and within the card
        // balance; with a balance of 40, an amount of 50 is refused.
        return GiftCardAmount != null && GiftCardId != null && (DisableAmountValidation ||  GiftCardAmount > 0 &&      GiftCardAmount <= GiftCardBalance) &&       ParentViewModel.UserType == UserType.Customer &&    GiftCardActive && Validate(() => GiftCardAmount) == ValidationResult.Successful;
    }

    /// <summary>
    /// Check can use voucher
    /// </summary>
    private bool CanUseVoucher()
    {
        // With no voucher warehouse the voucher is usable anywhere.
        if (VoucherWarehouse == null) return true;
        // When the voucher's warehouse has a company name, the vouchers are matched by company
        // name against the current warehouse.
        if (!string.IsNullOrEmpty(VoucherWarehouse.CompanyName))
        {
            return VoucherWarehouse.CompanyName == Warehouse?.CompanyName;
        }

        // Without a company name, the warehouse ids must match, and a missing id on the voucher
        // side refuses the voucher.
        return VoucherWarehouse?.Id != null && VoucherWarehouse.Id == Warehouse?.Id;
    }

    /// <summary>
    /// Add voucher
    /// </summary>
    private void AddVoucher(BaseDialogContent dialog)
    {
        try
        {
            if (!_commandExecutionManager.CheckCommandCanExecute(nameof(AddVoucherCommand))) return;
            _commandExecutionManager.SetCommandRunning(nameof(AddVoucherCommand));

            if (!CanUseVoucher())
            {
                _messageDialog.Show("You can’t use voucher for different companies", MessageType.Warning);
                return;
            }

            // Same limit rule as gift cards, using PosMaxVoucherPayment.
            if (PosMaxVoucherPayment != null && (VoucherAmount > PosMaxVoucherPayment))
            {
                _viewParams[nameof(ViewParams.InputParameter)] = PaymentType;
                _viewParams[nameof(ViewParams.InputModel)] = new AdminOverridePaymentModel
                {
                    Type = ePaymentType.Voucher, Total = PosMaxVoucherPayment.Value
                };

                var res = _navigationExplorer.ShowAdminVerificationDialog();
                {
                    if (res.Result != null && !res.Result.Value) return;
                }
            }

            // Checked after the limit dialog, so no selected voucher ends the add without a
            // message.
            if (VoucherId == null) return;

            var voucher = DependencyLocatorBase.DependencyContainer.Resolve<PaymentVoucherViewModel>();
            voucher.Model = new PaymentVoucherModel();
            voucher.ParentViewModel = this;
            voucher.Amount = VoucherAmount ?? 0m;
            voucher.VoucherId = VoucherId.Value;
            voucher.CreateDate = DateTime.Now;
            voucher.VoucherNumber = VoucherNumber;
            voucher.VoucherExpirationDate = VoucherExpirationDate;

            Vouchers.Add(voucher);
            voucher.Index = Vouchers.IndexOf(voucher) + 1;

            // Refilled from AvailableAmount and clamped at zero, as for gift cards.
            VoucherAmount = AvailableAmount < 0m ? 0m : AvailableAmount;
            if (VoucherAmount == 0.0m)
            {
                ParentViewModel.HidePaymentPanel();
                dialog?.DialogContainer.SetResult(true);
            }

            UpdateTotal();

            // Clearing VoucherId disables CanAddVoucher until a new voucher is selected.
            VoucherId = null;
        }
        finally
        {
            _commandExecutionManager.SetCommandFinished(nameof(AddVoucherCommand));
        }
    }

    /// <summary>
    /// Check can add voucher
    /// </summary>
    private bool CanAddVoucher(BaseDialogContent dialog, string commandName)
    {
        if (!string.IsNullOrEmpty(commandName) && !_commandExecutionManager.CheckCommandCanExecute(commandName))
        {
            return false;
        }

        // A voucher expiring today is still accepted, and a null expiration or null balance means
        // no limit from that side. Without amount validation disabled, the amount must be positive
        // and at most the balance; only customers may add vouchers.
        return VoucherAmount != null && VoucherId != null && (VoucherExpirationDate == null || VoucherExpirationDate >= DateTime.Today) && (DisableAmountValidation || VoucherAmount > 0 && (VoucherAmount <= VoucherBalance || VoucherBalance == null)) && ParentViewModel.UserType == UserType.Customer && Validate(() => VoucherAmount) == ValidationResult.Successful;
    }
    
    /// <summary>
    ///  Add the cash
    /// </summary>
    /// <param name="dialog">Base dialog content</param>
    private async Task<bool> AddCash(BaseDialogContent dialog)
    {
        try
        {
            if (!_commandExecutionManager.CheckCommandCanExecute(nameof(AddCashCommand))) return false;
            _commandExecutionManager.SetCommandRunning(nameof(AddCashCommand));

            // A missing security manager or user counts as lacking the OverrideCashPayments role.
            var overRidePaymentPermission = _securityManager?.CurrentUser?.Roles.Contains(UserRoles.OverrideCashPayments) ?? false;

            // Going over the POS cash limit takes this branch whatever the role, so the permission
            // prompt in the else branch is shown only for amounts within the limit.
            if (PosMaxCashPayment != null && (CashAmount > PosMaxCashPayment))
            {
                _viewParams[nameof(ViewParams.InputParameter)] = PaymentType;
                _viewParams[nameof(ViewParams.InputModel)] = new AdminOverridePaymentModel
                {
                    Type = ePaymentType.Cash, Total = PosMaxCashPayment.Value
                };
                var res = _navigationExplorer.ShowAdminVerificationDialog();
                {
                    if (res.Result != null && !res.Result.Value) return false;
                }
            }
            else if (!overRidePaymentPermission)
            {
                _viewParams[nameof(ViewParams.InputParameter)] = PaymentType;
                _viewParams[nameof(ViewParams.InputModel)] = new AdminOverridePaymentModel
                {
                    HiddenMessage = true,
                    HiddenReason = true,
                };
                // The permission list restricts the verification dialog to users holding
                // OverrideCashPayments.
                _viewParams[nameof(ViewParams.Permissions)] = new[] { UserRoles.OverrideCashPayments };
                var res = _navigationExplorer.ShowAdminVerificationDialog();
                {
                    // As above, only an explicit false result stops the add.
                    if (res.Result is false)
                    {
                        return false;
                    }
                }
            }

            // When payment parts must be negative, a positive entry is flipped; 25 becomes -25,
            // and an already negative amount is kept.
            if (PaymentPartShouldBeNegative)
            {
                if (CashAmount > 0m)
                {
                    CashAmount = -CashAmount;
                }
            }

            CheckModel checkRefund = null;
            // A negative amount is a cash refund: its refund model is built first, and a null
            // result aborts before any cash line exists.
            if (CashAmount < 0m)
            {
                const RefundType refundType = RefundType.Cash;
                checkRefund = await CreateRefundModel(refundType, CashAmount.Value);
                if (checkRefund == null) return false;

                CheckRefunds.Add(checkRefund);
            }
            else if (ParentViewModel.UserType == UserType.Customer && ParentViewModel.IsPos)
            {
                // Positive POS customer payments need the cash register's bank account check to
                // pass before a line is added.
                if (!await _cashRegisterManager.CheckBankAccount(null, false, true)) return false;
            }

            var cash = DependencyLocatorBase.DependencyContainer.Resolve<PaymentCashViewModel>();
            cash.ParentViewModel = this;
            cash.Amount = CashAmount ?? 0;
            cash.CreateDate = DateTime.Now;
            cash.AddedByUserName = _securityManager?.CurrentUser?.FullName;
            cash.PaymentDate = PaymentPartDate;
            cash.VendorBankChartOfAccount = SelectedVendorCashBankChartOfAccount;
            cash.Model.DepositToChartOfAccountId = SelectedCustomerDepositCashBankChartOfAccount?.Id;
            cash.Model.DepositVendorId = SelectedCustomerDepositCashVendor?.Id;
            cash.CheckNumber = CashCheckNumber;
            cash.SendEmail = SendEmail;
            cash.Model.Memo = CashMemo;

            Cash.Add(cash);
            // The refund is linked to its cash line through the line's unique identifier, which is
            // why this happens after the line is created.
            if (checkRefund != null)
            {
                checkRefund.PaymentPartIdentifier = cash.Model.UniqueIdentifier;
            }

            cash.Index = Cash.IndexOf(cash) + 1;
            // Without a dialog the field is refilled with the whole AvailableAmount, which may be
            // negative. Inside a dialog only a negative remainder is carried, and otherwise the
            // field is cleared to null, which disables CanAddCash.
            if (dialog == null)
            {
                CashAmount = AvailableAmount;
            }
            else
            {
                CashAmount = AvailableAmount < 0m ? AvailableAmount : null;
            }
            // The per-line fields are reset so the next cash line starts empty.
            CashCheckNumber = null;
            SelectedVendorCashBankChartOfAccount = null;
            SelectedCustomerDepositCashBankChartOfAccount = null;
            SelectedCustomerDepositCashVendor = null;
            PaymentPartDate = null;
            SendEmail = false;
            CashMemo = null;
            // Unlike the gift card and voucher paths, this tests AvailableAmount rather than the
            // refilled amount field.
            if (AvailableAmount == 0.0m)
            {
                ParentViewModel.HidePaymentPanel();
                dialog?.DialogContainer.SetResult(true);
            }

            UpdateTotal();
        }
        finally
        {
            _commandExecutionManager.SetCommandFinished(nameof(AddCashCommand));
        }

        // True is reached only after a line was added; the cancel and refund paths above return
        // false.
        return true;
    }

    /// <summary>
    /// Check can add the cash
    /// </summary>
    /// <param name="dialog">Base dialog content</param>
    /// <param name="commandName">Command name</param>
    private bool CanAddCash(BaseDialogContent dialog, string commandName)
    {
        if (!string.IsNullOrEmpty(commandName) && !_commandExecutionManager.CheckCommandCanExecute(commandName))
        {
            return false;
        }

        // Adding is refused when Cash is null or while any existing cash line reports that its
        // remove command can execute.
        if (Cash == null || Cash.Any(x => x.RemoveItemCommand.CanExecute(null))) return false;
        if (CashAmount != null && (DisableAmountValidation || CashAmount > 0))
        {
            // Vendors must choose a cash bank chart of account; customers need none here.
            if (ParentViewModel.UserType == UserType.Customer || (ParentViewModel.UserType == UserType.Vendor && SelectedVendorCashBankChartOfAccount != null))
            {
                // A non-POS customer whose cash goes to a vendor transfer account must also pick a
                // deposit vendor.
                if (ParentViewModel.UserType == UserType.Vendor || ParentViewModel.IsPos || !IsVendorTransferCashBankChartOfAccount || SelectedCustomerDepositCashVendor != null)
                {
                    // With overpayment disallowed, the amount must fit AmountDue in absolute size.
                    // With AmountDue 100, 120 is refused; with AmountDue -30, any amount up to 30
                    // in size passes. An AmountDue of zero refuses every amount.
                    if (DisallowCashOverpayment &&
                        !((AmountDue > 0 && CashAmount <= AmountDue) ||
                         (AmountDue < 0 && Math.Abs(CashAmount.GetValueOrDefault()) <= Math.Abs(AmountDue))))
                    {
                        return false;
                    }
                    return true;
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// Add credit card
    /// </summary>
    /// <param name="dialog">Base dialog content</param>
    private Task<bool> AddCreditCard(BaseDialogContent dialog)
    {
        // No merchant result and no card type override are passed on.
        return AddCreditCard(dialog, null, null);
    }

    /// <summary>
    /// Add credit card with the merchant result of a charge already made (null when none) and the
    /// card type to record (null keeps the selected type)
    /// </summary>
    /// <param name="dialog">Base dialog content</param>
    /// <param name="merchantTransactionInfo">Merchant operation result</param>
    /// <param name="cardType">Card type</param>
    private Task<bool> AddCreditCard(BaseDialogContent dialog, MerchantOperationResult merchantTransactionInfo, CreditCardTypes? cardType)
    {
        // All credit card recording, with or without a merchant result, is handled by
        // CommonCreditCardWork.
        return CommonCreditCardWork(merchantTransactionInfo, cardType, dialog);
    }

    /// <summary>
    /// Check can add credit card
    /// </summary>
    /// <param name="dialog">Base dialog content</param>
    /// <param name="commandName">Command name</param>
    private bool CanAddCreditCard(BaseDialogContent dialog, string commandName)
    {
        if (!string.IsNullOrEmpty(commandName) && !_commandExecutionManager.CheckCommandCanExecute(commandName))
        {
            return false;
        }
        
        // The amount must be non-zero and positive unless validation is disabled. Overpayment is
        // judged against AmountDue, or against PaymentDue when AmountDue is zero; with AmountDue 0
        // and PaymentDue 80, 80 passes and 90 fails. Expired cards are refused, vendors need a
        // credit card chart of account, and non-POS customers paying to a vendor transfer account
        // need a deposit vendor.
        return CreditCardAmount != null && CreditCardType != null && CreditCardAmount != 0 &&
               (DisableAmountValidation || CreditCardAmount > 0) &&
               (!DisallowCreditCardOverpayment ||
                (AmountDue > 0 && CreditCardAmount <= AmountDue) || 
                (AmountDue == 0 && CreditCardAmount <= PaymentDue) ||
                (AmountDue < 0 && Math.Abs(CreditCardAmount.GetValueOrDefault()) <= Math.Abs(AmountDue))) &&
               !IsCardExpired &&
               (ParentViewModel.UserType == UserType.Customer ||
                (ParentViewModel.UserType == UserType.Vendor && SelectedVendorCreditCardChartOfAccount != null)) && 
                (ParentViewModel.UserType == UserType.Vendor || ParentViewModel.IsPos || !IsVendorTransferCreditCardBankChartOfAccount || SelectedCustomerDepositCreditCardVendor != null);
    }

    /// <summary>
    /// Check can add credit card
    /// </summary>
    /// <param name="dialog">Base dialog content</param>
    /// <param name="commandName">Command name</param>
    private bool CanAddCreditCardWithMerchant(BaseDialogContent dialog, string commandName)
    {
        if (!string.IsNullOrEmpty(commandName) && !_commandExecutionManager.CheckCommandCanExecute(commandName))
        {
            return false;
        }

        // Merchant charges also need the parent to expose an owner id through
        // IEditViewModelWithPayment; a parent of another type refuses.
        return (ParentViewModel as IEditViewModelWithPayment)?.OwnerId != null && CanAddCreditCard(dialog, commandName);
    }

    /// <summary>
    /// Check can refund
    /// </summary>
    /// <param name="dialog">Base dialog content</param>
    /// <param name="commandName">Command name</param>
    private bool CanRefundToCard(BaseDialogContent dialog, string commandName)
    {
        if (!string.IsNullOrEmpty(commandName) && !_commandExecutionManager.CheckCommandCanExecute(commandName))
        {
            return false;
        }

        // Refunding to a card applies only when every refundable merchant payment is a credit or
        // debit card payment.
        if (AvailableToRefundMerchantPaymentModels?.Count > 0 &&
            AvailableToRefundMerchantPaymentModels.All(x=> x.PaymentType == ePaymentType.CreditCard ||
                                                                      x.PaymentType == ePaymentType.DEBIT_CARD))
        {
            // The negated amount is compared with the refundable total, with null amounts counted
            // as zero. An amount of -60 against payments of 50 and 20 passes, since 60 is at most
            // 70.
            return CreditCardAmount != null && -CreditCardAmount <= AvailableToRefundMerchantPaymentModels.Sum(x => x.Amount ?? 0);
        }

        return false;
    }
}
