/*
 * Input for recalculating carton CBM: three non-nullable dimensions and a nullable source unit id.
 */
namespace OMS.Models.Shared.Item
{
    public class RecalculateItemCBMModel
    {
        public decimal Length { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public long? SourceUomId { get; set; }
    }
}
