/*
 * Full description of a unit of measure: naming, coefficient, links to item, parent, type, set and
 * alternate rate unit, plus category and the default and cased flags. It implements IUnitOfMeasure
 * and appears as the detail on IUnitOfMeasured and in the type and case unit lists.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Interfaces;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureDto : NameDto, IUnitOfMeasure
    {
        public string? Abbreviation { get; set; }

        public DateTime? UpdateDate { get; set; }

        public decimal? Coef { get; set; }

        public long? ItemId { get; set; }

        public bool CreatedByCustomSetting { get; set; }

        public string? Description { get; set; }

        public long? ParentId { get; set; }

        public long? UnitOfMeasureTypeId { get; set; }

        /// <summary>
        /// The unit's category; a fee unit is counted apart from the physical units.
        /// </summary>
        public UnitOfMeasureType Type { get; set; }

        public long? UnitOfMeasureSetId { get; set; }

        public long? AlternateRateUnitOfMeasureId { get; set; }

        public bool IsDefault { get; set; }

        public bool IsCased { get; set; }

        /// <summary>
        /// Returns only the abbreviation, so a unit without one yields null, and string
        /// interpolation or concatenation of it gives an empty string.
        /// </summary>
        public override string? ToString()
        {
            return Abbreviation;
        }
    }
}
