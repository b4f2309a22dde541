/*
 * A name/date filter extended with customer type, order total and quantity, plus a flag about
 * one-time discounts that have not been used.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.DiscountCampaign
{
    public class AvailableDiscountCampaignFilter : NameDateFilter
    {
        public long? CustomerTypeId { get; set; }
        public decimal Total { get; set; }
        public decimal Qty { get; set; }
        public bool SearchOnlyNotUseOneTimeDiscount { get; set; }
    }
}
