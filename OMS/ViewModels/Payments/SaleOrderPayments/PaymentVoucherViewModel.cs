/*
 * Wraps one voucher payment part for binding. VoucherId and VoucherExpirationDate read and write
 * through to the wrapped PaymentVoucherModel, while Index and VoucherNumber live only on this view
 * model.
 */
using System;
using MireDex.Client.Utils;
using OMS.Domain.Models.Payment;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Payments.SaleOrderPayments;

public class PaymentVoucherViewModel : PaymentPartBaseViewModel<PaymentVoucherModel>, IPaymentVoucherViewModel
{
    public PaymentVoucherViewModel(PaymentVoucherModel model, IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
        Model = model;
    }

    public int Index { get; set; }
    public string? VoucherNumber { get; set; }

    protected override void RemoveItem()
    {
        // Removal goes to the parent payment view model, which owns the collection this part
        // belongs to.
        ParentViewModel.RemoveVoucher(this);
    }

    /// <summary>
    /// VoucherId raises a change notification. VoucherExpirationDate below writes the model without
    /// one.
    /// </summary>
    public long VoucherId { get => Model.VoucherId; set { Model.VoucherId = value; RaisePropertyChanged(() => VoucherId); } }
    public DateTime? VoucherExpirationDate { get => Model.VoucherExpirationDate; set => Model.VoucherExpirationDate = value; }
}
