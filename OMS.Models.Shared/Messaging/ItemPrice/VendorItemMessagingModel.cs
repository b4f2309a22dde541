/*
 * Vendor cost row for an item in a message. VendorId and ItemId are JsonIgnore, so Newtonsoft
 * serialization leaves them out, and after deserialization they stay at zero.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.Messaging.ItemPrice
{
    public class VendorItemMessagingModel 
    {
        [JsonIgnore]
        public long VendorId { get; set; }
        public string VendorName { get; set; }
        [JsonIgnore]
        public long ItemId { get; set; }
        public decimal? ItemVendorCost { get; set; }//unless calculated
        public bool IsDefault { get; set; }
        public decimal? Discount { get; set; }
        public string ManufacturingSku { get; set; }
    }
}
