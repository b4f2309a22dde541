/*
 * Holds search criteria for discount campaigns, including a nullable campaign period range.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class DiscountCampaignFilter : BaseFilter
    {
        public string CompanyName { get; set; }
        public string CouponNumber { get; set; }
        public DateTime? CampaignPeriodFrom { get; set; }
        public DateTime? CampaignPeriodTo { get; set; }
        /// <summary>
        /// This is not nullable, so an unset value holds the enum's default.
        /// </summary>
        public OMS.Shared.Common.Enums.ActiveState ActiveState { get; set; }
        public bool CouponBase { get; set; }
    }
}
