namespace OMS.Models.Shared.EcommerceShippingSchedule
{
    /// <summary>
    /// Asks for the additional data (package types, service types) of one e-commerce integration.
    /// </summary>
    public class AdditionalEcommerceShippingRuleFilterDto
    {
        public long IntegrationId { get; set; }
    }
}
