/*
 * Lightweight measure reference by name and abbreviation, with a static matcher that tests text
 * against either.
 */
using OMS.Models.Shared.Base;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureSetMeasureNameDto : NameDto
    {
        public string? Abbreviation { get; set; }

        public long? UnitOfMeasureSetId { get; set; }

        /// <summary>
        /// Case-insensitive under the invariant culture: for Name "Box" and Abbreviation "bx", both
        /// "BOX" and "BX" match. Name is checked first, so Abbreviation must be non-null whenever
        /// Name differs.
        /// </summary>
        public static bool Match(UnitOfMeasureSetMeasureNameDto uom, string name)
        {
            return uom.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase) || uom.Abbreviation!.Equals(name, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
