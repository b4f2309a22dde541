/*
 * Removes payment parts from this payment editor and resets its state. Each Remove method for one
 * payment type takes the part out of its typed list and renumbers the rest from 1. For checks,
 * cash and cards it also drops the linked refund entry. It then calls UpdateTotal, which stores
 * the calculated total when a parent panel exists, raises property changes and fires TotalChanged.
 * RemovePayment picks the typed remover by runtime type and also drops the part from
 * AddedPayments. Reset calls RemovePayments, then clears amounts, credits, gift card, voucher and
 * write-off fields. UpdateAppliedCredits rebuilds ApplyedCredits from the credit list.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using MoreLinq;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

namespace OMS.ViewModels.Payments.SaleOrderPayments;

public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
{
    /// <summary>
    /// True only when the list is non-null and holds at least two entries.
    /// </summary>
    public bool IsMultipleMerchantOperationInfo => MerchantOperationInfo != null && MerchantOperationInfo.Count > 1;

    public void RemoveCheck(IPaymentCheckViewModel check)
    {
        Checks.Remove(check);
        // Indexes are renumbered from 1 so they stay contiguous: removing the second of three
        // checks leaves indexes 1 and 2.
        for (var i = 0; i < Checks.Count; i++)
        {
            Checks[i].Index = i + 1;
        }

        // A refund is tied to its part by PaymentPartIdentifier equal to the part's
        // UniqueIdentifier, and only the first match is removed.
        var refund = CheckRefunds.FirstOrDefault(x => x.PaymentPartIdentifier == check.Model.UniqueIdentifier);
        if (refund != null) CheckRefunds.Remove(refund);

        _hasRemovedPayments = true;
        UpdateTotal(false);
    }

    public void RemoveCash(IPaymentCashViewModel cash)
    {
        Cash.Remove(cash);
        for (var i = 0; i < Cash.Count; i++)
        {
            Cash[i].Index = i + 1;
        }

        // Cash refunds are also looked up in CheckRefunds, the same list used for checks and
        // cards.
        var refund = CheckRefunds.FirstOrDefault(x => x.PaymentPartIdentifier == cash.Model.UniqueIdentifier);
        if (refund != null) CheckRefunds.Remove(refund);

        _hasRemovedPayments = true;
        UpdateTotal(false);
    }

    public void RemoveOnAccount(IPaymentOnAccountViewModel onAccount)
    {
        // Unlike the other removers, on-account removal neither touches CheckRefunds nor sets
        // _hasRemovedPayments.
        OnAccounts.Remove(onAccount);
        for (var i = 0; i < OnAccounts.Count; i++)
        {
            OnAccounts[i].Index = i + 1;
        }

        UpdateTotal(false);
    }

    public void RemoveGiftCard(IPaymentGiftCardViewModel giftCard)
    {
        GiftCards.Remove(giftCard);
        for (var i = 0; i < GiftCards.Count; i++)
        {
            GiftCards[i].Index = i + 1;
        }

        _hasRemovedPayments = true;
        UpdateTotal(false);
    }

    public void RemoveVoucher(IPaymentVoucherViewModel voucher)
    {
        Vouchers.Remove(voucher);
        for (var i = 0; i < Vouchers.Count; i++)
        {
            Vouchers[i].Index = i + 1;
        }

        _hasRemovedPayments = true;
        UpdateTotal(false);
        // Dropping a voucher can change whether VoucherAmount is valid, so it is validated again
        // before error and command-state notifications are raised.
        Validate(() => VoucherAmount);
        RaiseErrorsChanged();
        RaiseCanExecuteChanged();
    }

    public void RemoveCreditCard(IPaymentCreditCardViewModel creditCard)
    {
        Cards.Remove(creditCard);
        for (var i = 0; i < Cards.Count; i++)
        {
            Cards[i].Index = i + 1;
        }

        var refund = CheckRefunds.FirstOrDefault(x => x.PaymentPartIdentifier == creditCard.Model.UniqueIdentifier);
        if (refund != null) CheckRefunds.Remove(refund);


        _hasRemovedPayments = true;
        UpdateTotal(false);
    }

    public void Reset()
    {
        // Payment parts are cleared first. RemovePayments raises its own property notifications,
        // and they are raised again at the end once all fields are reset.
        RemovePayments();
        InvoiceAmount = 0;
        PutOnBalance = 0;
        TotalCredit = 0;
        Refund = 0;
        
        CreditPaymentsViewModel.Clear();
        ApplyedCredits.Clear();
        _usedByCreditPayments = null;
        SelectedCreditCard = null;
        SelectedCustomerAchCheck = null;
        PaymentDate = DateTime.Now;
        GiftCardId = null;
        GiftCardNumber = null;
        GiftCardWarehouse = null;
        VoucherId = null;
        VoucherNumber = null;
        VoucherExpirationDate = null;
        VoucherWarehouse = null;
        WriteOffPayment = false;
        WriteOffChartOfAccount = null;
        WriteOffWasManuallyApplied = false;
        WriteOffAmount = 0;
        EditingWriteOffAmount = 0;
        // A new list replaces the old one instead of clearing it, so anything still holding the
        // old list keeps its entries.
        CheckRefunds = new List<CheckModel>();
        // The sales rep goes back to the current user's rep from the security manager, not to
        // null.
        SelectedSalesRep = _securityManager.CurrentSalesRep;
        _hasRemovedPayments = false;
        _needSelectedVendorCreditsChartOfAccount = false;
        RaisePropertiesChanged();
    }

    public Task<bool> Validate(bool showMessage)
    {
        // Valid only when there are neither validation errors nor unhandled errors. The result is
        // wrapped in an already completed task.
        var valid = !HasErrors && !HasUnhandledErrors;
        if (!valid && showMessage)
        {
            // All errors are shown in one warning, one per line, and only when the check fails and
            // showMessage is set.
            _messageDialog.Show(string.Join(Environment.NewLine, ValidationManager.GetAllErrors()), OMS.Shared.Common.Enums.MessageType.Warning);
        }

        return Task.FromResult(valid);
    }

    public void RemovePayment(IBasePaymentElementViewModel payment)
    {
        // A part matching none of these types skips the typed lists but is still removed from
        // AddedPayments below.
        switch (payment)
        {
            case IPaymentCheckViewModel check: RemoveCheck(check); break;
            case IPaymentCashViewModel cash: RemoveCash(cash); break;
            case IPaymentOnAccountViewModel onAccount: RemoveOnAccount(onAccount); break;
            case IPaymentGiftCardViewModel giftCard: RemoveGiftCard(giftCard); break;
            case IPaymentVoucherViewModel voucher: RemoveVoucher(voucher); break;
            case IPaymentCreditCardViewModel creditCard: RemoveCreditCard(creditCard); break;
        }

        AddedPayments.Remove(payment);
    }

    /// <summary>
    /// A new list is built on every read, ordered cards, checks, cash, gift cards, vouchers, then
    /// on-accounts. A null collection adds nothing, and editing the returned list does not change
    /// the sources.
    /// </summary>
    public IList<IBasePaymentElementViewModel> Payments =>
        (Cards ?? Enumerable.Empty<IBasePaymentElementViewModel>()).Cast<IBasePaymentElementViewModel>()
            .Concat(Checks ?? Enumerable.Empty<IBasePaymentElementViewModel>())
            .Concat(Cash ?? Enumerable.Empty<IBasePaymentElementViewModel>())
            .Concat(GiftCards ?? Enumerable.Empty<IBasePaymentElementViewModel>())
            .Concat(Vouchers ?? Enumerable.Empty<IBasePaymentElementViewModel>())
            .Concat(OnAccounts ?? Enumerable.Empty<IBasePaymentElementViewModel>())
            .ToList();

    /// <summary>
    /// Kept apart from the typed lists. RemovePayment removes from it, but RemovePayments does not
    /// clear it.
    /// </summary>
    public IList<IBasePaymentElementViewModel> AddedPayments { get; } = new List<IBasePaymentElementViewModel>();

    private decimal _customersMoneyForPayment;

    public decimal CustomersMoneyForPayment { get => _customersMoneyForPayment; set => SetProperty(() => CustomersMoneyForPayment, ref _customersMoneyForPayment, value); }

    public void RemovePayments()
    {
        Checks?.Clear();
        Cards?.Clear();
        Cash?.Clear();
        GiftCards?.Clear();
        OnAccounts?.Clear();
        Vouchers?.Clear();
        CustomerCredits?.Clear();
        CashAmount = null;
        CreditCardAmount = null;
        CreditCardChargePercent = null;
        CreditCardType = CreditCardTypes.None;
        CheckAmount = null;
        PaymentPartDate = null;
        CheckNumber = null;
        SplitPayments?.Clear();
        MerchantOperationInfo?.Clear();
        // Every selected credit is deselected. When Items is null the ?. chain skips this step.
        var unselectedSelectedCredits = CreditPaymentsViewModel.Items?.Where(x => x.Selected);
        unselectedSelectedCredits?.ForEach(x => x.Selected = false);
        CreditPaymentsViewModel.AmountApplied = null;
        RealApplied = 0;
        RaisePropertiesChanged();
    }

    public void UpdateTotal(bool changedByAppliedCredit = false)
    {
        // TotalPayments reads the parent panel, so the calculated total is kept only once a panel
        // owns this editor.
        if (ParentViewModel != null)
        {
            // CalculatedPayments keeps its previous value when no parent is set.
            CalculatedPayments = TotalPayments;
        }

        RaisePropertiesChanged();
        // TotalChanged is raised even without a parent. CreditWasApplied passes on the caller's
        // flag.
        TotalChanged?.Raise(this, new PaymentTotalChangedEventArgs { NewTotal = Total, CreditWasApplied = changedByAppliedCredit });
    }

    public void RemoveIds()
    {
        // Clears model ids on cash, card, check, gift card and voucher parts. On-account parts
        // keep their ids.
        Cash.ForEach(x => x.Model.Id = null);
        Cards.ForEach(x => x.Model.Id = null);
        Checks.ForEach(x => x.Model.Id = null);
        GiftCards.ForEach(x => x.Model.Id = null);
        Vouchers.ForEach(x => x.Model.Id = null);
    }

    public void UpdateAppliedCredits(bool init = false)
    {
        if (init)
        {
            // With init, credits saved earlier in _usedByCreditPayments are merged back into the
            // current credit list before it is rebuilt.
            _usedByCreditPayments ??= new List<IFreePaymentViewModel>();
            foreach (var usedCreditItem in _usedByCreditPayments)
            {
                // A saved credit is matched to a current item by Model.Id.
                var currentFreePayment =
                    CreditPaymentsViewModel.Items.FirstOrDefault(x => x.Model.Id == usedCreditItem.Model.Id);
                if (currentFreePayment != null)
                {
                    if (!currentFreePayment.Selected)
                        currentFreePayment.SetSelection(true);
                    // The saved applied amount is added back to the open balance: open 30 with 20
                    // applied becomes open 50, applied 20.
                    currentFreePayment.OpenBalance += usedCreditItem.AppliedAmount;
                    currentFreePayment.AppliedAmount = usedCreditItem.AppliedAmount;
                }
                else
                {
                    if (!usedCreditItem.Selected)
                        usedCreditItem.SetSelection(true);
                    // A saved credit with no current match is added to the list as a selected
                    // item.
                    CreditPaymentsViewModel.Items.Add(usedCreditItem);
                }
            }
        }

        ApplyedCredits.Clear();

        // Only selected credits with a positive applied amount count, so a selected credit with 0
        // applied is left out.
        var credits = CreditPaymentsViewModel.Items
            .Where(x => x.Selected && x.AppliedAmount > 0)
            .ToList();

        ApplyedCredits.AddRange(credits);
        // For example, applied amounts of 20 and 15 give 35.
        CreditPaymentsViewModel.AmountApplied = ApplyedCredits.Sum(x => x.AppliedAmount);
        _selectedVendorCreditsChartOfAccount = CreditPaymentsViewModel.VendorBankChartOfAccount;
        RaisePropertyChanged(null, false, true);
        // This needs both ParentViewModel and its own parent to be set when the method runs.
        ParentViewModel.ParentViewModel.RaiseCanExecuteChanged();
    }

    public ObservableRangeCollection<VendorListDto> CustomerDepositVendors
    {
        get => _customerDepositVendors;
        set => SetProperty(() => CustomerDepositVendors, ref _customerDepositVendors, value);
    }
}
