/*
 * A list row for a discount campaign: company, coupon number and flag, campaign period, discount
 * value and type, inactive flag and a use count.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Discount.Data.Enums;

namespace OMS.Models.Shared.DiscountCampaign
{
    public class DiscountCampaignListItemDto : BaseDto
    {
        public string CompanyName { get; set; }

        public string CouponNumber { get; set; }

        public DateTime? CampaignPeriodFrom { get; set; }

        public DateTime? CampaignPeriodTo { get; set; }

        public bool CouponBase { get; set; }

        public decimal DiscountValue { get; set; }

        public DiscountType DiscountType { get; set; }

        public bool Inactive { get; set; }

        public int UsedCount { get; set; }
    }
}
