/*
 * Carries a payment type, a decimal total and two boolean hidden flags, and has no logic of its
 * own.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.Payment
{
    public class AdminOverridePaymentModel
    {
        public PaymentType Type { get; set; }
        public decimal Total { get; set; }
        public bool HiddenReason { get; set; }
        public bool HiddenMessage { get; set; }
    }
}
