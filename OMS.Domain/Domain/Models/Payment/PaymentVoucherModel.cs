/*
 * Represents a voucher tender, holding the voucher's id, number and optional expiration date on
 * top of the base tender fields.
 */
using System;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Payment.Base;

namespace OMS.Domain.Models.Payment
{
    public class PaymentVoucherModel : PaymentBaseModel, IPaymentVoucher
    {
        #region Properties
        public long VoucherId { get; set; }
        public DateTime? VoucherExpirationDate { get; set; }
        public string VoucherNumber { get; set; }
        #endregion
    }
}
