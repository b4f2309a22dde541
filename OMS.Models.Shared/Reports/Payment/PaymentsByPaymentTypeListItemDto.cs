/*
 * One row of payments grouped by ExtendedPaymentType, holding the amount for that type.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.Payment
{
    public class PaymentsByPaymentTypeListItemDto : BaseDto
    {
        public ExtendedPaymentType PaymentType { get; set; }

        public decimal Amount { get; set; }
    }
}
