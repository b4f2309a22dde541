/*
 * Holds one payment option offered at the point of sale, with its kind, optional amount and two
 * disabling flags that IsDisabled combines.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.SaleOrders.PointOfSale
{
    public class PosPaymentTypeModel
    {
        public long? Id { get; set; }

        public string Name { get; set; }

        public PaymentType Type { get; set; }

        public decimal? Amount { get; set; }

        public bool IsDisabledByCustomer { get; set; }

        public bool IsDisabledByDiscountCampaign { get; set; }

        /// <summary>
        /// Computed with no setter: true when either flag is set. For example, a customer flag of
        /// true and a campaign flag of false gives true. To re-enable the option, clear both flags.
        /// </summary>
        public bool IsDisabled => IsDisabledByCustomer || IsDisabledByDiscountCampaign;

        public bool HideAmount { get; set; }
    }
}
