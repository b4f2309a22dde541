/*
 * Carries the part of the payment settings edited in a short customer form: price level, payment
 * term, credit limit, tax id and price update type.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Models.Shared.Customer
{
    public class CustomerPaymentSettingShortEditDto : BaseDto
    {
        public long? PriceLevelId { get; set; }
        public long? PaymentTermId { get; set; }
        public decimal? CreditLimit { get; set; }
        public string TaxId { get; set; }
        public UpdateCustomerPriceType UpdateCustomerPriceType { get; set; }
    }
}
