/*
 * Name search for units of measure, narrowed by an optional set, item set, item ids or dimension;
 * WithDisabled is false unless set.
 */
namespace OMS.Models.Shared.Filter
{
    using System.Collections.Generic;
    using OMS.Models.Shared.Base.Filter;

    public class UnitOfMeasureFilter : NameFilter
    {
        #region data

        public long? UnitOfMeasureSetId { get; set; }

        public long? ItemSetId { get; set; }

        public IList<long> ItemIds { get; set; }
        public bool WithDisabled { get; set; }
        public long? DimensionId { get; set; }

        #endregion
    }
}
