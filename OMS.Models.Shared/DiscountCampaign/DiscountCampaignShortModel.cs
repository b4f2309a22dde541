/*
 * A short named campaign view with a coupon flag and number, payment types both as a string and as
 * an enum list, raw filters JSON kept out of serialization, and an exclusion flag.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.DiscountCampaign
{
    public class DiscountCampaignShortModel : NameDto
    {
        public bool IsCoupon { get; set; }

        public string CouponNumber { get; set; }

        public string PaymentTypes { get; set; }
        public IList<PaymentType> AvailablePaymentTypes { get; set; }

        [JsonIgnore] public string FiltersJson { get; set; }
        
        public bool Exclude { get; set; }
    }
}
