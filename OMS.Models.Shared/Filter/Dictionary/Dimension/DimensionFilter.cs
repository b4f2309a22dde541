using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Filter.Dictionary.Dimension
{
    public class DimensionFilter : BaseFilter
    {
        public IList<long> Ids { get; set; }

        public string Name { get; set; }

        public ActiveState ActiveState { get; set; }

        /// <summary>
        /// Размерность: ширина, высота, длинна, объем, вес, volume weight(вес обьема), площадь, strength
        /// </summary>
        public long? TypeId { get; set; }

        /// <summary>
        /// Excluded from JSON, so it is never read from or written to the serialized filter.
        /// </summary>
        [JsonIgnore]
        public override string Query { get; set; }
    }
}
