/*
 * Per-document-type numbering setup: prefix, last number, suffix style and optional vendor or
 * customer scope.
 */
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Settings
{
    public class NumberGenerationSettingDto
    {
        public NumberGenerationSettingDto()
        {
        }

        /// <summary>
        /// Seeds a new setting: the prefix is the enum's description text and numbering starts from
        /// the six-character string 000001.
        /// </summary>
        public NumberGenerationSettingDto(BusinessObjectType businessObjectType)
        {
            BusinessObjectType = businessObjectType;
            Prefix = businessObjectType.GetEnumDescription();
            LastNumber = "000001";
        }

        public BusinessObjectType BusinessObjectType { get; set; }
        public int? SubType { get; set; }
        public string Prefix { get; set; }
        public string LastNumber { get; set; }
        public NumberGenerationSuffixType SuffixType { get; set; }
        public long? VendorId { get; set; }
        public long? CustomerId { get; set; }

        /// <summary>
        /// Newtonsoft skips this on serialization and deserialization, so after a JSON round trip
        /// it holds zero unless set again.
        /// </summary>
        [JsonIgnore]
        public int MinLength { get; set; }

        public bool AddSuffixOnFirstDocument { get; set; }

        public bool SetNumberAfterSave { get; set; }
    }
}
