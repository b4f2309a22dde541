/*
 * Records a production request id with the quantity processed against it.
 */
namespace OMS.Domain.Models.AssemblyOrder;

public class RelatedProductionRequestsInfoModel
{
	public long RequestId { get; set; }

	public decimal ProcessedQty { get; set; }
}
