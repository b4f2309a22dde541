/*
 * Input for producing a payment receipt from a payment contract; UserType is System unless the
 * caller sets it.
 */
using OMS.Models.Shared.Payment.Save;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Email
{
    public class CreatePaymentReceiptModel
    {
        public PaymentContract Model { get; set; }
        public UserType UserType { get; set; } = UserType.System;
    }
}
