/*
 * Requirement row as read from Excel; it matches NewRequirementItemModel except that the item set
 * is a Type string rather than an ItemSetShortDto.
 */
namespace OMS.Models.Shared.ExcelModels.Requirements
{
    public class RequirementItemInfo
    {
        public string Type { get; set; }
        public string Tag { get; set; }
        public string Notes { get; set; }
        public decimal? Height { get; set; }
        public string HeightUnitOfMeasure { get; set; }
        public decimal? Width { get; set; }
        public string WidthUnitOfMeasure { get; set; }
        public decimal? Jam { get; set; }
        public string JamUnitOfMeasure { get; set; }
        public string Swing { get; set; }
    }
}
