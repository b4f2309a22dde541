/*
 * Listing types with display names from Name attributes; None displays as an empty string and
 * WalmartSellerFulfilled as "Seller Fulfilled".
 */
using OMS.Shared.Common.Attributes;

namespace OMS.ECommerce.Models.Enums
{
    public enum ECommerceListingType
    {
        [Name("")]
        None,

        [Name("FBM")]
        Fbm,

        [Name("FBA")]
        Fba,

        [Name("Walmart Fulfilled")]
        WalmartFulfilled,

        [Name("Seller Fulfilled")]
        WalmartSellerFulfilled,
    }
}
