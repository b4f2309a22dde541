/*
 * Plain carrier of an optional item id, name, warehouse id and unit-of-measure id.
 */
namespace OMS.Models.Shared.Item.Report
{
    public class ItemSoldHistoryReportModel
    {
        public long? Id { get; set; }

        public string Name { get; set; }

        public long? WarehouseId { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
