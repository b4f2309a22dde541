/*
 * Handles refunds to payment cards and the entry of gift card and voucher numbers for the sale
 * order payment. The refund handler spreads the entered card amount over the merchant payments
 * that can still be refunded. For each part it asks the merchant service whether to void or
 * refund, then records a refund model and a new card row from the result. The gift card handlers
 * search the cards and look one up by number, limiting the offered amount by what other gift card
 * rows already take. The refund command runs between running and finished flags set on the command
 * execution manager, which also block a second run.
 */
#region Using Directives

using MireDex.Client.Utils;
using OMS.Domain.Enums;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Vouchers;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Extensions;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments;
using OMS.Models.Shared.Enums.Payment;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.Utils;
using System.Security.Cryptography;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;

#endregion
namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
    {
        #region Private Methods
        /// <summary>
        /// Returns false only when the command cannot start; otherwise it returns true, even if a
        /// provider call fails partway.
        /// </summary>
        private async Task<bool> HandleRefundToCardDialogCommand(BaseDialogContent baseDialog)
        {
            // A refund already in progress blocks this one, and nothing is changed.
            if (!_commandExecutionManager.CheckCommandCanExecute(nameof(RefundToCardCommand)))
                return false;

            try
            {
                // The finally block clears the running flag and the wait state even when a service
                // call throws.
                _commandExecutionManager.SetCommandRunning(nameof(RefundToCardCommand));
                Wait(true);
                // Refund amounts are held as negative values, so a positive entry is flipped
                // first. Example: 50 entered becomes -50, which gives a cardsAmount of 50 on the
                // next line. A null amount gives 0, so the loop exits at once.
                if (PaymentPartShouldBeNegative && CreditCardAmount > 0)
                    CreditCardAmount = -CreditCardAmount;

                var cardsAmount = -CreditCardAmount ?? 0;
                // Payments are taken in collection order, skipping any with nothing left to
                // refund.
                foreach (var merchantPayment in AvailableToRefundMerchantPaymentModels.Where(x => x.Amount > 0))
                {
                    if (cardsAmount <= 0)
                        break;

                    // Each payment takes the smaller of its remaining amount and what is still to
                    // refund. Example: refunding 80 over payments of 50 and 60 takes 50 and then
                    // 30.
                    var amount = merchantPayment.Amount > cardsAmount
                        ? cardsAmount
                        : merchantPayment.Amount ?? 0;
                    var orderHandler = new MerchantPaymentInitModel();
                    // Order, number and warehouse are filled only when the grandparent view model
                    // provides them; otherwise OrderInfo below stays null.
                    if (ParentViewModel.ParentViewModel is ICustomerPaymentBasedViewModel customerPaymentViewModel)
                        await customerPaymentViewModel.InitMerchantPaymentModel(orderHandler);

                    // This answer for the part's amount on the original transaction chooses
                    // between decline and refund below.
                    var canVoid = await _merchantPaymentService.CanVoidPayment(new MerchantPaymentCanVoidModel
                        {
                            Amount = amount,
                            TransactionId = merchantPayment.MerchantPaymentInfo.TransactionId,
                            ProviderType = merchantPayment.MerchantPaymentInfo.ProviderType,
                            AccessSettingId = merchantPayment.MerchantPaymentInfo.AccessSettingId,
                        });

                    var model = new MerchantPaymentSaveModel
                    {
                        OrderInfo = orderHandler.OrderId is not null ? new NameDto()
                        {
                            Id = orderHandler.OrderId,
                            Name = orderHandler.OrderNumber,
                            BusinessObjectType = orderHandler.BusinessObjectType
                        } : null,
                        Amount = amount,
                        AccessSettingId = merchantPayment.MerchantPaymentInfo.AccessSettingId,
                        MerchantTransactionId = merchantPayment.MerchantPaymentInfo.TransactionId,
                        ProviderType = merchantPayment.MerchantPaymentInfo.ProviderType,
                        WarehouseId = orderHandler?.WarehouseId,
                        CustomerId = ((IEditViewModelWithPayment)ParentViewModel).OwnerId,
                        ReceivePaymentId = merchantPayment.ReceivePaymentId
                    };

                    MerchantOperationResult merchantOperationResult;
                    // A payment that cannot be voided is refunded; one that can be voided is
                    // declined instead.
                    if (!canVoid)
                    {
                        merchantOperationResult =
                            await _merchantPaymentService.RefundByCustomer(model);
                    }
                    else
                    {
                        merchantOperationResult =
                            await _merchantPaymentService.DeclineByCustomer(model);
                    }

                    // On failure the provider's message is shown and the loop stops. Parts that
                    // already succeeded stay recorded, and the reset after the loop still runs.
                    if (!merchantOperationResult.IsSuccess)
                    {
                        _messageDialog.Show(merchantOperationResult.ExternalMessage, MessageType.Error);
                        break;
                    }

                    // The totals drop by the requested amount, while the refund record and card
                    // row use the amount returned in the result.
                    cardsAmount -= amount;
                    merchantPayment.Amount -= amount;

                    // A card type that maps to no refund type is refunded as a plain credit card.
                    var refundType = merchantPayment.CardType.MapToRefundType();
                    // The refund is stored with the result amount negated, and the provider
                    // transaction id serves as its number.
                    CheckRefunds.Add(await CreateRefundModel(refundType ?? RefundType.CreditCard, -merchantOperationResult.Amount,
                        number: merchantOperationResult.TransactionId));


                    // Each successful part gets its own card row, owned by this view model and
                    // carrying the merchant transaction data from the result.
                    var creditCard = DependencyLocatorBase.DependencyContainer.Resolve<PaymentCreditCardViewModel>();
                    creditCard.ParentViewModel = this;
                    creditCard.Amount = -merchantOperationResult.Amount;
                    creditCard.CardType = merchantPayment.CardType;
                    creditCard.CreditCardId = merchantPayment.CreditCardId;
                    creditCard.CreateDate = DateTime.Now;
                    creditCard.AddedByUserName = _securityManager.CurrentUser?.FullName;
                    creditCard.PaymentDate = PaymentPartDate;
                    creditCard.Model.MerchantTransactionId = merchantOperationResult.TransactionId;
                    creditCard.Model.MerchantAccessSettingId = merchantOperationResult.AccessSettingId;
                    creditCard.Model.MerchantProviderType = merchantOperationResult.ProviderType;

                    Cards.Add(creditCard);
                    MerchantOperationInfo.Add(merchantOperationResult);
                    // Index is the 1-based position of the row after it is added.
                    creditCard.Index = Cards.IndexOf(creditCard) + 1;
                }
                // The entry fields are cleared for the next part, and the card amount is set to
                // what is still available.
                CreditCardType = CreditCardTypes.NotSet;
                SelectedCreditCard = null;
                CreditCardAmount = AvailableAmount;
                SelectedVendorCreditCardChartOfAccount = null;
                PaymentPartDate = null;

                UpdateTotal(false);

                // When nothing remains, the payment panel is hidden and the dialog, if one was
                // passed, closes with true.
                if (CreditCardAmount == 0.0M)
                {
                    ((IEditViewModelWithPayment)ParentViewModel).HidePaymentPanel();
                    baseDialog?.DialogContainer.SetResult(true);
                }
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished(nameof(RefundToCardCommand));
                Wait(false);
            }
            return true;
        }

        /// <summary>
        /// Index of the gift card part being entered. A new entry has 0, while the listed parts are
        /// numbered from 1, so every listed part counts as another row.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gift cards matching the search value, offered in the gift card selector.
        /// </summary>
        public ObservableRangeCollection<GiftCardListDto> GiftCardSearchResults
        {
            get => _giftCardSearchResults;
            set => SetProperty(() => GiftCardSearchResults, ref _giftCardSearchResults, value);
        }

        /// <summary>
        /// Backing field for GiftCardSearchResults; it stays null until the first search.
        /// </summary>
        private ObservableRangeCollection<GiftCardListDto> _giftCardSearchResults;

        /// <summary>
        /// Limits the gift card selector to the gift cards matching the search value; the first
        /// page replaces the list and later pages are appended.
        /// </summary>
        private async Task<bool> SearchHandlerGiftCard(SearchFilterModel filter)
        {
            // The search uses the name filter built from the selector's filter.
            var gifts = await _giftCardService.Search(filter.GetNameFilter());
            // A collection that was never created is also replaced, so appending never runs on
            // null.
            if (filter.Skip == 0 || GiftCardSearchResults == null)
            {
                GiftCardSearchResults = new ObservableRangeCollection<GiftCardListDto>(gifts);
            }
            else
            {
                GiftCardSearchResults.AddRange(gifts);
            }

            return true;
        }

        /// <summary>
        /// Fills the gift card fields from a scanned or typed number. It returns false when the
        /// scan check fails or no card matches.
        /// </summary>
        private async Task<bool> HandleEnterGiftCardNumberAsync(string number)
        {
            // An empty number clears the gift card fields but does not return; the scan check
            // below then decides the result.
            if (string.IsNullOrEmpty(number))
            {
                GiftCardId = null;
                GiftCardNumber = null;
                GiftCardWarehouse = null;
                GiftCardActive = false;
            }

            if (!ItemSearchHelper.CheckScanValue(number, out var barcode))
                return false;

            // Focus leaves the scan box during the lookup and returns only when no card is found,
            // so the user can scan again.
            ScanCardFocused = false;
            var giftCard = await _giftCardService.GetByNumber(barcode);
            if (giftCard is null)
            {
                // The query is cleared through its field and a change notice, so the search box
                // empties.
                _searchGiftCardQuery = null;
                RaisePropertyChanged(() => SearchGiftCardQuery);
                ScanCardFocused = true;
                return false;
            }

            // When what is left on the card cannot cover the amount due, the offered amount is the
            // card value minus what other gift card rows (other Index values) already take from it.
            // Example: card 100, others 30, due 150 gives 70.
            if (AmountDue > giftCard.Amount - (GiftCards?.Where(x => x.Index != Index)
                    .Sum(x => x.Amount) ?? 0M))
            {
                GiftCardAmount = (giftCard.Amount - GiftCards?.Where(x => x.Index != Index)
                    .Sum(x => x.Amount)).GetValueOrDefault();
            }
            else
            {
                // When what is left on the card covers the amount due, the full due amount is used.
                GiftCardAmount = AmountDue;
            }

            GiftCardId = giftCard.Id;
            RaisePropertyChanged(() => GiftCardId);
            GiftCardNumber = giftCard.Number;
            // The balance uses the same subtraction in both branches. Example: card 100 with 30
            // taken by other rows gives 70.
            GiftCardBalance = giftCard.Amount - (GiftCards?.Where(x => x.Index != Index)
                                  .Sum(x => x.Amount) ?? 0M);
            GiftCardWarehouse = giftCard.Warehouse;
            GiftCardActive = giftCard.Active;
            _searchGiftCardQuery = null;
            RaisePropertyChanged(() => SearchGiftCardQuery);
            return true;
        }

        /// <summary>
        /// Looks up a valid scanned voucher number and fills the voucher fields. Returns true even
        /// when the scan check fails.
        /// </summary>
        private async Task<bool> HandleEnterVoucherNumberAsync(string number)
        {
            // A failed scan check changes nothing here.
            if (ItemSearchHelper.CheckScanValue(number, out var barcode))
            {
                // The scanned number is looked up and its voucher fills the voucher fields.
                await AddVoucher(barcode);
            };

            return true;
        }
        #endregion
    }
}
