/*
 * Says whether a campaign can apply for a customer, with a name, date and number describing a
 * prior use.
 */
using System;

namespace OMS.Models.Shared.DiscountCampaign
{
    public class CanDiscountCampaignApplyForCustomerResult
    {
        public bool CanApply { get; set; }
        public string UsedForName { get; set; }
        public DateTime? UsedDate { get; set; }
        public string UsedByNumber { get; set; }
    }
}
