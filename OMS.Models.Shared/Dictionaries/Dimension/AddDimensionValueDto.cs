/*
 * Carries the input for a new dimension value, with length and presence limits for data-annotation
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class AddDimensionValueDto
    {
        [Required]
        [MaxLength(50)]
        public string Value { get; set; }

        [Required]
        [MaxLength(4)]
        public string ShortValue { get; set; }

        /// <summary>
        /// The id is nullable so [Required] can reject a missing one; a plain long would default to
        /// zero and pass.
        /// </summary>
        [Required]
        public long? DimensionId { get; set; }

        public long? UnitOfMeasureSetMeasureId { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
