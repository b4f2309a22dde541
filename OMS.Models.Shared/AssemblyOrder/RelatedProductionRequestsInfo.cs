/*
 * Links an assembly order line to a production request and the quantity processed for it.
 */
namespace OMS.Models.Shared.AssemblyOrder
{
    public class RelatedProductionRequestsInfo
    {
        public long RequestId { get; set; }

        public decimal ProcessedQty { get; set; }

        public long? AssemblyOrderItemId { get; set; }
    }
}
