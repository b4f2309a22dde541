using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Dictionaries.DynamicDictionary
{
    /// <summary>
    /// One entry of a dynamic dictionary.
    /// </summary>
    public class DynamicDictionaryItemDto : BaseDto
    {
        public int? Index { get; set; }

        public string Value { get; set; }

        public string Description { get; set; }

        public string Color { get; set; }

        public long? DynamicDictionaryId { get; set; }

        /// <summary>
        /// Left out of JSON, so it is only set on the server.
        /// </summary>
        [JsonIgnore]
        public long? BusinessObjectId { get; set; }

        public DateTime? UpdateDate { get; set; }

        public DateTime CreateDate { get; set; }

        /// <summary>
        /// The performer role that works with the item (for example the role of a machine sub-type's
        /// operators).
        /// </summary>
        public OMS.Models.Shared.Base.NameDto Role { get; set; }

        /// <summary>
        /// Returns Value for display.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }
}
