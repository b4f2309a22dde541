/*
 * Represents one row of a quote request list. Several related records arrive as flat id, number
 * and type fields marked [JsonIgnore], so they never reach JSON output. Map turns each of those
 * whose id has a value into a nested NameDto or DynamicDictionaryItemDto, and those nested objects
 * are what gets serialized. Map must therefore run after the flat fields are filled; otherwise the
 * nested properties keep whatever they held, which is null by default.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.QuoteRequest;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Models.Shared.QuoteRequest.List {
    public class QuoteRequestListItemDto : BaseDto, IBaseListItemModel {
        public string Number { get; set; }

        public string CustomerName { get; set; }

        public long? CustomerId { get; set; }

        public string CustomerType { get; set; }

        public QuoteRequestStatus Status { get; set; }

        public QuoteRequestBucket Bucket { get; set; }

        public DateTime RequestDate { get; set; }

        /// <summary>
        /// These flat source-order fields are input for Map only. Map copies SourceOrderType into
        /// the nested object, so a source order can carry any business object type.
        /// </summary>
        [JsonIgnore]
        public long? SourceOrderId { get; set; }

        [JsonIgnore]
        public string SourceOrderNumber { get; set; }

        [JsonIgnore]
        public BusinessObjectType SourceOrderType { get; set; }

        public NameDto SourceOrder { get; set; }

        public decimal? SourceOrderFreightAmount { get; set; }

        public decimal? SourceOrderTotalPallets { get; set; }

        public DateTime? ShipmentDate { get; set; }

        public DateTime? ShipmentDateFrom { get; set; }

        public DateTime? ShipmentDateTo { get; set; }

        public string ShipmentDateMessage { get; set; }

        public TimeFrameType ShipmentDateTimeFrameType { get; set; }

        public bool Urgent { get; set; }

        /// <summary>
        /// These flat bill fields feed Map, which always tags the nested Bill as
        /// BusinessObjectType.Bill.
        /// </summary>
        [JsonIgnore]
        public long? BillId { get; set; }

        [JsonIgnore]
        public string BillNumber { get; set; }

        public NameDto Bill { get; set; }

        public decimal BillAmount { get; set; }

        public string VendorName { get; set; }

        public string AddressLine { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        public decimal OrderWeight { get; set; }

        public string WeightUnitOfMeasureAbbreviation { get; set; }

        /// <summary>
        /// These flat SCAC fields feed Map, which builds SCACNumber from the id, value and
        /// description.
        /// </summary>
        [JsonIgnore]
        public long? SCACNumberId { get; set; }

        [JsonIgnore]
        public string SCACNumberValue { get; set; }

        [JsonIgnore]
        public string SCACNumberDescription { get; set; }

        public DynamicDictionaryItemDto SCACNumber { get; set; }

        public string TrackingNumber { get; set; }

        public string PickupNumber { get; set; }

        /// <summary>
        /// These flat ship-order fields feed Map, which always tags the nested ShipOrder as
        /// BusinessObjectType.ShipOrder.
        /// </summary>
        [JsonIgnore]
        public long? ShipOrderId { get; set; }

        [JsonIgnore]
        public string ShipOrderNumber { get; set; }

        public NameDto ShipOrder { get; set; }

        public IList<BrandDto> Brands { get; set; }

        public decimal Qty { get; set; }

        public int? OrderStatus { get; set; }

        /// <summary>
        /// Returns Number, which is null when no number was set.
        /// </summary>
        public override string ToString() {
            return Number;
        }

        /// <summary>
        /// Builds the four nested objects from their flat fields. Each block checks only the id.
        /// When the id is null, the nested property is left as it was, not cleared. When the id is
        /// present but the number is null, an object is still built with a null Name. Example:
        /// SourceOrderId 42 with SourceOrderType Bill gives SourceOrder { Id 42, Name
        /// SourceOrderNumber, BusinessObjectType Bill }.
        /// </summary>
        public void Map() {
            if (SourceOrderId.HasValue) {
                SourceOrder = new NameDto {
                    Id = SourceOrderId,
                    Name = SourceOrderNumber,
                    BusinessObjectType = SourceOrderType
                };
            }

            if (BillId.HasValue) {
                Bill = new NameDto {
                    Id = BillId,
                    Name = BillNumber,
                    BusinessObjectType = BusinessObjectType.Bill
                };
            }

            if (SCACNumberId.HasValue) {
                SCACNumber = new DynamicDictionaryItemDto {
                    Id = SCACNumberId,
                    Value = SCACNumberValue,
                    Description = SCACNumberDescription
                };
            }

            if (ShipOrderId.HasValue) {
                ShipOrder = new NameDto {
                    Id = ShipOrderId,
                    Name = ShipOrderNumber,
                    BusinessObjectType = BusinessObjectType.ShipOrder
                };
            }
        }
    }
}
