/*
 * Requested item with its name, description, unit of measure data and quantity.
 */
namespace OMS.Quoting.Models.RequestedItems
{
    public class RequestedItemDto
    {
        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public string Description { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public long? UnitOfMeasureSetId { get; set; }

        public string UnitOfMeasureAbbreviation { get; set; }

        public string UnitOfMeasureName { get; set; }

        /// <summary>
        /// Non-nullable, so a missing quantity arrives as zero.
        /// </summary>
        public decimal Qty { get; set; }
    }
}
