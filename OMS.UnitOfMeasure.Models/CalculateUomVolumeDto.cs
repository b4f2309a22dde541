/*
 * Input for a volume calculation: three dimensions, each carrying its own unit, plus the unit id
 * the result should use.
 */
namespace OMS.UnitOfMeasure.Models
{
    public class CalculateUomVolumeDto
    {
        /// <summary>
        /// Being required, the three dimensions must appear in every object initializer, while
        /// ResultUomId stays 0 if omitted.
        /// </summary>
        public required UomCount Length { get; set; }

        public required UomCount Width { get; set; }

        public required UomCount Height { get; set; }

        public long ResultUomId { get; set; }
    }
}
