/*
 * Builds web links from fixed templates and opens them with the operating system's default
 * handler: carrier tracking pages, store listing pages and store order-detail pages. Every open
 * method ends in OpenLink, which starts a shell-executed process for the URL. GetListingLink lets
 * callers build a listing link without opening it. Each template has one {0} slot filled by
 * string.Format, and carriers or store types without a template are ignored without error.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace OMS.Shared.Common.Helpers
{
    public static class BrowserHelper
    {
        private const string FedExTrackingLinkTemplate = "https://www.fedex.com/apps/fedextrack/?action=track&trackingnumber={0}";
        private const string StampsTrackingLinkTemplate = "https://www.stamps.com/shipstatus/?confirmation={0}";
        private const string UPSTrackingLinkTemplate = "https://www.ups.com/track?tracknum={0}";
        private const string AmazonListingLinkTemplate = "https://sellercentral.amazon.com/inventory/ref=xx_invmgr_dnav_fbaprntlab?tbla_myitable=sort:%7B%22sortOrder%22%3A%22DESCENDING%22%2C%22sortedColumnId%22%3A%22date%22%7D;search:{0};pagination:1;";
        private const string EbayListingLinkTemplate = "https://www.ebay.com/itm/{0}";
        /// <summary>
        /// Literal braces in this template are doubled, so string.Format writes them as single
        /// braces and only {0} receives the value.
        /// </summary>
        private const string WalmartListingListLinkTemplate = "https://seller.walmart.com/items-and-inventory/manage-items?filters={{\"productOfferId\":{{\"op\":\"contains\",\"value\":[{{\"key\":\"sku\",\"value\":\"{0}\"}}]}}}}";
        private const string WalmartListingLinkTemplate = "https://seller.walmart.com/items-and-inventory/item-maintenance/edit?type=seller&id={0}";
        private const string AmazonOrderDetailsLinkTemplate = "https://sellercentral.amazon.com/orders-v3/order/{0}";
        private const string EbayOrderDetailsLinkTemplate = "https://www.ebay.com/vod/FetchOrderDetails?sspagename=STRK%3AMESO%3AVPS&orderid={0}";
        private const string WalmartOrderDetailsLinkTemplate = "https://seller.walmart.com/order-management/details?orderGroups=All&poNumber={0}";

        /// <summary>
        /// UseShellExecute has the OS open the URL in its registered handler instead of running it
        /// as a program; the using block only releases the Process object's resources after Start.
        /// </summary>
        public static void OpenLink(string link)
        {
            using (var myProcess = new Process { StartInfo = new ProcessStartInfo(link) { UseShellExecute = true } })
            {
                myProcess.Start();
            }
        }

        /// <summary>
        /// The guard lets the call through when the carrier is not None and at least one tracking
        /// number is non-blank; each entry then opens its own link in turn.
        /// </summary>
        public static void OpenTrackingLink(CarrierType carrierType, params string[] trackingNumbers)
        {
            if (trackingNumbers == null
                || !trackingNumbers.Any()
                || trackingNumbers.All(string.IsNullOrWhiteSpace)
                || carrierType == CarrierType.None)
            {
                return;
            }

            string link;
            switch (carrierType)
            {
                case CarrierType.USPS:
                    link = StampsTrackingLinkTemplate;
                    break;
                case CarrierType.FedEx:
                    link = FedExTrackingLinkTemplate;
                    break;
                case CarrierType.UPS:
                    link = UPSTrackingLinkTemplate;
                    break;
                // Carriers with no template fall here and open nothing.
                default:
                    return;
            }

            foreach (var trackingNumber in trackingNumbers)
            {
                OpenLink(string.Format(link, trackingNumber));
            }
        }

        /// <summary>
        /// Chooses a template and the value to insert by store type, and returns null for an
        /// unsupported store or when the chosen value is blank.
        /// </summary>
        public static string GetListingLink(ECommerceChannelStoreType storeType, string externalId, string sku)
        {
            string template;
            string value;
            switch (storeType)
            {
                case ECommerceChannelStoreType.Amazon:
                    template = AmazonListingLinkTemplate;
                    value = externalId;
                    break;
                case ECommerceChannelStoreType.Ebay:
                    template = EbayListingLinkTemplate;
                    value = externalId;
                    break;
                case ECommerceChannelStoreType.Walmart:
                    // A non-blank external id opens the item edit page; otherwise the SKU fills a
                    // filtered list search, so an empty id with sku "AB-1" gives the list template
                    // with AB-1 inserted.
                    if (!string.IsNullOrWhiteSpace(externalId))
                    {
                        template = WalmartListingLinkTemplate;
                        value = externalId;
                    }
                    else
                    {
                        template = WalmartListingListLinkTemplate;
                        value = sku;
                    }
                    break;
                default:
                    return null;
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            var link = string.Format(template, value);
            return link;
        }

        public static void OpenListingLink(ECommerceChannelStoreType storeType, IList<string> externalIds, IList<string> skus)
        {
            if (externalIds == null)
            {
                externalIds = new List<string>();
            }

            if (skus == null)
            {
                skus = new List<string>();
            }

            // Ids and SKUs are paired by index over the longer list, with null lists treated as
            // empty: 3 ids and 1 SKU open (id0, sku0), (id1, null) and (id2, null).
            var count = Math.Max(externalIds.Count, skus.Count);
            for (var i = 0; i < count; i++)
            {
                var externalId = externalIds.Count > i ? externalIds[i] : null;
                var sku = skus.Count > i ? skus[i] : null;
                OpenListingLink(storeType, externalId, sku);
            }
        }

        public static void OpenListingLink(ECommerceChannelStoreType storeType, string externalId, string sku)
        {
            var listingLink = GetListingLink(storeType, externalId, sku);
            // Nothing is opened when GetListingLink returns null.
            if (!string.IsNullOrWhiteSpace(listingLink))
            {
                OpenLink(listingLink);
            }
        }

        /// <summary>
        /// customerPO is formatted in as given; unsupported store types return without opening
        /// anything.
        /// </summary>
        public static void OpenOrderDetailLink(ECommerceChannelStoreType storeType, string customerPO)
        {
            string template;
            switch (storeType)
            {
                case ECommerceChannelStoreType.Amazon:
                    template = AmazonOrderDetailsLinkTemplate;
                    break;
                case ECommerceChannelStoreType.Ebay:
                    template = EbayOrderDetailsLinkTemplate;
                    break;
                case ECommerceChannelStoreType.Walmart:
                    template = WalmartOrderDetailsLinkTemplate;
                    break;
                default:
                    return;
            }

            OpenLink(string.Format(template, customerPO));
        }
    }
}
