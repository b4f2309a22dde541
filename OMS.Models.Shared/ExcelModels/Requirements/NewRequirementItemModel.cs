/*
 * One requirement row to create from an Excel import. It holds the matched item set plus tag,
 * notes, swing, and height, width and jam, each of those three with its own unit string.
 */
using OMS.Models.Shared.Item.Item;

namespace OMS.Models.Shared.ExcelModels.Requirements
{
    public class NewRequirementItemModel
    {
        public ItemSetShortDto ItemSet { get; set; }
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
