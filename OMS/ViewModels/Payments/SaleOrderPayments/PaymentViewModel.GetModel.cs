/*
 * Turns the tenders entered on this payment view model into either a flat list of labelled parts
 * for display or a ReceivePaymentModel for saving. GetPaymentParts walks each tender collection in
 * a fixed order and maps it to CommonPaymentPartDto, shortening gift card and voucher numbers on
 * the view models themselves along the way. GetModel copies the header fields and the per-tender
 * models, filtered by its flags, then builds the applied-credit list from the credit payments view
 * model or, failing that, from the already applied credits.
 */
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
    {
        /// <summary>
        /// Parts come out grouped in this order: checks, cards, cash, applied credits, customer
        /// credits, gift cards, vouchers, splits. Each group keeps its source collection's order.
        /// </summary>
        public IList<CommonPaymentPartDto> GetPaymentParts()
        {
            List<CommonPaymentPartDto> paymentParts = new List<CommonPaymentPartDto>();
            paymentParts.AddRange(Checks.Select(x => new CommonPaymentPartDto
            {
                Amount = x.Amount,
                Name = "Check " + x.CheckNumber,
                Date = x.CreateDate
            }));
            paymentParts.AddRange(Cards.Select(x => new CommonPaymentPartDto
            {
                Amount = x.Amount,
                CardType = (CreditCardTypes?)x.CardType,
                Date = x.CreateDate,
                Name = x.DisplayName
            }));
            // Store users see cash rows numbered by position, such as "Cash 1" and "Cash 2", from
            // IndexOf plus one. Other users see the row's CheckNumber appended instead.
            paymentParts.AddRange(ParentViewModel.UserType == UserType.Store ? Cash.Select(x => new CommonPaymentPartDto
            {
                Amount = x.Amount,
                Name = $"Cash {Cash.IndexOf(x) + 1}",
                Date = x.CreateDate
            }) :
                Cash.Select(x => new CommonPaymentPartDto
                {
                    Amount = x.Amount,
                    Name = $"Cash " + x.CheckNumber,
                    Date = x.CreateDate
                }));

            // Applied credits use AppliedAmount rather than Amount and carry no date.
            paymentParts.AddRange(ApplyedCredits.Select(x => new CommonPaymentPartDto
            {
                Amount = x.AppliedAmount,
                Name = "Credit"
            }));
            paymentParts.AddRange(CustomerCredits.Select(x => new CommonPaymentPartDto
            {
                Amount = x.Amount,
                Name = x.CreditName,
                Date = x.CreateDate
            }));
            // This rewrites the number stored on each gift card view model, not just the displayed
            // copy. For example, "1234567890" becomes "*7890". Null numbers and numbers of four
            // characters or fewer stay as they are. A second call leaves "*7890" unchanged,
            // because its last four characters are kept.
            foreach (var g1 in GiftCards)
            {
                if (g1.GiftCardNumber?.Length > 4)
                    g1.GiftCardNumber = "*" + g1.GiftCardNumber.Substring(g1.GiftCardNumber.Length - 4);
            }
            paymentParts.AddRange(GiftCards.Select(x => new CommonPaymentPartDto
            {
                Amount = x.Amount,
                Name = "Gift Card " + x.GiftCardNumber,
                GiftCardNumber = x.GiftCardNumber,
                IsGiftCard = true,
                Id = x.GiftCardId,
                OpenBalance = x.Balance,
            }));
            foreach (var g1 in Vouchers)
            {
                if (g1.VoucherNumber?.Length > 4)
                    g1.VoucherNumber = "*" + g1.VoucherNumber.Substring(g1.VoucherNumber.Length - 4);
            }
            paymentParts.AddRange(Vouchers.Select(x => new CommonPaymentPartDto
            {
                Amount = x.Amount,
                Name = "Voucher " + x.VoucherNumber
            }));
            // Split parts also carry OriginalAmount alongside the amount applied.
            paymentParts.AddRange(SplitPayments.Select(x => new CommonPaymentPartDto
            {
                Amount = x.Amount,
                OriginalAmount = x.OriginalAmount,
                Name = "Split"
            }));
            return paymentParts;
        }

        public ReceivePaymentModel GetModel(bool skipZeroValidation = false, bool skipSavedParts = false, bool customerCreditPayment = false, bool isBillPayment = false)
        {
            var appliedAmount = CreditPaymentsViewModel.AmountApplied ?? 0;
            // With nothing entered (Total 0) and no credit applied, this returns null unless
            // skipZeroValidation is set, so callers must handle a null model.
            if (!skipZeroValidation && Total == 0 && appliedAmount == 0)
                return null;
            // ContainsSplit is false and SplitPaymentsAmount is null when SplitPayments is null.
            // Cash register handling is skipped whenever the parent is not in point-of-sale mode.
            var model = new ReceivePaymentModel
            {
                Memo = Memo,
                PaymentDate = PaymentDate,
                CheckRefunds = CheckRefunds,
                CreditAmount = TotalCredit,
                WriteOffAmount = WriteOffAmount,
                VendorCreditsChartOfAccount = _selectedVendorCreditsChartOfAccount,
                SalesRepresentative = SelectedSalesRep,
                ContainsSplit = SplitPayments?.Count > 0,
                SplitPaymentsAmount = SplitPayments?.Sum(x => x.Amount),
                AccountingChartOfAccount = AccountingChartOfAccount,
                SkipCashRegister = ParentViewModel.IsPos == false,
            };
            if (!customerCreditPayment)
            {
                // With skipSavedParts, only entries marked IsNew are sent. Cash, cards and checks
                // also drop entries whose amount is not positive, but gift cards and vouchers are
                // kept at any amount.
                model.InCash = Cash.Where(x => (!skipSavedParts || x.IsNew) && x.Amount > 0).Select(x => x.Model).ToList();
                model.ByGiftCards = GiftCards.Where(x => !skipSavedParts || x.IsNew).Select(x => x.Model).ToList();
                model.ByVouchers = Vouchers.Where(x => !skipSavedParts || x.IsNew).Select(x => x.Model).ToList();
                model.ByCards = Cards.Where(x => (!skipSavedParts || x.IsNew) && x.Amount > 0).Select(x => x.Model).ToList();
                model.WithChecks = Checks.Where(x => (!skipSavedParts || x.IsNew) && x.Amount > 0).Select(x => x.Model).ToList();
            }
            else
            {
                // A customer credit payment sends empty tender lists rather than null ones.
                model.InCash = new List<PaymentCashModel>();
                model.ByGiftCards = new List<PaymentGiftCardModel>();
                model.ByVouchers = new List<PaymentVoucherModel>();
                model.ByCards = new List<PaymentCreditCardModel>();
                model.WithChecks = new List<PaymentCheckModel>();
            }
            if (WriteOffPayment)
                model.WriteOffChartOfAccount = WriteOffChartOfAccount;

            // Only selected credits with a positive applied amount count here. The list stays null
            // when the credit view model reports nothing applied.
            var creditAmounts = appliedAmount > 0 ? CreditPaymentsViewModel.Items.Where(x => x.Selected && x.AppliedAmount > 0).ToList() : null;
            // For customer users, ApplyedCredits serves as a fallback when the credit view model
            // yields no credits.
            if (ParentViewModel.UserType == UserType.Customer)
            {
                if (creditAmounts == null || creditAmounts.Count == 0)
                {
                    if (ApplyedCredits?.Count > 0)
                    {
                        creditAmounts ??= new List<IFreePaymentViewModel>();
                        creditAmounts.AddRange(ApplyedCredits);
                    }
                }
            }

            if (creditAmounts?.Count > 0)
            {
                List<AppliedCreditAmountModel> tempCreditAmounts = new List<AppliedCreditAmountModel>();
                foreach (var credit in creditAmounts)
                {
                    // A credit with no source type is recorded as coming from CreditManager.
                    tempCreditAmounts.Add(new AppliedCreditAmountModel
                    {
                        Id = credit.Model.Id,
                        Amount = credit.AppliedAmount,
                        SourceType = credit.Model.SourceType ?? BusinessObjectType.CreditManager,
                        Memo = credit.AppliedMemo
                    });
                }
                model.CreditAmounts = tempCreditAmounts;
            }
            else if (customerCreditPayment)
            {
                // This branch runs only when no credits were gathered above. It then reads the
                // _applyedCredits field directly.
                if (_applyedCredits.Any())
                {
                    model.CreditAmounts = _applyedCredits.Select(x => new AppliedCreditAmountModel
                    { 
                        Id = x.Model.Id, 
                        Amount = x.AppliedAmount, 
                        SourceType = x.Model.SourceType ?? BusinessObjectType.CreditManager, 
                        Memo = x.AppliedMemo, 
                    }).ToList();
                }
            }

            // Write-offs are attached whether or not WriteOffPayment is set. Only the chart of
            // account for write-offs depends on that flag.
            model.WriteOffAmounts = AppliedWriteOffs;
            return model;

        }
    }
}
