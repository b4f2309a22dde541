/*
 * Carrier details: type, linked vendor and item, tracking link, freight account, markup, flags and
 * carrier group data. The vendor and the item each appear as an id, a name and a nested model.
 * AvailableScacCodes holds a JSON string array, and AvailableScacCodesArray parses it on every
 * read.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Dictionaries.Carrier
{
    public class CarrierDto : NameDto
    {
        public CarrierType Type { get; set; }
        public long? VendorId { get; set; }
        public string VendorName { get; set; }
        public VendorListDto Vendor { get; set; }
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public SellingItemModel Item { get; set; }
        public string TrackingLink { get; set; }
        public long? FreightChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto FreightChartOfAccount { get; set; }
        public string PaymentAccount { get; set; }
        public string AvailableScacCodes { get; set; }
        /// <summary>
        /// Parsed anew on each read. Null or empty text gives null rather than an empty array, text
        /// such as ["ABCD","EFGH"] gives two codes, and malformed text throws.
        /// </summary>
        public string[] AvailableScacCodesArray => !string.IsNullOrEmpty(AvailableScacCodes)
            ? JsonConvert.DeserializeObject<string[]>(AvailableScacCodes)
            : null;
        public decimal? MarkupPercent { get; set; }
        public bool IsInactive { get; set; }
        public bool Default { get; set; }
        /// <summary>
        /// Group id, name and colour sit here as flat fields rather than as a nested
        /// CarrierGroupDto.
        /// </summary>
        public Guid? CarrierGroupId { get; set; }
        public string CarrierGroupName { get; set; }
        public string CarrierGroupColor { get; set; }
        /// <summary>
        /// JsonIgnore keeps this flag out of Newtonsoft JSON output.
        /// </summary>
        [JsonIgnore]
        public bool IsAssignedToAnotherGroup { get; set; }
    }
}
