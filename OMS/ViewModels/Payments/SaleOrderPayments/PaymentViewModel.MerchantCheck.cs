/*
 * Supports a sale order payment screen. Its searches load sales reps and vendors page by page into
 * observable collections. It keeps the selected gift card's active flag current, fills the cash
 * amount from the payment due, and decides when the check-with-merchant command may run. After
 * that command's dialog finishes, it checks the parent panel's payment elements against the amount
 * due. The vendor check action opens the linked check transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Check;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Vouchers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

namespace OMS.ViewModels.Payments.SaleOrderPayments;

public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
{
    private async Task<bool> SearchSalesRepByName(SearchFilterModel filter)
    {
        var salesReps = await _salesRepService.Search(filter.GetNameFilter());

        // The result is materialized once, so adding it to the collection and testing it for items
        // do not enumerate the search result twice.
        var list = salesReps as SalesRepresentativeDto[] ?? salesReps.ToArray();
        // A Skip of zero is a new search, so the collection is replaced and earlier results are
        // dropped. Later pages are appended.
        if (filter.Skip == 0)
        {
            SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(list);
        }
        else
        {
            SalesReps.AddRange(list);
        }

        // Returns false when this page came back empty.
        return list.Any();
    }

    private void GiftCardChanged(GiftCardDto giftCard)
    {
        // Only events for the currently selected card update the flag. Changes to other cards are
        // ignored.
        if (GiftCardId == giftCard.Id)
            GiftCardActive = giftCard.Active;
    }

    private void FillCashAmountByAmountDue()
    {
        // When a refund is due against a positive invoice (for example PaymentDue -20,
        // InvoiceAmount 100), the cash amount is left unchanged.
        if (PaymentDue < 0 && InvoiceAmount > 0)
        {
            return;
        }

        CashAmount = PaymentDue;
    }

    private async void AddCheckWithMerchantPayment(BaseDialogContent dialog)
    {
        // The charge dialog is awaited so the overpayment checks below see the added elements.
        await AddCheckWithMerchantPaymentDialogAsync(dialog);

        // This explicit cast throws if the parent view model does not implement the payment panel
        // interface.
        var parent = (IPaymentPanelViewModel)ParentViewModel;

        if (parent.PaymentElements.OfType<IPaymentCreditCardViewModel>().Sum(x => x.Amount) > AmountDue)
        {
            GrowlNotifications.Notify("vndKeyDeclinedCCPaymentPartialPaidError".Translate());
        }

        // Cash, check, gift card and voucher elements with no applied amount (null or zero) are
        // each compared to what credit cards leave unpaid. For example, with AmountDue 100, cards
        // totalling 30 and unapplied cash of 80, 80 > 70 raises the cash notice. The checks are
        // independent, so several notices can appear, and no element is removed.
        if (parent.PaymentElements.OfType<IPaymentCashViewModel>()
                .Where(x => x.AppliedAmount is null or decimal.Zero)
                .Sum(x => x.Amount) > AmountDue -
            parent.PaymentElements.OfType<IPaymentCreditCardViewModel>().Sum(x => x.Amount))
        {
            GrowlNotifications.Notify("configErrorsKeyCashPaymentPartialPaidError".Translate());
        }

        if (parent.PaymentElements.OfType<IPaymentCheckViewModel>()
                .Where(x => x.AppliedAmount is null or decimal.Zero)
                .Sum(x => x.Amount) > AmountDue -
                                      parent.PaymentElements.OfType<IPaymentCreditCardViewModel>().Sum(x => x.Amount))
        {
            GrowlNotifications.Notify("grlKeyPartialPaidCheckError".Translate());
        }

        if (parent.PaymentElements.OfType<IPaymentGiftCardViewModel>()
                .Where(x => x.AppliedAmount is null or decimal.Zero)
                .Sum(x => x.Amount) > AmountDue -
                                      parent.PaymentElements.OfType<IPaymentCreditCardViewModel>().Sum(x => x.Amount))
        {
            GrowlNotifications.Notify("cgiErrorsKeyGiftCardPartialCanNotBePaidPayment".Translate());
        }

        if (parent.PaymentElements.OfType<IPaymentVoucherViewModel>()
                .Where(x => x.AppliedAmount is null or decimal.Zero)
                .Sum(x => x.Amount) > AmountDue -
                                      parent.PaymentElements.OfType<IPaymentCreditCardViewModel>().Sum(x => x.Amount))
        {
            GrowlNotifications.Notify("vouchersKeyCanNotBePaidPayment".Translate());
        }
    }

    private bool CanAddCheckWithMerchantPayment(BaseDialogContent dialog, string commandName)
    {
        if (!string.IsNullOrEmpty(commandName) && !_commandExecutionManager.CheckCommandCanExecute(commandName))
        {
            return false;
        }

        if (!string.IsNullOrEmpty(commandName) && !_commandExecutionManager.CheckCommandCanExecute(commandName))
        {
            return false;
        }

        // A check number is required only when a customer ACH check is selected.
        var customAndCheckExists = SelectedCustomerAchCheck is null || (SelectedCustomerAchCheck is not null && !string.IsNullOrEmpty(CheckNumber));

        // A parent that is null fails the pattern and returns false. The amount must be set and
        // positive unless validation is off. With overpayment disallowed, AmountDue 50 and
        // CheckAmount 60 gives false, and any AmountDue of zero or less also gives false.
        return ((IEditViewModelWithPayment)ParentViewModel) is
            { OwnerId: not null } && CheckAmount.HasValue && customAndCheckExists && (DisableAmountValidation || CheckAmount.Value > 0) &&
               (!DisallowCheckOverpayment || AmountDue > 0
                                         && CheckAmount.GetValueOrDefault() <= AmountDue);
    }

    private void ClearCreditCardChargeFee() => CreditCardChargePercent = default;

    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var vendors = await _vendorService.SearchVendors(OMS.Models.Shared.Filter.Vendor.VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Empty, null));

        if (filter.Skip == 0)
        {
            CustomerDepositVendors = new ObservableRangeCollection<VendorListDto>(vendors);
        }
        else
        {
            CustomerDepositVendors.AddRange(vendors);
        }

        return vendors.Any();
    }

    private void OpenVendorCheck()
    {
        // Without a saved check id there is no transaction to open.
        if (VendorCheck?.Id is null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Check, VendorCheck.Id.Value);
    }
}
