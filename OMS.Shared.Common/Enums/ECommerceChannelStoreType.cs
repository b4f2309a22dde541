/*
 * Names the store platform behind a sales channel; values count up from None = 0 in declaration
 * order.
 */
namespace OMS.Shared.Common.Enums;

public enum ECommerceChannelStoreType
{
    None,
    Magento,
    Amazon,
    Ebay,
    Walmart,
    WooCommerce,
    Shopify,
    HomeDepot,
    Macys,
    Pelvevex,
    OverStock,
    Zoro,
    Wayfair,
    DoItBest,
}
