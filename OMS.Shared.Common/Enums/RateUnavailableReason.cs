/*
 * Reasons a rate can be unavailable, each carrying the same text in its Name and Description
 * attributes.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum RateUnavailableReason
    {
        /// <summary>
        /// None is 0 and has empty text, so an unset value reads as no reason.
        /// </summary>
        [Name("")]
        [Description("")]
        None = 0,
        [Name("Not available for third-party billing")]
        [Description("Not available for third-party billing")]
        ThirdPartyBilling,
        [Name("Ground Freight Pricing is not enabled for this store's UPS account")]
        [Description("Ground Freight Pricing is not enabled for this store's UPS account")]
        GroundFreightPricingNotEnabled,
        /// <summary>
        /// Numbered 3, after ThirdPartyBilling at 1 and GroundFreightPricingNotEnabled at 2.
        /// </summary>
        [Name("Ground Freight Pricing is available for US domestic shipments only")]
        [Description("Ground Freight Pricing is available for US domestic shipments only")]
        NotDomestic
    }
}
