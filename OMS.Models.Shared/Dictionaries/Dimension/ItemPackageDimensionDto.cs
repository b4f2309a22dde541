/*
 * Package weight and three dimensions, each nullable so any of them can be absent.
 */
namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class ItemPackageDimensionDto
    {
        public decimal? Weight { get; set; }
        public decimal? Height { get; set; }
        public decimal? Width { get; set; }
        public decimal? Length { get; set; }
    }
}
