/*
 * Transfer order line: ordered and available quantities, both nullable, tagged with one unit.
 */
namespace OMS.UnitOfMeasure.Models.TransferOrder
{
    public class UomTransferOrderLineItem : IUomTransferOrderLineItem
    {
        public decimal? Ordered { get; set; }

        public decimal? AvailableQty { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
