/*
 * Loads a ReceivePaymentModel into the payment view model. SetModel copies scalar fields, wraps
 * each check, card, cash, gift card and voucher part in a child view model resolved from
 * DependencyContainer with this as parent and a 1-based Index, and turns sale-order refunds into
 * negative check or cash parts before recomputing totals. AddPaymentParts merges further check,
 * card and cash parts into the existing lists. CreateRefundModel builds a refund record and picks
 * its accounts, falling back to a bank-account dialog. The remaining members tear down child view
 * models, open gift card, voucher and deposit dialogs through shared ViewParams, fill split
 * payments and decide gift card eligibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Vouchers;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Validation;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Payments.SaleOrderPayments.Helpers;
using OMS.View.Core.Controls.Dialog;
using OMS.Models.Shared.Dictionaries.SaleRep;
using Resource = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
    {
        #region [ PUBLIC ]

        /// <summary>
        /// Rebuilds state from model, or zeroes it when model is null. Child view models are
        /// created in this order: checks, cards, cash, gift cards, vouchers. Refund parts from
        /// SaleOrderChecks are then appended to Checks and Cash. Only after that does UpdateTotal
        /// run, so the totals see every part.
        /// </summary>
        public new void SetModel(ReceivePaymentModel model, bool isProcessed = true)
        {
            Reset();

            if (model != null)
            {
                Memo = model.Memo;
                ChartOfAccount = model.ChartOfAccount;
                CustomerDepositVendor = model.CustomerDepositVendor;
                VendorCheck = model.VendorCheck;
                AccountingChartOfAccount = model.AccountingChartOfAccount;
                Refund = model.Refund;
                // A missing credit amount counts as zero.
                TotalCredit = model.CreditAmount ?? 0;
                PutOnBalance = model.PutOnBalance;
                // The edited and the applied write-off amounts both start at the stored value.
                AppliedWriteOffAmount = WriteOffAmount = model.WriteOffAmount;
                // Writing the backing field bypasses the PaymentDate setter, so the change
                // notification is raised by hand; the date is validated once at the end of the
                // method.
                _paymentDate = model.PaymentDate;
                RaisePropertyChanged(() => PaymentDate);
                SelectedSalesRep = model.SalesRepresentative;
                Deposit = model.Deposit;
                AppliedWriteOffs = model.WriteOffAmounts;
                // The list is replaced on every load, so credit payments from an earlier model
                // don't carry over.
                _usedByCreditPayments = new List<IFreePaymentViewModel>();
                if (model.UsedByCreditPayments != null)
                {
                    foreach (var m in model.UsedByCreditPayments)
                    {
                        // Each credit payment this payment was applied to becomes a selected entry
                        // under CreditPaymentsViewModel, with its open balance set to the applied
                        // amount; an applied amount of 40 shows an open balance of 40.
                        var usedByCreditPayment = DependencyContainer.Resolve<FreePaymentViewModel>();
                        usedByCreditPayment.Model = m;
                        usedByCreditPayment.Model.OpenBalance = m.AppliedAmount;
                        usedByCreditPayment.ParentViewModel = CreditPaymentsViewModel;
                        // Forget starts Initialize without awaiting it, so Selected and the list
                        // add below run before initialization has finished.
                        usedByCreditPayment.Initialize().Forget();
                        usedByCreditPayment.Selected = true;

                        _usedByCreditPayments.Add(usedByCreditPayment);
                    }

                    // Applied credits are recalculated and the credit view model's amounts are
                    // recorded only when the model lists credit payments; with none, the list
                    // stays empty and neither call runs.
                    UpdateAppliedCredits(true);
                    CreditPaymentsViewModel.SaveAmountOnInit();
                }

                // A zero or negative real amount is clamped to 0.
                RealApplied = model.RealAmount > 0 ? model.RealAmount : 0;
                var checks = new List<PaymentCheckViewModel>();
                // Index is the 1-based position within the list built here, so the third check
                // gets Index 3; cards, cash, gift cards and vouchers are numbered the same way.
                foreach (var check in model.WithChecks)
                {
                    var paymentCheckViewModel = DependencyContainer.Resolve<PaymentCheckViewModel>();
                    paymentCheckViewModel.ParentViewModel = this;
                    paymentCheckViewModel.Model = check;
                    checks.Add(paymentCheckViewModel);
                    paymentCheckViewModel.Index = checks.IndexOf(paymentCheckViewModel) + 1;
                }
                Checks.AddRange(checks);

                var cards = new List<PaymentCreditCardViewModel>();
                foreach (var card in model.ByCards)
                {
                    var paymentCreditCardViewModel = DependencyContainer.Resolve<PaymentCreditCardViewModel>();
                    paymentCreditCardViewModel.ParentViewModel = this;
                    paymentCreditCardViewModel.Model = card;
                    cards.Add(paymentCreditCardViewModel);
                    paymentCreditCardViewModel.Index = cards.IndexOf(paymentCreditCardViewModel) + 1;
                }
                Cards.AddRange(cards);

                var cashViewModels = new ObservableRangeCollection<PaymentCashViewModel>();
                foreach (var cash in model.InCash)
                {
                    var cashViewModel = DependencyContainer.Resolve<PaymentCashViewModel>();
                    cashViewModel.ParentViewModel = this;
                    cashViewModel.Model = cash;
                    cashViewModels.Add(cashViewModel);
                    cashViewModel.Index = cashViewModels.IndexOf(cashViewModel) + 1;
                }
                Cash.AddRange(cashViewModels);

                var giftCardViewModels = new ObservableRangeCollection<PaymentGiftCardViewModel>();
                // A null gift card list is replaced with an empty one on the model itself, so the
                // model carries an empty list afterwards.
                model.ByGiftCards = model.ByGiftCards ?? new List<PaymentGiftCardModel>();
                foreach (var giftCard in model.ByGiftCards)
                {
                    var giftCardViewModel = DependencyContainer.Resolve<PaymentGiftCardViewModel>();
                    giftCardViewModel.ParentViewModel = this;
                    giftCardViewModel.Model = giftCard;
                    giftCardViewModels.Add(giftCardViewModel);
                    giftCardViewModel.Index = giftCardViewModels.IndexOf(giftCardViewModel) + 1;
                }
                GiftCards.AddRange(giftCardViewModels);

                var voucherViewModels = new ObservableRangeCollection<PaymentVoucherViewModel>();
                // Vouchers get the same null handling as gift cards, also written back to the
                // model.
                model.ByVouchers = model.ByVouchers ?? new List<PaymentVoucherModel>();
                foreach (var paymentVoucherModel in model.ByVouchers)
                {
                    var voucherViewModel = DependencyContainer.Resolve<PaymentVoucherViewModel>();
                    voucherViewModel.ParentViewModel = this;
                    voucherViewModel.Model = paymentVoucherModel;
                    voucherViewModels.Add(voucherViewModel);
                    voucherViewModel.Index = voucherViewModels.IndexOf(voucherViewModel) + 1;
                }
                Vouchers.AddRange(voucherViewModels);

                if (model.CustomerCredits != null)
                {
                    CustomerCredits.AddRange(model.CustomerCredits);
                }

                if (model.MerchantTransactionInfo != null)
                {
                    MerchantOperationInfo.AddRange(model.MerchantTransactionInfo);
                }

                // The null-conditional count skips both a null and an empty list. Each sale-order
                // refund becomes a negative check or cash part and is also kept in CheckRefunds.
                if (model.SaleOrderChecks?.Count > 0)
                {
                    foreach (var refundModel in model.SaleOrderChecks)
                    {
                        CreatePaymentPartByCheck(refundModel);
                        CheckRefunds.Add(refundModel);
                    }
                }
                SelectedVendorCreditsChartOfAccount = model.VendorCreditsChartOfAccount;
                // Totals are recomputed only after every part collection has been filled.
                UpdateTotal(false);

                if (CanShowSplitedPayments)
                {
                    // Split payments are filled only when CanShowSplitedPayments holds at this
                    // point, after totals are updated.
                    FillSplitItems(model);
                }
            }
            else
            {
                // With a null model, state is reset and every amount, including both write-off
                // fields, is set to zero.
                Reset();
                RealApplied = PutOnBalance = Refund = TotalCredit = 0;
                WriteOffAmount = AppliedWriteOffAmount = 0;
                AppliedWriteOffs = null;
            }

            // This runs for both a loaded and a null model and is followed by a change
            // notification for all properties.
            Validate(() => PaymentDate);
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Appends check, card and cash parts from model to the existing lists; gift cards,
        /// vouchers and scalar fields are left untouched. For each kind, keys are taken from the
        /// current items before the loop, and an incoming part is skipped when ShouldAppendPart
        /// returns false for it against those keys.
        /// </summary>
        public void AddPaymentParts(ReceivePaymentModel model)
        {
            var mergedAccountIds = _partIdentityHelper.LogicalKeysOf(Checks.Select(x => x.Model));

            var newChecksList = new List<PaymentCheckViewModel>();
            foreach (var check in model.WithChecks)
            {
                if (!_partIdentityHelper.ShouldAppendPart(mergedAccountIds, check)) continue;

                var paymentCheckViewModel = DependencyContainer.Resolve<PaymentCheckViewModel>();
                paymentCheckViewModel.ParentViewModel = this;
                paymentCheckViewModel.Model = check;
                newChecksList.Add(paymentCheckViewModel);
                // Numbering for the parts added in this call continues after the existing
                // items.
                paymentCheckViewModel.Index = Checks.Count + newChecksList.IndexOf(paymentCheckViewModel) + 1;
            }

            Checks.AddRange(newChecksList);

            var mergedCardAccountIds = _partIdentityHelper.LogicalKeysOf(Cards.Select(x => x.Model));

            var newCardsList = new List<PaymentCreditCardViewModel>();
            foreach (var card in model.ByCards)
            {
                if (!_partIdentityHelper.ShouldAppendPart(mergedCardAccountIds, card)) continue;

                var paymentCreditCardViewModel = DependencyContainer.Resolve<PaymentCreditCardViewModel>();
                paymentCreditCardViewModel.ParentViewModel = this;
                paymentCreditCardViewModel.Model = card;
                newCardsList.Add(paymentCreditCardViewModel);
                // With 2 existing cards, the first card added here gets 2 + 0 + 1 = 3.
                paymentCreditCardViewModel.Index = Cards.Count + newCardsList.IndexOf(paymentCreditCardViewModel) + 1;
            }

            Cards.AddRange(newCardsList);

            var mergedCashAccountIds = _partIdentityHelper.LogicalKeysOf(Cash.Select(x => x.Model));

            var newCashList = new ObservableRangeCollection<PaymentCashViewModel>();
            foreach (var cash in model.InCash)
            {
                if (!_partIdentityHelper.ShouldAppendPart(mergedCashAccountIds, cash)) continue;

                var cashViewModel = DependencyContainer.Resolve<PaymentCashViewModel>();
                cashViewModel.ParentViewModel = this;
                cashViewModel.Model = cash;
                newCashList.Add(cashViewModel);
                cashViewModel.Index = Cash.Count + newCashList.IndexOf(cashViewModel) + 1;
            }

            Cash.AddRange(newCashList);

            // No totals are recomputed here; only a change notification for all properties is
            // raised.
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Turns a refund record into a payment part. Check and Cash types add a part whose amount
        /// is the refund amount negated: a refund of 50 becomes a part of -50, and a null amount
        /// becomes 0. The new part's UniqueIdentifier is written back to the refund's
        /// PaymentPartIdentifier, linking the two. The other listed refund types add nothing, and
        /// any value not listed throws.
        /// </summary>
        private void CreatePaymentPartByCheck(CheckModel checkModel)
        {
            PaymentCheckViewModel checkViewModel;
            PaymentCashViewModel cashViewModel;

            switch (checkModel.Type)
            {
                case RefundType.Check:
                    checkViewModel = DependencyContainer.Resolve<PaymentCheckViewModel>();
                    checkViewModel.ParentViewModel = this;
                    checkViewModel.Amount = -checkModel.Amount ?? 0;
                    checkViewModel.PaymentDate = checkModel.CheckDate;
                    checkViewModel.CreateDate = DateTime.Now;
                    Checks.Add(checkViewModel);
                    // Index is read after the add, so it continues the existing numbering.
                    checkViewModel.Index = Checks.IndexOf(checkViewModel) + 1;
                    checkModel.PaymentPartIdentifier = checkViewModel.Model.UniqueIdentifier;
                    break;

                case RefundType.Cash:
                    cashViewModel = DependencyContainer.Resolve<PaymentCashViewModel>();
                    cashViewModel.ParentViewModel = this;
                    cashViewModel.Amount = -checkModel.Amount ?? 0;
                    cashViewModel.PaymentDate = checkModel.CheckDate;
                    cashViewModel.CreateDate = DateTime.Now;
                    Cash.Add(cashViewModel);
                    cashViewModel.Index = Cash.IndexOf(cashViewModel) + 1;
                    checkModel.PaymentPartIdentifier = cashViewModel.Model.UniqueIdentifier;
                    break;
                case RefundType.CreditCard:
                    break;
                case RefundType.FutureDeposit:
                    break;
                case RefundType.CustomerCredit:
                    break;
                case RefundType.Deposit:
                    break;
                case RefundType.VendorCredit:
                    break;
                case RefundType.GiftCard:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Builds a refund CheckModel for the current owner with a positive amount and its accounts
        /// filled in. A missing date falls back to now for both the check date and the due date,
        /// and an empty number gets a resource text chosen by type. Returns null when a cash or
        /// check refund has no default bank account and the selection dialog closes without a
        /// result.
        /// </summary>
        public async Task<CheckModel> CreateRefundModel(RefundType refundType, decimal amount, string number = default, DateTime? date = default(DateTime?), string merchantTransactionId = null)
        {
            var result = new CheckModel
            {
                CustomerId = ParentViewModel.OwnerId,
                OwnerName = ParentViewModel.OwnerName,
                Type = refundType,
                Number = number,
                CheckDate = date ?? DateTime.Now,
                DueDate = date ?? DateTime.Now,
                MerchantTransactionId = merchantTransactionId,
                Amount = 0
            };

            if (string.IsNullOrEmpty(result.Number))
            {
                switch (refundType)
                {
                    case RefundType.Cash:
                        result.Number = Resource.RefundCash;
                        break;
                    case RefundType.Check:
                        result.Number = Resource.RefundCheck;
                        break;
                    case RefundType.CreditCard:
                    case RefundType.FutureDeposit:
                    case RefundType.CustomerCredit:
                    case RefundType.Deposit:
                    case RefundType.VendorCredit:
                    case RefundType.GiftCard:
                        // All types other than cash and check share the credit card refund text.
                        result.Number = Resource.RefundCreditCard;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(refundType), refundType, null);
                }
            }

            // Whatever its sign, amount is made negative and then subtracted from the zero start,
            // so the stored amount is its magnitude: 25 and -25 both end as Amount 25.
            if (amount > 0)
            {
                amount = -amount;
            }

            result.Amount -= amount;

            // Every refund gets the accounts receivable account, whatever its type.
            result.ChartOfAccount = await _chartOfAccountService.LoadAccountReceivable();
            if (refundType == RefundType.Cash || refundType == RefundType.Check)
            {
                result.BankAccount = await _paymentService.GetDefaultRefundChartOfAccount(refundType);
                // A default account without an Id is treated as missing.
                if (result.BankAccount?.Id == null)
                {
                    // The dialog is driven through shared ViewParams. It receives bank-account
                    // selection mode, no Id, and a deep clone of the refund, so edits made in the
                    // dialog can't reach result. The mode flag is cleared once the dialog returns,
                    // and only the fields listed below are copied back from its output.
                    ViewParams["SelectBankAccountMode"] = true;
                    ViewParams["Id"] = null;
                    ViewParams["InputParameter"] = result.DeepClone();
                    var dialogRes = _navigationExplorer.ShowAddCheckDialog();
                    ViewParams["SelectBankAccountMode"] = null;
                    if (dialogRes.OutputResult == null) return null;
                    var creditMemo = dialogRes.GetOutputResult<CheckModel>();
                    result.BankAccount = creditMemo.BankAccount;
                    result.Number = creditMemo.Number;
                    result.Memo = creditMemo.Memo;
                    result.CheckDate = creditMemo.CheckDate;
                    result.DueDate = creditMemo.DueDate;
                    result.SkipSync = creditMemo.SkipSync;
                }
            }
            else
            {
                // Refund types other than cash and check go to the undeposited funds account.
                result.BankAccount = await _chartOfAccountService.LoadUndepositedFundsAccount();
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Runs the base teardown first, then unregisters from ReceivePayment messages and destroys
        /// the child view models, skipping any null collection. ParentViewModel and
        /// CreditPaymentsViewModel are cleared last, so no reference back to either remains.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            Messenger.Unregister(OMS.Utils.Helpers.Messenger.EventMessageTypes.ReceivePayment, this);
            _creditPaymentsViewModel?.Destroy();

            if (Cash != null)
            {
                foreach (var cash in Cash)
                {
                    cash.Destroy();
                }
            }

            if (Checks != null)
            {
                foreach (var check in Checks)
                {
                    check.Destroy();
                }
            }

            if (Cards != null)
            {
                foreach (var card in Cards)
                {
                    card.Destroy();
                }
            }

            if (SplitPayments != null)
            {
                foreach (var splitPayment in SplitPayments)
                {
                    splitPayment.Destroy();
                }
            }

            ParentViewModel = null;

            CreditPaymentsViewModel?.Destroy();
            CreditPaymentsViewModel = null;
        }

        private async Task ShowGiftCardLog()
        {
            // The gift card id travels through the shared ViewParams Id slot, so it is set before
            // the dialog is created and shown.
            ViewParams["Id"] = GiftCardId;
            var dialog = new DialogControl<object>(
                typeof(UserControls.Orders.SaleOrder.PointOfSale.GiftCards.GiftCardEditDialog)
            );
            await dialog.ShowDialog<object>(title: OMS.Resources.Dictionary.t_GiftCard);
        }

        private async Task ShowVoucherLog()
        {
            // As with gift cards, the voucher id is placed in ViewParams before the dialog is
            // built.
            ViewParams["Id"] = VoucherId;
            var dialog = new DialogControl<List<long>>(
                typeof(OMS.UserControls.Orders.SaleOrder.PointOfSale.Vouchers.VoucherEditDialog)
            );
            await dialog.ShowDialog<object>(title: OMS.Resources.Dictionary.t_Voucher);
        }

        private async Task OpenDepositDialog()
        {
            // Without a deposit or a deposit id, the method returns quietly and opens nothing.
            if (Deposit?.Id == null)
            {
                return;
            }
            await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Deposit, Deposit.Id);
        }

        /// <summary>
        /// Creates one split view model per split in model, keeping their order. Without a parent
        /// view model, the owner id falls back to 0 and the user type to Customer.
        /// </summary>
        private void FillSplitItems(ReceivePaymentModel model)
        {
            var splitList = new List<SplitPaymentViewModel>();

            foreach (var split in model.SplitPayments)
            {
                var splitPaymentViewModel = DependencyContainer.Resolve<SplitPaymentViewModel>();

                splitPaymentViewModel.ReceivePaymentId = split.ReceivePaymentId;
                splitPaymentViewModel.Amount = split.Amount;
                splitPaymentViewModel.OriginalAmount = split.OriginalAmount;
                splitPaymentViewModel.OwnerId = ParentViewModel?.OwnerId ?? 0;
                splitPaymentViewModel.UserType = ParentViewModel?.UserType ?? UserType.Customer;
                splitPaymentViewModel.PdfDisplayName = split.PdfDisplayName;

                splitList.Add(splitPaymentViewModel);
            }

            SplitPayments.AddRange(splitList);
        }

        /// <summary>
        /// A gift card with no warehouse can be used anywhere. When its warehouse has a company
        /// name, only company names are compared; otherwise both warehouses need the same non-null
        /// Id. For example, equal names with different Ids are allowed. With no name, Id 5 against
        /// a current Id of 5 is allowed, but it is refused against a null current warehouse.
        /// </summary>
        private bool CanUseGiftCard()
        {
            if (GiftCardWarehouse == null) { return true; }
            if (!string.IsNullOrEmpty(GiftCardWarehouse.CompanyName))
            {
                return GiftCardWarehouse.CompanyName == Warehouse?.CompanyName;
            }
            return GiftCardWarehouse?.Id != null && GiftCardWarehouse?.Id == Warehouse?.Id;
        }
    }
}
