/*
 * A full discount campaign: company name, coupon settings, period, discount type and value,
 * filters, payment types, active and one-time flags, order total and quantity bounds, and
 * exclusion and customer-only flags.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.DiscountCampaign
{
    public class DiscountCampaignDto : BaseDto
    {
        public string CompanyName { get; set; }

        public bool CouponBase { get; set; }

        public string CouponNumber { get; set; }

        public DateTime? CampaignPeriodFrom { get; set; }

        public DateTime? CampaignPeriodTo { get; set; }

        public DiscountType DiscountType { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value reads as 0.
        /// </summary>
        public decimal DiscountValue { get; set; }

        public decimal? EveryItemWithDiscountCount { get; set; }

        public DiscountCampaignFiltersDto Filters { get; set; }

        /// <summary>
        /// This string is ignored by Newtonsoft; JSON carries AvailablePaymentTypes instead.
        /// </summary>
        [JsonIgnore] public string PaymentTypes { get; set; }

        public IList<PaymentType> AvailablePaymentTypes { get; set; }

        /// <summary>
        /// This raw string is kept out of JSON by Newtonsoft; serialized output carries the typed
        /// Filters object instead.
        /// </summary>
        [JsonIgnore] public string FiltersJson { get; set; }

        public bool IsInActive { get; set; }

        public bool OneTimeUse { get; set; }

        public decimal? MinOrderTotal { get; set; }

        public decimal? MaxOrderTotal { get; set; }

        public decimal? MinOrderQty { get; set; }

        public decimal? MaxOrderQty { get; set; }
        
        public bool Exclude { get; set; }
        
        public bool CampaignValidOnlyForSelectedCustomers { get; set; }
    }
}
