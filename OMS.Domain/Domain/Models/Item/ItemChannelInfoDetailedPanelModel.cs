/*
 * Carries an optional id, warehouse id and description for a detail panel about an item channel.
 */
namespace OMS.Domain.Models.Item
{
    public class ItemChannelInfoDetailedPanelModel
    {
        public long? Id { get; set; }

        public long? WarehouseId { get; set; }

        public string Description { get; set; }
    }
}
