/*
 * Wrapper that sends several production request creation models together.
 */
namespace OMS.Models.Shared.ProductionRequest;

public class CreateProductionRequestListModel
{
	public IList<CreateProductionRequestModel> CreateProductionRequestModels { get; set; }
}
