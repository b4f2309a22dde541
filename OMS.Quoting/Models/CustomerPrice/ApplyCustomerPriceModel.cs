/*
 * Describes how a customer price is applied: a price type plus an optional margin or markup.
 */
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class ApplyCustomerPriceModel
    {
        public UseCustomerPriceType PriceType { get; set; }

        public decimal? Margin { get; set; }

        public decimal? Markup { get; set; }
    }
}
