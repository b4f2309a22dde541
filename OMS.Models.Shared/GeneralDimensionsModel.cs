
/*
 * Carries nullable length, width, height and weight values, each left null until set.
 */
namespace OMS.Models.Shared
{
    public class GeneralDimensionsModel
    {
        public decimal? Length { get; set; }
        public decimal? Width { get; set; }
        public decimal? Height { get; set; }
        public decimal? Weight { get; set; }
        
    }
}
