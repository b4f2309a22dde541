/*
 * One indexed entry of an availability check, with its bill-of-material lines.
 */
namespace OMS.Models.Shared.ProductionRequest;


public class ProductionRequestInventoryAvailabilityModel
{
    public int Index { get; set; }

    public IList<ProductionRequestInventoryAvailabilityBillOfMaterialInfo> BillOfMaterialInfos { get; set; }
}
