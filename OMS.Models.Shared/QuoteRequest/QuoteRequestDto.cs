/*
 * Holds one quote request, pairing each linked source order, vendor, SCAC code, ship order and
 * bill with hidden key fields next to the nested object that reaches JSON output.
 */
using System;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.QuoteRequest {
    /// <summary>
    /// Quote request detail. Flat id/number/type columns are not serialized, and clients see the
    /// nested NameDto and dictionary objects instead.
    /// </summary>
    public class QuoteRequestDto : BaseDto {
        public string Number { get; set; }

        [JsonIgnore]
        public long? SourceOrderId { get; set; }

        [JsonIgnore]
        public string SourceOrderNumber { get; set; }

        /// <summary>
        /// Not nullable, so an unset source order type takes the enum's zero value rather than
        /// null.
        /// </summary>
        [JsonIgnore]
        public BusinessObjectType SourceOrderType { get; set; }

        public NameDto SourceOrder { get; set; }

        public DateTime CreateDate { get; set; }

        [JsonIgnore]
        public long? VendorId { get; set; }

        public VendorListDto Vendor { get; set; }

        [JsonIgnore]
        public long? SCACCodeId { get; set; }

        public DynamicDictionaryItemDto SCACCode { get; set; }

        /// <summary>
        /// Pallet count and weight are nullable decimals, so a missing figure stays null rather
        /// than being read as zero.
        /// </summary>
        public decimal? LtlNumOfPallets { get; set; }

        public decimal? Weight { get; set; }

        [JsonIgnore]
        public long? ShipOrderId { get; set; }

        [JsonIgnore]
        public string ShipOrderNumber { get; set; }

        public NameDto ShipOrder { get; set; }

        /// <summary>
        /// Unlike CreateDate, this is nullable, so a request without a ship date keeps null rather
        /// than DateTime.MinValue.
        /// </summary>
        public DateTime? ShipDate { get; set; }

        public string TrackingNumber { get; set; }

        public string PickupNumber { get; set; }

        [JsonIgnore]
        public long? BillId { get; set; }

        [JsonIgnore]
        public string BillNumber { get; set; }

        public NameDto Bill { get; set; }

        public OMS.Shared.Common.Enums.QuoteRequest.QuoteRequestMode Mode { get; set; }

        public OMS.Shared.Common.Enums.QuoteRequest.QuoteRequestStatus Status { get; set; }

        /// <summary>
        /// Null means no total is known, which differs from a zero total.
        /// </summary>
        public decimal? Total { get; set; }
    }
}
