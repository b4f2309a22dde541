/*
 * An address with formatted versions, with and without the phone, and a zone held as a
 * JSON-ignored id plus a serialized NameDto.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Zones;

namespace OMS.Models.Shared
{
    public class FormattedAddressDto : BaseDto, IContainsZone
    {
        public string Address { get; set; }
        public string FormattedAddress { get; set; }
        public string FormattedAddressNoPhone { get; set; }
        
        [JsonIgnore]
        public long? ZoneId { get; set; }
        public NameDto Zone { get; set; }
    }
}
