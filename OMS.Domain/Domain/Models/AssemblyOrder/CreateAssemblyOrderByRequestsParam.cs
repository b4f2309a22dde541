/*
 * Pairs an optional production request and item with the quantity processed for them.
 */
namespace OMS.Domain.Models.AssemblyOrder;

public class CreateAssemblyOrderByRequestsParam
{
	public long? ProductionRequestId { get; set; }

	public long? ItemId { get; set; }

	public decimal ProcessedQty { get; set; }
}
