/*
 * Name search for unit of measure sets, optionally by a type id and by a type enum value.
 */
namespace OMS.Models.Shared.Filter
{
    using OMS.Models.Shared.Base.Filter;
    using OMS.UnitOfMeasure.Models.Enums;

    public class UnitOfMeasureSetFilter : NameFilter
    {
        #region data

        public long? TypeId { get; set; }

        public UnitOfMeasureType? Type { get; set; }

        #endregion
    }
}
