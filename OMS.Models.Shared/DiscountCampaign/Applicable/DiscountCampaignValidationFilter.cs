using System.Collections.Generic;

namespace OMS.Models.Shared.DiscountCampaign.Applicable
{
    /// <summary>
    /// Asks whether a discount campaign applies to a customer's order: the customer, the campaign,
    /// the order lines it is judged against, whether the order rules are checked, and whether the
    /// customer is anonymous.
    /// </summary>
    public class DiscountCampaignValidationFilter
    {
        public DiscountCampaignValidationFilter()
        {
        }

        public DiscountCampaignValidationFilter(long customerId, long? discountCampaignId, IList<DiscountCampaignApplicableItem> items, bool validateOrder, bool isAnonymousCustomer)
        {
            CustomerId = customerId;
            DiscountCampaignId = discountCampaignId;
            Items = items;
            ValidateOrder = validateOrder;
            IsAnonymousCustomer = isAnonymousCustomer;
        }

        public long CustomerId { get; set; }

        public long? DiscountCampaignId { get; set; }

        public IList<DiscountCampaignApplicableItem> Items { get; set; }

        public bool ValidateOrder { get; set; }

        public bool IsAnonymousCustomer { get; set; }
    }

    /// <summary>
    /// Whether a discount campaign applies, and why not when it does not.
    /// </summary>
    public class DiscountCampaignValidationResult
    {
        public bool Valid { get; set; }

        public string Message { get; set; }
    }
}
