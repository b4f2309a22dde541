/*
 * Compact set summary: type id and name, unit category, default sales and default unit ids, and
 * the default abbreviation.
 */
using Newtonsoft.Json;

using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureSetShortDto : NameDto
    {
        /// <summary>
        /// Newtonsoft.Json ignores TypeId, so JSON through that serializer carries only TypeName.
        /// </summary>
        [JsonIgnore]
        public long? TypeId { get; set; }

        public string? TypeName { get; set; }

        public UnitOfMeasureType UnitOfMeasureType { get; set; }

        public long? DefaultSalesUnitOfMeasureId { get; set; }

        public long? DefaultUnitOfMeasureId { get; set; }

        public string? DefaultAbbreviation { get; set; }
    }
}
