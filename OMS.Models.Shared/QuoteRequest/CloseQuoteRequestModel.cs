/*
 * Carries the data for closing one quote request, given by QuoteRequestId. Vendor, SCAC number and
 * ship order each come as a nullable id plus a display object. Free text covers the reason,
 * tracking and pickup numbers, with optional pallet count, weight and ship date.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Vendor;

namespace OMS.Models.Shared.QuoteRequest {
    public class CloseQuoteRequestModel {
        /// <summary>
        /// Quote Request id
        /// </summary>
        public long QuoteRequestId { get; set; }

        /// <summary>
        /// VendorId and Vendor are separate settable values, and this type does not keep them in
        /// step; the same holds for the SCAC and ship-order pairs.
        /// </summary>
        public long? VendorId { get; set; }

        public VendorListDto Vendor { get; set; }

        public string Reason { get; set; }

        public long? SCACNumberId { get; set; }

        public DynamicDictionaryItemDto SCACNumber { get; set; }

        public string TrackingNumber { get; set; }

        public long? ShipOrderId { get; set; }

        public NameDto ShipOrder { get; set; }

        /// <summary>
        /// Number Of Pallets
        /// </summary>
        public decimal? LtlNumOfPallets { get; set; }

        public decimal? QuoteRequestWeight { get; set; }

        public string PickupNumber { get; set; }

        public DateTime? ShipDate { get; set; }
    }
}
