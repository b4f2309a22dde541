/*
 * Records what caused an item selling price history entry, with a Name text on most members.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    public enum ItemSellingPriceHistorySourceType
    {
        [Name("Sale Order")]
        SaleOrder = 0,

        [Name("Assign Price")]
        AssignPrice = 1,

        [Name("QuickBooks")]
        QuickBooks = 2,

        [Name("Item Edit")]
        ItemEdit = 3,

        [Name("Web Item Edit")]
        WebItemEdit = 4,

        [Name("Upload Items")]
        UploadItems = 5,

        [Name("Linked Company")]
        LinkedCompany = 6,

        [Name("Offer Sheet")]
        OfferSheet = 7,

        /// <summary>
        /// FromOfferCatalog displays as "Offer Catalog".
        /// </summary>
        [Name("Offer Catalog")]
        FromOfferCatalog = 8,

        /// <summary>
        /// Pricing = 10 skips 9 and has no Name attribute.
        /// </summary>
        Pricing = 10,
    }
}
