/*
 * A requested item line: item id and name, description, unit of measure details including its set,
 * and the requested quantity, which is non-nullable and defaults to zero.
 */
namespace OMS.Quoting.Models
{
    public class RequestedItemModel
    {
        #region Properties

        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public string Description { get; set; }

        public string UnitOfMeasureAbbreviation { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public string UnitOfMeasureName { get; set; }


        public long? UnitOfMeasureSetId { get; set; }

        public decimal Qty { get; set; }
        #endregion
    }
}
