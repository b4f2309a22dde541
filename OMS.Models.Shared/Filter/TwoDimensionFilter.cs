using System.Collections.Generic;

namespace OMS.Models.Shared.Filter
{
    /// <summary>
    /// Selects values across two dimensions under one parent. The ids are not nullable, so omitted
    /// ones arrive as 0.
    /// </summary>
    public class TwoDimensionFilter
    {
        /// <summary>
        /// parent dimension identifier
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// first dimension identifier
        /// </summary>
        public long DimensionFirstId { get; set; }

        /// <summary>
        /// second dimension identifier
        /// </summary>
        public long DimensionSecondId { get; set; }

        /// <summary>
        /// warehouse identifiers
        /// </summary>
        public IList<long> WarehouseIds { get; set; }

        /// <summary>
        /// ids of dimension values
        /// </summary>
        public IList<long> DimensionValueIds { get; set; }
    }
}
